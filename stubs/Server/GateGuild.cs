// Stand-in for the game server's guild side: creating a guild, the world list of guilds, applying,
// accepting, refusing and inviting (by mail), members' jobs, kicking and quitting, the notice, the
// automatic join and the rename of a guild from a merged server. What one role does reaches the
// other members through the open sessions (GateSession.All). The buildings, donations, skills,
// tasks and the altar are in GateGuildBuild.cs, the guild war in GateGuildWar.cs, teams in
// GateGuildTeam.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using SoulProtocol;

// what the guild side keeps of a role
partial class StandInRole
{
	public int guildId;
	public int guildFortune;			// the role's fortune in its guild (fortune_value)
	public HashSet<int> guildRequests = new HashSet<int>();	// the guilds it has applied to
}

class StandInGuildMember
{
	public int roleId;
	public int job;
	public uint joinTime;
}

class StandInGuild
{
	public int id;
	public string name;
	public bool renamed;
	public int serverId;
	public int presidentId;
	public string notice = "";
	public int autoJoin;
	public int money;
	public int castleLv = 1, campLv = 1, altarLv = 1, palaceLv = 1;
	public List<StandInGuildMember> members = new List<StandInGuildMember>();
	public List<int> requests = new List<int>();
	public List<Guild_Record_Data_rsp.RecordData> records = new List<Guild_Record_Data_rsp.RecordData>();
	// guild task id -> how far the guild is
	public Dictionary<int, int> taskProgress = new Dictionary<int, int>();
	// the buffs the altar has given today
	public List<uint> buffs = new List<uint>();
	// guild war: its points to exchange, the goods exchanged and not handed out, who got what
	public uint exchange;
	public int warPoint;
	public List<guild_alloc_item> allocItems = new List<guild_alloc_item>();
	public List<guild_alloc_record> allocRecords = new List<guild_alloc_record>();

	public StandInGuildMember Member(int roleId)
	{
		return members.Find(m => m.roleId == roleId);
	}
}

// the guilds of the stand-in, by id
static class Guilds
{
	public static readonly List<StandInGuild> All = new List<StandInGuild>();
	static int nextId = 1;

	public static StandInGuild Find(int id)
	{
		lock (StandInState.Lock)
		{
			return All.Find(g => g.id == id);
		}
	}

	public static int NewId()
	{
		lock (StandInState.Lock)
		{
			return nextId++;
		}
	}
}

partial class GateSession
{
	// the client's GUILD_JOB_TYPE: president 0, vice president 1, ..., common member 5
	const int JobPresident = 0, JobVice = 1, JobMember = 5, JobCount = 6;
	// what creating a guild needs (the client's CGuild.CreateGuild_Level and CreateGuild_Gold); the
	// gold is its price
	const int GuildCreateLevel = 18, GuildCreateGold = 5000;
	// guilds a page of the world list holds
	const int GuildPage = 10;
	// Guild_Error_rsp types, each shown as the String.csv text Guild_Error_<type>; 22 is the
	// client's "created", 37 closes the player card it came from
	const int GE_NAME_TAKEN = 1, GE_LEVEL = 2, GE_GOLD = 3, GE_IN_GUILD = 4, GE_NO_RIGHT = 5, GE_MONEY = 6,
		GE_FORTUNE = 7, GE_TASK = 8, GE_SKILL_MAX = 9, GE_BUILD_MAX = 10, GE_NO_GUILD = 11, GE_REQUESTED = 12,
		GE_PRESENT_TIMES = 13, GE_NOT_MEMBER = 14, GE_PRESIDENT_QUIT = 15, GE_POINTS = 16, GE_ALLOC = 17,
		GE_IMPEACH = 18, GE_NAME_EMPTY = 19, GE_CREATED = 22, GE_ZERO = 35, GE_PARY_CD = 30, GE_BUFF = 36, GE_FULL = 37;
	// the client's bit numbers of Guild_Info_Type, Guild_Role_Info_Type and Guild_Mem_Info_Type
	const int GI_ID = 0, GI_PRESIDENT_ID = 2, GI_PRESIDENT_NAME = 3, GI_AUTO_JOIN = 4, GI_MEM_CUR = 5, GI_MEM_MAX = 6,
		GI_NOTICE = 7, GI_RANK_POINT = 8, GI_MONEY = 10;
	const int GR_GUILD_ID = 0, GR_PARY_TIMES = 1, GR_FORTUNE = 2, GR_SKILL = 4, GR_PRESENT_DAY = 5, GR_REQUEST_ADD = 6, GR_REQUEST_DEL = 7;
	const int GM_DEL = 0, GM_LEVEL = 1, GM_JOB = 3, GM_FORTUNE = 4, GM_REQUEST_DEL = 6;
	// GUILD_MEM_DATA_TYPE and GUILD_WORLD_DATA_TYPE
	const int MemData = 0, MemDataAdd = 1, RequestData = 2, RequestDataAdd = 3;
	const int WorldPage = 0;

