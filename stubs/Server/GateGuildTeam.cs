// Stand-in for the game server's teams (UIMakeTeam): the team lists by mode, the guild war team a
// guild member makes, the roles nearby to invite, invitations, joining, leaving and removing
// members, and the leader's start of the team's mode: a countdown, the start, and, for a mode whose
// table row names a scene with a stage (Purgatory.csv, Huntdevil_team.csv scene_id), every member
// into that stage's battle (the fight side's); a guild war team's members into the war's battle
// against another guild's teams (GateGuildWar.cs), none when no other guild has a team. The modes
// make their own teams through Teams.Create.
using System;
using System.Collections.Generic;
using System.Threading;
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
	const int TS_HAVE_IN_TEAM = 1, TS_CREATED = 2, TS_HUNT_NOT_OPEN = 3, TS_PUR_NOT_OPEN = 4, TS_NO_TEAM = 6, TS_NO_SPACE = 7,
		TS_JOINED = 9, TS_NOT_IN_TEAM = 11, TS_NOT_LEADER = 12, TS_REMOVED = 13, TS_EXIT_GAME = 14, TS_GW_DIFF = 16;
	// members a team holds (UIMakeTeam offers invitations below three)
	const int TeamMax = 3;
	// seconds from the leader's start to the fight
	const int TeamWait = 3;

	partial void RegisterGuildTeam()
	{
		handlers[SMsgDefine.PTeamReqInit] = body => SendTeams();
		handlers[SMsgDefine.PReqNearbyPlayers] = body => SendTeamNearby();
		handlers[SMsgDefine.MSG_GW_CREATETEAM] = body => CreateWarTeam();
		handlers[SMsgDefine.PReqInviteMember] = body => TeamInvite(Parse<PReqInviteMember>(body).id);
		handlers[SMsgDefine.PReqEnterTeam] = body => TeamEnter(Parse<PReqEnterTeam>(body).teamId);
		handlers[SMsgDefine.PReqRemoveMember] = body => TeamRemove(Parse<PReqRemoveMember>(body).id);
		handlers[SMsgDefine.PReqExitTeam] = body => TeamExit();
		handlers[SMsgDefine.PReqEnterStage] = body => TeamStart();
		handlers[SMsgDefine.PReqClose] = body => { };
		handlers[SMsgDefine.MSG_CHAT_TEAM] = body => TeamChat(Parse<WorldMsg>(body).txt);
	}

	void TeamState(int state)
	{
		POnState msg = new POnState();
		msg.state = state;
		Send(SMsgDefine.PMakeTeamOnState, msg);
	}

	// a line of the team channel, to every member in the world (the sender too)
	void TeamChat(string txt)
	{
		StandInTeam t = role == null ? null : Teams.Of(role.id);
		if (t == null || string.IsNullOrEmpty(txt))
		{
			TeamState(TS_NOT_IN_TEAM);
			return;
		}
		WorldMsg msg = ChatLine(txt);
		foreach (GateSession s in Online(t.members))
		{
			s.Send(SMsgDefine.RSP_CHAT_TEAM, msg);
		}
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
			foreach (StandInRole r in KnownRoles.Of(t.members))
			{
				info.members.Add(TeamMember(r));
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

	// the roles in this role's scene that are in no team
	void SendTeamNearby()
	{
		POnNearbyPlayers msg = new POnNearbyPlayers();
		foreach (GateSession s in InWorld())
		{
			if (s != this && s.role.sceneId == role.sceneId && Teams.Of(s.role.id) == null)
			{
				msg.players.Add(TeamMember(s.role));
			}
		}
		Send(SMsgDefine.PMakeTeamOnNearbyPlayers, msg);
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

	// the leader invites a role in no team (of its guild, for a guild war team)
	void TeamInvite(uint id)
	{
		StandInTeam t = Teams.Of(role.id);
		GateSession to = Online((int)id);
		int refusal = t == null ? TS_NOT_IN_TEAM : t.leader != role.id ? TS_NOT_LEADER : t.members.Count >= TeamMax ? TS_NO_SPACE
			: to == null ? TS_EXIT_GAME : Teams.Of(to.role.id) != null ? TS_HAVE_IN_TEAM : !TeamSeenBy(t, to.role) ? TS_GW_DIFF : 0;
		if (refusal != 0)
		{
			TeamState(refusal);
			return;
		}
		POnIviteMember msg = new POnIviteMember();
		msg.teamId = t.id;
		msg.leader = role.nick;
		msg.leaderForce = KnownRoles.Power(role);
		msg.info = TeamInfo(t).info;
		to.Send(SMsgDefine.PMakeTeamOnIviteMember, msg);
	}

	void TeamEnter(uint teamId)
	{
		StandInTeam t = Teams.Find(teamId);
		int refusal = t == null ? TS_NO_TEAM : Teams.Of(role.id) != null ? TS_HAVE_IN_TEAM : t.members.Count >= TeamMax ? TS_NO_SPACE
			: !TeamSeenBy(t, role) ? TS_GW_DIFF : 0;
		if (refusal != 0)
		{
			TeamState(refusal);
			return;
		}
		lock (StandInState.Lock)
		{
			t.members.Add(role.id);
		}
		TeamRefresh(t);
		TeamState(TS_JOINED);
	}

	// the leader removes a member
	void TeamRemove(uint id)
	{
		StandInTeam t = Teams.Of(role.id);
		int refusal = t == null ? TS_NOT_IN_TEAM : t.leader != role.id ? TS_NOT_LEADER : !t.members.Contains((int)id) || id == role.id ? TS_NOT_IN_TEAM : 0;
		if (refusal != 0)
		{
			TeamState(refusal);
			return;
		}
		lock (StandInState.Lock)
		{
			t.members.Remove((int)id);
		}
		TeamRefresh(t, (int)id);
		TeamState(TS_REMOVED);
	}

	// a member leaves; a leader's team passes to the next member, or is gone with its last
	void TeamExit()
	{
		StandInTeam t = Teams.Of(role.id);
		if (t == null)
		{
			TeamState(TS_NOT_IN_TEAM);
			return;
		}
		lock (StandInState.Lock)
		{
			t.members.Remove(role.id);
			if (t.members.Count == 0)
			{
				Teams.All.Remove(t);
			}
			else if (t.leader == role.id)
			{
				t.leader = t.members[0];
			}
		}
		TeamRefresh(t, role.id);
	}

	// the leader starts the team's mode, when it is open: the guild war while it fights, the other
	// modes when their row names a scene
	void TeamStart()
	{
		StandInTeam t = Teams.Of(role.id);
		Dictionary<string, string> row = t == null ? null : t.type == TeamPurgatory ? Tables.Row("Purgatory", t.index)
			: t.type == TeamHuntdevil ? Tables.Row("Huntdevil_team", t.index) : null;
		int refusal = t == null ? TS_NOT_IN_TEAM : t.leader != role.id ? TS_NOT_LEADER
			: t.type == TeamGuildwar ? (GuildWar.State == GUILD_WAR_STATE.WAR ? 0 : TS_HUNT_NOT_OPEN)
			: Tables.Int(row, "scene_id") == 0 ? (t.type == TeamPurgatory ? TS_PUR_NOT_OPEN : TS_HUNT_NOT_OPEN) : 0;
		if (refusal != 0)
		{
			TeamState(refusal);
			return;
		}
		List<GateSession> members = Online(t.members);
		POnTeamWaitTime wait = new POnTeamWaitTime();
		wait.endTime = (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds() + TeamWait;
		foreach (GateSession s in members)
		{
			s.Send(SMsgDefine.POnTeamWaitTime, wait);
		}
		uint scene = (uint)Tables.Int(row, "scene_id");
		GuildWarFight war = null;
		if (t.type == TeamGuildwar)
		{
			war = new GuildWarFight();
			war.team = t;
			war.foes = WarFoes(t);
		}
		Timer timer = null;
		timer = new Timer(_ =>
		{
			timer.Dispose();
			foreach (GateSession s in members)
			{
				try
				{
					s.Send(SMsgDefine.POnTeamStart, (byte[])null);
					if (war != null && war.foes.Count > 0)
					{
						s.WarEnter(war);
					}
					if (scene != 0 && Tables.Row("Instance", scene * 10 + 1) != null)
					{
						s.FightBegin(scene * 10 + 1);
						TransferSceneMsg msg = new TransferSceneMsg();
						msg.scene_id = scene;
						msg.pos = Pos(scene);
						s.role.sceneId = scene;
						s.Send(RSP_SCENE_TRANSFER, msg);
					}
				}
				catch (Exception)
				{
					// the session has closed
				}
			}
		}, null, TeamWait * 1000, Timeout.Infinite);
	}
}
