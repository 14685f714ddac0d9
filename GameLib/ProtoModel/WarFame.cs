// SoulProtocol messages: WarFame
using System.Collections.Generic;
using ProtoBuf;

namespace SoulProtocol
{
	/// <summary>
	/// PReport is carried singly by PWarFameFightDoneRsp and as a list by PWarFameReportRsq.
	/// </summary>
	[ProtoContract]
	public class PReport
	{
		[ProtoMember(1)]
		public uint index;
		[ProtoMember(2)]
		public string nick;
		[ProtoMember(3)]
		public int period;
		[ProtoMember(4)]
		public int rank;
		[ProtoMember(5)]
		public int state;
		[ProtoMember(6)]
		public int type;
	}

	[ProtoContract]
	public class PWarFameBeforeReq
	{
		[ProtoMember(1)]
		public uint time;
	}

	[ProtoContract]
	public class PWarFameBeforeRsp
	{
		[ProtoMember(1)]
		public List<PWarFameBeforeRsp.LastTitle> list = new List<PWarFameBeforeRsp.LastTitle>();
		[ProtoMember(2)]
		public uint time;

		[ProtoContract]
		public class LastTitle
		{
			/// <summary>
			/// period is uint here, while PWarFameDayRsp and PWarFameGuessInfoRsp carry period as
			/// int.
			/// </summary>
			[ProtoMember(1)]
			public uint period;
			/// <summary>
			/// Three PWarFameRole slots at tags 2 to 4; any of them reads back null when omitted.
			/// </summary>
			[ProtoMember(2)]
			public PWarFameRole role1;
			[ProtoMember(3)]
			public PWarFameRole role2;
			[ProtoMember(4)]
			public PWarFameRole role3;
		}
	}

	[ProtoContract]
	public class PWarFameCourseReq
	{
		[ProtoMember(1)]
		public uint period;
	}

	[ProtoContract]
	public class PWarFameCourseRsp
	{
		[ProtoMember(1)]
		public uint period;
		[ProtoMember(2)]
		public List<PWarFameCourseRsp.Role> players = new List<PWarFameCourseRsp.Role>();
		[ProtoMember(3)]
		public uint title;
		/// <summary>
		/// Five separate lists at tags 4 to 8 instead of one nested list, so adding a sixth needs a
		/// new member and tag.
		/// </summary>
		[ProtoMember(4)]
		public List<uint> win1 = new List<uint>();
		[ProtoMember(5)]
		public List<uint> win2 = new List<uint>();
		[ProtoMember(6)]
		public List<uint> win3 = new List<uint>();
		[ProtoMember(7)]
		public List<uint> win4 = new List<uint>();
		[ProtoMember(8)]
		public List<uint> win5 = new List<uint>();

		[ProtoContract]
		public class Role
		{
			[ProtoMember(1)]
			public string nick;
			[ProtoMember(2)]
			public uint rank;
		}
	}

	[ProtoContract]
	public class PWarFameDayReq
	{
		[ProtoMember(1)]
		public uint day;
	}

	[ProtoContract]
	public class PWarFameDayRsp
	{
		/// <summary>
		/// last and title are both full PWarFameRole messages with their own avatar and partner,
		/// and teams holds PWarFameFightTeam entries that each nest two more.
		/// </summary>
		[ProtoMember(1)]
		public PWarFameRole last;
		[ProtoMember(2)]
		public int period;
		[ProtoMember(3)]
		public List<PWarFameFightTeam> teams = new List<PWarFameFightTeam>();
		[ProtoMember(4)]
		public PWarFameRole title;
		[ProtoMember(5)]
		public uint today;
	}

	[ProtoContract]
	public class PWarFameFightDoneRsp
	{
		[ProtoMember(1)]
		public PReport info;
	}