	partial void RegisterGuild()
	{
		handlers[SMsgDefine.MSG_GUILD_OPERATOR] = body => GuildOp(Parse<Guild_Operator_req>(body));
		handlers[SMsgDefine.MSG_GUILD_MEM_OPERATOR] = body => GuildMemOp(Parse<Guild_Mem_Operator_req>(body));
		handlers[SMsgDefine.MSG_ACCEPT_GUILD_INVITE_MAIL] = body => AcceptGuildInvite(Parse<MailOpenReq>(body).t);
		handlers[SMsgDefine.MSG_CHAT_GUILD] = body => GuildChat(Parse<WorldMsg>(body).txt);
		onEnterWorld.Add(GuildOnEnterWorld);
		RegisterGuildBuild();
		RegisterGuildWar();
		RegisterGuildTeam();
	}

	partial void RegisterGuildBuild();
	partial void RegisterGuildWar();
	partial void RegisterGuildTeam();

	// a role in a guild is sent its guild when it enters the world
	void GuildOnEnterWorld()
	{
		StandInGuild g = Guilds.Find(role.guildId);
		if (g != null)
		{
			SendGuildAll(g);
			GuildMemChanged(g, role.id, GM_LEVEL, (int)role.level);
		}
		else
		{
			SendGuildRole();
		}
	}

	// a line of the guild channel, to every member in the world (the sender too)
	void GuildChat(string txt)
	{
		StandInGuild g = role == null ? null : Guilds.Find(role.guildId);
		if (g == null || string.IsNullOrEmpty(txt))
		{
			GuildError(GE_NO_GUILD);
			return;
		}
		WorldMsg msg = ChatLine(txt);
		foreach (GateSession s in GuildOnline(g))
		{
			s.Send(SMsgDefine.RSP_CHAT_GUILD, msg);
		}
	}

	void GuildError(int type)
	{
		Guild_Error_rsp msg = new Guild_Error_rsp();
		msg.type = type;
		Send(SMsgDefine.MSG_GUILD_ERROR_RSP, msg);
	}

	// the guild's name as the members see it: a guild of a merged server keeps its old server's
	// prefix until it is renamed, as a role does
	static string GuildName(StandInGuild g)
	{
		return Merged && !g.renamed ? "S" + g.serverId + "." + g.name : g.name;
	}

	// the name of the guild a role is in, empty for a role in none
	static string GuildName(StandInRole r)
	{
		StandInGuild g = Guilds.Find(r.guildId);
		return g == null ? "" : GuildName(g);
	}

	static string RoleNick(int roleId)
	{
		StandInRole r = KnownRoles.Find(roleId);
		return r == null ? "" : r.nick;
	}

	// the online sessions of a guild's members
	static List<GateSession> GuildOnline(StandInGuild g)
	{
		return Online(g.members.Select(m => m.roleId));
	}

	// the members who manage requests: president and vice presidents
	static List<GateSession> GuildOfficers(StandInGuild g)
	{
		return GuildOnline(g).FindAll(s => GuildJob(g, s.role.id) <= JobVice);
	}

