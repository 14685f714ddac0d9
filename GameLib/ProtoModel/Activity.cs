// SoulProtocol messages: Activity
using System.Collections.Generic;
using ProtoBuf;

namespace SoulProtocol
{
	/// <summary>
	/// ActReq declares no members, so it always serializes to an empty payload, and the receiver
	/// can only tell it apart by how it was framed, not by its bytes.
	/// </summary>
	[ProtoContract]
	public class ActReq
	{
	}

	/// <summary>
	/// ActTmpOneMsg uses the same tags and wire types as NationalInfoMsg (two uint varints at tags
	/// 1 and 2), so bytes written from either type parse cleanly as the other.
	/// </summary>
	[ProtoContract]
	public class ActTmpOneMsg
	{
		/// <summary>
		/// protobuf-net does not write a member that holds its implicit default of zero, so a zero
		/// current_diamond never reaches the wire and reads back as zero; the receiver cannot tell
		/// zero apart from absent.
		/// </summary>
		[ProtoMember(1)]
		public uint current_diamond;
		[ProtoMember(2)]
		public uint exchange_num;
	}

	/// <summary>
	/// Same single uint at tag 1 as NationalInfoReq, so the two payloads are byte-for-byte
	/// identical for equal req_type values.
	/// </summary>
	[ProtoContract]
	public class ActTmpOneReq
	{
		[ProtoMember(1)]
		public uint req_type;
	}

	/// <summary>
	/// Both members are int, and protobuf-net writes an int as a plain varint, so a negative index
	/// or state costs ten bytes on the wire instead of one or two.
	/// </summary>
	[ProtoContract]
	public class ActivityStateMsg
	{
		[ProtoMember(1)]
		public int index;
		[ProtoMember(2)]
		public int state;
	}

	/// <summary>
	/// index here is uint, while ActivityStateMsg.index is int at the same tag. Both travel as
	/// varints, so a value copied between them agrees only within the range the two types share, 0
	/// to int.MaxValue.
	/// </summary>
	[ProtoContract]
	public class ActivityStateReq
	{
		[ProtoMember(1)]
		public uint index;
	}

	/// <summary>
	/// Carries no members, so an instance always serializes to zero bytes.
	/// </summary>
	[ProtoContract]
	public class DailyDiscountBoxMsg
	{
	}

	/// <summary>
	/// DailyDiscountBoxReq has the same layout as StoneSaleBoxReq: item_index at tag 1 and item_num
	/// at tag 2, both uint.
	/// </summary>
	[ProtoContract]
	public class DailyDiscountBoxReq
	{
		[ProtoMember(1)]
		public uint item_index;
		[ProtoMember(2)]
		public uint item_num;
	}

	[ProtoContract]
	public class DailyDiscountInfoMsg
	{
		[ProtoMember(1)]
		public uint day;
		/// <summary>
		/// The list is created by the field initializer, so an instance deserialized with no tag-2
		/// entries holds an empty list rather than null. Deserializing into an existing instance
		/// appends to whatever the list already holds.
		/// </summary>
		[ProtoMember(2)]
		public List<DailyDiscountInfoMsg.item> items = new List<DailyDiscountInfoMsg.item>();

		/// <summary>
		/// This nested item has the same wire layout as StoneSaleInfoMsg.item but is a separate C#
		/// type, so moving entries between the two messages means copying index and num by hand.
		/// </summary>
		[ProtoContract]
		public class item
		{
			[ProtoMember(1)]
			public uint index;
			[ProtoMember(2)]
			public uint num;
		}
	}

	[ProtoContract]
	public class DailyDiscountInfoReq
	{
	}

