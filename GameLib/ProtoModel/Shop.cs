// SoulProtocol messages: Shop
using System.Collections.Generic;
using ProtoBuf;

namespace SoulProtocol
{
	/// <summary>
	/// Each ProtoMember number is the field's tag on the wire, so both ends must agree on it.
	/// Renaming a field is harmless, but renumbering or retyping one stops a peer that still uses
	/// the old layout from decoding it.
	/// </summary>
	[ProtoContract]
	public class BuyGoldMsg
	{
		[ProtoMember(1)]
		public int cost;
		[ProtoMember(2)]
		public int gold;
		[ProtoMember(3)]
		public int ret;
		[ProtoMember(4)]
		public int times;
	}

	[ProtoContract]
	public class OpenTasteVipMsg
	{
		[ProtoMember(1)]
		public uint show;
	}

	/// <summary>
	/// With no members this contract serializes to an empty payload, so nothing in its bytes tells
	/// it apart from TasteVipReq, VipBadgeInfoReq or VipInfoReq.
	/// </summary>
	[ProtoContract]
	public class OpenTasteVipReq
	{
	}

	[ProtoContract]
	public class ShopBuyMsg
	{
		[ProtoMember(1)]
		public int ret;
	}

	[ProtoContract]
	public class ShopBuyReq
	{
		/// <summary>
		/// id and num are uint, so they encode as plain varints and cannot carry a negative value.
		/// </summary>
		[ProtoMember(1)]
		public uint id;
		[ProtoMember(2)]
		public uint num;
	}

	[ProtoContract]
	public class ShopGetMsg
	{
		/// <summary>
		/// The list is created at construction, so it is never null on a new object. protobuf-net
		/// adds decoded entries to it, and an empty list writes nothing for tag 1.
		/// </summary>
		[ProtoMember(1)]
		public List<ShopGetMsg.PShopItem> items = new List<ShopGetMsg.PShopItem>();
		[ProtoMember(2)]
		public int shop_id;

		[ProtoContract]
		public class PShopItem
		{
			/// <summary>
			/// discount and priceNum (tag 11) are floats carried as fixed 32-bit values, so a value
			/// like 0.1 arrives only approximately and should not be compared for exact equality.
			/// </summary>
			[ProtoMember(1)]
			public float discount;
			[ProtoMember(2)]
			public uint id;
			[ProtoMember(3)]
			public uint index;
			[ProtoMember(4)]
			public uint itemId;
			[ProtoMember(5)]
			public int itemType;
			/// <summary>
			/// limit, nextLimit and nextVip are signed int. Protobuf writes a negative int32 as a
			/// ten-byte varint, so -1 takes ten bytes while 1 takes one.
			/// </summary>
			[ProtoMember(6)]
			public int limit;
			[ProtoMember(7)]
			public int nextLimit;
			[ProtoMember(8)]
			public int nextVip;
			[ProtoMember(9)]
			public uint onceEx;
			[ProtoMember(10)]
			public uint onceNum;
			[ProtoMember(11)]
			public float priceNum;
			[ProtoMember(12)]
			public uint priceType;
			[ProtoMember(13)]
			public int resetDay;
			[ProtoMember(14)]
			public uint tag;
			[ProtoMember(15)]
			public int vip;
		}
	}

	[ProtoContract]
	public class ShopGetReq
	{
		[ProtoMember(1)]
		public uint shop_id;
	}

	[ProtoContract]
	public class ShopOrderIdMsg
	{
		/// <summary>
		/// orderId stays null after decoding if the sender left it out, since protobuf-net only
		/// assigns fields that appear.
		/// </summary>
		[ProtoMember(1)]
		public string orderId;
		[ProtoMember(2)]
		public int ret;
	}

	[ProtoContract]
	public class ShopOrderIdReq
	{
		/// <summary>
		/// deviceId and uid are omitted from the output while null rather than written as empty
		/// strings.
		/// </summary>
		[ProtoMember(1)]
		public string deviceId;
		[ProtoMember(2)]
		public uint goodsId;
		[ProtoMember(3)]
		public int goodsNum;
		[ProtoMember(4)]
		public uint roleId;
		[ProtoMember(5)]
		public uint serverId;
		[ProtoMember(6)]
		public string uid;
	}

	[ProtoContract]
	public class TasteVipMsg
	{
		/// <summary>
		/// TasteVipUpdate has the same tags and types as this class, so bytes written from one
		/// decode unchanged into the other.
		/// </summary>
		[ProtoMember(1)]
		public uint show;
		[ProtoMember(2)]
		public uint time;
	}