	static int GuildJob(StandInGuild g, int roleId)
	{
		lock (StandInState.Lock)
		{
			StandInGuildMember m = g.Member(roleId);
			return m == null ? JobCount : m.job;
		}
	}

	// the castle's row of GuildBuilding.csv (id = level) gives the member limit and the donations a day
	static int GuildMemMax(StandInGuild g)
	{
		return Tables.Int(Tables.Row("GuildBuilding", g.castleLv), "castle_member_max");
	}

	// the guild's rank points: each building's points at its level, as the client's
	// MGuild.GetGuildBasePoint counts them
	static int GuildPoint(StandInGuild g)
	{
		return Tables.Int(Tables.Row("GuildBuilding", g.castleLv), "castle_point") + Tables.Int(Tables.Row("GuildBuilding", g.campLv), "camp_point")
			+ Tables.Int(Tables.Row("GuildBuilding", g.altarLv), "alter_point") + Tables.Int(Tables.Row("GuildBuilding", g.palaceLv), "palace_point");
	}

	// the grade: the highest GuildBuilding row whose rank_level_point the guild's points reach
	static int GuildGrade(StandInGuild g)
	{
		int grade = 0, point = GuildPoint(g);
		foreach (Dictionary<string, string> row in Tables.Rows("GuildBuilding"))
		{
			if (Tables.Int(row, "rank_level_point") <= point)
			{
				grade = Math.Max(grade, Tables.Int(row, "id"));
			}
		}
		return grade;
	}

	// the guilds by rank points, highest first (ties by id); place = index + 1
	static List<StandInGuild> GuildsByRank()
	{
		List<StandInGuild> list;
		lock (StandInState.Lock)
		{
			list = new List<StandInGuild>(Guilds.All);
		}
		list.Sort((a, b) => GuildPoint(a) != GuildPoint(b) ? GuildPoint(b).CompareTo(GuildPoint(a)) : a.id.CompareTo(b.id));
		return list;
	}

	static int GuildPlace(StandInGuild g)
	{
		return GuildsByRank().IndexOf(g) + 1;
	}

	static Guild_Data_rsp GuildData(StandInGuild g)
	{
		Guild_Data_rsp msg = new Guild_Data_rsp();
		lock (StandInState.Lock)
		{
			msg.guild_id = g.id;
			msg.guild_name = GuildName(g);
			msg.guild_president_id = g.presidentId;
			msg.guild_president_name = RoleNick(g.presidentId);
			msg.guild_auto_join = g.autoJoin;
			msg.guild_mem_max = GuildMemMax(g);
			msg.guild_public_notice = g.notice;
			msg.guild_money = g.money;
			msg.guild_present_max = Tables.Int(Tables.Row("GuildBuilding", g.castleLv), "present_max");
		}
		msg.guild_rank_point = GuildPoint(g);
		msg.guild_rank_place = GuildPlace(g);
		msg.guild_grade = GuildGrade(g);
		return msg;
	}

