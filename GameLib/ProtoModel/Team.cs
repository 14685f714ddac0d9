// SoulProtocol messages: Team
using System.Collections.Generic;
using ProtoBuf;

namespace SoulProtocol
{
	/// <summary>
	/// PHuntdevilOnCards and PHuntdevilOnRefresh both carry this card type, so a tag change here
	/// affects both.
	/// </summary>
	[ProtoContract]
	public class PHuntdevilCard
	{
		[ProtoMember(1)]
		public string creater;
		[ProtoMember(2)]
		public uint csvID;
		[ProtoMember(3)]
		public uint index;
		[ProtoMember(4)]
		public uint startTime;
		[ProtoMember(5)]
		public int state;
		[ProtoMember(6)]
		public uint teamId;
	}

	[ProtoContract]
	public class PHuntdevilClose
	{
	}

	[ProtoContract]
	public class PHuntdevilInit
	{
	}

	[ProtoContract]
	public class PHuntdevilOnCards
	{
		[ProtoMember(1)]
		public List<PHuntdevilCard> cards = new List<PHuntdevilCard>();
		[ProtoMember(2)]
		public uint nextTime;
	}

	[ProtoContract]
	public class PHuntdevilOnInit
	{
		[ProtoMember(1)]
		public uint haveCount;
	}

	[ProtoContract]
	public class PHuntdevilOnRefresh
	{
		[ProtoMember(1)]
		public PHuntdevilCard info;
	}

	[ProtoContract]
	public class PHuntdevilOnState
	{
		[ProtoMember(1)]
		public int state;
	}

	[ProtoContract]
	public class PHuntdevilOpenCard
	{
		/// <summary>
		/// A single uint index, the same type as PHuntdevilCard.index.
		/// </summary>
		[ProtoMember(1)]
		public uint index;
	}

	[ProtoContract]
	public class POnInit
	{
		/// <summary>
		/// initTime and the list of teams arrive together; the list starts empty, so no teams reads
		/// back as an empty list, not null.
		/// </summary>
		[ProtoMember(1)]
		public uint initTime;
		[ProtoMember(2)]
		public List<PTeamInfo> teams = new List<PTeamInfo>();
	}

	[ProtoContract]
	public class POnIviteMember
	{
		/// <summary>
		/// Reuses PTeamInfo.Info, the same pair PTeamInfo carries at tag 2.
		/// </summary>
		[ProtoMember(1)]
		public PTeamInfo.Info info;
		[ProtoMember(2)]
		public string leader;
		[ProtoMember(3)]
		public int leaderForce;
		[ProtoMember(4)]
		public uint teamId;
	}

	[ProtoContract]
	public class POnNearbyPlayers
	{
		[ProtoMember(1)]
		public List<PTeamMember> players = new List<PTeamMember>();
	}

	[ProtoContract]
	public class POnRefTeam
	{
		[ProtoMember(1)]
		public PTeamInfo info;
	}

	[ProtoContract]
	public class POnState
	{
		[ProtoMember(1)]
		public int state;
	}

	[ProtoContract]
	public class POnTeamFighterIn
	{
		[ProtoMember(1)]
		public string nick;
	}

	[ProtoContract]
	public class POnTeamFighterLevel
	{
		[ProtoMember(1)]
		public string nick;
	}

	[ProtoContract]
	public class POnTeamWaitTime
	{
		[ProtoMember(1)]
		public uint endTime;
	}

	[ProtoContract]
	public class PPurgatoryOnInit
	{
		[ProtoMember(1)]
		public uint curId;
		[ProtoMember(2)]
		public uint haveCount;
	}

	[ProtoContract]
	public class PPurgatoryOnState
	{
		[ProtoMember(1)]
		public int state;
	}

	[ProtoContract]
	public class PPurgatoryReqEnter
	{
		[ProtoMember(1)]
		public uint id;
	}

	[ProtoContract]
	public class PPurgatoryReqInit
	{
	}

	[ProtoContract]
	public class PReqClose
	{
	}

	[ProtoContract]
	public class PReqEnterStage
	{
	}

	[ProtoContract]
	public class PReqEnterTeam
	{
		[ProtoMember(1)]
		public uint teamId;
	}

	[ProtoContract]
	public class PReqExitTeam
	{
	}

	[ProtoContract]
	public class PReqInviteMember
	{
		[ProtoMember(1)]
		public uint id;
	}

	[ProtoContract]
	public class PReqNearbyPlayers
	{
	}

	[ProtoContract]
	public class PReqRemoveMember
	{
		[ProtoMember(1)]
		public uint id;
	}

	/// <summary>
	/// PTeamInfo.leader is a bare uint at tag 3, separate from the members list; this file does not
	/// tie it to any member's id.
	/// </summary>
	[ProtoContract]
	public class PTeamInfo
	{
		[ProtoMember(1)]
		public uint id;
		[ProtoMember(2)]
		public PTeamInfo.Info info;
		[ProtoMember(3)]
		public uint leader;
		[ProtoMember(4)]
		public List<PTeamMember> members = new List<PTeamMember>();

		[ProtoContract]
		public class Info
		{
			/// <summary>
			/// index is uint here, but PTeamReqInit sends index as int at tag 1 along with type.
			/// </summary>
			[ProtoMember(1)]
			public uint index;
			[ProtoMember(2)]
			public int type;
		}
	}

	[ProtoContract]
	public class PTeamMember
	{
		/// <summary>
		/// avatar is a nested PAvatar message and stays null when the sender omits it.
		/// </summary>
		[ProtoMember(1)]
		public PAvatar avatar;
		[ProtoMember(2)]
		public uint career;
		[ProtoMember(3)]
		public int force;
		[ProtoMember(4)]
		public uint id;
		[ProtoMember(5)]
		public string nick;
		[ProtoMember(6)]
		public int vip;
	}

	[ProtoContract]
	public class PTeamReqInit
	{
		[ProtoMember(1)]
		public int index;
		[ProtoMember(2)]
		public int type;
	}
}
