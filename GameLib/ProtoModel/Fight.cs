// SoulProtocol messages: Fight
using System.Collections.Generic;
using ProtoBuf;

namespace SoulProtocol
{
	/// <summary>
	/// buff_ids is an unpacked repeated uint at tag 1, and the single id sits at tag 2.
	/// </summary>
	[ProtoContract]
	public class AddBuffReq
	{
		[ProtoMember(1)]
		public List<uint> buff_ids = new List<uint>();
		[ProtoMember(2)]
		public uint id;
	}

	/// <summary>
	/// BlinkMsg and BlinkReq have identical layouts: uint id at tag 1 and a nested PVector2 pos at
	/// tag 2, which is omitted when null.
	/// </summary>
	[ProtoContract]
	public class BlinkMsg
	{
		[ProtoMember(1)]
		public uint id;
		[ProtoMember(2)]
		public PVector2 pos;
	}

	[ProtoContract]
	public class BlinkReq
	{
		[ProtoMember(1)]
		public uint id;
		[ProtoMember(2)]
		public PVector2 pos;
	}

	[ProtoContract]
	public class CalcBuffReq
	{
		[ProtoMember(1)]
		public uint buffId;
		[ProtoMember(2)]
		public uint index;
		[ProtoMember(3)]
		public uint objId;
	}

	/// <summary>
	/// caster and hurt_infos use the same tags as in HurtInfosMsg, but tag 3 here is seed while
	/// HurtInfosMsg puts skill_stage_id there. Parsing one type as the other would land seed in
	/// skill_stage_id.
	/// </summary>
	[ProtoContract]
	public class CalcHurtReq
	{
		[ProtoMember(1)]
		public PHurtInfo caster;
		[ProtoMember(2)]
		public List<PHurtInfo> hurt_infos = new List<PHurtInfo>();
		/// <summary>
		/// seed is a uint, so it covers 0 to uint.MaxValue. Zero is not transmitted and reads back
		/// as zero.
		/// </summary>
		[ProtoMember(3)]
		public uint seed;
		[ProtoMember(4)]
		public uint skill_id;
		[ProtoMember(5)]
		public uint skill_stage_id;
	}

	[ProtoContract]
	public class CallMonsterEnterMsg
	{
		[ProtoMember(1)]
		public List<uint> ids = new List<uint>();
	}

	[ProtoContract]
	public class CallMonsterEnterReq
	{
		[ProtoMember(1)]
		public List<uint> ids = new List<uint>();
		[ProtoMember(2)]
		public uint owner_id;
	}

	[ProtoContract]
	public class CallMonsterIdsMsg
	{
		[ProtoMember(1)]
		public uint actor_id;
		[ProtoMember(2)]
		public List<uint> ids = new List<uint>();
		[ProtoMember(3)]
		public uint owner_id;
	}

	[ProtoContract]
	public class DelBuffReq
	{
		[ProtoMember(1)]
		public uint buffId;
		[ProtoMember(2)]
		public uint objId;
	}

	/// <summary>
	/// DropItemMsg and PickItemMsg share one layout, a repeated PItem at tag 1.
	/// </summary>
	[ProtoContract]
	public class DropItemMsg
	{
		[ProtoMember(1)]
		public List<PItem> items = new List<PItem>();
	}

	/// <summary>
	/// A float member is written as a fixed 32-bit value, so it always takes four bytes when
	/// non-zero.
	/// </summary>
	[ProtoContract]
	public class FightStartMsg
	{
		[ProtoMember(1)]
		public float time;
	}

	[ProtoContract]
	public class HitTimeMsg
	{
		[ProtoMember(1)]
		public uint coin;
	}

	/// <summary>
	/// times is a byte, which caps the count a sender can express at 255. protobuf-net writes it as
	/// a varint.
	/// </summary>
	[ProtoContract]
	public class HitTimeReq
	{
		[ProtoMember(1)]
		public uint id;
		[ProtoMember(2)]
		public byte times;
	}

	[ProtoContract]
	public class HurtInfosMsg
	{
		[ProtoMember(1)]
		public PHurtInfo caster;
		[ProtoMember(2)]
		public List<PHurtInfo> hurt_infos = new List<PHurtInfo>();
		[ProtoMember(3)]
		public uint skill_stage_id;
	}

	[ProtoContract]
	public class NotifyMsg
	{
		[ProtoMember(1)]
		public string msg;
	}

