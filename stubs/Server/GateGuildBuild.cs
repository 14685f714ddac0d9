// Stand-in for the game server's guild buildings: the levels of the castle, camp, altar and palace
// (GuildBuilding.csv, a row a level) and their upgrade from the guild's money, donations of gold or
// diamonds, the camp's guild tasks (GuildTask.csv) and their rewards, the altar's prayers with their
// buffs (BuffLv.csv) and cooldown, the palace's skills (GuildSkill.csv) learnt with the role's
// fortune, and the castle's exchange of guild war points (GuildwarExchange.csv) and handing out of
// what was exchanged.
using System;
using System.Collections.Generic;
using System.Threading;
using LitJson;
using SoulProtocol;

partial class StandInRole
{
	public DateTime guildDay = DateTime.Today;	// the day the counts below are of
	public int guildParyTimes;		// prayers today
	public int guildPresentToday;	// donations today
	public Dictionary<int, int> guildSkills = new Dictionary<int, int>();	// skill id -> level
	public HashSet<int> guildTasksGot = new HashSet<int>();	// guild tasks whose reward it took
	public uint guildBuff;
	public DateTime guildBuffEnd = DateTime.MinValue, guildCdEnd = DateTime.MinValue;
}

partial class GateSession
{
	// Guild_Build_Info_Type bits
	const int GB_CASTLE = 0, GB_CAMP = 1, GB_ALTAR = 2, GB_PALACE = 3, GB_TASK_NUM = 4, GB_TASK_GET = 5, GB_SKILL = 6, GB_BUFF = 7,
		GB_EXCHANGE = 8, GB_ALLOC = 9, GB_ALLOC_RECORD = 10;
	// GUILD_RECORD_DATA
	const int RecordPresent = 0, RecordPary = 1;
	// a guild task of this type counts donations (the client's ETaskNumType.GuildPresent)
	const int GuildTaskPresent = 8;
	// a donation of n (thousand gold, or diamonds) gives the guild money and the role fortune, a
	// diamond ten times a thousand gold
	const int PresentGold = 1, PresentDiamond = 2, DiamondWorth = 10;
	// refused prayer: none left today
	const int GE_PARY_TIMES = 20;

	partial void RegisterGuildBuild()
	{
		handlers[SMsgDefine.MSG_GUILD_BUILD_OPERATOR] = body => GuildBuildOp(Parse<Guild_Build_Operator_req>(body));
	}

	static Dictionary<string, string> BuildingRow(int level)
	{
		return Tables.Row("GuildBuilding", level);
	}

	// a new day starts the role's prayers and donations again
	void GuildNewDay()
	{
		lock (StandInState.Lock)
		{
			if (role.guildDay != DateTime.Today)
			{
				role.guildDay = DateTime.Today;
				role.guildParyTimes = 0;
				role.guildPresentToday = 0;
			}
		}
	}

	// the guild's tasks: the first task_num (camp level's row) of GuildTask.csv whose level range
	// holds the camp's level; one kept keeps its progress
	static void GuildStartTasks(StandInGuild g)
	{
		lock (StandInState.Lock)
		{
			int num = Tables.Int(BuildingRow(g.campLv), "task_num");
			Dictionary<int, int> tasks = new Dictionary<int, int>();
			foreach (Dictionary<string, string> row in Tables.Rows("GuildTask"))
			{
				int id = Tables.Int(row, "id");
				if (tasks.Count < num && Tables.Int(row, "start_level") <= g.campLv && g.campLv <= Tables.Int(row, "end_level"))
				{
					int done;
					g.taskProgress.TryGetValue(id, out done);
					tasks[id] = done;
				}
			}
			g.taskProgress = tasks;
		}
	}

