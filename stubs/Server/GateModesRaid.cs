// Stand-in for the game server's hero-soul raid (英灵战场): each role's altars (HeroSoulAltar.csv
// rows 1-3 the exp altars, row 4 the raid altar), activated for gold or diamonds and upgraded for
// gold; an exp altar stores its grade's exp an hour until its cooldown is over, and the stored exp
// goes into a soul; the raid charts list the server's other roles with their exp altars; a raid on a
// ripe altar is fought by the role's souls against the owner's in the raid scene, and a win puts the
// altar's share into the raid altar (a loss ends the fight when the role's souls are all dead); both
// roles' records tell it.
using System;
using System.Collections.Generic;
using SoulProtocol;

partial class StandInRole
{
	// the altars (index 0-2 exp altars 1-3, 3 the raid altar), the raid records (newest last),
	// the roles the charts' concern list holds, and the raid under way (target role, altar)
	public HeroSoulAltarState[] altars;
	public List<HeroSoulRaidRecord> raidRecords = new List<HeroSoulRaidRecord>();
	public List<int> raidConcerns = new List<int>();
	public int raidTarget, raidAltar;
}

partial class GateSession
{
	const uint RaidScene = 3601;
	const int RaidSouls = 4;
	// HeroSoulRaidActivateOrUpgradAltarResult.errorID and HeroSoulRaidDoRaidStart.errorID
	const int AltarMaxGrade = 1, AltarWrongId = 2, AltarMoneyType = 3, AltarLevel = 4, AltarMoney = 5, AltarActivated = 10, AltarUpgraded = 11;
	const int RaidNoAltar = 1, RaidUnactivated = 2, RaidMyself = 3, RaidMaxCount = 4, RaidCd = 5, RaidNoSouls = 7, RaidNoTargetSouls = 8;
	// the client's FailReason of a lost fight
	const int RaidLost = 2;
	// the client's SCommon.ServerMoney of gold and diamonds (SCommon.MoneyTypeToServerMoneyType)
	const int ServerGold = 1, ServerDiamond = 2;
	// refusals, shown from ErrorStr.csv
	public const int ERR_RAID_ABSORB = -15030;		// no exp stored, the cooldown not over, or no such soul

	void RegisterRaid()
	{
		handlers[SMsgDefine.MSG_HeroSoulRaid_InitUIRequest] = body => RaidSendAltars();
		handlers[SMsgDefine.MSG_HeroSoulRaid_ActivateOrUpgradeAltar] = body => RaidActivate(Parse<HeroSoulRaidActivateOrUpgradeAltar>(body));
		handlers[SMsgDefine.MSG_HeroSoulRaid_Raid] = body => RaidStart(Parse<HeroSoulRaidDoRaid>(body));
		handlers[SMsgDefine.MSG_HeroSoulRaid_Quest_Rank] = body => RaidRank(Parse<HeroSoulAltarRankRequest>(body));
		handlers[SMsgDefine.MSG_HeroSoulRaid_Raid_Confirm] = body => RaidConfirm(Parse<HeroSoulRaidDoRaidConfirm>(body));
		handlers[SMsgDefine.MSG_HeroSoulRaid_Absorb] = body => RaidAbsorb(Parse<HeroSoulAltarAbsorb>(body));
		handlers[SMsgDefine.MSG_HeroSoulRaid_Requre_Records] = body => RaidSendRecords();
		handlers[SMsgDefine.MSG_HeroSoulRaid_AddConcern] = body => RaidConcern(Parse<HeroSoulRaidAddConcern>(body).targetID, true);
		handlers[SMsgDefine.MSG_HeroSoulRaid_CancelConcern] = body => RaidConcern(Parse<HeroSoulRaidAddConcern>(body).targetID, false);
		// a hit in a raid may leave the role's souls all dead: the raid is lost (the battle side,
		// registered before the modes, counts the hit)
		Action<byte[]> hurt = handlers[SMsgDefine.REQ_Fight_CalcHurt];
		handlers[SMsgDefine.REQ_Fight_CalcHurt] = body =>
		{
			hurt(body);
			RaidLostCheck();
		};
	}