	/// <summary>
	/// hp, mp and sp are uint, so none of them can go negative. pos is a nested PVector2 that stays
	/// null when absent.
	/// </summary>
	[ProtoContract]
	public class PHurtInfo
	{
		[ProtoMember(1)]
		public uint hp;
		[ProtoMember(2)]
		public uint id;
		[ProtoMember(3)]
		public uint index;
		[ProtoMember(4)]
		public uint mp;
		[ProtoMember(5)]
		public PVector2 pos;
		[ProtoMember(6)]
		public uint sp;
	}

	/// <summary>
	/// num is a signed int while the two ids are uint. pos is optional and null when missing.
	/// </summary>
	[ProtoContract]
	public class PItem
	{
		[ProtoMember(1)]
		public uint id;
		[ProtoMember(2)]
		public uint item_id;
		[ProtoMember(3)]
		public int num;
		[ProtoMember(4)]
		public PVector2 pos;
	}

	[ProtoContract]
	public class PauseMsg
	{
		/// <summary>
		/// timeRemain is a float written as a fixed 32-bit value. PauseReq carries an int state
		/// instead.
		/// </summary>
		[ProtoMember(1)]
		public float timeRemain;
	}

	[ProtoContract]
	public class PauseReq
	{
		[ProtoMember(1)]
		public int state;
	}

	[ProtoContract]
	public class PickItemMsg
	{
		[ProtoMember(1)]
		public List<PItem> items = new List<PItem>();
	}

	[ProtoContract]
	public class PickItemReq
	{
		[ProtoMember(1)]
		public List<uint> ids = new List<uint>();
	}

	/// <summary>
	/// ReliveMsg and ReliveReq are both a single uint id at tag 1, so their payloads are identical.
	/// </summary>
	[ProtoContract]
	public class ReliveMsg
	{
		[ProtoMember(1)]
		public uint id;
	}

	[ProtoContract]
	public class ReliveReq
	{
		[ProtoMember(1)]
		public uint id;
	}

	/// <summary>
	/// Scalars come first, then items at tag 3 and vipitems at tag 8, both using ResultMsg.Item
	/// with uint id and num. target is an unpacked repeated int.
	/// </summary>
	[ProtoContract]
	public class ResultMsg
	{
		[ProtoMember(1)]
		public int exp;
		[ProtoMember(2)]
		public int gold;
		[ProtoMember(3)]
		public List<ResultMsg.Item> items = new List<ResultMsg.Item>();
		[ProtoMember(4)]
		public int passTime;
		[ProtoMember(5)]
		public int ret;
		[ProtoMember(6)]
		public uint rewardId;
		[ProtoMember(7)]
		public List<int> target = new List<int>();
		[ProtoMember(8)]
		public List<ResultMsg.Item> vipitems = new List<ResultMsg.Item>();

		[ProtoContract]
		public class Item
		{
			[ProtoMember(1)]
			public uint id;
			[ProtoMember(2)]
			public uint num;
		}
	}

	[ProtoContract]
	public class RoundOverMsg
	{
		[ProtoMember(1)]
		public int curRound;
	}

	[ProtoContract]
	public class SpawnMonsterReq
	{
		[ProtoMember(1)]
		public int spawnType;
	}

	/// <summary>
	/// actor is a single nested message. When it is null the whole payload is empty.
	/// </summary>
	[ProtoContract]
	public class UseSkillDeformMsg
	{
		[ProtoMember(1)]
		public UseSkillDeformMsg.Actor actor;

		[ProtoContract]
		public class Actor
		{
			[ProtoMember(1)]
			public uint actor_id;
			[ProtoMember(2)]
			public uint id;
		}
	}

	[ProtoContract]
	public class UseSkillDeformReq
	{
		[ProtoMember(1)]
		public uint id;
	}

	/// <summary>
	/// UseSkillReq inserts loc at tag 3, which moves pos to tag 4 and skill_id to tag 5. Only tags
	/// 1 and 2 match between this type and the request.
	/// </summary>
	[ProtoContract]
	public class UseSkillMsg
	{
		[ProtoMember(1)]
		public PVector2 dir;
		[ProtoMember(2)]
		public uint id;
		[ProtoMember(3)]
		public PVector2 pos;
		[ProtoMember(4)]
		public uint skill_id;
	}

	[ProtoContract]
	public class UseSkillReq
	{
		[ProtoMember(1)]
		public PVector2 dir;
		[ProtoMember(2)]
		public uint id;
		[ProtoMember(3)]
		public PVector2 loc;
		[ProtoMember(4)]
		public PVector2 pos;
		[ProtoMember(5)]
		public uint skill_id;
	}
}
