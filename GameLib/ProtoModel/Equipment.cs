// SoulProtocol messages: Equipment
using System.Collections.Generic;
using ProtoBuf;

namespace SoulProtocol
{
	/// <summary>
	/// AdvanceMsg, EraseMsg, InlayMsg and StoneUpgradeMsg all use holes at tag 1 and int pos at tag
	/// 2, each with its own nested Hole type of identical shape. Their bytes are interchangeable,
	/// but the C# types are not.
	/// </summary>
	[ProtoContract]
	public class AdvanceMsg
	{
		[ProtoMember(1)]
		public List<AdvanceMsg.Hole> holes = new List<AdvanceMsg.Hole>();
		[ProtoMember(2)]
		public int pos;

		[ProtoContract]
		public class Hole
		{
			[ProtoMember(1)]
			public int id;
			[ProtoMember(2)]
			public int index;
		}
	}

	[ProtoContract]
	public class AdvanceReq
	{
		[ProtoMember(1)]
		public int pos;
	}

	/// <summary>
	/// Chip is the element type of DressInfoMsg.Dress.chips. Both of its members are uint, and a
	/// zero state is not transmitted.
	/// </summary>
	[ProtoContract]
	public class Chip
	{
		[ProtoMember(1)]
		public uint id;
		[ProtoMember(2)]
		public uint state;
	}

	/// <summary>
	/// chips is a plain list of uint ids, unpacked on the wire. Here gold is a uint, so it cannot
	/// express a negative change.
	/// </summary>
	[ProtoContract]
	public class ChipChooseMsg
	{
		[ProtoMember(1)]
		public List<uint> chips = new List<uint>();
		[ProtoMember(2)]
		public uint gold;
		[ProtoMember(3)]
		public uint id;
	}

	/// <summary>
	/// ten_times is a uint rather than a bool, so any non-zero value is carried as is. Zero is
	/// omitted.
	/// </summary>
	[ProtoContract]
	public class ChipChooseReq
	{
		[ProtoMember(1)]
		public uint id;
		[ProtoMember(2)]
		public uint ten_times;
	}

	/// <summary>
	/// Three levels deep: DressInfoMsg holds Dress entries, and each of those holds Chip entries.
	/// Any of the lists can arrive empty.
	/// </summary>
	[ProtoContract]
	public class DressInfoMsg
	{
		[ProtoMember(1)]
		public uint cowwool;
		[ProtoMember(2)]
		public List<DressInfoMsg.Dress> dresses = new List<DressInfoMsg.Dress>();
		[ProtoMember(3)]
		public uint goldcowwool;

		[ProtoContract]
		public class Dress
		{
			[ProtoMember(1)]
			public List<Chip> chips = new List<Chip>();
			[ProtoMember(2)]
			public uint id;
		}
	}

	[ProtoContract]
	public class DressInfoReq
	{
	}

	[ProtoContract]
	public class EraseMsg
	{
		[ProtoMember(1)]
		public List<EraseMsg.Hole> holes = new List<EraseMsg.Hole>();
		[ProtoMember(2)]
		public int pos;

		[ProtoContract]
		public class Hole
		{
			[ProtoMember(1)]
			public int id;
			[ProtoMember(2)]
			public int index;
		}
	}

	[ProtoContract]
	public class EraseReq
	{
		[ProtoMember(1)]
		public int index;
		[ProtoMember(2)]
		public int pos;
	}

	/// <summary>
	/// FashionBuy, FashionPuton requests, FashionReset and FashionRotate messages are each a single
	/// uint id at tag 1, so their payloads are indistinguishable and the type has to be known from
	/// outside the bytes.
	/// </summary>
	[ProtoContract]
	public class FashionBuyMsg
	{
		[ProtoMember(1)]
		public uint id;
	}

	[ProtoContract]
	public class FashionBuyReq
	{
		[ProtoMember(1)]
		public uint id;
	}

	/// <summary>
	/// Puton has the same layout as FashionPutonMsg.Item and PutonSuitMsg.Item: uint id at tag 1
	/// and int part at tag 2. Pacakge carries three uint members instead.
	/// </summary>
	[ProtoContract]
	public class FashionInfoMsg
	{
		[ProtoMember(1)]
		public List<FashionInfoMsg.Puton> items = new List<FashionInfoMsg.Puton>();
		[ProtoMember(2)]
		public List<FashionInfoMsg.Pacakge> package = new List<FashionInfoMsg.Pacakge>();

		[ProtoContract]
		public class Pacakge
		{
			[ProtoMember(1)]
			public uint id;
			[ProtoMember(2)]
			public uint interval;
			[ProtoMember(3)]
			public uint start;
		}

		[ProtoContract]
		public class Puton
		{
			[ProtoMember(1)]
			public uint id;
			[ProtoMember(2)]
			public int part;
		}
	}

	[ProtoContract]
	public class FashionInfoReq
	{
	}

	/// <summary>
	/// items reuses the uint id / int part shape, and suit sits at tag 3 after it. With items empty
	/// and id and suit zero, this message serializes to nothing.
	/// </summary>
	[ProtoContract]
	public class FashionPutonMsg
	{
		[ProtoMember(1)]
		public uint id;
		[ProtoMember(2)]
		public List<FashionPutonMsg.Item> items = new List<FashionPutonMsg.Item>();
		[ProtoMember(3)]
		public uint suit;

		[ProtoContract]
		public class Item
		{
			[ProtoMember(1)]
			public uint id;
			[ProtoMember(2)]
			public int part;
		}
	}