	void SendGuildBuild(StandInGuild g)
	{
		GuildNewDay();
		Guild_Build_Data_rsp msg = new Guild_Build_Data_rsp();
		lock (StandInState.Lock)
		{
			msg.castle_lv = g.castleLv;
			msg.camp_lv = g.campLv;
			msg.altar_lv = g.altarLv;
			msg.palace_lv = g.palaceLv;
			msg.pary_max = Tables.Int(BuildingRow(g.altarLv), "pray_times");
			msg.skill_data = Tables.Int(BuildingRow(g.palaceLv), "skill_lv");
			msg.buff_data.AddRange(g.buffs);
			msg.exchange = g.exchange;
			msg.alloc_item.AddRange(g.allocItems);
			msg.alloc_record.AddRange(g.allocRecords);
			foreach (KeyValuePair<int, int> task in g.taskProgress)
			{
				Guild_Build_Data_rsp.TaskData t = new Guild_Build_Data_rsp.TaskData();
				t.task_id = task.Key;
				t.target_num = task.Value;
				t.bGet = role.guildTasksGot.Contains(task.Key) ? 1 : 0;
				msg.task_data.Add(t);
			}
		}
		Send(SMsgDefine.MSG_GUILD_BUILD_DATA_RSP, msg);
	}

	void SendGuildRecords(StandInGuild g)
	{
		Guild_Record_Data_rsp msg = new Guild_Record_Data_rsp();
		lock (StandInState.Lock)
		{
			msg.record_data.AddRange(g.records);
		}
		if (msg.record_data.Count > 0)
		{
			Send(SMsgDefine.MSG_GUILD_RECORD_DATA_RSP, msg);
		}
	}

	// a new line of the guild's log, to every member
	void GuildRecord(StandInGuild g, int type, int dataType, int value)
	{
		Guild_Record_Data_rsp.RecordData r = new Guild_Record_Data_rsp.RecordData();
		r.type_id = type;
		r.data_type = dataType;
		r.data_value = value;
		r.role_id = role.id;
		r.role_name = role.nick;
		r.time = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		lock (StandInState.Lock)
		{
			g.records.Add(r);
		}
		Guild_Record_Data_rsp msg = new Guild_Record_Data_rsp();
		msg.record_data.Add(r);
		foreach (GateSession s in GuildOnline(g))
		{
			s.Send(SMsgDefine.MSG_GUILD_RECORD_DATA_RSP, msg);
		}
	}

	// a change of the buildings (Guild_Build_Info_Type bit, with the task, buff or item it is of) to
	// every member
	static void GuildBuildInfo(StandInGuild g, int bit, int data, int value, string arg = "")
	{
		Guild_Build_Info_rsp msg = new Guild_Build_Info_rsp();
		msg.type = 1 << bit;
		msg.data = data;
		msg.param.Add(value);
		msg.arg = arg;
		foreach (GateSession s in GuildOnline(g))
		{
			s.Send(SMsgDefine.MSG_GUILD_BUILD_INFO_RSP, msg);
		}
	}

	// the role's fortune changed: it and every member are told
	void GuildFortune(StandInGuild g, int add)
	{
		int fortune;
		lock (StandInState.Lock)
		{
			role.guildFortune += add;
			fortune = role.guildFortune;
		}
		GuildRoleInfo(GR_FORTUNE, fortune);
		GuildMemChanged(g, role.id, GM_FORTUNE, fortune);
	}

	void GuildMoney(StandInGuild g, int add)
	{
		int money;
		lock (StandInState.Lock)
		{
			g.money += add;
			money = g.money;
		}
		GuildInfoToAll(g, GI_MONEY, money);
	}

	void GuildBuildOp(Guild_Build_Operator_req req)
	{
		StandInGuild g = role == null ? null : Guilds.Find(role.guildId);
		if (g == null)
		{
			GuildError(GE_NO_GUILD);
			return;
		}
		GuildNewDay();
		switch ((OP_GUILD_BUILD_TYPE)req.type)
		{
		case OP_GUILD_BUILD_TYPE.OP_GUILD_BUILD_UP_LVL:
			GuildUpLevel(g, req.param);
			break;
		case OP_GUILD_BUILD_TYPE.OP_GUILD_BUILD_UP_SELF_SKILL:
			GuildLearnSkill(g, req.param);
			break;
		case OP_GUILD_BUILD_TYPE.OP_GUILD_BUILD_PARY:
			GuildPray(g);
			break;
		case OP_GUILD_BUILD_TYPE.OP_GUILD_BUILD_GET_TASK_REWARD:
			GuildTaskReward(g, req.param);
			break;
		case OP_GUILD_BUILD_TYPE.OP_GUILD_BUILD_EXCHANGE:
			GuildExchange(g, req.param);
			break;
		case OP_GUILD_BUILD_TYPE.OP_GUILD_BUILD_ALLOC:
			GuildAlloc(g, req.param, req.data, req.arg);
			break;
		case OP_GUILD_BUILD_TYPE.OP_GUILD_BUILD_TYPE_PRESENTED:
			GuildPresent(g, req.param, req.data);
			break;
		}
	}