	[ProtoContract]
	public class PWarFameFightTeam
	{
		[ProtoMember(1)]
		public PWarFameRole role1;
		[ProtoMember(2)]
		public PWarFameRole role2;
		[ProtoMember(3)]
		public int state;
		[ProtoMember(4)]
		public uint teamId;
		/// <summary>
		/// winner is a uint at tag 5, the same type as the role ids and teamId.
		/// </summary>
		[ProtoMember(5)]
		public uint winner;
	}

	[ProtoContract]
	public class PWarFameGuessInfoReq
	{
		[ProtoMember(1)]
		public uint day;
		[ProtoMember(2)]
		public uint teamId;
	}

	[ProtoContract]
	public class PWarFameGuessInfoRsp
	{
		[ProtoMember(1)]
		public uint num;
		[ProtoMember(2)]
		public int period;
		[ProtoMember(3)]
		public PWarFameFightTeam team;
		[ProtoMember(4)]
		public int times;
		[ProtoMember(5)]
		public uint today;
	}

	[ProtoContract]
	public class PWarFameGuessReq
	{
		[ProtoMember(1)]
		public uint id;
	}

	/// <summary>
	/// The type names PWarFameReportRsq and PWarFameReqortReq are used as they stand; the classes
	/// are matched by name in code, and only the tag numbers cross the wire.
	/// </summary>
	[ProtoContract]
	public class PWarFameReportRsq
	{
		[ProtoMember(1)]
		public List<PReport> reports = new List<PReport>();
		[ProtoMember(2)]
		public uint time;
	}

	[ProtoContract]
	public class PWarFameReqortReq
	{
		[ProtoMember(1)]
		public uint time;
	}

	[ProtoContract]
	public class PWarFameRewardListRsq
	{
		[ProtoMember(1)]
		public List<PWarFameRewardListRsq.PReward> rewards = new List<PWarFameRewardListRsq.PReward>();

		[ProtoContract]
		public class PReward
		{
			[ProtoMember(1)]
			public uint index;
			[ProtoMember(2)]
			public bool isGet;
			[ProtoMember(3)]
			public uint period;
		}
	}

	[ProtoContract]
	public class PWarFameRewardReq
	{
		[ProtoMember(1)]
		public uint index;
		[ProtoMember(2)]
		public uint period;
	}

	/// <summary>
	/// PWarFameRole is nested in LastTitle, PWarFameFightTeam and PWarFameDayRsp, so a tag change
	/// here alters all of them.
	/// </summary>
	[ProtoContract]
	public class PWarFameRole
	{
		[ProtoMember(1)]
		public PAvatar avatar;
		[ProtoMember(2)]
		public uint force;
		[ProtoMember(3)]
		public uint id;
		[ProtoMember(4)]
		public string nick;
		[ProtoMember(5)]
		public PWarFameRole.Partner partner;
		/// <summary>
		/// supporter is a repeated uint list at tag 6 and starts empty.
		/// </summary>
		[ProtoMember(6)]
		public List<uint> supporter = new List<uint>();
		[ProtoMember(7)]
		public uint tid;

		[ProtoContract]
		public class Partner
		{
			[ProtoMember(1)]
			public uint actor_id;
			[ProtoMember(2)]
			public uint combat;
			[ProtoMember(3)]
			public string nick;
		}
	}

	[ProtoContract]
	public class PWarFameTipsRsp
	{
		[ProtoMember(1)]
		public int state;
	}

	[ProtoContract]
	public class PWarFameToEnterRsp
	{
		[ProtoMember(1)]
		public int period;
		[ProtoMember(2)]
		public int today;
	}

	/// <summary>
	/// The tags follow alphabetical names: first is 1, three is 2 and two is 3. Readers must match
	/// by member name, not by tag order.
	/// </summary>
	[ProtoContract]
	public class PWarFameTopThreeRsp
	{
		[ProtoMember(1)]
		public uint first;
		[ProtoMember(2)]
		public uint three;
		[ProtoMember(3)]
		public uint two;
	}

	[ProtoContract]
	public class PWarFameWaitRsp
	{
	}
}
