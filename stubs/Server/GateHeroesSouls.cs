// Stand-in for the game server's hero souls: the role's soul package, the summon tickets and level,
// merging, advancing, the souls it has known, the chapter souls bought with star souls and the
// runes, from RoleAttr.csv, SoulReel.csv, ExpLvl.csv, MakingUse.csv, ChapterSoul.csv and SoulGroup.csv.
using System;
using System.Collections.Generic;
using SoulProtocol;

// one soul in the package: RoleAttr id (actor * 100 + stage), level and exp
class StandInSoul
{
	public int id;
	public int level = 1;
	public int exp;
}

partial class StandInRole
{
	// package position -> soul
	public SortedDictionary<int, StandInSoul> souls = new SortedDictionary<int, StandInSoul>();
	public int reelLevel = 1;
	public int reelExp;
	// summons made of each type, which soul of the type's pool comes next
	public Dictionary<int, int> reels = new Dictionary<int, int>();
	// soul actors the role has had
	public HashSet<int> soulRecord = new HashSet<int>();
	public HashSet<uint> chapterBought = new HashSet<uint>();
}

partial class GateSession
{
	// a new role's summon tickets and star souls
	public const int StartCommonTicket = 300;
	public const int StartStarsoul = 300;
	// the client's MHerosoul.mMaxSoulCount
	const int SoulPackageSize = 50;
	// gained by the summon level per soul summoned
	const int ReelExpPerSoul = 10;
	const int ReelCommon = 1;
	const int ReelMind = 2;

	void RegisterHeroSouls()
	{
		handlers[SMsgDefine.MSG_SOUL_INFO] = body => SendSoulInfo();
		handlers[SMsgDefine.MSG_SOUL_REEL] = body => ReelSouls(Parse<SoulReelReq>(body));
		handlers[SMsgDefine.MSG_SOUL_MERGE] = body => MergeSouls(Parse<SoulMergeReq>(body));
		handlers[SMsgDefine.MSG_SOUL_ADVANCE] = body => AdvanceSoul(Parse<SoulAdvanceReq>(body).pos);
		handlers[SMsgDefine.MSG_SOUL_RECORD] = body => SendSoulRecord();
		handlers[SMsgDefine.MSG_SOUL_COMBINE] = body => SendSoulCombine();
		handlers[SMsgDefine.MSG_SOUL_RUNE] = body => Send(SMsgDefine.RSP_RUNE_LIST, new RuneListMsg());
		handlers[SMsgDefine.MSG_SOUL_CHAPTERSOUL_INFO] = body => SendChapterSouls();
		handlers[SMsgDefine.MSG_SOUL_CHAPTERSOUL_EXCHANGE] = body => ExchangeChapterSoul(Parse<ChapterExchangeReq>(body).id);
		// the package is pushed before the partner, whose slots name package positions
		onEnterWorld.Add(SendSoulInfo);
	}

	void SendSoulInfo()
	{
		SoulInfoMsg msg = new SoulInfoMsg();
		lock (StandInState.Lock)
		{
			msg.common_ticket = role.commonTicket;
			msg.mind_ticket = role.mindTicket;
			msg.level = role.reelLevel;
			msg.exp = role.reelExp;
			msg.reel_mask = 0;
			foreach (KeyValuePair<int, StandInSoul> s in role.souls)
			{
				msg.package.Add(new SoulInfoMsg.Soul { pos = s.Key, id = s.Value.id, level = s.Value.level, exp = s.Value.exp });
			}
		}
		Send(SMsgDefine.RSP_SOUL_INFO, msg);
	}

	static Dictionary<string, string> SoulRow(int id)
	{
		return Tables.Row("RoleAttr", id);
	}

	// the first stage of each soul whose star the summon type gives: common 1-2 stars, mind 3 and up
	static List<int> ReelPool(int type)
	{
		List<int> pool = new List<int>();
		foreach (Dictionary<string, string> row in Tables.Rows("RoleAttr"))
		{
			int id = Tables.Int(row, "id");
			int star = Tables.Int(row, "star");
			int mask = id / 100000;
			if ((mask == 7 || mask == 8 || mask == 9) && id % 100 == 1 && (type == ReelMind ? star >= 3 : star <= 2))
			{
				pool.Add(id);
			}
		}
		return pool;
	}

