// SoulProtocol messages: Partner
using System.Collections.Generic;
using ProtoBuf;

namespace SoulProtocol
{
	/// <summary>
	/// Defines protobuf-net contracts for partners and souls: info snapshots, model changes, soul
	/// equip, merge, advance, combine and reel, soul market exchange, training and weapons.
	/// PartnerInfoMsg is the full snapshot and embeds PActorAttr, PartnerModelInfoMsg, soul slots
	/// and weapon slots. SoulAdd, SoulUpdate, SoulDel, WeaponUpdate and PartnerExpUpdate carry
	/// smaller pieces. Several requests have no members and serialize to empty payloads.
	/// ChapterExchangeReq carries one uint id.
	/// </summary>
	[ProtoContract]
	public class ChapterExchangeReq
	{
		[ProtoMember(1)]
		public uint id;
	}

	[ProtoContract]
	public class ChapterSoulRsp
	{
		[ProtoMember(1)]
		public List<uint> buy = new List<uint>();
		[ProtoMember(2)]
		public List<uint> have_buy = new List<uint>();
		[ProtoMember(3)]
		public List<uint> show = new List<uint>();
	}

	[ProtoContract]
	public class ItemToExpMsg
	{
		[ProtoMember(1)]
		public uint remain;
	}

	[ProtoContract]
	public class ItemToExpReq
	{
	}

	[ProtoContract]
	public class PartnerExpUpdate
	{
		[ProtoMember(1)]
		public uint cur_level;
		[ProtoMember(2)]
		public int exp;
	}

	[ProtoContract]
	public class PartnerInfoMsg
	{
		[ProtoMember(1)]
		public uint actorid;
		[ProtoMember(2)]
		public PActorAttr attr;
		[ProtoMember(3)]
		public int born;
		[ProtoMember(4)]
		public uint career;
		[ProtoMember(5)]
		public uint combat;
		[ProtoMember(6)]
		public uint exp;
		[ProtoMember(7)]
		public uint id;
		[ProtoMember(8)]
		public uint level;
		[ProtoMember(9)]
		public PartnerModelInfoMsg model;
		[ProtoMember(10)]
		public string name;
		/// <summary>
		/// Each Soul entry holds an int index and uint islock and pos values. islock is a uint
		/// rather than a bool, so any varint value round-trips unchanged.
		/// </summary>
		[ProtoMember(11)]
		public List<PartnerInfoMsg.Soul> souls = new List<PartnerInfoMsg.Soul>();
		[ProtoMember(12)]
		public uint speed;
		[ProtoMember(13)]
		public int train_count;
		[ProtoMember(14)]
		public List<PartnerInfoMsg.Weapon> weapons = new List<PartnerInfoMsg.Weapon>();

		[ProtoContract]
		public class Soul
		{
			[ProtoMember(1)]
			public int index;
			[ProtoMember(2)]
			public uint islock;
			[ProtoMember(3)]
			public uint pos;
		}

		[ProtoContract]
		public class Weapon
		{
			[ProtoMember(1)]
			public uint id;
			[ProtoMember(2)]
			public uint level;
			[ProtoMember(3)]
			public uint pos;
		}
	}

	[ProtoContract]
	public class PartnerInfoReq
	{
	}

	/// <summary>
	/// PartnerModelChangeMsg and PartnerModelInfoMsg share every tag and type, so the bytes of one
	/// decode as the other.
	/// </summary>
	[ProtoContract]
	public class PartnerModelChangeMsg
	{
		[ProtoMember(1)]
		public List<uint> package = new List<uint>();
		[ProtoMember(2)]
		public uint select;
		[ProtoMember(3)]
		public uint theDefault;
	}

	[ProtoContract]
	public class PartnerModelChangeReq
	{
		[ProtoMember(1)]
		public uint id;
	}

	[ProtoContract]
	public class PartnerModelInfoMsg
	{
		[ProtoMember(1)]
		public List<uint> package = new List<uint>();
		[ProtoMember(2)]
		public uint select;
		[ProtoMember(3)]
		public uint theDefault;
	}

