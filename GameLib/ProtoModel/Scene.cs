// SoulProtocol messages: Scene
using System.Collections.Generic;
using ProtoBuf;

namespace SoulProtocol
{
	/// <summary>
	/// Each ProtoMember number is the field's tag on the wire. A reader matches data by these
	/// numbers, not by field names or order, so renumbering a member makes older encoded data land
	/// in the wrong field or be skipped.
	/// </summary>
	[ProtoContract]
	public class BuyEliteMsg
	{
		[ProtoMember(1)]
		public int buyEliteCount;
		[ProtoMember(2)]
		public int buyEliteCountMax;
		[ProtoMember(3)]
		public int count;
		[ProtoMember(4)]
		public int maxCount;
		[ProtoMember(5)]
		public uint stageId;
	}

	/// <summary>
	/// With protobuf-net's default handling, an int or uint field equal to 0 is not written. After
	/// decoding, a zero value and an absent value therefore look the same.
	/// </summary>
	[ProtoContract]
	public class BuyEliteReq
	{
		[ProtoMember(1)]
		public uint stageId;
		[ProtoMember(2)]
		public int time;
	}

	[ProtoContract]
	public class BuyEpMsg
	{
		[ProtoMember(1)]
		public uint ep;
		[ProtoMember(2)]
		public uint epcount;
		[ProtoMember(3)]
		public uint epcountmax;
		[ProtoMember(4)]
		public uint epmax;
		[ProtoMember(5)]
		public uint eptotal;
	}

	/// <summary>
	/// The int fields use protobuf-net's default varint encoding, in which a negative value takes
	/// ten bytes on the wire.
	/// </summary>
	[ProtoContract]
	public class BuyEpReq
	{
		[ProtoMember(1)]
		public int times;
	}

	[ProtoContract]
	public class EnterSceneReq
	{
		[ProtoMember(1)]
		public uint scene_id;
	}

	/// <summary>
	/// Reference fields such as avatar, the three positions and the strings stay null when the
	/// sender omitted them, so readers must check them before use.
	/// </summary>
	[ProtoContract]
	public class EnterSightMsg
	{
		[ProtoMember(1)]
		public PAvatar avatar;
		[ProtoMember(2)]
		public PVector2 curPos;
		[ProtoMember(3)]
		public PVector2 desPos;
		[ProtoMember(4)]
		public PVector2 dir;
		[ProtoMember(5)]
		public string guild_name;
		/// <summary>
		/// The list is created up front because protobuf-net adds decoded items to the existing
		/// collection. This keeps honor non-null even when no entries arrive, and an empty list
		/// writes nothing.
		/// </summary>
		[ProtoMember(6)]
		public List<uint> honor = new List<uint>();
		[ProtoMember(7)]
		public uint id;
		[ProtoMember(8)]
		public string nick;
		[ProtoMember(9)]
		public uint partner;
		[ProtoMember(10)]
		public uint speed;
		[ProtoMember(11)]
		public uint tid;
		[ProtoMember(12)]
		public uint vipbadgelv;
	}

	[ProtoContract]
	public class EnterStageReq
	{
		[ProtoMember(1)]
		public uint stageId;
	}

	[ProtoContract]
	public class ExpExchangeMsg
	{
		[ProtoMember(1)]
		public uint exp;
		[ProtoMember(2)]
		public int gold;
	}

	[ProtoContract]
	public class ExpExchangeNotifyMsg
	{
		[ProtoMember(1)]
		public uint click;
	}

	/// <summary>
	/// With no members, an instance encodes to an empty body and carries no data of its own.
	/// </summary>
	[ProtoContract]
	public class ExpExchangeReq
	{
	}

	[ProtoContract]
	public class InitEnterMsg
	{
		/// <summary>
		/// Each PActorInfo in actors is a nested message with its own attributes, avatar and skill
		/// list, so one InitEnterMsg grows with every actor added.
		/// </summary>
		[ProtoMember(1)]
		public List<PActorInfo> actors = new List<PActorInfo>();
	}

	[ProtoContract]
	public class MoveMsg
	{
		[ProtoMember(1)]
		public PVector2 endPos;
		[ProtoMember(2)]
		public uint id;
		[ProtoMember(3)]
		public PVector2 startPos;
	}

	/// <summary>
	/// MoveReq uses the same tags and types as MoveMsg, so the bytes of one decode as the other
	/// with identical field values.
	/// </summary>
	[ProtoContract]
	public class MoveReq
	{
		[ProtoMember(1)]
		public PVector2 endPos;
		[ProtoMember(2)]
		public uint id;
		[ProtoMember(3)]
		public PVector2 startPos;
	}