	/// <summary>
	/// Tag numbers follow the alphabetical order of the member names. items and vipitems share the
	/// element type DoPracticeMsg.Item, and only their tags (6 and 12) keep the two lists apart on
	/// the wire.
	/// </summary>
	[ProtoContract]
	public class DoPracticeMsg
	{
		[ProtoMember(1)]
		public int exp;
		[ProtoMember(2)]
		public int exp_rate;
		[ProtoMember(3)]
		public int gold;
		[ProtoMember(4)]
		public int gold_rate;
		[ProtoMember(5)]
		public uint index;
		[ProtoMember(6)]
		public List<DoPracticeMsg.Item> items = new List<DoPracticeMsg.Item>();
		[ProtoMember(7)]
		public uint level_count;
		[ProtoMember(8)]
		public uint level_id;
		[ProtoMember(9)]
		public uint level_max;
		[ProtoMember(10)]
		public uint level_num;
		[ProtoMember(11)]
		public uint max;
		[ProtoMember(12)]
		public List<DoPracticeMsg.Item> vipitems = new List<DoPracticeMsg.Item>();

		/// <summary>
		/// id and num are int here, while ResultMsg.Item uses uint for the same tag numbers. Both
		/// encode as varints, so negative values are what separates the two.
		/// </summary>
		[ProtoContract]
		public class Item
		{
			[ProtoMember(1)]
			public int id;
			[ProtoMember(2)]
			public int num;
		}
	}

	/// <summary>
	/// Every member is uint, so none of them can be negative. Each one that is zero is left off the
	/// wire.
	/// </summary>
	[ProtoContract]
	public class DoPracticeReq
	{
		[ProtoMember(1)]
		public uint index;
		[ProtoMember(2)]
		public uint level_id;
		[ProtoMember(3)]
		public uint max;
	}

	/// <summary>
	/// result is a signed int, so a negative value is written as a ten-byte varint.
	/// </summary>
	[ProtoContract]
	public class FlashSaleMsg
	{
		[ProtoMember(1)]
		public int result;
	}

	[ProtoContract]
	public class FlashSaleReq
	{
		[ProtoMember(1)]
		public uint id;
		[ProtoMember(2)]
		public uint type;
	}

	/// <summary>
	/// last_time and start_time are both uint, so neither can hold a negative value. A zero in
	/// either is not transmitted.
	/// </summary>
	[ProtoContract]
	public class FlashSaleTimeMsg
	{
		[ProtoMember(1)]
		public uint last_time;
		[ProtoMember(2)]
		public uint start_time;
	}

	[ProtoContract]
	public class FlashSaleTimeReq
	{
		[ProtoMember(1)]
		public int code;
	}

	/// <summary>
	/// A null giftK is not written to the wire, and on a fresh instance it reads back as null. The
	/// two int members follow the zero-is-omitted rule.
	/// </summary>
	[ProtoContract]
	public class GetActRewardReq
	{
		[ProtoMember(1)]
		public string giftK;
		[ProtoMember(2)]
		public int id;
		[ProtoMember(3)]
		public int index;
	}

	[ProtoContract]
	public class GetGroupBoxReq
	{
		[ProtoMember(1)]
		public uint type;
	}

	[ProtoContract]
	public class GoddessGiftReq
	{
		[ProtoMember(1)]
		public uint id;
		[ProtoMember(2)]
		public int type;
	}

	[ProtoContract]
	public class GoddessGiftRsp
	{
		[ProtoMember(1)]
		public int heart_count;
	}

	/// <summary>
	/// Holds counters at tags 1, 3 and 4 and the repeated Goddess list at tag 2. Each Goddess
	/// element travels as its own length-delimited sub-message.
	/// </summary>
	[ProtoContract]
	public class GoddessInfoRsp
	{
		[ProtoMember(1)]
		public int gift_count;
		[ProtoMember(2)]
		public List<GoddessInfoRsp.Goddess> goddesses = new List<GoddessInfoRsp.Goddess>();
		[ProtoMember(3)]
		public int good_men_count;
		[ProtoMember(4)]
		public int ml_count;

		[ProtoContract]
		public class Goddess
		{
			[ProtoMember(1)]
			public int friend_value;
			[ProtoMember(2)]
			public uint id;
			[ProtoMember(3)]
			public int ml_value;
			[ProtoMember(4)]
			public int stage;
			[ProtoMember(5)]
			public int star;
		}
	}