	// an officer raises a building (0 castle, 1 camp, 2 altar, 3 palace) a level, for the cost its
	// row names, from the guild's money; a building with no row above is at its top
	void GuildUpLevel(StandInGuild g, int building)
	{
		string[] costs = { "up_castle_cost", "up_camp_cost", "up_alter_cost", "up_palace_cost" };
		if (building < 0 || building >= costs.Length)
		{
			return;
		}
		int level;
		lock (StandInState.Lock)
		{
			level = building == 0 ? g.castleLv : building == 1 ? g.campLv : building == 2 ? g.altarLv : g.palaceLv;
			int cost = Tables.Int(BuildingRow(level), costs[building]);
			int refusal = GuildJob(g, role.id) > JobVice ? GE_NO_RIGHT : BuildingRow(level + 1) == null ? GE_BUILD_MAX : g.money < cost ? GE_MONEY : 0;
			if (refusal != 0)
			{
				GuildError(refusal);
				return;
			}
			g.money -= cost;
			level++;
			if (building == 0) g.castleLv = level;
			else if (building == 1) g.campLv = level;
			else if (building == 2) g.altarLv = level;
			else g.palaceLv = level;
		}
		GuildInfoToAll(g, GI_MONEY, g.money);
		GuildBuildInfo(g, building, 0, level);
		GuildInfoToAll(g, GI_RANK_POINT, GuildPoint(g));
		if (building == 0)
		{
			GuildInfoToAll(g, GI_MEM_MAX, GuildMemMax(g));
		}
		else if (building == 1)
		{
			GuildStartTasks(g);
			foreach (GateSession s in GuildOnline(g))
			{
				s.SendGuildBuild(g);
			}
		}
		else if (building == 3)
		{
			GuildBuildInfo(g, GB_SKILL, 0, Tables.Int(BuildingRow(level), "skill_lv"));
		}
	}

	// a donation: n thousand gold or n diamonds, while the castle's donations a day last; the guild
	// gets the money, the role the fortune, the log a line and the donation tasks a step
	void GuildPresent(StandInGuild g, int kind, int n)
	{
		int worth = kind == PresentDiamond ? n * DiamondWorth : n;
		lock (StandInState.Lock)
		{
			int max = Tables.Int(BuildingRow(g.castleLv), "present_max");
			bool paid = kind == PresentGold ? role.gold >= n * 1000 : kind == PresentDiamond && role.diamond >= n;
			int refusal = n <= 0 ? GE_ZERO : role.guildPresentToday >= max ? GE_PRESENT_TIMES : !paid ? (kind == PresentGold ? GE_GOLD : GE_MONEY) : 0;
			if (refusal != 0)
			{
				GuildError(refusal);
				return;
			}
			if (kind == PresentGold)
			{
				role.gold -= n * 1000;
			}
			else
			{
				role.diamond -= n;
			}
			role.guildPresentToday++;
		}
		SendEconomy();
		GuildRoleInfo(GR_PRESENT_DAY, role.guildPresentToday);
		GuildFortune(g, worth);
		GuildMoney(g, worth);
		GuildRecord(g, RecordPresent, kind, worth);
		GuildTaskStep(g, GuildTaskPresent);
	}

	// each of the guild's tasks of that type not yet at its target goes a step
	static void GuildTaskStep(StandInGuild g, int type)
	{
		List<KeyValuePair<int, int>> stepped = new List<KeyValuePair<int, int>>();
		lock (StandInState.Lock)
		{
			foreach (int id in new List<int>(g.taskProgress.Keys))
			{
				Dictionary<string, string> row = Tables.Row("GuildTask", id);
				if (Tables.Int(row, "type") == type && g.taskProgress[id] < Tables.Int(row, "target_num"))
				{
					g.taskProgress[id]++;
					stepped.Add(new KeyValuePair<int, int>(id, g.taskProgress[id]));
				}
			}
		}
		foreach (KeyValuePair<int, int> t in stepped)
		{
			GuildBuildInfo(g, GB_TASK_NUM, t.Key, t.Value);
		}
	}

