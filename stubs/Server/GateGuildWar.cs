// Stand-in for the game server's guild war: its rounds, each closed (OVER), then forming teams
// (MAKE_TEAM), then fighting (WAR), a third of Function.csv's progress_time of the war (row 33)
// each, counted from the stand-in's start (`--guild-war-phase <seconds>` sets the length of a
// phase); a role's and its guild's standing, the rankings of the guilds, of all roles and of the
// role's guild, and the best guild; the battle of a guild's war team that its leader starts while
// the round fights: the team goes to the war's scene and meets, one after another, the war teams
// of another guild (their members as copies of their roles), fought by the battle side
// (GateFight.cs); a member the copies kill loses its battle. Each team beaten scores: each member
// of the winning team a win, its guild two war points a member.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using SoulProtocol;

partial class StandInRole
{
	public int warWins;		// guild war battles won
}

// a war team's battle, shared by its members' sessions: the opposing guild's teams in turn, and
// how many of them the team has beaten (each scores once, when a first member beats it)
class GuildWarFight
{
	public StandInTeam team;
	public List<StandInTeam> foes;
	public int beaten;
}

static class GuildWar
{
	public static readonly DateTime Start = Process.GetCurrentProcess().StartTime;

	// seconds a phase lasts
	public static int Phase
	{
		get
		{
			int seconds = ServerMain.ArgAfter("--guild-war-phase", 0);
			if (seconds > 0)
			{
				return seconds;
			}
			return Math.Max(1, Tables.Int(Tables.Row("Function", 33), "progress_time") / 3);
		}
	}

	static double Elapsed
	{
		get { return Math.Max(0, (DateTime.Now - Start).TotalSeconds); }
	}

	// GUILD_WAR_STATE of now: OVER, MAKE_TEAM, WAR in turn
	public static GUILD_WAR_STATE State
	{
		get { return (GUILD_WAR_STATE)((long)(Elapsed / Phase) % 3); }
	}

	// seconds left in this phase
	public static uint Left
	{
		get { return (uint)Math.Ceiling(Phase - Elapsed % Phase); }
	}

	// the round (第几届) now, or next while the war is closed
	public static uint Round
	{
		get { return (uint)((long)(Elapsed / Phase) / 3 + 1); }
	}
}

partial class GateSession
{
	// GWRankListReq types: guilds, all roles, the role's own guild (UIGuildWar.PAGE)
	const int WarRankGuild = 0, WarRankAll = 1, WarRankInside = 2;
	// rows of a ranking page (the client's last page has fewer than 8)
	const int WarRankPage = 8;
	// the members the best guild shows
	const int WarBestShown = 5;
	// the war's scene (Scene.csv type GuildWar); GWStageMemInfo.type of a fighter on the field
	const uint WarScene = 3701;
	const int WarFighter = 1;
	// seconds UIGuildWar_VS shows an opposing team before its members enter
	const int WarVsSeconds = 5;

	// the war battle this session fights, and the opposing team it is at
	GuildWarFight warFight;
	int warFoe;

	partial void RegisterGuildWar()
	{
		handlers[SMsgDefine.MSG_GW_GETINFO] = body => SendWarInfo();
		handlers[SMsgDefine.MSG_GW_GET_RANKLIST] = body => SendWarRanks(Parse<GWRankListReq>(body));
		handlers[SMsgDefine.MSG_GW_GET_BESTGUILD] = body => SendBestGuild();
	}

	// the guilds by war points, then by rank points
	static List<StandInGuild> GuildsByWar()
	{
		List<StandInGuild> byRank = GuildsByRank();
		List<StandInGuild> list = new List<StandInGuild>(byRank);
		list.Sort((a, b) => a.warPoint != b.warPoint ? b.warPoint.CompareTo(a.warPoint) : byRank.IndexOf(a).CompareTo(byRank.IndexOf(b)));
		return list;
	}

	// roles by wins, then by power, then by id
	static List<StandInRole> RolesByWar(List<StandInRole> roles)
	{
		List<StandInRole> list = new List<StandInRole>(roles);
		list.Sort((a, b) => a.warWins != b.warWins ? b.warWins.CompareTo(a.warWins)
			: KnownRoles.Power(a) != KnownRoles.Power(b) ? KnownRoles.Power(b).CompareTo(KnownRoles.Power(a)) : a.id.CompareTo(b.id));
		return list;
	}