	[ProtoContract]
	public class PartnerTokenUpdate
	{
		[ProtoMember(1)]
		public uint token;
	}

	[ProtoContract]
	public class PutOnSoulMsg
	{
		[ProtoMember(1)]
		public uint from;
		[ProtoMember(2)]
		public uint take_down;
		[ProtoMember(3)]
		public uint to;
	}

	/// <summary>
	/// from and to are ints here, but PutOnSoulMsg declares them as uints under the same tags.
	/// </summary>
	[ProtoContract]
	public class PutOnSoulReq
	{
		[ProtoMember(1)]
		public int from;
		[ProtoMember(2)]
		public int to;
	}

	[ProtoContract]
	public class ReelMaskMsg
	{
		[ProtoMember(1)]
		public int reel_mask;
	}

	[ProtoContract]
	public class ReelTicketUpdate
	{
		[ProtoMember(1)]
		public int ttype;
		[ProtoMember(2)]
		public int value;
	}

	[ProtoContract]
	public class RuneListMsg
	{
		[ProtoMember(1)]
		public List<int> runes = new List<int>();
	}

	[ProtoContract]
	public class RuneListReq
	{
	}

	/// <summary>
	/// SoulAdd, SoulUpdate, HeroSoulRaidSoul and SoulInfoMsg.Soul all put int exp, id, level and
	/// pos at tags 1 to 4, so their encodings are identical.
	/// </summary>
	[ProtoContract]
	public class SoulAdd
	{
		[ProtoMember(1)]
		public int exp;
		[ProtoMember(2)]
		public int id;
		[ProtoMember(3)]
		public int level;
		[ProtoMember(4)]
		public int pos;
	}

	[ProtoContract]
	public class SoulAdvanceMsg
	{
		[ProtoMember(1)]
		public int pos;
	}

	[ProtoContract]
	public class SoulAdvanceReq
	{
		[ProtoMember(1)]
		public int pos;
	}

	[ProtoContract]
	public class SoulCombineMsg
	{
		/// <summary>
		/// Each Combines entry is an embedded message holding an int id and an unpacked repeated
		/// int list of ids.
		/// </summary>
		[ProtoMember(1)]
		public List<SoulCombineMsg.Combines> combines = new List<SoulCombineMsg.Combines>();

		[ProtoContract]
		public class Combines
		{
			[ProtoMember(1)]
			public int id;
			[ProtoMember(2)]
			public List<int> ids = new List<int>();
		}
	}

	[ProtoContract]
	public class SoulCombineReq
	{
	}

	[ProtoContract]
	public class SoulCombineUpdate
	{
		[ProtoMember(1)]
		public int id;
		[ProtoMember(2)]
		public List<int> ids = new List<int>();
	}

	[ProtoContract]
	public class SoulDel
	{
		[ProtoMember(1)]
		public List<int> pos = new List<int>();
	}

	[ProtoContract]
	public class SoulInfoMsg
	{
		[ProtoMember(1)]
		public int common_ticket;
		[ProtoMember(2)]
		public int exp;
		[ProtoMember(3)]
		public int level;
		[ProtoMember(4)]
		public int mind_ticket;
		/// <summary>
		/// package holds the nested Soul entries. reel_mask at tag 6 has the same name and type as
		/// the only field of ReelMaskMsg.
		/// </summary>
		[ProtoMember(5)]
		public List<SoulInfoMsg.Soul> package = new List<SoulInfoMsg.Soul>();
		[ProtoMember(6)]
		public int reel_mask;

		[ProtoContract]
		public class Soul
		{
			[ProtoMember(1)]
			public int exp;
			[ProtoMember(2)]
			public int id;
			[ProtoMember(3)]
			public int level;
			[ProtoMember(4)]
			public int pos;
		}
	}

	[ProtoContract]
	public class SoulInfoReq
	{
	}

	[ProtoContract]
	public class SoulMarketExchangeMsg
	{
		[ProtoMember(1)]
		public int id;
		[ProtoMember(2)]
		public int num;
	}

	[ProtoContract]
	public class SoulMarketExchangeReq
	{
		[ProtoMember(1)]
		public int id;
	}