	[ProtoContract]
	public class TasteVipReq
	{
	}

	[ProtoContract]
	public class TasteVipUpdate
	{
		[ProtoMember(1)]
		public uint show;
		[ProtoMember(2)]
		public uint time;
	}

	[ProtoContract]
	public class VipBadgeActiveMsg
	{
		[ProtoMember(1)]
		public uint lv;
		[ProtoMember(2)]
		public uint viplv;
	}

	[ProtoContract]
	public class VipBadgeActiveReq
	{
		[ProtoMember(1)]
		public uint lv;
	}

	[ProtoContract]
	public class VipBadgeInfoMsg
	{
		[ProtoMember(1)]
		public uint activelv;
		[ProtoMember(2)]
		public List<VipBadgeInfoMsg.VipBadge> badge = new List<VipBadgeInfoMsg.VipBadge>();
		[ProtoMember(3)]
		public uint viplv;

		[ProtoContract]
		public class VipBadge
		{
			[ProtoMember(1)]
			public int active;
			[ProtoMember(2)]
			public int lv;
		}
	}

	[ProtoContract]
	public class VipBadgeInfoReq
	{
	}

	[ProtoContract]
	public class VipBadgeLvUdateMsg
	{
		[ProtoMember(1)]
		public uint lv;
	}

	[ProtoContract]
	public class VipInfoReq
	{
	}

	[ProtoContract]
	public class VipPrilUpdateMsg
	{
		[ProtoMember(1)]
		public List<VipPrilUpdateMsg.Pril> pril = new List<VipPrilUpdateMsg.Pril>();

		[ProtoContract]
		public class Pril
		{
			[ProtoMember(1)]
			public int index;
			[ProtoMember(2)]
			public int value;
		}
	}

	[ProtoContract]
	public class VipUpdateMsg
	{
		[ProtoMember(1)]
		public uint exp;
		[ProtoMember(2)]
		public uint level;
		[ProtoMember(3)]
		public uint real_level;
		[ProtoMember(4)]
		public int refresh_ui;
		/// <summary>
		/// Each Reward element is encoded as a separate length-prefixed record under tag 5.
		/// </summary>
		[ProtoMember(5)]
		public List<VipUpdateMsg.Reward> reward = new List<VipUpdateMsg.Reward>();
		[ProtoMember(6)]
		public int reward_index;
		[ProtoMember(7)]
		public uint total;

		[ProtoContract]
		public class Reward
		{
			[ProtoMember(1)]
			public uint level;
			[ProtoMember(2)]
			public uint state;
		}
	}

	[ProtoContract]
	public class WingGetMsg
	{
		[ProtoMember(1)]
		public uint days;
		[ProtoMember(2)]
		public uint exp;
		[ProtoMember(3)]
		public uint level;
		[ProtoMember(4)]
		public uint showPro;
		[ProtoMember(5)]
		public uint stage;
		[ProtoMember(6)]
		public uint times;
	}

	[ProtoContract]
	public class WingSelectReq
	{
		[ProtoMember(1)]
		public uint stage;
	}

	[ProtoContract]
	public class WingUpLevelMsg
	{
		[ProtoMember(1)]
		public uint exp;
		[ProtoMember(2)]
		public uint level;
		/// <summary>
		/// mult travels as a varint 0 or 1.
		/// </summary>
		[ProtoMember(3)]
		public bool mult;
		[ProtoMember(4)]
		public int ret;
		[ProtoMember(5)]
		public uint times;
	}

	[ProtoContract]
	public class WingUpLevelReq
	{
		[ProtoMember(1)]
		public int kind;
		[ProtoMember(2)]
		public uint num;
	}

	[ProtoContract]
	public class WingUpStageMsg
	{
		/// <summary>
		/// addShow has no IsPacked option, so each uint is written under its own tag 1 instead of
		/// as one packed block.
		/// </summary>
		[ProtoMember(1)]
		public List<uint> addShow = new List<uint>();
		[ProtoMember(2)]
		public uint days;
		[ProtoMember(3)]
		public int ret;
		[ProtoMember(4)]
		public uint stage;
	}

	[ProtoContract]
	public class WingUpStageReq
	{
		/// <summary>
		/// This request has the same layout as WingUpLevelReq: int kind at tag 1 and uint num at
		/// tag 2.
		/// </summary>
		[ProtoMember(1)]
		public int kind;
		[ProtoMember(2)]
		public uint num;
	}
}