	void SendWarInfo()
	{
		GWInfoRsp msg = new GWInfoRsp();
		msg.state = (int)GuildWar.State;
		msg.war_time = GuildWar.Left;
		msg.index = GuildWar.Round;
		if (role != null)
		{
			StandInGuild g = Guilds.Find(role.guildId);
			msg.win_cnt = (uint)role.warWins;
			msg.personal_rank = (uint)(RolesByWar(KnownRoles.All()).IndexOf(role) + 1);
			msg.guild_rank = g == null ? 0 : (uint)(GuildsByWar().IndexOf(g) + 1);
		}
		Send(SMsgDefine.MSG_GW_ONGETINFO, msg);
	}

	// a page of a ranking: a guild's rank, name, wins of its members, war points and exchange
	// points; a role's rank, name, wins, points (two a win) and power
	void SendWarRanks(GWRankListReq req)
	{
		GWRankInfoRsp msg = new GWRankInfoRsp();
		int from = Math.Max(0, req.page) * WarRankPage;
		if (req.type == WarRankGuild)
		{
			List<StandInGuild> guilds = GuildsByWar();
			StandInGuild mine = role == null ? null : Guilds.Find(role.guildId);
			for (int i = from; i < guilds.Count && i < from + WarRankPage; i++)
			{
				StandInGuild g = guilds[i];
				GWRankInfoRsp.GWRankInfo info = new GWRankInfoRsp.GWRankInfo();
				info.rank = i + 1;
				info.name = GuildName(g);
				lock (StandInState.Lock)
				{
					foreach (StandInGuildMember m in g.members)
					{
						StandInRole r = KnownRoles.Find(m.roleId);
						info.win_cnt += r == null ? 0 : r.warWins;
					}
					info.point = g.warPoint;
					info.arg = (int)g.exchange;
				}
				info.is_self = g == mine;
				msg.infos.Add(info);
			}
		}
		else
		{
			List<StandInRole> roles = KnownRoles.All();
			if (req.type == WarRankInside)
			{
				int guildId = role == null ? 0 : role.guildId;
				roles = roles.FindAll(r => guildId != 0 && r.guildId == guildId);
			}
			roles = RolesByWar(roles);
			for (int i = from; i < roles.Count && i < from + WarRankPage; i++)
			{
				StandInRole r = roles[i];
				GWRankInfoRsp.GWRankInfo info = new GWRankInfoRsp.GWRankInfo();
				info.rank = i + 1;
				info.name = r.nick;
				info.win_cnt = r.warWins;
				info.point = r.warWins * 2;
				info.force = KnownRoles.Power(r);
				info.is_self = r == role;
				msg.infos.Add(info);
			}
		}
		Send(SMsgDefine.MSG_GW_ONRANKLIST, msg);
	}

	// the guild at the top of the war ranking, with its president and first members
	void SendBestGuild()
	{
		GWBestGuildInfoRsp msg = new GWBestGuildInfoRsp();
		List<StandInGuild> guilds = GuildsByWar();
		if (guilds.Count > 0)
		{
			StandInGuild g = guilds[0];
			msg.guild_name = GuildName(g);
			List<StandInGuildMember> members;
			lock (StandInState.Lock)
			{
				members = new List<StandInGuildMember>(g.members);
			}
			members.Sort((a, b) => a.job != b.job ? a.job.CompareTo(b.job) : a.joinTime.CompareTo(b.joinTime));
			for (int i = 0; i < members.Count && i < WarBestShown; i++)
			{
				StandInRole r = KnownRoles.Find(members[i].roleId);
				if (r == null)
				{
					continue;
				}
				GWBestGuildInfoRsp.MemInfo m = new GWBestGuildInfoRsp.MemInfo();
				m.nick = r.nick;
				m.career = (int)r.career;
				m.job = members[i].job;
				m.index = i + 1;
				m.avatar = DefaultAvatar();
				msg.mem.Add(m);
			}
		}
		else
		{
			msg.guild_name = "";
		}
		Send(SMsgDefine.MSG_GW_ONBESTGUILD, msg);
	}