	[ProtoContract]
	public class SoulMarketInfoMsg
	{
		/// <summary>
		/// Inside SoulMarketInfoMsg, the bare name Item resolves to this nested class, not to the
		/// top-level inventory Item.
		/// </summary>
		[ProtoMember(1)]
		public List<SoulMarketInfoMsg.Item> items = new List<SoulMarketInfoMsg.Item>();

		[ProtoContract]
		public class Item
		{
			[ProtoMember(1)]
			public int id;
			[ProtoMember(2)]
			public int remain;
		}
	}

	[ProtoContract]
	public class SoulMergeMsg
	{
		[ProtoMember(1)]
		public int exp;
		[ProtoMember(2)]
		public int pos;
	}

	/// <summary>
	/// from is a repeated int field and to is a single int. An empty from list writes nothing under
	/// tag 1.
	/// </summary>
	[ProtoContract]
	public class SoulMergeReq
	{
		[ProtoMember(1)]
		public List<int> from = new List<int>();
		[ProtoMember(2)]
		public int to;
	}

	[ProtoContract]
	public class SoulRecordAdd
	{
		[ProtoMember(1)]
		public int id;
	}

	[ProtoContract]
	public class SoulRecordMsg
	{
		[ProtoMember(1)]
		public List<int> ids = new List<int>();
	}

	[ProtoContract]
	public class SoulRecordReq
	{
	}

	[ProtoContract]
	public class SoulReelMsg
	{
		[ProtoMember(1)]
		public int exp;
		[ProtoMember(2)]
		public int level;
		[ProtoMember(3)]
		public List<SoulReelMsg.Soul> souls = new List<SoulReelMsg.Soul>();

		/// <summary>
		/// This Soul carries only id and pos, at tags 1 and 2. SoulInfoMsg.Soul places id and pos
		/// at tags 2 and 4.
		/// </summary>
		[ProtoContract]
		public class Soul
		{
			[ProtoMember(1)]
			public int id;
			[ProtoMember(2)]
			public int pos;
		}
	}

	[ProtoContract]
	public class SoulReelReq
	{
		[ProtoMember(1)]
		public int count;
		[ProtoMember(2)]
		public int type;
	}

	[ProtoContract]
	public class SoulUpdate
	{
		[ProtoMember(1)]
		public int exp;
		[ProtoMember(2)]
		public int id;
		[ProtoMember(3)]
		public int level;
		[ProtoMember(4)]
		public int pos;
	}

	[ProtoContract]
	public class TakeDownSoulMsg
	{
		[ProtoMember(1)]
		public uint pos;
	}

	[ProtoContract]
	public class TakeDownSoulReq
	{
		[ProtoMember(1)]
		public int pos;
	}

	[ProtoContract]
	public class TrainExpMsg
	{
		[ProtoMember(1)]
		public int diamond;
		[ProtoMember(2)]
		public int exp;
		[ProtoMember(3)]
		public int gold;
		[ProtoMember(4)]
		public uint remain;
		[ProtoMember(5)]
		public int train_count;
	}

	[ProtoContract]
	public class TrainExpReq
	{
		/// <summary>
		/// The @ prefix lets the C# keyword double be used as the field name. The field itself is
		/// an int.
		/// </summary>
		[ProtoMember(1)]
		public int @double;
	}

	[ProtoContract]
	public class TrainInfoMsg
	{
		[ProtoMember(1)]
		public uint remain;
		[ProtoMember(2)]
		public int token;
	}

	[ProtoContract]
	public class TrainInfoReq
	{
	}

	/// <summary>
	/// WeaponUpdate.Weapon uses int id, level and slot. PartnerInfoMsg.Weapon uses uint id, level
	/// and pos at the same tags 1 to 3.
	/// </summary>
	[ProtoContract]
	public class WeaponUpdate
	{
		[ProtoMember(1)]
		public List<WeaponUpdate.Weapon> weapons = new List<WeaponUpdate.Weapon>();

		[ProtoContract]
		public class Weapon
		{
			[ProtoMember(1)]
			public int id;
			[ProtoMember(2)]
			public int level;
			[ProtoMember(3)]
			public int slot;
		}
	}
}