	[ProtoContract]
	public class NotifyUpdateMsg
	{
		[ProtoMember(1)]
		public int args;
		[ProtoMember(2)]
		public PAvatar avatar;
		[ProtoMember(3)]
		public string guild_name;
		[ProtoMember(4)]
		public List<uint> honor = new List<uint>();
		[ProtoMember(5)]
		public int partner_model;
		[ProtoMember(6)]
		public uint role_id;
		[ProtoMember(7)]
		public int vipbadgelv;
	}

	[ProtoContract]
	public class OutSightMsg
	{
		[ProtoMember(1)]
		public uint obj_id;
	}

	/// <summary>
	/// All 25 members are int under tags 1 to 25. New attributes need unused tag numbers so
	/// existing data still decodes into the same fields.
	/// </summary>
	[ProtoContract]
	public class PActorAttr
	{
		[ProtoMember(1)]
		public int crit;
		[ProtoMember(2)]
		public int darkatk;
		[ProtoMember(3)]
		public int darkdef;
		[ProtoMember(4)]
		public int dodge;
		[ProtoMember(5)]
		public int exp;
		[ProtoMember(6)]
		public int hit;
		[ProtoMember(7)]
		public int holyatk;
		[ProtoMember(8)]
		public int holydef;
		[ProtoMember(9)]
		public int hp;
		[ProtoMember(10)]
		public int hpmax;
		[ProtoMember(11)]
		public int level;
		[ProtoMember(12)]
		public int matk;
		[ProtoMember(13)]
		public int mdef;
		[ProtoMember(14)]
		public int mp;
		[ProtoMember(15)]
		public int mpmax;
		[ProtoMember(16)]
		public int natureatk;
		[ProtoMember(17)]
		public int naturedef;
		[ProtoMember(18)]
		public int parry;
		[ProtoMember(19)]
		public int patk;
		[ProtoMember(20)]
		public int pdef;
		[ProtoMember(21)]
		public int sp;
		[ProtoMember(22)]
		public int speed;
		[ProtoMember(23)]
		public int spmax;
		[ProtoMember(24)]
		public int weakatk;
		[ProtoMember(25)]
		public int weakdef;
	}

	[ProtoContract]
	public class PActorInfo
	{
		[ProtoMember(1)]
		public uint actor_id;
		[ProtoMember(2)]
		public uint actor_type;
		[ProtoMember(3)]
		public PActorAttr attr;
		[ProtoMember(4)]
		public PAvatar avatar;
		[ProtoMember(5)]
		public uint camp;
		[ProtoMember(6)]
		public uint id;
		[ProtoMember(7)]
		public string nick;
		[ProtoMember(8)]
		public uint parent_id;
		[ProtoMember(9)]
		public PVector2 pos;
		/// <summary>
		/// Decoding a PActorInfo whose attr or avatar was omitted leaves those fields null, while
		/// skills is still an empty list.
		/// </summary>
		[ProtoMember(10)]
		public List<PSkill> skills = new List<PSkill>();
	}

	[ProtoContract]
	public class PAvatar
	{
		[ProtoMember(1)]
		public int body;
		[ProtoMember(2)]
		public int body_advance;
		[ProtoMember(3)]
		public int body_level;
		[ProtoMember(4)]
		public int head;
		[ProtoMember(5)]
		public int left_hand;
		[ProtoMember(6)]
		public int mount;
		[ProtoMember(7)]
		public int pendant;
		[ProtoMember(8)]
		public int right_hand;
		[ProtoMember(9)]
		public int right_hand_advance;
		[ProtoMember(10)]
		public int right_hand_level;
	}

	[ProtoContract]
	public class PSkill
	{
		[ProtoMember(1)]
		public uint id;
		/// <summary>
		/// Each entry of infos is a separate PSkill.Info message, decoded in the order it was
		/// written.
		/// </summary>
		[ProtoMember(2)]
		public List<PSkill.Info> infos = new List<PSkill.Info>();
		[ProtoMember(3)]
		public uint slot;

		/// <summary>
		/// Info is nested in PSkill only as a C# type. On the wire it is an ordinary embedded
		/// message whose tags 1 to 3 are independent of PSkill's own tags.
		/// </summary>
		[ProtoContract]
		public class Info
		{
			[ProtoMember(1)]
			public uint id;
			[ProtoMember(2)]
			public uint lv;
			[ProtoMember(3)]
			public int slot;
		}
	}

