// SoulProtocol messages: Item
using System.Collections.Generic;
using ProtoBuf;

namespace SoulProtocol
{
	/// <summary>
	/// Defines protobuf-net contracts for the inventory: click, get, sell, move, remove and use
	/// requests with their replies, package snapshots and deltas, and PTrack data. Item is the
	/// shared package entry used by PackageAddMsg, PackageInfoMsg and PackageUpdateMsg, while
	/// PackageDelMsg refers to entries only by int packageIds. Repeated scalar lists are written
	/// unpacked, one tag per element, because IsPacked is not set. ClickItemMsg holds only its int
	/// pos list.
	/// </summary>
	[ProtoContract]
	public class ClickItemMsg
	{
		[ProtoMember(1)]
		public List<int> pos = new List<int>();
	}

	[ProtoContract]
	public class ClickItemReq
	{
		[ProtoMember(1)]
		public int all;
		[ProtoMember(2)]
		public int pos;
	}

	[ProtoContract]
	public class GetItemInfo
	{
		[ProtoMember(1)]
		public uint itemid;
		[ProtoMember(2)]
		public uint itemnum;
	}

	[ProtoContract]
	public class GetItemMsg
	{
		[ProtoMember(1)]
		public uint commonticket;
		[ProtoMember(2)]
		public uint credit;
		[ProtoMember(3)]
		public uint diamond;
		[ProtoMember(4)]
		public uint ep;
		[ProtoMember(5)]
		public uint exp;
		[ProtoMember(6)]
		public uint gold;
		[ProtoMember(7)]
		public List<GetItemInfo> items = new List<GetItemInfo>();
		[ProtoMember(8)]
		public uint mindticket;
		[ProtoMember(9)]
		public uint starsoul;
	}

	[ProtoContract]
	public class Item
	{
		[ProtoMember(1)]
		public int amount;
		[ProtoMember(2)]
		public int click;
		[ProtoMember(3)]
		public List<Item.Hole> holes = new List<Item.Hole>();
		[ProtoMember(4)]
		public int itemType;
		[ProtoMember(5)]
		public int level;
		[ProtoMember(6)]
		public int packageId;

		/// <summary>
		/// Hole is encoded as an embedded message under tag 3 of Item, one length-delimited record
		/// per hole.
		/// </summary>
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
	public class PTrackInsStar
	{
		[ProtoMember(1)]
		public uint count;
		[ProtoMember(2)]
		public uint id;
		[ProtoMember(3)]
		public uint star;
	}

	[ProtoContract]
	public class PTrackItemMsg
	{
		[ProtoMember(1)]
		public List<PTrackInsStar> ins_indexs = new List<PTrackInsStar>();
		/// <summary>
		/// ins_indexs carries embedded PTrackInsStar records and pur_indexs carries bare uints;
		/// both decode into the lists created here.
		/// </summary>
		[ProtoMember(2)]
		public List<uint> pur_indexs = new List<uint>();
	}

	[ProtoContract]
	public class PTrackItemReq
	{
		[ProtoMember(1)]
		public uint item;
	}

	[ProtoContract]
	public class PackageAddMsg
	{
		[ProtoMember(1)]
		public List<Item> items = new List<Item>();
	}

	[ProtoContract]
	public class PackageDelMsg
	{
		[ProtoMember(1)]
		public List<int> packageIds = new List<int>();
	}

	[ProtoContract]
	public class PackageInfoMsg
	{
		[ProtoMember(1)]
		public int expand_count;
		[ProtoMember(2)]
		public List<Item> items = new List<Item>();
		[ProtoMember(3)]
		public int maxSize;
		[ProtoMember(4)]
		public int size;
	}

	[ProtoContract]
	public class PackageMoveReq
	{
		[ProtoMember(1)]
		public int from;
		[ProtoMember(2)]
		public int to;
	}

	[ProtoContract]
	public class PackageRemoveReq
	{
		[ProtoMember(1)]
		public int item;
		[ProtoMember(2)]
		public int num;
	}

	[ProtoContract]
	public class PackageUpdateMsg
	{
		[ProtoMember(1)]
		public List<Item> items = new List<Item>();
	}

	[ProtoContract]
	public class SellItemMsg
	{
		[ProtoMember(1)]
		public int money;
	}

	[ProtoContract]
	public class SellItemReq
	{
		[ProtoMember(1)]
		public int num;
		[ProtoMember(2)]
		public int pos;
	}

	[ProtoContract]
	public class UseItemBoxMsg
	{
		/// <summary>
		/// Inside UseItemBoxMsg and UseItemMsg, the bare name Item binds to the nested class and
		/// hides the top-level Item contract. That is why these fields spell out the enclosing
		/// type.
		/// </summary>
		[ProtoMember(1)]
		public List<UseItemBoxMsg.Item> items = new List<UseItemBoxMsg.Item>();

		[ProtoContract]
		public class Item
		{
			[ProtoMember(1)]
			public int id;
			[ProtoMember(2)]
			public int num;
		}
	}

	[ProtoContract]
	public class UseItemBoxReq
	{
		[ProtoMember(1)]
		public int id;
		[ProtoMember(2)]
		public int num;
	}

	[ProtoContract]
	public class UseItemMsg
	{
		[ProtoMember(1)]
		public int credit;
		[ProtoMember(2)]
		public int diamond;
		[ProtoMember(3)]
		public int energy;
		[ProtoMember(4)]
		public int exp;
		[ProtoMember(5)]
		public int gold;
		/// <summary>
		/// UseItemMsg.Item has the same tags and types as UseItemBoxMsg.Item, so their encodings
		/// match. They are still distinct CLR types and cannot be assigned to each other.
		/// </summary>
		[ProtoMember(6)]
		public List<UseItemMsg.Item> items = new List<UseItemMsg.Item>();
		[ProtoMember(7)]
		public int starsoul;

		[ProtoContract]
		public class Item
		{
			[ProtoMember(1)]
			public int id;
			[ProtoMember(2)]
			public int num;
		}
	}

	[ProtoContract]
	public class UseItemReq
	{
		[ProtoMember(1)]
		public int num;
		[ProtoMember(2)]
		public int pos;
	}
}