	// a member takes a finished task's reward once: money for the guild, fortune and the items of
	// task_reward ({"item id": amount}) for the role
	void GuildTaskReward(StandInGuild g, int taskId)
	{
		Dictionary<string, string> row = Tables.Row("GuildTask", taskId);
		lock (StandInState.Lock)
		{
			int done;
			if (row == null || !g.taskProgress.TryGetValue(taskId, out done) || done < Tables.Int(row, "target_num") || role.guildTasksGot.Contains(taskId))
			{
				GuildError(GE_TASK);
				return;
			}
		}
		JsonData reward = JsonMapper.ToObject(Tables.Cell(row, "task_reward").Length > 0 ? Tables.Cell(row, "task_reward") : "{}");
		foreach (string item in reward.Keys)
		{
			if (!GiveItem(int.Parse(item), (int)reward[item]))
			{
				SendError(RSP_ERROR_CODE, ERR_BAG_FULL, "bag full");
				return;
			}
		}
		lock (StandInState.Lock)
		{
			role.guildTasksGot.Add(taskId);
		}
		Guild_Build_Info_rsp got = new Guild_Build_Info_rsp();
		got.type = 1 << GB_TASK_GET;
		got.data = taskId;
		got.param.Add(1);
		Send(SMsgDefine.MSG_GUILD_BUILD_INFO_RSP, got);
		GuildMoney(g, Tables.Int(row, "task_money"));
		GuildFortune(g, Tables.Int(row, "task_fortune_value"));
	}

	// a prayer at the altar, while the altar's prayers a day last and no buff or cooldown runs: a
	// buff of the altar level's open_buff (in turn), for its BuffLv dura seconds, then the row's
	// cd_time of cooldown; the role gets the row's fortune, the guild's list the buff, the log a line
	void GuildPray(StandInGuild g)
	{
		Dictionary<string, string> row;
		uint buff = 0;
		int dura, cd;
		lock (StandInState.Lock)
		{
			row = BuildingRow(g.altarLv);
			string[] open = Tables.Cell(row, "open_buff").Trim('[', ']').Split(',', StringSplitOptions.RemoveEmptyEntries);
			int refusal = DateTime.Now < role.guildBuffEnd ? GE_BUFF : DateTime.Now < role.guildCdEnd ? GE_PARY_CD
				: role.guildParyTimes >= Tables.Int(row, "pray_times") || open.Length == 0 ? GE_PARY_TIMES : 0;
			if (refusal != 0)
			{
				GuildError(refusal);
				return;
			}
			buff = uint.Parse(open[role.guildParyTimes % open.Length].Trim());
			role.guildParyTimes++;
			dura = (int)Math.Max(1, double.Parse(Tables.Cell(Tables.Row("BuffLv", buff), "dura"), System.Globalization.CultureInfo.InvariantCulture));
			cd = Tables.Int(row, "cd_time");
			role.guildBuff = buff;
			role.guildBuffEnd = DateTime.Now.AddSeconds(dura);
			role.guildCdEnd = role.guildBuffEnd.AddSeconds(cd);
			if (!g.buffs.Contains(buff))
			{
				g.buffs.Add(buff);
			}
		}
		GuildRoleInfo(GR_PARY_TIMES, role.guildParyTimes);
		GuildFortune(g, Tables.Int(row, "fortune_value"));
		GuildBuildInfo(g, GB_BUFF, (int)buff, 0);
		GuildRecord(g, RecordPary, 0, (int)buff);
		// the buff last: the altar's other refreshes show the page as it is with no buff
		Buff_Add_rsp add = new Buff_Add_rsp();
		add.buff_id = buff;
		add.buff_start_time = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		add.buff_dur_time = (uint)dura;
		Send(SMsgDefine.MSG_GUILD_BUFF_ADD_RSP, add);
		GuildBuffTimer(buff, dura, cd);
	}