	[ProtoContract]
	public class PStageInfo
	{
		[ProtoMember(1)]
		public int buy_elite;
		[ProtoMember(2)]
		public int buy_elite_max;
		[ProtoMember(3)]
		public int count;
		[ProtoMember(4)]
		public uint id;
		[ProtoMember(5)]
		public int max_count;
		[ProtoMember(6)]
		public int state;
		/// <summary>
		/// target is a repeated int written unpacked by default in protobuf-net, with one tag per
		/// value, so each element costs a tag byte plus its varint.
		/// </summary>
		[ProtoMember(7)]
		public List<int> target = new List<int>();
	}

	/// <summary>
	/// x and y are floats, each written as a fixed four-byte value, so small coordinates encode no
	/// shorter. A PVector2 field that was omitted decodes as null rather than as (0, 0).
	/// </summary>
	[ProtoContract]
	public class PVector2
	{
		[ProtoMember(1)]
		public float x;
		[ProtoMember(2)]
		public float y;
	}

	[ProtoContract]
	public class PlayerExitMsg
	{
		[ProtoMember(1)]
		public int obj_id;
	}

	[ProtoContract]
	public class RefreshCombatMsg
	{
		[ProtoMember(1)]
		public uint combat;
		[ProtoMember(2)]
		public int who;
	}

	[ProtoContract]
	public class ResetLocationMsg
	{
		[ProtoMember(1)]
		public PVector2 cur;
		[ProtoMember(2)]
		public PVector2 des;
	}

	[ProtoContract]
	public class RoleLevelUpMsg
	{
		[ProtoMember(1)]
		public int curLvl;
		[ProtoMember(2)]
		public int preLvl;
	}

	[ProtoContract]
	public class StageInfoMsg
	{
		[ProtoMember(1)]
		public uint curStageId;
		[ProtoMember(2)]
		public int practise_max;
		[ProtoMember(3)]
		public int practise_num;
		[ProtoMember(4)]
		public List<PStageInfo> stages = new List<PStageInfo>();
	}

	[ProtoContract]
	public class StageInfoReq
	{
		[ProtoMember(1)]
		public uint enterId;
	}

	/// <summary>
	/// An item pairs a type string with a uint amount. If str_type is omitted, the field is left
	/// null after decoding.
	/// </summary>
	[ProtoContract]
	public class StageReward
	{
		[ProtoMember(1)]
		public uint i_value;
		[ProtoMember(2)]
		public string str_type;
	}

	[ProtoContract]
	public class StageRewardRsp
	{
		[ProtoMember(1)]
		public uint csvid;
		/// <summary>
		/// Entries in items come back in the order they were written, since repeated fields are
		/// decoded in sequence.
		/// </summary>
		[ProtoMember(2)]
		public List<StageReward> items = new List<StageReward>();
	}

	/// <summary>
	/// posx and posy are carried as two loose floats rather than a PVector2, so they default to 0
	/// instead of null when omitted.
	/// </summary>
	[ProtoContract]
	public class SummonActorReq
	{
		[ProtoMember(1)]
		public int camp;
		[ProtoMember(2)]
		public uint followid;
		[ProtoMember(3)]
		public List<uint> ids = new List<uint>();
		[ProtoMember(4)]
		public float posx;
		[ProtoMember(5)]
		public float posy;
		[ProtoMember(6)]
		public uint triggerid;
	}

	[ProtoContract]
	public class TransferSceneMsg
	{
		[ProtoMember(1)]
		public PVector2 pos;
		[ProtoMember(2)]
		public uint scene_id;
	}

	[ProtoContract]
	public class TransferSceneReq
	{
		[ProtoMember(1)]
		public uint scene_id;
	}

	/// <summary>
	/// The ep-related fields mirror those of BuyEpMsg but are int instead of uint and sit under
	/// different tags, so neither message can be decoded as the other.
	/// </summary>
	[ProtoContract]
	public class UpEconomyMsg
	{
		[ProtoMember(1)]
		public int common;
		[ProtoMember(2)]
		public int coupon;
		[ProtoMember(3)]
		public int cowwool;
		[ProtoMember(4)]
		public int credit;
		[ProtoMember(5)]
		public int diamond;
		[ProtoMember(6)]
		public int ep;
		[ProtoMember(7)]
		public int epcount;
		[ProtoMember(8)]
		public int epcountmax;
		[ProtoMember(9)]
		public int epmax;
		[ProtoMember(10)]
		public int gold;
		[ProtoMember(11)]
		public int goldcowwool;
		[ProtoMember(12)]
		public int mind;
		[ProtoMember(13)]
		public int soulsp;
		[ProtoMember(14)]
		public int starsoul;
		[ProtoMember(15)]
		public int token;
	}
}