	// a role's altars, unactivated at first
	static HeroSoulAltarState[] RaidAltars(StandInRole r)
	{
		if (r.altars == null)
		{
			r.altars = new HeroSoulAltarState[4];
			for (int i = 0; i < 4; i++)
			{
				r.altars[i] = new HeroSoulAltarState { altarID = i + 1, isRaidAltar = i == 3 };
			}
		}
		return r.altars;
	}

	static long RaidNow()
	{
		return DateTimeOffset.UtcNow.ToUnixTimeSeconds() + ClockOffset;
	}

	static Dictionary<int, int> RaidDict(Dictionary<string, string> row, string column)
	{
		Dictionary<int, int> d = new Dictionary<int, int>();
		string cell = Tables.Cell(row, column);
		if (cell.StartsWith("{"))
		{
			foreach (KeyValuePair<string, LitJson.JsonData> kv in LitJson.JsonMapper.ToObject(cell))
			{
				d[int.Parse(kv.Key)] = (int)kv.Value;
			}
		}
		return d;
	}

	static long RaidCdSeconds(Dictionary<string, string> row)
	{
		return (int)Math.Round(FightFloat(row, "CDHour") * 3600.0f);
	}

	// the exp an exp altar holds now: its grade's exp an hour since its cooldown began, up to a full
	// cooldown's less what raids took (counted in floats, as the client's UIHeroSoulAltarConfig
	// counts it)
	static int RaidStored(HeroSoulAltarState a)
	{
		if (a.isRaidAltar)
		{
			return a.raid_count;
		}
		Dictionary<string, string> row = Tables.Row("HeroSoulAltar", a.altarID);
		int perHour;
		RaidDict(row, "expPerHourOrExpMax").TryGetValue(a.grade, out perHour);
		float cdHour = FightFloat(row, "CDHour");
		long since = RaidNow() - a.cd_start_time;
		if (since > RaidCdSeconds(row))
		{
			return (int)Math.Floor(cdHour * perHour * (1 - a.raid_count * FightFloat(row, "raidPercent")));
		}
		float hours = Math.Min(cdHour, Math.Max(0, since / 3600.0f));
		return (int)Math.Floor(hours * perHour);
	}

	void RaidSendAltars()
	{
		HeroSoulAltarAllState msg = new HeroSoulAltarAllState();
		lock (StandInState.Lock)
		{
			msg.states.AddRange(RaidAltars(role));
		}
		Send(SMsgDefine.RSP_HeroSoulRaid_InitUI, msg);
	}

	// an altar activated (an unactivated one, for its row's gold at grade 1 or its diamonds at the
	// row's diamond grade) or upgraded (for the next grade's gold), when the role has the level
	void RaidActivate(HeroSoulRaidActivateOrUpgradeAltar req)
	{
		int error;
		lock (StandInState.Lock)
		{
			int index = req.isRaidAltar ? 3 : req.altarID - 1;
			Dictionary<string, string> row = Tables.Row("HeroSoulAltar", index + 1);
			if (index < 0 || index > 3 || row == null)
			{
				error = AltarWrongId;
			}
			else
			{
				HeroSoulAltarState a = RaidAltars(role)[index];
				int level, cost, grade;
				bool diamond = req.moneyType == ServerDiamond;
				if (a.grade == 0)
				{
					level = Tables.Int(row, "activateLevel");
					cost = Tables.Int(row, diamond ? "activateDiamondCost" : "activateGoldCost");
					grade = diamond ? Tables.Int(row, "altarGradeWhenActivateInDiamond") : 1;
				}
				else
				{
					grade = a.grade + 1;
					RaidDict(row, "upgradeLevelRequirement").TryGetValue(grade, out level);
					RaidDict(row, "upgradeGold").TryGetValue(grade, out cost);
					diamond = false;
				}
				if (a.grade > 0 && a.grade >= Tables.Int(row, "maxGrade"))
				{
					error = AltarMaxGrade;
				}
				else if (req.moneyType != ServerGold && req.moneyType != ServerDiamond)
				{
					error = AltarMoneyType;
				}
				else if (role.level < level)
				{
					error = AltarLevel;
				}
				else if ((diamond ? role.diamond : role.gold) < cost)
				{
					error = AltarMoney;
				}
				else
				{
					if (diamond)
					{
						role.diamond -= cost;
					}
					else
					{
						role.gold -= cost;
					}
					error = a.grade == 0 ? AltarActivated : AltarUpgraded;
					a.grade = grade;
					if (error == AltarActivated)
					{
						a.cd_start_time = RaidNow();
					}
				}
			}
		}
		if (error == AltarActivated || error == AltarUpgraded)
		{
			SendEconomy();
			RaidSendAltars();
		}
		Send(SMsgDefine.MSG_HeroSoulRaid_ActivateOrUpgradeAltarError, new HeroSoulRaidActivateOrUpgradAltarResult { errorID = error });
	}