	/// <summary>
	/// results refers to GoddessSingleMsg, which is declared further down; C# resolves types
	/// regardless of declaration order. A null ret is omitted from the payload.
	/// </summary>
	[ProtoContract]
	public class GoddessMLRsp
	{
		[ProtoMember(1)]
		public List<GoddessSingleMsg> results = new List<GoddessSingleMsg>();
		[ProtoMember(2)]
		public string ret;
	}

	[ProtoContract]
	public class GoddessSingleMsg
	{
		[ProtoMember(1)]
		public int ml_value;
		[ProtoMember(2)]
		public int stage;
		[ProtoMember(3)]
		public int star;
		[ProtoMember(4)]
		public int wish_value;
	}

	[ProtoContract]
	public class GoddessSureGiftRsp
	{
		[ProtoMember(1)]
		public int friend_value;
		[ProtoMember(2)]
		public int gift_count;
		[ProtoMember(3)]
		public uint id;
		[ProtoMember(4)]
		public int stage;
	}

	/// <summary>
	/// buy_box is a repeated uint without packing, so protobuf-net writes one tag-1 entry per
	/// element; when reading it accepts packed input too. A false super_box is omitted just like a
	/// zero number.
	/// </summary>
	[ProtoContract]
	public class GroupActInfoMsg
	{
		[ProtoMember(1)]
		public List<uint> buy_box = new List<uint>();
		[ProtoMember(2)]
		public uint current_day;
		[ProtoMember(3)]
		public uint points;
		[ProtoMember(4)]
		public bool super_box;
	}

	[ProtoContract]
	public class GroupActInfoReq
	{
	}

	[ProtoContract]
	public class MoonCakeExchangeReq
	{
	}

	/// <summary>
	/// flag is the only signed member, so it alone can carry a negative value. The uint counters
	/// cost one varint each when non-zero.
	/// </summary>
	[ProtoContract]
	public class MoonCakeInfoMsg
	{
		[ProtoMember(1)]
		public uint cakecount;
		[ProtoMember(2)]
		public uint cakeexchange;
		[ProtoMember(3)]
		public int flag;
		[ProtoMember(4)]
		public uint nextone;
		[ProtoMember(5)]
		public uint total;
	}

	[ProtoContract]
	public class MoonCakeInfoReq
	{
	}

	/// <summary>
	/// Wire layout matches ActTmpOneMsg exactly.
	/// </summary>
	[ProtoContract]
	public class NationalInfoMsg
	{
		[ProtoMember(1)]
		public uint current_diamond;
		[ProtoMember(2)]
		public uint exchange_num;
	}

	[ProtoContract]
	public class NationalInfoReq
	{
		[ProtoMember(1)]
		public uint req_type;
	}

	[ProtoContract]
	public class OnActGetRewardMsg
	{
		[ProtoMember(1)]
		public int id;
		[ProtoMember(2)]
		public int index;
		[ProtoMember(3)]
		public int state;
	}

	/// <summary>
	/// Two levels of nesting: each PAct in act carries its own PActOne list, so an empty act list
	/// and acts with empty item lists are both valid payloads.
	/// </summary>
	[ProtoContract]
	public class OnActInitMsg
	{
		[ProtoMember(1)]
		public List<PAct> act = new List<PAct>();
	}

	[ProtoContract]
	public class PAct
	{
		[ProtoMember(1)]
		public int id;
		[ProtoMember(2)]
		public List<PActOne> item = new List<PActOne>();
	}

	/// <summary>
	/// PActOne has the same layout as ActivityStateMsg (int index at tag 1, int state at tag 2), so
	/// the two can be parsed from each other's bytes.
	/// </summary>
	[ProtoContract]
	public class PActOne
	{
		[ProtoMember(1)]
		public int index;
		[ProtoMember(2)]
		public int state;
	}

	/// <summary>
	/// PDynActLogin and PDynActStateRef each hold just a repeated PDynActRef at tag 1, so their
	/// serialized forms are identical.
	/// </summary>
	[ProtoContract]
	public class PDynActLogin
	{
		[ProtoMember(1)]
		public List<PDynActRef> acts = new List<PDynActRef>();
	}