	// the buff ends after its time, then the cooldown starts and ends
	void GuildBuffTimer(uint buff, int dura, int cd)
	{
		Timer timer = null;
		timer = new Timer(_ =>
		{
			timer.Dispose();
			try
			{
				Buff_Del_rsp del = new Buff_Del_rsp();
				del.buff_id = buff;
				Send(SMsgDefine.MSG_GUILD_BUFF_DEL_RSP, del);
				Buff_CD_rsp begin = new Buff_CD_rsp();
				begin.begin = true;
				begin.start_time = (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
				begin.last_time = (uint)cd;
				Send(SMsgDefine.MSG_GUILD_BUFF_CD_RSP, begin);
				Thread.Sleep(cd * 1000);
				Send(SMsgDefine.MSG_GUILD_BUFF_CD_RSP, new Buff_CD_rsp());
			}
			catch (Exception)
			{
				// the session has closed
			}
		}, null, dura * 1000, Timeout.Infinite);
	}

	// a skill of the palace (open at its open_level) goes up a level, to the palace's skill_lv at
	// most, for learn_init + learn_cost * (level + 1) of the role's fortune
	void GuildLearnSkill(StandInGuild g, int skillId)
	{
		Dictionary<string, string> row = Tables.Row("GuildSkill", skillId);
		int level, cost;
		lock (StandInState.Lock)
		{
			role.guildSkills.TryGetValue(skillId, out level);
			cost = Tables.Int(row, "learn_init") + Tables.Int(row, "learn_cost") * (level + 1);
			int refusal = row == null || Tables.Int(row, "open_level") > g.palaceLv ? GE_NO_RIGHT
				: level >= Tables.Int(BuildingRow(g.palaceLv), "skill_lv") ? GE_SKILL_MAX : role.guildFortune < cost ? GE_FORTUNE : 0;
			if (refusal != 0)
			{
				GuildError(refusal);
				return;
			}
			role.guildSkills[skillId] = ++level;
		}
		GuildFortune(g, -cost);
		GuildRoleInfo(GR_SKILL, skillId * 100 + level);
	}

	// the president exchanges guild war points for a GuildwarExchange.csv row's goods, which wait
	// in the castle to be handed out
	void GuildExchange(StandInGuild g, int rowId)
	{
		Dictionary<string, string> row = Tables.Row("GuildwarExchange", rowId);
		guild_alloc_item item;
		lock (StandInState.Lock)
		{
			uint point = (uint)Tables.Int(row, "point");
			int refusal = row == null ? GE_NO_RIGHT : g.presidentId != role.id ? GE_NO_RIGHT : g.exchange < point ? GE_POINTS : 0;
			if (refusal != 0)
			{
				GuildError(refusal);
				return;
			}
			g.exchange -= point;
			uint itemId = (uint)Tables.Int(row, "itemid");
			item = g.allocItems.Find(i => i.itemid == itemId);
			if (item == null)
			{
				item = new guild_alloc_item();
				item.itemid = itemId;
				g.allocItems.Add(item);
			}
			item.amount += (uint)Tables.Int(row, "count");
		}
		GuildBuildInfo(g, GB_EXCHANGE, 0, (int)g.exchange);
		GuildBuildInfo(g, GB_ALLOC, (int)item.itemid, (int)item.amount);
	}

	// the president hands n of the exchanged goods to a member (its id in arg), into its bag
	void GuildAlloc(StandInGuild g, int itemId, int n, string arg)
	{
		int memberId;
		int.TryParse(arg, out memberId);
		StandInRole member = KnownRoles.Find(memberId);
		GateSession to = member == null ? null : Online(member.id);
		guild_alloc_item item;
		lock (StandInState.Lock)
		{
			item = g.allocItems.Find(i => i.itemid == itemId);
			int refusal = g.presidentId != role.id ? GE_NO_RIGHT : member == null || member.guildId != g.id ? GE_NOT_MEMBER
				: item == null || n <= 0 || item.amount < n ? GE_ALLOC : to == null ? GE_NOT_MEMBER : 0;
			if (refusal != 0)
			{
				GuildError(refusal);
				return;
			}
		}
		if (!to.GiveItem(itemId, n))
		{
			GuildError(GE_ALLOC);
			return;
		}
		guild_alloc_record record = new guild_alloc_record();
		lock (StandInState.Lock)
		{
			item.amount -= (uint)n;
			if (item.amount == 0)
			{
				g.allocItems.Remove(item);
			}
			record.alcnick = role.nick;
			record.memnick = member.nick;
			record.itemid = (uint)itemId;
			record.amount = (uint)n;
			record.time = (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			g.allocRecords.Add(record);
		}
		GuildBuildInfo(g, GB_ALLOC, itemId, (int)item.amount);
		GuildBuildInfo(g, GB_ALLOC_RECORD, itemId, n, role.nick + "&" + member.nick);
	}
}