	// an altar's stored exp, once its cooldown is over, into a soul (levels by ExpLvl.csv
	// pet<star>_exp up to its Lvl_limit, as the hero souls' merge counts them) and shown as a merge;
	// the altar's cooldown begins again
	void RaidAbsorb(HeroSoulAltarAbsorb req)
	{
		StandInSoul soul;
		int stored;
		lock (StandInState.Lock)
		{
			HeroSoulAltarState a = RaidAltars(role)[req.isRaidAltar ? 3 : Math.Max(0, Math.Min(2, req.altarID - 1))];
			bool ripe = RaidNow() - a.cd_start_time > RaidCdSeconds(Tables.Row("HeroSoulAltar", a.altarID));
			stored = a.grade > 0 && ripe ? RaidStored(a) : 0;
			if (stored <= 1 || !role.souls.TryGetValue(req.targetSoulPos, out soul))
			{
				SendError(RSP_ERROR_CODE, ERR_RAID_ABSORB, "absorb " + stored);
				return;
			}
			Dictionary<string, string> row = Tables.Row("RoleAttr", soul.id);
			int limit = Tables.Int(row, "Lvl_limit"), star = Tables.Int(row, "star"), need;
			soul.exp += stored;
			while (soul.level < limit && (need = Tables.Int(Tables.Row("ExpLvl", soul.level), "pet" + star + "_exp")) > 0 && soul.exp >= need)
			{
				soul.exp -= need;
				soul.level++;
			}
			a.cd_start_time = RaidNow();
			a.raid_count = 0;
			role.raidRecords.Add(new HeroSoulRaidRecord { type = (int)HeroSoulRaidRecord.Type.Absorb, number = stored, someone_id = role.id, someone_nick = Tables.Cell(row, "name"), server_time = (uint)RaidNow() });
		}
		Send(SMsgDefine.RSP_SOUL_UPDATE, new SoulUpdate { pos = req.targetSoulPos, id = soul.id, level = soul.level, exp = soul.exp });
		// the absorb's result, which the client reads as a merge's (CHerosoul.OnSoulMerge)
		Send(SMsgDefine.RSP_SOUL_MERGE, new SoulMergeMsg { pos = req.targetSoulPos, exp = stored });
		RaidSendAltars();
	}

	// the charts: the server's roles (the world), the ones with an altar to raid (recommended), or
	// the role's concern list, eight a page, each with its exp altars
	void RaidRank(HeroSoulAltarRankRequest req)
	{
		HeroSoulAltarRank msg = new HeroSoulAltarRank();
		msg.requestType = req.requestType;
		msg.requestPage = Math.Max(1, req.requestPage);
		lock (StandInState.Lock)
		{
			List<StandInRole> roles = KnownRoles.All();
			roles.Sort((a, b) => a.id.CompareTo(b.id));
			if (req.requestType == 1)
			{
				roles.RemoveAll(r => r == role || !Array.Exists(RaidAltars(r), a => !a.isRaidAltar && a.grade > 0));
			}
			else if (req.requestType == 2)
			{
				roles.RemoveAll(r => !role.raidConcerns.Contains(r.id));
			}
			msg.rank_count = roles.Count;
			for (int i = (msg.requestPage - 1) * 8; i < roles.Count && i < msg.requestPage * 8; i++)
			{
				StandInRole r = roles[i];
				HeroSoulAltarRankRecord rec = new HeroSoulAltarRankRecord();
				rec.id = r.id;
				rec.order = i + 1;
				rec.roleName = r.nick;
				rec.guild = GuildName(r);
				rec.partnerForce = KnownRoles.Power(r);
				for (int k = 0; k < 3; k++)
				{
					rec.exp_altars.Add(RaidAltars(r)[k]);
				}
				msg.list.Add(rec);
			}
		}
		Send(SMsgDefine.RSP_HeroSoulRaid_Rank, msg);
	}