	// the war teams of the guild a team meets: the first other guild that has one
	static List<StandInTeam> WarFoes(StandInTeam t)
	{
		lock (StandInState.Lock)
		{
			StandInTeam first = Teams.All.Find(o => o.type == TeamGuildwar && o.index != t.index && o.members.Count > 0);
			return first == null ? new List<StandInTeam>() : Teams.All.FindAll(o => o.type == TeamGuildwar && o.index == first.index && o.members.Count > 0);
		}
	}

	// a member of a started war team goes to the war's scene; once the client is there, the first
	// opposing team comes
	void WarEnter(GuildWarFight fight)
	{
		warFight = fight;
		warFoe = 0;
		FightTransfer(WarScene, WarNextTeam);
	}

	static GWStageMemInfo WarMember(StandInRole r)
	{
		GWStageMemInfo m = new GWStageMemInfo();
		m.id = r.id;
		m.nick = r.nick;
		m.lv = (int)r.level;
		m.force = KnownRoles.Power(r);
		m.type = WarFighter;
		return m;
	}

	// the own side's fighters, the opposing team the session is at (UIGuildWar_VS: its guild,
	// members and the streak so far), then, once that screen is gone, the role and the opposing
	// members' copies (as players)
	void WarNextTeam()
	{
		FightBattle b = FightCurrent();
		if (b == null || warFight == null)
		{
			return;
		}
		StandInTeam foe = warFight.foes[warFoe];
		GWStageInfoMsg next = new GWStageInfoMsg();
		GWSNotifySelfMemInfoMsg own = new GWSNotifySelfMemInfoMsg();
		InitEnterMsg enter = new InitEnterMsg();
		lock (StandInState.Lock)
		{
			next.guild_name = GuildName(Guilds.Find((int)foe.index));
			next.win_cnt = (uint)warFoe;
			foreach (StandInRole r in KnownRoles.Of(foe.members))
			{
				next.mem.Add(WarMember(r));
			}
			foreach (StandInRole r in KnownRoles.Of(warFight.team.members))
			{
				own.mem.Add(WarMember(r));
			}
			if (!b.roleSent)
			{
				FightRoleEnters(b, enter, 0f);
			}
			foreach (StandInRole r in KnownRoles.Of(foe.members))
			{
				FightCopyEnters(b, enter, r);
				enter.actors[enter.actors.Count - 1].actor_type = FightRole;
			}
		}
		Send(SMsgDefine.MSG_GW_ONFIGHTERENTER, own);
		Send(SMsgDefine.MSG_GW_ONNEXTTEAM, next);
		System.Threading.Tasks.Task.Delay(WarVsSeconds * 1000).ContinueWith(_ => Send(SMsgDefine.MSG_Fight_OnInitEnter, enter));
	}

	// the copies of an opposing team all beaten: it scores (the first time the team beats it), the
	// side hears its streak, and the next opposing team comes; false when none is left (the battle
	// is won)
	bool WarTeamBeaten(FightBattle b)
	{
		if (warFight == null || b.sceneId != WarScene)
		{
			return false;
		}
		lock (StandInState.Lock)
		{
			if (warFight.beaten == warFoe)
			{
				warFight.beaten++;
				StandInGuild g = Guilds.Find((int)warFight.team.index);
				foreach (StandInRole r in KnownRoles.Of(warFight.team.members))
				{
					r.warWins++;
					if (g != null)
					{
						g.warPoint += 2;
					}
				}
			}
			warFoe++;
		}
		NotifyMsg win = new NotifyMsg();
		win.msg = warFoe.ToString();
		Send(SMsgDefine.MSG_GW_ONWIN, win);
		if (warFoe >= warFight.foes.Count)
		{
			warFight = null;
			return false;
		}
		WarNextTeam();
		return true;
	}

	// the role dead in the war's battle: the opposing team's copies win it and the battle ends in
	// the client's result of a death (as the raid's loss ends in its fail result); a role's death
	// beats no team, so it scores nothing
	void WarLost(FightBattle b)
	{
		if (warFight == null)
		{
			return;
		}
		warFight = null;
		b.over = true;
		SendFightLost(b, FightDead);
	}
}