	int FreeSoulPos()
	{
		int pos = 1;
		while (role.souls.ContainsKey(pos))
		{
			pos++;
		}
		return pos;
	}

	// puts a new level 1 soul in the package and tells the client; its actor is recorded
	int AddSoul(int id)
	{
		int pos;
		bool known;
		lock (StandInState.Lock)
		{
			pos = FreeSoulPos();
			role.souls[pos] = new StandInSoul { id = id };
			known = !role.soulRecord.Add(id / 100);
		}
		Send(SMsgDefine.RSP_SOUL_ADD, new SoulAdd { pos = pos, id = id, level = 1, exp = 0 });
		if (!known)
		{
			Send(SMsgDefine.RSP_SOUL_RECORD_ADD, new SoulRecordAdd { id = id / 100 });
		}
		return pos;
	}

	// count summons of a type: paid with the type's tickets (SoulReel.csv cost each) when the role
	// holds enough, else with as many diamonds; the souls come from the type's pool in turn
	void ReelSouls(SoulReelReq req)
	{
		Dictionary<string, string> reel = Tables.Row("SoulReel", req.type);
		List<int> pool = ReelPool(req.type);
		int cost = Tables.Int(reel, "cost") * req.count;
		bool byTicket = false;
		int error = 0;
		lock (StandInState.Lock)
		{
			int tickets = req.type == ReelMind ? role.mindTicket : role.commonTicket;
			if (reel == null || pool.Count == 0 || req.count < 1 || req.count > 10)
			{
				error = ERR_HERO_BAD;
			}
			else if (role.souls.Count + req.count > SoulPackageSize)
			{
				error = ERR_HERO_MAX;
			}
			else if (tickets >= cost)
			{
				byTicket = true;
				if (req.type == ReelMind)
				{
					role.mindTicket -= cost;
				}
				else
				{
					role.commonTicket -= cost;
				}
			}
			else if (role.diamond >= cost)
			{
				role.diamond -= cost;
			}
			else
			{
				error = ERR_HERO_MONEY;
			}
		}
		if (error != 0)
		{
			SendError(RSP_ERROR_CODE, error, "reel " + req.type + " x" + req.count);
			return;
		}
		if (byTicket)
		{
			lock (StandInState.Lock)
			{
				Send(SMsgDefine.RSP_SOUL_TICKET_UPDATE, new ReelTicketUpdate { ttype = req.type, value = req.type == ReelMind ? role.mindTicket : role.commonTicket });
			}
		}
		else
		{
			SendEconomy();
		}
		SoulReelMsg msg = new SoulReelMsg();
		for (int i = 0; i < req.count; i++)
		{
			int n;
			lock (StandInState.Lock)
			{
				role.reels.TryGetValue(req.type, out n);
				role.reels[req.type] = n + 1;
			}
			int id = pool[n % pool.Count];
			msg.souls.Add(new SoulReelMsg.Soul { id = id, pos = AddSoul(id) });
		}
		lock (StandInState.Lock)
		{
			role.reelExp += ReelExpPerSoul * req.count;
			int need;
			while ((need = Tables.Int(Tables.Row("ExpLvl", role.reelLevel), "reel_exp")) > 0 && role.reelExp >= need && Tables.Row("ExpLvl", role.reelLevel + 1) != null)
			{
				role.reelExp -= need;
				role.reelLevel++;
			}
			msg.level = role.reelLevel;
			msg.exp = role.reelExp;
		}
		Send(SMsgDefine.RSP_SOUL_REEL, msg);
		SoulsSummoned();
	}

	// what the summons lead to elsewhere (the partner's birth)
	partial void SoulsSummoned();

	// the exp a soul holds: its current exp and the ExpLvl pet<star>_exp of each level below its own
	static int EarnedExp(StandInSoul s, int star)
	{
		int exp = s.exp;
		for (int lv = 1; lv < s.level; lv++)
		{
			int need = Tables.Int(Tables.Row("ExpLvl", lv), "pet" + star + "_exp");
			if (need == 0)
			{
				break;
			}
			exp += need;
		}
		return exp;
	}