	// the role's first souls by package place, as a raid fields them
	static List<HeroSoulRaidSoul> RaidSoulsOf(StandInRole r)
	{
		List<HeroSoulRaidSoul> list = new List<HeroSoulRaidSoul>();
		foreach (KeyValuePair<int, StandInSoul> s in r.souls)
		{
			if (list.Count < RaidSouls)
			{
				list.Add(new HeroSoulRaidSoul { pos = s.Key, id = s.Value.id, level = s.Value.level, exp = s.Value.exp });
			}
		}
		return list;
	}

	// a raid asked for: refused for one's own altar, an unactivated one, one raided its most, one
	// still cooling down, or souls missing on either side; else both sides' souls for the confirmation
	void RaidStart(HeroSoulRaidDoRaid req)
	{
		HeroSoulRaidDoRaidStart msg = new HeroSoulRaidDoRaidStart();
		msg.altarID = req.altarID;
		msg.raidTargetID = req.raidTargetID;
		lock (StandInState.Lock)
		{
			msg.errorID = RaidRefusal(req.raidTargetID, req.altarID);
			StandInRole target = KnownRoles.Find(req.raidTargetID);
			if (msg.errorID == 0)
			{
				msg.myNick = role.nick;
				msg.targetNick = target.nick;
				msg.mySouls.AddRange(RaidSoulsOf(role));
				msg.targetSouls.AddRange(RaidSoulsOf(target));
			}
		}
		Send(SMsgDefine.RSP_HeroSoulRaid_OnRaidStart, msg);
	}

	int RaidRefusal(int targetId, int altarId)
	{
		StandInRole target = KnownRoles.Find(targetId);
		if (target == null || altarId < 1 || altarId > 3)
		{
			return RaidNoAltar;
		}
		if (target == role)
		{
			return RaidMyself;
		}
		HeroSoulAltarState a = RaidAltars(target)[altarId - 1];
		Dictionary<string, string> row = Tables.Row("HeroSoulAltar", altarId);
		if (a.grade == 0)
		{
			return RaidUnactivated;
		}
		if (a.raid_count >= Tables.Int(row, "raidMaxCount"))
		{
			return RaidMaxCount;
		}
		if (RaidNow() - a.cd_start_time < RaidCdSeconds(row))
		{
			return RaidCd;
		}
		if (role.souls.Count == 0)
		{
			return RaidNoSouls;
		}
		return target.souls.Count == 0 ? RaidNoTargetSouls : 0;
	}

	// the raid confirmed: the role goes to the raid scene, where its souls fight the owner's
	void RaidConfirm(HeroSoulRaidDoRaidConfirm req)
	{
		lock (StandInState.Lock)
		{
			int refusal = RaidRefusal(req.raidTargetID, req.altarID);
			if (refusal != 0)
			{
				Send(SMsgDefine.RSP_HeroSoulRaid_OnRaidStart, new HeroSoulRaidDoRaidStart { errorID = refusal, altarID = req.altarID, raidTargetID = req.raidTargetID });
				return;
			}
			role.raidTarget = req.raidTargetID;
			role.raidAltar = req.altarID;
		}
		FightBegin(RaidScene * 10);
		Send(SMsgDefine.RSP_HeroSoulRaid_OnRaidConfirmReply, new HeroSoulRaidDoRaidConfirmReply { sceneID = (int)RaidScene });
	}

	// the raid's actors: the role (kept out of the fight by the client), its souls and the owner's
	void RaidSpawn()
	{
		FightBattle b = FightCurrent();
		if (b == null || b.over || b.roleSent)
		{
			return;
		}
		InitEnterMsg msg = new InitEnterMsg();
		lock (StandInState.Lock)
		{
			FightRoleEnters(b, msg, -6f);
			float[] born = SceneTable.Born(b.sceneId);
			StandInRole target = KnownRoles.Find(role.raidTarget);
			int slot = 0;
			foreach (HeroSoulRaidSoul s in RaidSoulsOf(role))
			{
				FightActor a = SoulActor(s.id, s.level, FightHero, b.nextId++, 1, born[0] + 1.5f * slot++ - 2.25f, born[1]);
				b.actors[a.id] = a;
				msg.actors.Add(FightInfo(a, Tables.Cell(Tables.Row("RoleAttr", s.id), "name"), false));
			}
			slot = 0;
			foreach (HeroSoulRaidSoul s in RaidSoulsOf(target))
			{
				FightActor e = SoulActor(s.id, s.level, FightMonster, b.nextId++, 2, born[0] + 1.5f * slot++ - 2.25f, born[1] + 4f);
				b.actors[e.id] = e;
				msg.actors.Add(FightInfo(e, Tables.Cell(Tables.Row("RoleAttr", s.id), "name"), false));
			}
		}
		Send(SMsgDefine.MSG_Fight_OnInitEnter, msg);
	}