	/// <summary>
	/// info is a string at tag 2. When it is null it is left out, and the other three members still
	/// follow the zero-is-omitted rule.
	/// </summary>
	[ProtoContract]
	public class PDynActRef
	{
		[ProtoMember(1)]
		public uint id;
		[ProtoMember(2)]
		public string info;
		[ProtoMember(3)]
		public uint start_time;
		[ProtoMember(4)]
		public int state;
	}

	[ProtoContract]
	public class PDynActStateRef
	{
		[ProtoMember(1)]
		public List<PDynActRef> acts = new List<PDynActRef>();
	}

	[ProtoContract]
	public class PDynActStateReq
	{
	}

	[ProtoContract]
	public class PracticeInfoMsg
	{
		[ProtoMember(1)]
		public uint level_id;
		[ProtoMember(2)]
		public uint level_max;
		[ProtoMember(3)]
		public uint level_num;
	}

	[ProtoContract]
	public class PracticeInfoReq
	{
		[ProtoMember(1)]
		public uint level_id;
	}

	/// <summary>
	/// Each PushSingleMsg carries int index and int time, so a negative time is still representable
	/// and costs ten bytes.
	/// </summary>
	[ProtoContract]
	public class PushMsg
	{
		[ProtoMember(1)]
		public List<PushMsg.PushSingleMsg> push = new List<PushMsg.PushSingleMsg>();

		[ProtoContract]
		public class PushSingleMsg
		{
			[ProtoMember(1)]
			public int index;
			[ProtoMember(2)]
			public int time;
		}
	}

	[ProtoContract]
	public class ReqCompensation
	{
		[ProtoMember(1)]
		public int type;
	}

	[ProtoContract]
	public class ReqSignin
	{
		[ProtoMember(1)]
		public int day;
	}

	/// <summary>
	/// is_got and is_show are bool, so false is never written. A payload where every member is zero
	/// or false serializes to zero bytes.
	/// </summary>
	[ProtoContract]
	public class RspSigninInfo
	{
		[ProtoMember(1)]
		public int compensation_day;
		[ProtoMember(2)]
		public int cycle;
		[ProtoMember(3)]
		public int day;
		[ProtoMember(4)]
		public bool is_got;
		[ProtoMember(5)]
		public bool is_show;
		[ProtoMember(6)]
		public int next_refresh;
	}

	[ProtoContract]
	public class StoneSaleBoxMsg
	{
	}

	[ProtoContract]
	public class StoneSaleBoxReq
	{
		[ProtoMember(1)]
		public uint item_index;
		[ProtoMember(2)]
		public uint item_num;
	}

	/// <summary>
	/// Only the nested item list is carried. Its entries match DailyDiscountInfoMsg.item on the
	/// wire, but there is no day member.
	/// </summary>
	[ProtoContract]
	public class StoneSaleInfoMsg
	{
		[ProtoMember(1)]
		public List<StoneSaleInfoMsg.item> items = new List<StoneSaleInfoMsg.item>();

		[ProtoContract]
		public class item
		{
			[ProtoMember(1)]
			public uint index;
			[ProtoMember(2)]
			public uint num;
		}
	}

	[ProtoContract]
	public class StoneSaleInfoReq
	{
	}

	/// <summary>
	/// VenusLoveInfoMsg and VenusLoveMsg declare the same three uint members at the same tags, so
	/// their payloads are interchangeable.
	/// </summary>
	[ProtoContract]
	public class VenusLoveInfoMsg
	{
		[ProtoMember(1)]
		public uint first;
		[ProtoMember(2)]
		public uint remain;
		[ProtoMember(3)]
		public uint second;
	}

	/// <summary>
	/// VenusLoveInfoReq and VenusLoveReq are both empty, so on the wire they look identical to each
	/// other and to every other empty message here.
	/// </summary>
	[ProtoContract]
	public class VenusLoveInfoReq
	{
	}

	[ProtoContract]
	public class VenusLoveMsg
	{
		[ProtoMember(1)]
		public uint first;
		[ProtoMember(2)]
		public uint remain;
		[ProtoMember(3)]
		public uint second;
	}

	[ProtoContract]
	public class VenusLoveReq
	{
	}
}