	// the main soul takes each other soul's merge_exp and half the exp it held; they leave the
	// package; levels follow ExpLvl pet<star>_exp up to the soul's Lvl_limit
	void MergeSouls(SoulMergeReq req)
	{
		int added = 0;
		StandInSoul main;
		lock (StandInState.Lock)
		{
			bool ok = role.souls.TryGetValue(req.to, out main) && req.from.Count > 0 && !req.from.Contains(req.to);
			foreach (int pos in req.from)
			{
				ok = ok && role.souls.ContainsKey(pos) && !SoulWorn(pos);
			}
			if (!ok)
			{
				SendError(RSP_ERROR_CODE, ERR_HERO_BAD, "merge into " + req.to);
				return;
			}
			Dictionary<string, string> mainRow = SoulRow(main.id);
			int limit = Tables.Int(mainRow, "Lvl_limit");
			if (main.level >= limit)
			{
				SendError(RSP_ERROR_CODE, ERR_HERO_MAX, "soul at level " + main.level);
				return;
			}
			foreach (int pos in req.from)
			{
				StandInSoul s = role.souls[pos];
				Dictionary<string, string> row = SoulRow(s.id);
				added += Tables.Int(row, "merge_exp") + EarnedExp(s, Tables.Int(row, "star")) / 2;
				role.souls.Remove(pos);
			}
			int star = Tables.Int(mainRow, "star");
			main.exp += added;
			int need;
			while (main.level < limit && (need = Tables.Int(Tables.Row("ExpLvl", main.level), "pet" + star + "_exp")) > 0 && main.exp >= need)
			{
				main.exp -= need;
				main.level++;
			}
		}
		SoulDel del = new SoulDel();
		del.pos.AddRange(req.from);
		Send(SMsgDefine.RSP_SOUL_DEL, del);
		Send(SMsgDefine.RSP_SOUL_UPDATE, new SoulUpdate { pos = req.to, id = main.id, level = main.level, exp = main.exp });
		Send(SMsgDefine.RSP_SOUL_MERGE, new SoulMergeMsg { pos = req.to, exp = added });
	}

	// a soul at its Lvl_limit goes to the next stage (the RoleAttr row id + 1) for the gold and
	// items of its MakingUse row (60000 + star * 100 + stage), when the partner's level allows the stage
	void AdvanceSoul(int pos)
	{
		StandInSoul soul;
		int error = 0;
		Dictionary<string, string> cost = null;
		lock (StandInState.Lock)
		{
			if (!role.souls.TryGetValue(pos, out soul))
			{
				SendError(RSP_ERROR_CODE, ERR_HERO_BAD, "no soul at " + pos);
				return;
			}
			Dictionary<string, string> row = SoulRow(soul.id);
			cost = Tables.Row("MakingUse", 60000 + Tables.Int(row, "star") * 100 + soul.id % 100);
			if (cost == null || SoulRow(soul.id + 1) == null)
			{
				error = ERR_HERO_MAX;
			}
			else if (soul.level < Tables.Int(row, "Lvl_limit"))
			{
				error = ERR_HERO_LEVEL;
			}
			else if (role.partnerLevel < SoulStageLevel(soul.id % 100 + 1))
			{
				error = ERR_HERO_PRE;
			}
			else if (role.gold < Tables.Int(cost, "res_value"))
			{
				error = ERR_HERO_MONEY;
			}
			for (int i = 1; error == 0 && i <= Tables.Int(cost, "m_count"); i++)
			{
				if (CountItem(Tables.Int(cost, "m" + i)) < Tables.Int(cost, "m_value" + i))
				{
					error = ERR_HERO_ITEM;
				}
			}
			if (error == 0)
			{
				role.gold -= Tables.Int(cost, "res_value");
				soul.id++;
			}
		}
		if (error != 0)
		{
			SendError(RSP_ERROR_CODE, error, "advance soul at " + pos);
			return;
		}
		for (int i = 1; i <= Tables.Int(cost, "m_count"); i++)
		{
			TakeItemType(Tables.Int(cost, "m" + i), Tables.Int(cost, "m_value" + i));
		}
		SendEconomy();
		Send(SMsgDefine.RSP_SOUL_UPDATE, new SoulUpdate { pos = pos, id = soul.id, level = soul.level, exp = soul.exp });
		Send(SMsgDefine.RSP_SOUL_ADVANCE, new SoulAdvanceMsg { pos = pos });
	}