	// the role's souls all dead in a raid: the raid is lost, both records tell it
	void RaidLostCheck()
	{
		FightBattle b;
		lock (StandInState.Lock)
		{
			if (role == null || role.raidTarget == 0 || Tables.Cell(Tables.Row("Scene", role.sceneId), "type") != "HeroSoulRaid")
			{
				return;
			}
			b = FightCurrent();
			if (b == null || b.over || !b.roleSent)
			{
				return;
			}
			foreach (FightActor a in b.actors.Values)
			{
				if (a.type == FightHero && a.hp > 0)
				{
					return;
				}
			}
			b.over = true;
			StandInRole target = KnownRoles.Find(role.raidTarget);
			uint now = (uint)RaidNow();
			role.raidRecords.Add(new HeroSoulRaidRecord { type = (int)HeroSoulRaidRecord.Type.RaidFailed, someone_id = target.id, someone_nick = target.nick, server_time = now });
			target.raidRecords.Add(new HeroSoulRaidRecord { type = (int)HeroSoulRaidRecord.Type.RaidedFaild, someone_id = role.id, someone_nick = role.nick, server_time = now });
			role.raidTarget = 0;
		}
		SendFightLost(b, RaidLost);
	}

	// the raid won: the altar's share (its full cooldown's exp times raidPercent) goes into the
	// role's raid altar, the altar counts the raid, and both records tell it
	void RaidWon()
	{
		lock (StandInState.Lock)
		{
			StandInRole target = KnownRoles.Find(role.raidTarget);
			if (target == null)
			{
				return;
			}
			HeroSoulAltarState a = RaidAltars(target)[role.raidAltar - 1];
			Dictionary<string, string> row = Tables.Row("HeroSoulAltar", a.altarID);
			int perHour;
			RaidDict(row, "expPerHourOrExpMax").TryGetValue(a.grade, out perHour);
			int gain = (int)Math.Floor(FightFloat(row, "CDHour") * perHour * FightFloat(row, "raidPercent"));
			a.raid_count++;
			RaidAltars(role)[3].raid_count += gain;
			uint now = (uint)RaidNow();
			role.raidRecords.Add(new HeroSoulRaidRecord { type = (int)HeroSoulRaidRecord.Type.Raid, number = gain, someone_id = target.id, someone_nick = target.nick, server_time = now });
			target.raidRecords.Add(new HeroSoulRaidRecord { type = (int)HeroSoulRaidRecord.Type.RaidedSuccess, number = gain, someone_id = role.id, someone_nick = role.nick, server_time = now });
			role.raidTarget = 0;
		}
	}

	void RaidSendRecords()
	{
		HeroSoulRaidRecordList msg = new HeroSoulRaidRecordList();
		lock (StandInState.Lock)
		{
			for (int i = role.raidRecords.Count - 1; i >= 0 && msg.list.Count < 10; i--)
			{
				msg.list.Add(role.raidRecords[i]);
			}
		}
		Send(SMsgDefine.RSP_HeroSoulraid_OnRecords, msg);
	}

	void RaidConcern(int id, bool add)
	{
		lock (StandInState.Lock)
		{
			if (KnownRoles.Find(id) == null || id == role.id)
			{
				SendError(RSP_ERROR_CODE, ERR_TARGET_OFFLINE, "no role " + id);
				return;
			}
			role.raidConcerns.Remove(id);
			if (add)
			{
				role.raidConcerns.Add(id);
			}
		}
		if (add)
		{
			Send(SMsgDefine.RSP_HeroSoulRaid_AddConcernOK, (byte[])null);
		}
		else
		{
			RaidRank(new HeroSoulAltarRankRequest { myID = role.id, requestPage = 1, requestType = 2 });
		}
	}
}