	static Guild_Mem_Data_rsp.Mem GuildMem(StandInGuildMember m)
	{
		Guild_Mem_Data_rsp.Mem mem = new Guild_Mem_Data_rsp.Mem();
		StandInRole r = KnownRoles.Find(m.roleId);
		mem.role_id = (uint)m.roleId;
		mem.jobs = m.job;
		mem.join_time = m.joinTime;
		if (r != null)
		{
			mem.role_name = r.nick;
			mem.level = r.level;
			mem.career = r.career;
			mem.fortune = (uint)r.guildFortune;
			mem.battle_power = (uint)KnownRoles.Power(r);
			mem.off_line_time = Online(r.id) != null ? 0 : (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}
		return mem;
	}

	static Guild_Mem_Data_rsp.Mem GuildApplicant(int roleId)
	{
		StandInGuildMember m = new StandInGuildMember();
		m.roleId = roleId;
		m.job = JobMember;
		return GuildMem(m);
	}

	// the role's own guild data: guild, prayers, fortune, donations today, requests, skills
	void SendGuildRole()
	{
		Guild_Role_rsp msg = new Guild_Role_rsp();
		lock (StandInState.Lock)
		{
			msg.role_id = (uint)role.id;
			msg.guild_id = role.guildId;
			msg.fortune_value = role.guildFortune;
			msg.pary_times = role.guildParyTimes;
			msg.present_money_day = role.guildPresentToday;
			msg.request_join.AddRange(role.guildRequests);
			foreach (KeyValuePair<int, int> skill in role.guildSkills)
			{
				msg.skill_data.Add(skill.Key * 100 + skill.Value);
			}
		}
		Send(SMsgDefine.MSG_GUILD_ROLE_RSP, msg);
	}

	// the members, then the requests (for those who manage them), each as a first packet
	void SendGuildMembers(StandInGuild g)
	{
		Guild_Mem_Data_rsp mems = new Guild_Mem_Data_rsp();
		mems.data_type = MemData;
		mems.type = MemData;
		Guild_Mem_Data_rsp reqs = new Guild_Mem_Data_rsp();
		reqs.data_type = RequestData;
		reqs.type = MemData;
		List<StandInGuildMember> members;
		List<int> requests;
		lock (StandInState.Lock)
		{
			members = new List<StandInGuildMember>(g.members);
			requests = new List<int>(g.requests);
		}
		foreach (StandInGuildMember m in members)
		{
			mems.mem.Add(GuildMem(m));
		}
		Send(SMsgDefine.MSG_GUILD_MEM_DATA_RSP, mems);
		if (GuildJob(g, role.id) <= JobVice)
		{
			foreach (int id in requests)
			{
				reqs.mem.Add(GuildApplicant(id));
			}
			Send(SMsgDefine.MSG_GUILD_MEM_DATA_RSP, reqs);
		}
	}

	// all a member's client keeps of its guild
	void SendGuildAll(StandInGuild g)
	{
		Send(SMsgDefine.MSG_GUILD_DATA_RSP, GuildData(g));
		SendGuildRole();
		SendGuildMembers(g);
		SendGuildBuild(g);
		SendGuildRecords(g);
	}

	// a change of the guild's numbers (Guild_Info_Type bits with their values) to every member;
	// text goes with the president's name and the notice (bits 3 and 7), which take no value
	static void GuildInfoToAll(StandInGuild g, int bit, int value, string text = "")
	{
		Guild_Info_rsp msg = new Guild_Info_rsp();
		msg.type = 1 << bit;
		if (bit != GI_NOTICE)
		{
			msg.param.Add(value);
		}
		msg.@params = text;
		foreach (GateSession s in GuildOnline(g))
		{
			s.Send(SMsgDefine.MSG_GUILD_INFO_RSP, msg);
		}
	}

	// a change of the role's own guild data (Guild_Role_Info_Type bit)
	void GuildRoleInfo(int bit, int value)
	{
		Guild_Role_Info_rsp msg = new Guild_Role_Info_rsp();
		msg.type = 1 << bit;
		msg.param.Add(value);
		Send(SMsgDefine.MSG_GUILD_ROLE_INFO_RSP, msg);
	}

	// a change of one member (Guild_Mem_Info_Type bit) to every member, or to the officers for a
	// request
	static void GuildMemChanged(StandInGuild g, int roleId, int bit, int value)
	{
		Guild_Mem_Info_rsp msg = new Guild_Mem_Info_rsp();
		msg.role_id = (uint)roleId;
		msg.type = 1 << bit;
		msg.param.Add(value);
		foreach (GateSession s in bit == GM_REQUEST_DEL ? GuildOfficers(g) : GuildOnline(g))
		{
			s.Send(SMsgDefine.MSG_GUILD_MEM_INFO_RSP, msg);
		}
	}

	void GuildOp(Guild_Operator_req req)
	{
		if (role == null)
		{
			return;
		}
		switch ((int)req.type)
		{
		case 0:
			GuildCreate((req.@params ?? "").Trim());
			break;
		case 1:
			{
				StandInGuild g = Guilds.Find(role.guildId);
				if (g != null)
				{
					SendGuildAll(g);
				}
				else
				{
					SendGuildRole();
				}
			}
			break;
		case 2:
			SendGuildPage(req.param);
			break;
		case 3:
			GuildApply(req.param);
			break;
		case 4:
			GuildCancelApply(req.param);
			break;
		case 5:
			GuildQuit();
			break;
		case 6:
			GuildSet(req.param, null);
			break;
		case 7:
			GuildSet(-1, req.@params ?? "");
			break;
		case 8:
			GuildImpeach();
			break;
		case 9:
			GuildRename((req.@params ?? "").Trim());
			break;
		}
	}

	// a role of the level with the gold and no guild founds one and is its president; the gold is
	// taken, and a name another guild has is refused
	void GuildCreate(string name)
	{
		StandInGuild g;
		lock (StandInState.Lock)
		{
			int refusal = name.Length == 0 ? GE_NAME_EMPTY : role.guildId != 0 ? GE_IN_GUILD : role.level < GuildCreateLevel ? GE_LEVEL
				: role.gold < GuildCreateGold ? GE_GOLD : Guilds.All.Exists(o => o.name == name) ? GE_NAME_TAKEN : 0;
			if (refusal != 0)
			{
				GuildError(refusal);
				return;
			}
			role.gold -= GuildCreateGold;
			g = new StandInGuild();
			g.id = Guilds.NewId();
			g.name = name;
			g.serverId = role.serverId;
			g.presidentId = role.id;
			StandInGuildMember m = new StandInGuildMember();
			m.roleId = role.id;
			m.job = JobPresident;
			m.joinTime = (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			g.members.Add(m);
			Guilds.All.Add(g);
			role.guildId = g.id;
			role.guildRequests.Clear();
		}
		GuildDropRequests(role);
		SendEconomy();
		GuildStartTasks(g);
		SendGuildAll(g);
		GuildError(GE_CREATED);
	}

	// a page of the world list, guilds by rank
	void SendGuildPage(int page)
	{
		List<StandInGuild> ranked = GuildsByRank();
		Guild_Page_Data_rsp msg = new Guild_Page_Data_rsp();
		msg.page_type = WorldPage;
		msg.max_page = Math.Max(1, (ranked.Count + GuildPage - 1) / GuildPage);
		msg.cur_page = Math.Max(0, Math.Min(page, msg.max_page - 1));
		for (int i = msg.cur_page * GuildPage; i < ranked.Count && i < (msg.cur_page + 1) * GuildPage; i++)
		{
			StandInGuild g = ranked[i];
			Guild_Page_Data_rsp.PageData d = new Guild_Page_Data_rsp.PageData();
			lock (StandInState.Lock)
			{
				d.guild_id = g.id;
				d.guild_name = GuildName(g);
				d.guild_president_id = g.presidentId;
				d.guild_president_name = RoleNick(g.presidentId);
				d.guild_level = g.castleLv;
				d.guild_camp_lv = g.campLv;
				d.guild_altar_lv = g.altarLv;
				d.guild_palace_lv = g.palaceLv;
				d.mem_cur = g.members.Count;
			}
			d.mem_max = GuildMemMax(g);
			d.guild_rank_place = i + 1;
			d.guild_rank_point = GuildPoint(g);
			d.guild_rank_grade = GuildGrade(g);
			msg.page_data.Add(d);
		}
		Send(SMsgDefine.MSG_GUILD_PAGE_DATA_RSP, msg);
	}

	// a role with no guild applies to one; a guild that lets anyone in takes it at once, else its
	// officers are told of the request
	void GuildApply(int guildId)
	{
		StandInGuild g = Guilds.Find(guildId);
		bool join;
		lock (StandInState.Lock)
		{
			int refusal = g == null ? GE_NO_GUILD : role.guildId != 0 ? GE_IN_GUILD : role.guildRequests.Contains(guildId) || g.requests.Contains(role.id) ? GE_REQUESTED
				: g.members.Count >= GuildMemMax(g) ? GE_FULL : 0;
			if (refusal != 0)
			{
				GuildError(refusal);
				return;
			}
			join = g.autoJoin != 0;
			if (!join)
			{
				role.guildRequests.Add(guildId);
				g.requests.Add(role.id);
			}
		}
		if (join)
		{
			GuildAdd(g, this.role);
			return;
		}
		GuildRoleInfo(GR_REQUEST_ADD, guildId);
		Guild_Mem_Data_rsp msg = new Guild_Mem_Data_rsp();
		msg.data_type = RequestDataAdd;
		msg.type = RequestDataAdd;
		msg.mem.Add(GuildApplicant(role.id));
		foreach (GateSession s in GuildOfficers(g))
		{
			s.Send(SMsgDefine.MSG_GUILD_MEM_DATA_RSP, msg);
		}
	}

	void GuildCancelApply(int guildId)
	{
		StandInGuild g = Guilds.Find(guildId);
		lock (StandInState.Lock)
		{
			if (g == null || !role.guildRequests.Remove(guildId))
			{
				GuildError(GE_NO_GUILD);
				return;
			}
			g.requests.Remove(role.id);
		}
		GuildRoleInfo(GR_REQUEST_DEL, guildId);
		GuildMemChanged(g, role.id, GM_REQUEST_DEL, 0);
	}

	// the role's requests to other guilds go once it is in one
	static void GuildDropRequests(StandInRole r)
	{
		List<int> ids;
		lock (StandInState.Lock)
		{
			ids = new List<int>(r.guildRequests);
			r.guildRequests.Clear();
		}
		foreach (int id in ids)
		{
			StandInGuild other = Guilds.Find(id);
			if (other == null)
			{
				continue;
			}
			lock (StandInState.Lock)
			{
				other.requests.Remove(r.id);
			}
			GuildMemChanged(other, r.id, GM_REQUEST_DEL, 0);
		}
	}

	// a role joins: it is sent its guild (its guild id first, which closes its list), the members
	// are told of it
	static void GuildAdd(StandInGuild g, StandInRole r)
	{
		StandInGuildMember m = new StandInGuildMember();
		m.roleId = r.id;
		m.job = JobMember;
		m.joinTime = (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		lock (StandInState.Lock)
		{
			g.requests.Remove(r.id);
			r.guildRequests.Remove(g.id);
			g.members.Add(m);
			r.guildId = g.id;
		}
		GuildDropRequests(r);
		GateSession joiner = Online(r.id);
		Guild_Mem_Data_rsp added = new Guild_Mem_Data_rsp();
		added.data_type = MemDataAdd;
		added.type = MemDataAdd;
		added.mem.Add(GuildMem(m));
		foreach (GateSession s in GuildOnline(g))
		{
			if (s != joiner)
			{
				s.Send(SMsgDefine.MSG_GUILD_MEM_DATA_RSP, added);
			}
		}
		GuildMemChanged(g, r.id, GM_REQUEST_DEL, 0);
		if (joiner != null)
		{
			joiner.GuildRoleInfo(GR_GUILD_ID, g.id);
			joiner.SendGuildAll(g);
		}
	}

	// a member leaves (quits or is kicked): it is told it has no guild, the others lose it; a
	// president alone dismisses the guild, one with members must hand the guild on first
	void GuildQuit()
	{
		StandInGuild g = Guilds.Find(role.guildId);
		if (g == null)
		{
			GuildError(GE_NO_GUILD);
			return;
		}
		lock (StandInState.Lock)
		{
			if (g.presidentId == role.id && g.members.Count > 1)
			{
				GuildError(GE_PRESIDENT_QUIT);
				return;
			}
		}
		GuildRemove(g, role);
	}

	static void GuildRemove(StandInGuild g, StandInRole r)
	{
		bool dismissed;
		lock (StandInState.Lock)
		{
			g.members.RemoveAll(m => m.roleId == r.id);
			r.guildId = 0;
			dismissed = g.members.Count == 0;
			if (dismissed)
			{
				Guilds.All.Remove(g);
				foreach (StandInRole applicant in KnownRoles.Of(g.requests))
				{
					applicant.guildRequests.Remove(g.id);
				}
			}
		}
		GateSession left = Online(r.id);
		if (left != null)
		{
			left.GuildRoleInfo(GR_GUILD_ID, 0);
		}
		if (!dismissed)
		{
			GuildMemChanged(g, r.id, GM_DEL, 0);
			GuildInfoToAll(g, GI_MEM_CUR, g.members.Count);
		}
	}

	// officers set the automatic join (value 0 or 1) or the notice (text)
	void GuildSet(int autoJoin, string notice)
	{
		StandInGuild g = Guilds.Find(role.guildId);
		if (g == null || GuildJob(g, role.id) > JobVice)
		{
			GuildError(g == null ? GE_NO_GUILD : GE_NO_RIGHT);
			return;
		}
		if (notice == null)
		{
			lock (StandInState.Lock)
			{
				g.autoJoin = autoJoin != 0 ? 1 : 0;
			}
			GuildInfoToAll(g, GI_AUTO_JOIN, g.autoJoin);
		}
		else if (notice != g.notice)
		{
			lock (StandInState.Lock)
			{
				g.notice = notice;
			}
			GuildInfoToAll(g, GI_NOTICE, 0, notice);
		}
	}

	// a vice president may take over only from a president who is not in the world
	void GuildImpeach()
	{
		StandInGuild g = Guilds.Find(role.guildId);
		if (g == null || GuildJob(g, role.id) != JobVice || Online(g.presidentId) != null)
		{
			GuildError(g == null ? GE_NO_GUILD : GE_IMPEACH);
			return;
		}
		GuildSetJob(g, role.id, JobPresident);
	}

	// the president renames the guild; a name another guild has is refused
	void GuildRename(string name)
	{
		StandInGuild g = Guilds.Find(role.guildId);
		lock (StandInState.Lock)
		{
			int refusal = g == null ? GE_NO_GUILD : g.presidentId != role.id ? GE_NO_RIGHT : name.Length == 0 ? GE_NAME_EMPTY
				: Guilds.All.Exists(o => o != g && o.name == name) ? GE_NAME_TAKEN : 0;
			if (refusal != 0)
			{
				GuildError(refusal);
				return;
			}
			g.name = name;
			g.renamed = true;
		}
		Guild_ReName msg = new Guild_ReName();
		msg.name = name;
		foreach (GateSession s in GuildOnline(g))
		{
			s.Send(SMsgDefine.MSG_GUILD_RENAME, msg);
		}
	}

	void GuildMemOp(Guild_Mem_Operator_req req)
	{
		if (role == null)
		{
			return;
		}
		StandInGuild g = Guilds.Find(role.guildId);
		int job = g == null ? JobCount : GuildJob(g, role.id);
		StandInRole target = KnownRoles.Find(req.mem_id);
		switch (req.type)
		{
		case 0:
		case 1:
			{
				bool asked;
				lock (StandInState.Lock)
				{
					asked = g != null && g.requests.Contains(req.mem_id);
				}
				int refusal = g == null ? GE_NO_GUILD : job > JobVice ? GE_NO_RIGHT : !asked || target == null ? GE_NOT_MEMBER
					: req.type == 0 && target.guildId != 0 ? GE_IN_GUILD : req.type == 0 && g.members.Count >= GuildMemMax(g) ? GE_FULL : 0;
				if (refusal != 0)
				{
					GuildError(refusal);
					return;
				}
				if (req.type == 0)
				{
					GuildAdd(g, target);
					GuildInfoToAll(g, GI_MEM_CUR, g.members.Count);
					return;
				}
				lock (StandInState.Lock)
				{
					g.requests.Remove(target.id);
					target.guildRequests.Remove(g.id);
				}
				GuildMemChanged(g, target.id, GM_REQUEST_DEL, 0);
				GateSession applicant = Online(target.id);
				if (applicant != null)
				{
					applicant.GuildRoleInfo(GR_REQUEST_DEL, g.id);
				}
			}
			break;
		case 2:
			{
				int refusal = g == null ? GE_NO_GUILD : target == null || target.guildId != g.id ? GE_NOT_MEMBER
					: job > JobVice || GuildJob(g, target.id) <= job ? GE_NO_RIGHT : 0;
				if (refusal != 0)
				{
					GuildError(refusal);
					return;
				}
				GuildRemove(g, target);
			}
			break;
		case 3:
			{
				int refusal = g == null ? GE_NO_GUILD : target == null || target.guildId != g.id ? GE_NOT_MEMBER
					: job != JobPresident || target.id == role.id || req.param < 0 || req.param >= JobCount ? GE_NO_RIGHT : 0;
				if (refusal != 0)
				{
					GuildError(refusal);
					return;
				}
				GuildSetJob(g, target.id, req.param);
			}
			break;
		case 4:
			{
				int refusal = g == null ? GE_NO_GUILD : job > JobVice ? GE_NO_RIGHT : target == null ? GE_NOT_MEMBER : target.guildId != 0 ? GE_IN_GUILD : 0;
				if (refusal != 0)
				{
					GuildError(refusal);
					return;
				}
				GuildInvite(g, target);
			}
			break;
		}
	}

	// a member gets a job; the presidency handed on makes the old president a common member
	static void GuildSetJob(StandInGuild g, int roleId, int job)
	{
		int old;
		lock (StandInState.Lock)
		{
			old = g.presidentId;
			g.Member(roleId).job = job;
			if (job == JobPresident)
			{
				g.presidentId = roleId;
				StandInGuildMember was = g.Member(old);
				if (was != null)
				{
					was.job = JobMember;
				}
			}
		}
		GuildMemChanged(g, roleId, GM_JOB, job);
		if (job == JobPresident)
		{
			GuildMemChanged(g, old, GM_JOB, JobMember);
			Guild_Info_rsp msg = new Guild_Info_rsp();
			msg.type = (1 << GI_PRESIDENT_ID) | (1 << GI_PRESIDENT_NAME);
			msg.param.Add(roleId);
			msg.@params = RoleNick(roleId);
			foreach (GateSession s in GuildOnline(g))
			{
				s.Send(SMsgDefine.MSG_GUILD_INFO_RSP, msg);
			}
		}
	}

	// an officer invites a role with no guild: the server mails it the invitation, whose
	// guild_inviter is the inviting role
	void GuildInvite(StandInGuild g, StandInRole target)
	{
		Mail m = new Mail();
		lock (StandInState.Lock)
		{
			lastMailT = Math.Max(lastMailT + 1, (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds());
			m.t = lastMailT;
		}
		m.title = "[guild_invite_title]";
		m.content = "[guild_invite_text]";
		m.args.Add(role.nick);
		m.args.Add(GuildName(g));
		m.guild_inviter = (uint)role.id;
		m.sender = new MailPlayer();
		m.sender.id = (uint)role.id;
		m.sender.nick = role.nick;
		m.receiver = new MailPlayer();
		m.receiver.id = (uint)target.id;
		m.receiver.nick = target.nick;
		lock (StandInState.Lock)
		{
			target.mails.Add(m);
		}
		GateSession s = Online(target.id);
		if (s != null)
		{
			s.Send(SMsgDefine.RSP_MAIL_TIP, (byte[])null);
		}
	}

	// the invited role accepts from its mailbox: it joins the inviter's guild, and the mail goes
	void AcceptGuildInvite(uint t)
	{
		Mail m = FindMail(t);
		StandInRole inviter = m == null ? null : KnownRoles.Find((int)m.guild_inviter);
		StandInGuild g = inviter == null ? null : Guilds.Find(inviter.guildId);
		int refusal = g == null ? GE_NO_GUILD : role.guildId != 0 ? GE_IN_GUILD : g.members.Count >= GuildMemMax(g) ? GE_FULL : 0;
		lock (StandInState.Lock)
		{
			if (m != null)
			{
				role.mails.Remove(m);
			}
		}
		SendMails();
		if (refusal != 0)
		{
			GuildError(refusal);
			return;
		}
		GuildAdd(g, role);
		GuildInfoToAll(g, GI_MEM_CUR, g.members.Count);
	}
}