	// the partner level a soul stage needs, as the client's MHerosoul counts it
	static int SoulStageLevel(int stage)
	{
		return (stage - 1) * 10;
	}

	void SendSoulRecord()
	{
		SoulRecordMsg msg = new SoulRecordMsg();
		lock (StandInState.Lock)
		{
			msg.ids.AddRange(role.soulRecord);
		}
		Send(SMsgDefine.RSP_SOUL_RECORD, msg);
	}

	// each soul group of SoulGroup.csv with the members the role has had
	void SendSoulCombine()
	{
		SoulCombineMsg msg = new SoulCombineMsg();
		foreach (Dictionary<string, string> row in Tables.Rows("SoulGroup"))
		{
			SoulCombineMsg.Combines c = new SoulCombineMsg.Combines();
			c.id = Tables.Int(row, "id");
			string group;
			row.TryGetValue("Group", out group);
			foreach (string member in (group ?? "").Trim('[', ']').Split(','))
			{
				int id;
				lock (StandInState.Lock)
				{
					if (int.TryParse(member, out id) && role.soulRecord.Contains(id))
					{
						c.ids.Add(id);
					}
				}
			}
			msg.combines.Add(c);
		}
		Send(SMsgDefine.RSP_SOUL_COMBINE, msg);
	}

	// the chapter souls shown (one tied to a stage too, the client naming the stage to pass) and
	// those that may be bought (no stage named, or the role has passed it), and those bought
	void SendChapterSouls()
	{
		ChapterSoulRsp msg = new ChapterSoulRsp();
		foreach (Dictionary<string, string> row in Tables.Rows("ChapterSoul"))
		{
			uint id = (uint)Tables.Int(row, "id");
			if (Tables.Int(row, "StarSoul") == 0)
			{
				continue;
			}
			if (Tables.Int(row, "InstanceID_show") == 0 || Tables.Int(row, "InstanceID_buy") != 0)
			{
				msg.show.Add(id);
			}
			if (ChapterSoulBuyable(row))
			{
				msg.buy.Add(id);
			}
		}
		lock (StandInState.Lock)
		{
			msg.have_buy.AddRange(role.chapterBought);
		}
		Send(SMsgDefine.RSP_SOUL_CHAPTERSOUL_INFO, msg);
	}

	// no stage named for buying it, or the role has passed that stage (the fight side's)
	bool ChapterSoulBuyable(Dictionary<string, string> row)
	{
		lock (StandInState.Lock)
		{
			return Tables.Int(row, "InstanceID_buy") == 0 || FightStage((uint)Tables.Int(row, "InstanceID_buy")).passed;
		}
	}

	// a chapter soul the role may buy and has not bought, for its StarSoul price: the soul's first stage
	void ExchangeChapterSoul(uint id)
	{
		Dictionary<string, string> row = Tables.Row("ChapterSoul", id);
		int error = 0;
		lock (StandInState.Lock)
		{
			if (row == null || Tables.Int(row, "StarSoul") == 0 || !ChapterSoulBuyable(row) || SoulRow((int)id * 100 + 1) == null)
			{
				error = ERR_HERO_BAD;
			}
			else if (role.chapterBought.Contains(id) || role.souls.Count >= SoulPackageSize)
			{
				error = ERR_HERO_MAX;
			}
			else if (role.starsoul < Tables.Int(row, "StarSoul"))
			{
				error = ERR_HERO_MONEY;
			}
			else
			{
				role.starsoul -= Tables.Int(row, "StarSoul");
				role.chapterBought.Add(id);
			}
		}
		if (error != 0)
		{
			SendError(RSP_ERROR_CODE, error, "chapter soul " + id);
			return;
		}
		AddSoul((int)id * 100 + 1);
		SendEconomy();
		Send(SMsgDefine.RSP_SOUL_CHAPTERSOUL_EXCHANGE, (byte[])null);
	}
}
