// SoulProtocol messages: Qualifying
using System.Collections.Generic;
using ProtoBuf;

namespace SoulProtocol
{
	/// <summary>
	/// Defines protobuf-net contracts for a ranked challenge mode: challenger lists, fight counts
	/// and cooldown resets, credit and exchange, point and chart rankings, and fight and global
	/// logs. QualifyingMsg is the main snapshot, holding Challenger entries with an embedded
	/// Partner and a list of GlobalLog entries. GlobalLogUpdate reuses QualifyingMsg.GlobalLog to
	/// push a single log, and UpdateChallengeMsg resends challengers through its own nested types.
	/// BuyFightCountMsg carries the four uint count fields that QualifyingMsg holds at tags 4 to 7.
	/// </summary>
	[ProtoContract]
	public class BuyFightCountMsg
	{
		[ProtoMember(1)]
		public uint count;
		[ProtoMember(2)]
		public uint count_buy;
		[ProtoMember(3)]
		public uint count_buy_max;
		[ProtoMember(4)]
		public uint count_max;
	}

	[ProtoContract]
	public class BuyFightCountReq
	{
	}

	[ProtoContract]
	public class ChallengeMsg
	{
		[ProtoMember(1)]
		public uint cd;
		[ProtoMember(2)]
		public uint count;
		[ProtoMember(3)]
		public uint scene;
	}

	[ProtoContract]
	public class ChallengeReq
	{
		[ProtoMember(1)]
		public uint id;
	}

	/// <summary>
	/// ChartsInfoMsg.Info and PointInfoMsg.Info both use tags 1 to 7, but they differ. Force is
	/// uint here and int there, and tags 4 and 5 hold level and name here but name and point there.
	/// </summary>
	[ProtoContract]
	public class ChartsInfoMsg
	{
		[ProtoMember(1)]
		public List<ChartsInfoMsg.Info> info = new List<ChartsInfoMsg.Info>();

		[ProtoContract]
		public class Info
		{
			[ProtoMember(1)]
			public PAvatar avatar;
			[ProtoMember(2)]
			public uint force;
			[ProtoMember(3)]
			public uint id;
			[ProtoMember(4)]
			public uint level;
			[ProtoMember(5)]
			public string name;
			[ProtoMember(6)]
			public uint rank;
			[ProtoMember(7)]
			public uint tid;
		}
	}

	[ProtoContract]
	public class ChartsInfoReq
	{
	}

	[ProtoContract]
	public class ChartsRoleMsg
	{
		/// <summary>
		/// Each ranking list is paired with a uint rank at the following tag: force at 1 and 2,
		/// level at 3 and 4, partner at 5 and 6, and soul at 7 and 8.
		/// </summary>
		[ProtoMember(1)]
		public List<RoleRankInfo> force_list = new List<RoleRankInfo>();
		[ProtoMember(2)]
		public uint force_rank;
		[ProtoMember(3)]
		public List<RoleRankInfo> level_list = new List<RoleRankInfo>();
		[ProtoMember(4)]
		public uint level_rank;
		[ProtoMember(5)]
		public List<RoleRankInfo> partner_list = new List<RoleRankInfo>();
		[ProtoMember(6)]
		public uint partner_rank;
		[ProtoMember(7)]
		public List<SoulRankInfo> soul_list = new List<SoulRankInfo>();
		[ProtoMember(8)]
		public uint soul_rank;
	}

	/// <summary>
	/// CreditUpdate and FetchCreditMsg have identical tags and types, so either can decode the
	/// other's bytes.
	/// </summary>
	[ProtoContract]
	public class CreditUpdate
	{
		[ProtoMember(1)]
		public uint credit;
		[ProtoMember(2)]
		public uint credit_max;
	}

	[ProtoContract]
	public class ExchangeInfoMsg
	{
		[ProtoMember(1)]
		public List<ExchangeInfoMsg.Info> info = new List<ExchangeInfoMsg.Info>();
		[ProtoMember(2)]
		public uint rank;

		[ProtoContract]
		public class Info
		{
			[ProtoMember(1)]
			public uint id;
			[ProtoMember(2)]
			public uint num;
		}
	}

	[ProtoContract]
	public class ExchangeInfoReq
	{
	}

	[ProtoContract]
	public class ExchangeMsg
	{
		[ProtoMember(1)]
		public uint id;
		[ProtoMember(2)]
		public uint num;
	}

	[ProtoContract]
	public class ExchangeReq
	{
		[ProtoMember(1)]
		public uint id;
	}

	[ProtoContract]
	public class FetchCreditMsg
	{
		[ProtoMember(1)]
		public uint credit;
		[ProtoMember(2)]
		public uint credit_max;
	}

	[ProtoContract]
	public class FetchCreditReq
	{
	}

	[ProtoContract]
	public class FightLogMsg
	{
		[ProtoMember(1)]
		public List<FightLogMsg.Log> logs = new List<FightLogMsg.Log>();

		[ProtoContract]
		public class Log
		{
			[ProtoMember(1)]
			public uint dir;
			[ProtoMember(2)]
			public uint logType;
			[ProtoMember(3)]
			public string name;
			[ProtoMember(4)]
			public uint rank;
			[ProtoMember(5)]
			public uint time;
		}
	}

	[ProtoContract]
	public class FightLogReq
	{
	}

	[ProtoContract]
	public class GlobalLogUpdate
	{
		/// <summary>
		/// Holds a single embedded GlobalLog rather than a list. A null logs value is omitted and
		/// decodes as null.
		/// </summary>
		[ProtoMember(1)]
		public QualifyingMsg.GlobalLog logs;
	}

	[ProtoContract]
	public class PlayerbackReportReq
	{
		[ProtoMember(1)]
		public uint id;
	}