	[ProtoContract]
	public class FashionPutonReq
	{
		[ProtoMember(1)]
		public uint id;
	}

	[ProtoContract]
	public class FashionResetMsg
	{
		[ProtoMember(1)]
		public uint id;
	}

	[ProtoContract]
	public class FashionResetReq
	{
		[ProtoMember(1)]
		public uint id;
	}

	[ProtoContract]
	public class FashionRotateMsg
	{
		[ProtoMember(1)]
		public uint id;
	}

	[ProtoContract]
	public class FashionRotateReq
	{
		[ProtoMember(1)]
		public uint id;
	}

	/// <summary>
	/// ForgeMsg and RefineMsg each carry just int pos at tag 1.
	/// </summary>
	[ProtoContract]
	public class ForgeMsg
	{
		[ProtoMember(1)]
		public int pos;
	}

	/// <summary>
	/// ForgeReq, RefineReq and StarupReq share one layout, int owner at tag 1 and int pos at tag 2,
	/// so their bytes are interchangeable.
	/// </summary>
	[ProtoContract]
	public class ForgeReq
	{
		[ProtoMember(1)]
		public int owner;
		[ProtoMember(2)]
		public int pos;
	}

	[ProtoContract]
	public class InlayMsg
	{
		[ProtoMember(1)]
		public List<InlayMsg.Hole> holes = new List<InlayMsg.Hole>();
		[ProtoMember(2)]
		public int pos;

		[ProtoContract]
		public class Hole
		{
			[ProtoMember(1)]
			public int id;
			[ProtoMember(2)]
			public int index;
		}
	}

	[ProtoContract]
	public class InlayReq
	{
		[ProtoMember(1)]
		public int index;
		[ProtoMember(2)]
		public int pos;
		[ProtoMember(3)]
		public int stone;
	}

	/// <summary>
	/// All five members are int, so negative counts are representable on the wire. Each zero member
	/// is skipped.
	/// </summary>
	[ProtoContract]
	public class ProductMsg
	{
		[ProtoMember(1)]
		public int desStoneId;
		[ProtoMember(2)]
		public int desStoneNum;
		[ProtoMember(3)]
		public int equipment;
		[ProtoMember(4)]
		public int equipmentNum;
		[ProtoMember(5)]
		public int flag;
	}

	/// <summary>
	/// Four int members at tags 1–4. Zero values are not sent, so a receiver sees a zero num the
	/// same way as a missing one.
	/// </summary>
	[ProtoContract]
	public class ProductReq
	{
		[ProtoMember(1)]
		public int item;
		[ProtoMember(2)]
		public int num;
		[ProtoMember(3)]
		public int pos;
		[ProtoMember(4)]
		public int target;
	}

	[ProtoContract]
	public class PutonSuitMsg
	{
		[ProtoMember(1)]
		public uint id;
		[ProtoMember(2)]
		public List<PutonSuitMsg.Item> items = new List<PutonSuitMsg.Item>();

		[ProtoContract]
		public class Item
		{
			[ProtoMember(1)]
			public uint id;
			[ProtoMember(2)]
			public int part;
		}
	}

	[ProtoContract]
	public class PutonSuitReq
	{
		[ProtoMember(1)]
		public uint id;
	}

	[ProtoContract]
	public class RefineMsg
	{
		[ProtoMember(1)]
		public int pos;
	}

	[ProtoContract]
	public class RefineReq
	{
		[ProtoMember(1)]
		public int owner;
		[ProtoMember(2)]
		public int pos;
	}

	/// <summary>
	/// Unlike the other Hole-carrying messages, this one puts level and owner at tags 2 and 3 and
	/// moves pos to tag 4, so it does not share their layout.
	/// </summary>
	[ProtoContract]
	public class StarupMsg
	{
		[ProtoMember(1)]
		public List<StarupMsg.Hole> holes = new List<StarupMsg.Hole>();
		[ProtoMember(2)]
		public int level;
		[ProtoMember(3)]
		public int owner;
		[ProtoMember(4)]
		public int pos;

		[ProtoContract]
		public class Hole
		{
			[ProtoMember(1)]
			public int id;
			[ProtoMember(2)]
			public int index;
		}
	}

	[ProtoContract]
	public class StarupReq
	{
		[ProtoMember(1)]
		public int owner;
		[ProtoMember(2)]
		public int pos;
	}

	[ProtoContract]
	public class StoneUpgradeMsg
	{
		[ProtoMember(1)]
		public List<StoneUpgradeMsg.Hole> holes = new List<StoneUpgradeMsg.Hole>();
		[ProtoMember(2)]
		public int pos;

		[ProtoContract]
		public class Hole
		{
			[ProtoMember(1)]
			public int id;
			[ProtoMember(2)]
			public int index;
		}
	}

	[ProtoContract]
	public class StoneUpgradeReq
	{
		[ProtoMember(1)]
		public int index;
		[ProtoMember(2)]
		public int pos;
	}

	/// <summary>
	/// avatar is a nested message. When it is null nothing is written for tag 1, and on a fresh
	/// instance it stays null after reading.
	/// </summary>
	[ProtoContract]
	public class UpdateModelMsg
	{
		[ProtoMember(1)]
		public PAvatar avatar;
		[ProtoMember(2)]
		public int partner_model;
	}

	/// <summary>
	/// record is an unpacked repeated uint, and suit_id is a single uint at tag 2.
	/// </summary>
	[ProtoContract]
	public class UpdateSuitMsg
	{
		[ProtoMember(1)]
		public List<uint> record = new List<uint>();
		[ProtoMember(2)]
		public uint suit_id;
	}
}
