// Stand-in for the game server's teams (UIMakeTeam): the team lists by mode and the guild war team a
// guild member makes. The modes make their own teams through Teams.Create.
using System;
using System.Collections.Generic;
using SoulProtocol;

class StandInTeam
{
	public uint id;
	public int type;		// EMakeTeam.TeamType: 1 Huntdevil, 2 Purgatory, 3 Guildwar
	public uint index;		// the mode's row (Purgatory, Huntdevil_team), or the guild of a guild war team
	public int leader;
	public List<int> members = new List<int>();
}

// the teams of the stand-in
static class Teams
{
	public static readonly List<StandInTeam> All = new List<StandInTeam>();
	// when the lists began: the client keeps what it was told since the same time
	public static readonly uint InitTime = (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
	static uint nextId = 1;

	// a team of one, its leader, for a mode
	public static StandInTeam Create(int type, uint index, int leader)
	{
		lock (StandInState.Lock)
		{
			StandInTeam t = new StandInTeam();
			t.id = nextId++;
			t.type = type;
			t.index = index;
			t.leader = leader;
			t.members.Add(leader);
			All.Add(t);
			return t;
		}
	}

	public static StandInTeam Of(int roleId)
	{
		lock (StandInState.Lock)
		{
			return All.Find(t => t.members.Contains(roleId));
		}
	}

	public static StandInTeam Find(uint id)
	{
		lock (StandInState.Lock)
		{
			return All.Find(t => t.id == id);
		}
	}
}

partial class GateSession
{
	const int TeamHuntdevil = 1, TeamPurgatory = 2, TeamGuildwar = 3;
	// EMakeTeam.TeamState, the answers POnState carries
	const int TS_HAVE_IN_TEAM = 1, TS_CREATED = 2, TS_HUNT_NOT_OPEN = 3, TS_GW_DIFF = 16;

	partial void RegisterGuildTeam()
	{
		handlers[SMsgDefine.PTeamReqInit] = body => SendTeams();
		handlers[SMsgDefine.MSG_GW_CREATETEAM] = body => CreateWarTeam();
	}

	void TeamState(int state)
	{
		POnState msg = new POnState();
		msg.state = state;
		Send(SMsgDefine.PMakeTeamOnState, msg);
	}

	static PTeamMember TeamMember(StandInRole r)
	{
		PTeamMember m = new PTeamMember();
		m.id = (uint)r.id;
		m.nick = r.nick;
		m.career = r.career;
		m.force = KnownRoles.Power(r);
		m.avatar = DefaultAvatar();
		return m;
	}

	static PTeamInfo TeamInfo(StandInTeam t)
	{
		PTeamInfo info = new PTeamInfo();
		info.info = new PTeamInfo.Info();
		lock (StandInState.Lock)
		{
			info.id = t.id;
			info.info.type = t.type;
			info.info.index = t.index;
			info.leader = (uint)t.leader;
			foreach (int id in t.members)
			{
				StandInRole r = KnownRoles.Find(id);
				if (r != null)
				{
					info.members.Add(TeamMember(r));
				}
			}
		}
		return info;
	}

	// a guild war team is seen by its guild's members only
	static bool TeamSeenBy(StandInTeam t, StandInRole r)
	{
		return t.type != TeamGuildwar || t.members.Contains(r.id) || r.guildId == (int)t.index;
	}

	// a team as it is now (no members: it is gone) to every role that sees it, and to those who
	// just left it
	static void TeamRefresh(StandInTeam t, params int[] left)
	{
		POnRefTeam msg = new POnRefTeam();
		msg.info = TeamInfo(t);
		foreach (GateSession s in InWorld())
		{
			if (TeamSeenBy(t, s.role) || Array.IndexOf(left, s.role.id) >= 0)
			{
				s.Send(SMsgDefine.PMakeTeamOnRefTeam, msg);
			}
		}
	}

	void SendTeams()
	{
		POnInit msg = new POnInit();
		msg.initTime = Teams.InitTime;
		List<StandInTeam> teams;
		lock (StandInState.Lock)
		{
			teams = Teams.All.FindAll(t => TeamSeenBy(t, role));
		}
		foreach (StandInTeam t in teams)
		{
			msg.teams.Add(TeamInfo(t));
		}
		Send(SMsgDefine.PMakeTeamOnInit, msg);
	}

	// a guild member makes its guild's war team while the war forms teams or fights
	void CreateWarTeam()
	{
		if (role == null)
		{
			return;
		}
		int refusal = Teams.Of(role.id) != null ? TS_HAVE_IN_TEAM : role.guildId == 0 ? TS_GW_DIFF : GuildWar.State == GUILD_WAR_STATE.OVER ? TS_HUNT_NOT_OPEN : 0;
		if (refusal != 0)
		{
			TeamState(refusal);
			return;
		}
		StandInTeam t = Teams.Create(TeamGuildwar, (uint)role.guildId, role.id);
		TeamRefresh(t);
		TeamState(TS_CREATED);
	}
}