	/// <summary>
	/// time at tag 2 is a uint, the same type as PointInfoReq.time.
	/// </summary>
	[ProtoContract]
	public class PointInfoMsg
	{
		[ProtoMember(1)]
		public List<PointInfoMsg.Info> info = new List<PointInfoMsg.Info>();
		[ProtoMember(2)]
		public uint time;

		[ProtoContract]
		public class Info
		{
			[ProtoMember(1)]
			public PAvatar avatar;
			[ProtoMember(2)]
			public int force;
			[ProtoMember(3)]
			public uint id;
			[ProtoMember(4)]
			public string name;
			[ProtoMember(5)]
			public int point;
			[ProtoMember(6)]
			public uint rank;
			[ProtoMember(7)]
			public uint tid;
		}
	}

	[ProtoContract]
	public class PointInfoReq
	{
		[ProtoMember(1)]
		public uint time;
	}

	/// <summary>
	/// All four fields are signed ints, so a negative point or rank is encoded as a ten-byte
	/// varint.
	/// </summary>
	[ProtoContract]
	public class PointMainMsg
	{
		[ProtoMember(1)]
		public int lastpoint;
		[ProtoMember(2)]
		public int lastrank;
		[ProtoMember(3)]
		public int mypoint;
		[ProtoMember(4)]
		public int myrank;
	}

	[ProtoContract]
	public class QualifyingMsg
	{
		[ProtoMember(1)]
		public uint cd;
		[ProtoMember(2)]
		public uint cd_free;
		[ProtoMember(3)]
		public List<QualifyingMsg.Challenger> challengers = new List<QualifyingMsg.Challenger>();
		[ProtoMember(4)]
		public uint count;
		[ProtoMember(5)]
		public uint count_buy;
		[ProtoMember(6)]
		public uint count_buy_max;
		[ProtoMember(7)]
		public uint count_max;
		[ProtoMember(8)]
		public List<QualifyingMsg.GlobalLog> logs = new List<QualifyingMsg.GlobalLog>();
		[ProtoMember(9)]
		public uint rank;
		[ProtoMember(10)]
		public uint refresh;
		[ProtoMember(11)]
		public int tips;

		/// <summary>
		/// UpdateChallengeMsg.Challenger and its Partner repeat these tags and types exactly, so
		/// the encodings match. The CLR types differ, though, so converting between them means
		/// copying field by field.
		/// </summary>
		[ProtoContract]
		public class Challenger
		{
			[ProtoMember(1)]
			public PAvatar avatar;
			[ProtoMember(2)]
			public uint force;
			[ProtoMember(3)]
			public uint id;
			[ProtoMember(4)]
			public string name;
			[ProtoMember(5)]
			public QualifyingMsg.Challenger.Partner partner;
			[ProtoMember(6)]
			public uint rank;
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

		/// <summary>
		/// rank is a signed int here, while most rank fields in this set of contracts are uint.
		/// </summary>
		[ProtoContract]
		public class GlobalLog
		{
			[ProtoMember(1)]
			public string loser;
			[ProtoMember(2)]
			public int rank;
			[ProtoMember(3)]
			public uint time;
			[ProtoMember(4)]
			public string winner;
		}
	}

	/// <summary>
	/// refresh is the only field, and zero is omitted, so sending zero produces the same bytes as
	/// an empty message.
	/// </summary>
	[ProtoContract]
	public class QualifyingReq
	{
		[ProtoMember(1)]
		public uint refresh;
	}

	[ProtoContract]
	public class ResetColdDownMsg
	{
		[ProtoMember(1)]
		public uint cost;
	}

	[ProtoContract]
	public class ResetColdDownReq
	{
	}

	/// <summary>
	/// Mixes signed and unsigned fields: force, level, partner_force, partner_rank and vip are
	/// ints, while career, id, the two rank fields and partner_level are uints.
	/// </summary>
	[ProtoContract]
	public class RoleRankInfo
	{
		[ProtoMember(1)]
		public PAvatar avatar;
		[ProtoMember(2)]
		public string camp;
		[ProtoMember(3)]
		public uint career;
		[ProtoMember(4)]
		public int force;
		[ProtoMember(5)]
		public uint force_rank;
		[ProtoMember(6)]
		public string guild;
		[ProtoMember(7)]
		public uint id;
		[ProtoMember(8)]
		public int level;
		[ProtoMember(9)]
		public uint level_rank;
		[ProtoMember(10)]
		public string nick;
		[ProtoMember(11)]
		public int partner_force;
		[ProtoMember(12)]
		public uint partner_level;
		[ProtoMember(13)]
		public string partner_nick;
		[ProtoMember(14)]
		public int partner_rank;
		[ProtoMember(15)]
		public int vip;
	}

	[ProtoContract]
	public class SoulRankInfo
	{
		[ProtoMember(1)]
		public uint cof_id;
		[ProtoMember(2)]
		public int force;
		[ProtoMember(3)]
		public uint id;
		[ProtoMember(4)]
		public int level;
		[ProtoMember(5)]
		public string nick;
		[ProtoMember(6)]
		public int rank;
		[ProtoMember(7)]
		public int vip;
	}

	[ProtoContract]
	public class UpdateChallengeMsg
	{
		[ProtoMember(1)]
		public List<UpdateChallengeMsg.Challenger> challengers = new List<UpdateChallengeMsg.Challenger>();

		[ProtoContract]
		public class Challenger
		{
			[ProtoMember(1)]
			public PAvatar avatar;
			[ProtoMember(2)]
			public uint force;
			[ProtoMember(3)]
			public uint id;
			[ProtoMember(4)]
			public string name;
			[ProtoMember(5)]
			public UpdateChallengeMsg.Challenger.Partner partner;
			[ProtoMember(6)]
			public uint rank;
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
	}
}
