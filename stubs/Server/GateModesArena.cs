// Stand-in for the game server's arena (净界祈福): one ranking of the server's roles (a role joins
// at the bottom, in the order the server met it, when the arena is first opened), the roles just
// above a role as its opponents, two challenges a day fought in the arena scene against the
// opponent's copy, ranks swapped when the lower role wins, a loss (the role killed) ending the
// battle with the client's result of a death, each role's fight log and the arena's, the credit
// (MilitaryExploits.csv) a win or a loss gives and the credit the rank earns by the hour.
using System;
using System.Collections.Generic;
using SoulProtocol;

partial class StandInRole
{
	// challenges made today and the day they count for; the opponent being fought (role id)
	public int arenaCount;
	public DateTime arenaDay;
	public int arenaFoe;
	// the role's fight log, newest last; since when its rank's credit is collecting
	public List<FightLogMsg.Log> arenaLogs = new List<FightLogMsg.Log>();
	public DateTime arenaCreditFrom;
	// the purse's credit (the arena's exploits)
	public int arenaCredit;
}

partial class GateSession
{
	const uint ArenaScene = 3401;
	// challenges a day, opponents shown, lines of the arena's log kept
	const int ArenaTries = 2;
	const int ArenaFoes = 3;
	const int ArenaLogMax = 10;
	// FightLogMsg.Log.logType (QualifyingText5..8: a win's two sides, as EQualifyingLog names 1 and 2,
	// then a loss's) and dir (RankDir)
	const uint ArenaWonAttack = 1, ArenaLostDefence = 2, ArenaLostAttack = 3, ArenaWonDefence = 4;
	const uint ArenaStable = 0, ArenaUp = 1, ArenaDown = 2;
	// MilitaryExploits.csv rows of a win and of a loss
	const int ArenaWinRow = 100000, ArenaLoseRow = 100001;

	// the ranking (role ids, first place first) and the arena's log
	static readonly List<int> arenaRanks = new List<int>();
	static readonly List<QualifyingMsg.GlobalLog> arenaLog = new List<QualifyingMsg.GlobalLog>();

	void RegisterArena()
	{
		handlers[SMsgDefine.MSG_QUALIFYING_LIST] = body => ArenaInfo(Parse<QualifyingReq>(body).refresh);
		handlers[SMsgDefine.MSG_QUALIFYING_FIGHT] = body => ArenaChallenge(Parse<ChallengeReq>(body).id);
		handlers[SMsgDefine.MSG_QUALIFYING_LOG] = body => ArenaLog();
		handlers[SMsgDefine.MSG_QUALIFYING_CHARTS] = body => ArenaCharts();
		handlers[SMsgDefine.MSG_QUALIFYING_FETCH_CREDIT] = body => ArenaFetchCredit();
		handlers[SMsgDefine.MSG_QUALIFYING_EXCHANGE_INFO] = body => ArenaExchangeInfo();
	}

	// the role's place (from 1), the roles the server knows that have no place yet joining at the
	// bottom in the order it met them
	int ArenaRank(StandInRole r)
	{
		List<StandInRole> known = KnownRoles.All();
		known.Sort((a, b) => a.id.CompareTo(b.id));
		foreach (StandInRole k in known)
		{
			if (!arenaRanks.Contains(k.id))
			{
				arenaRanks.Add(k.id);
				k.arenaCreditFrom = Now();
			}
		}
		return arenaRanks.IndexOf(r.id) + 1;
	}

	void ArenaToday()
	{
		if (role.arenaDay != Now().Date)
		{
			role.arenaDay = Now().Date;
			role.arenaCount = 0;
		}
	}

	// a rank's MilitaryExploits.csv row: its own up to 100, else the first band whose bound reaches it
	static Dictionary<string, string> ArenaRankRow(int rank)
	{
		if (rank <= 100)
		{
			return Tables.Row("MilitaryExploits", rank);
		}
		Dictionary<string, string> band = null;
		foreach (Dictionary<string, string> row in Tables.Rows("MilitaryExploits"))
		{
			int id = Tables.Int(row, "id");
			if (id > 100 && id < ArenaWinRow && id >= rank && (band == null || id < Tables.Int(band, "id")))
			{
				band = row;
			}
		}
		return band;
	}

	// the opponents: the roles just above the role, or, at the top, those just below
	List<StandInRole> ArenaFoesOf(int rank)
	{
		List<StandInRole> foes = new List<StandInRole>();
		for (int i = rank - 2; i >= 0 && foes.Count < ArenaFoes; i--)
		{
			foes.Insert(0, KnownRoles.Find(arenaRanks[i]));
		}
		for (int i = rank; rank == 1 && i < arenaRanks.Count && i < rank + ArenaFoes; i++)
		{
			foes.Add(KnownRoles.Find(arenaRanks[i]));
		}
		foes.RemoveAll(f => f == null);
		return foes;
	}

	void ArenaInfo(uint refresh)
	{
		QualifyingMsg msg = new QualifyingMsg();
		lock (StandInState.Lock)
		{
			ArenaToday();
			int rank = ArenaRank(role);
			msg.rank = (uint)rank;
			msg.count = (uint)role.arenaCount;
			msg.count_max = ArenaTries;
			msg.refresh = 1;
			msg.tips = refresh != 0 ? 1 : 0;
			foreach (StandInRole foe in ArenaFoesOf(rank))
			{
				QualifyingMsg.Challenger c = new QualifyingMsg.Challenger();
				c.id = (uint)foe.id;
				c.tid = foe.career;
				c.name = foe.nick;
				c.rank = (uint)ArenaRank(foe);
				c.force = (uint)KnownRoles.Power(foe);
				c.avatar = DefaultAvatar();
				msg.challengers.Add(c);
			}
			msg.logs.AddRange(arenaLog);
		}
		Send(SMsgDefine.RSP_QUALIFY_INFO, msg);
		SendArenaCredit(SMsgDefine.RSP_QUALIFY_CREDIT_UPDATE);
	}

	// the credit the role's rank has collected since it was last taken (its row's exploits an hour,
	// up to a day's)
	void SendArenaCredit(ushort id)
	{
		CreditUpdate msg = new CreditUpdate();
		lock (StandInState.Lock)
		{
			int rate = Tables.Int(ArenaRankRow(ArenaRank(role)), "Militaryexploits");
			msg.credit_max = (uint)(rate * 24);
			msg.credit = (uint)Math.Min(msg.credit_max, rate * (int)(Now() - role.arenaCreditFrom).TotalHours);
		}
		if (id == SMsgDefine.RSP_QUALIFY_CREDIT_UPDATE)
		{
			Send(id, msg);
			return;
		}
		FetchCreditMsg fetched = new FetchCreditMsg();
		lock (StandInState.Lock)
		{
			role.arenaCredit += (int)msg.credit;
			role.arenaCreditFrom = Now();
			fetched.credit = 0;
			fetched.credit_max = msg.credit_max;
		}
		SendArenaPurse();
		Send(id, fetched);
	}

	void ArenaFetchCredit()
	{
		SendArenaCredit(SMsgDefine.RSP_QUALIFY_CREDIT_FETCH);
	}

	// the purse's credit alone (the other fields negative: unchanged)
	void SendArenaPurse()
	{
		UpEconomyMsg msg = new UpEconomyMsg();
		msg.gold = msg.diamond = msg.ep = msg.epmax = msg.epcount = msg.epcountmax = msg.starsoul = -1;
		msg.common = msg.mind = msg.cowwool = msg.goldcowwool = msg.coupon = msg.token = msg.soulsp = -1;
		lock (StandInState.Lock)
		{
			msg.credit = role.arenaCredit;
		}
		Send(SMsgDefine.RSP_UPDATE_ECONONMY, msg);
	}

	// a challenge while the role has tries left today: a try is taken and the role goes to the
	// arena scene, where it fights the opponent's copy
	void ArenaChallenge(uint foeId)
	{
		ChallengeMsg msg = new ChallengeMsg();
		lock (StandInState.Lock)
		{
			ArenaToday();
			StandInRole foe = KnownRoles.Find((int)foeId);
			if (role.arenaCount >= ArenaTries)
			{
				msg.count = (uint)role.arenaCount;
			}
			else if (foe == null || foe == role || ArenaRank(foe) == 0)
			{
				SendError(RSP_ERROR_CODE, ERR_TARGET_OFFLINE, "no opponent " + foeId);
				return;
			}
			else
			{
				role.arenaCount++;
				role.arenaFoe = foe.id;
				msg.scene = ArenaScene;
			}
		}
		if (msg.scene != 0)
		{
			FightBegin(ArenaScene * 10);
		}
		Send(SMsgDefine.RSP_QUALIFY_CHALLENGE, msg);
	}

	// the role and its opponent's copy (the career's Actor.csv row under the opponent's name) enter
	void ArenaSpawn()
	{
		FightBattle b = FightCurrent();
		if (b == null || b.over || b.roleSent)
		{
			return;
		}
		InitEnterMsg msg = new InitEnterMsg();
		lock (StandInState.Lock)
		{
			FightRoleEnters(b, msg, 0f);
			FightCopyEnters(b, msg, KnownRoles.Find(role.arenaFoe));
		}
		Send(SMsgDefine.MSG_Fight_OnInitEnter, msg);
	}

	// the copy of another role (its career's Actor.csv row under its name) enters a battle facing the
	// role: an AI standing in for a player, it fights with half its hit points
	void FightCopyEnters(FightBattle b, InitEnterMsg msg, StandInRole foe)
	{
		float[] born = SceneTable.Born(b.sceneId);
		FightActor o = FightFromTable(foe.career, FightMonster);
		o.hp = o.hpmax = o.hpmax / 2;
		o.id = b.nextId++;
		o.camp = 2;
		o.x = born[0];
		o.z = born[1] + 3f;
		b.actors[o.id] = o;
		msg.actors.Add(FightInfo(o, foe.nick, false));
	}

	// the opponent beaten: the two swap places when the opponent was above, both logs and the
	// arena's log tell it, and the win's credit is added (shown on the result as the fight's gain)
	void ArenaWon(ResultMsg result)
	{
		StandInRole foe;
		int rank, foeRank;
		uint now = (uint)(DateTimeOffset.UtcNow.ToUnixTimeSeconds() + ClockOffset);
		lock (StandInState.Lock)
		{
			foe = KnownRoles.Find(role.arenaFoe);
			role.arenaFoe = 0;
			if (foe == null)
			{
				return;
			}
			rank = ArenaRank(role);
			foeRank = ArenaRank(foe);
			if (foeRank < rank)
			{
				arenaRanks[foeRank - 1] = role.id;
				arenaRanks[rank - 1] = foe.id;
			}
			int newRank = ArenaRank(role);
			role.arenaLogs.Add(ArenaLogLine(ArenaWonAttack, foe.nick, newRank, newRank < rank ? ArenaUp : ArenaStable, now));
			foe.arenaLogs.Add(ArenaLogLine(ArenaLostDefence, role.nick, ArenaRank(foe), foeRank < rank ? ArenaDown : ArenaStable, now));
			ArenaLogAdd(role.nick, foe.nick, newRank, now);
			int credit = Tables.Int(Tables.Row("MilitaryExploits", ArenaWinRow), "Militaryexploits");
			role.arenaCredit += credit;
			result.gold = credit;
		}
		SendArenaPurse();
	}

	// the role killed by the opponent's copy: the battle ends in the client's result of a death, the
	// places stay, both logs and the arena's log tell it (the opponent the winner) and the loss's
	// credit is added
	void ArenaLost(FightBattle b)
	{
		if (role.arenaFoe == 0)
		{
			return;
		}
		uint now = (uint)(DateTimeOffset.UtcNow.ToUnixTimeSeconds() + ClockOffset);
		b.over = true;
		lock (StandInState.Lock)
		{
			StandInRole foe = KnownRoles.Find(role.arenaFoe);
			role.arenaFoe = 0;
			if (foe != null)
			{
				int foeRank = ArenaRank(foe);
				role.arenaLogs.Add(ArenaLogLine(ArenaLostAttack, foe.nick, ArenaRank(role), ArenaStable, now));
				foe.arenaLogs.Add(ArenaLogLine(ArenaWonDefence, role.nick, foeRank, ArenaStable, now));
				ArenaLogAdd(foe.nick, role.nick, foeRank, now);
			}
			role.arenaCredit += Tables.Int(Tables.Row("MilitaryExploits", ArenaLoseRow), "Militaryexploits");
		}
		SendArenaPurse();
		SendFightLost(b, FightDead);
	}

	// a line of the arena's log, the oldest dropped past its length
	static void ArenaLogAdd(string winner, string loser, int rank, uint time)
	{
		QualifyingMsg.GlobalLog line = new QualifyingMsg.GlobalLog();
		line.time = time;
		line.winner = winner;
		line.loser = loser;
		line.rank = rank;
		arenaLog.Add(line);
		if (arenaLog.Count > ArenaLogMax)
		{
			arenaLog.RemoveAt(0);
		}
	}

	static FightLogMsg.Log ArenaLogLine(uint type, string other, int rank, uint dir, uint time)
	{
		FightLogMsg.Log log = new FightLogMsg.Log();
		log.logType = type;
		log.name = other;
		log.rank = (uint)rank;
		log.dir = dir;
		log.time = time;
		return log;
	}

	void ArenaLog()
	{
		FightLogMsg msg = new FightLogMsg();
		lock (StandInState.Lock)
		{
			msg.logs.AddRange(role.arenaLogs);
		}
		Send(SMsgDefine.RSP_QUALIFY_FIGHT_LOG, msg);
	}

	// the first ten places
	void ArenaCharts()
	{
		ChartsInfoMsg msg = new ChartsInfoMsg();
		lock (StandInState.Lock)
		{
			ArenaRank(role);
			for (int i = 0; i < arenaRanks.Count && i < 10; i++)
			{
				StandInRole r = KnownRoles.Find(arenaRanks[i]);
				ChartsInfoMsg.Info info = new ChartsInfoMsg.Info();
				info.id = (uint)r.id;
				info.tid = r.career;
				info.rank = (uint)i + 1;
				info.name = r.nick;
				info.level = r.level;
				info.force = (uint)KnownRoles.Power(r);
				info.avatar = DefaultAvatar();
				msg.info.Add(info);
			}
		}
		Send(SMsgDefine.RSP_QUALIFY_CHARTS_INFO, msg);
	}

	// the exchange's counts (none of ExchangeTable.csv's goods bought here) and the role's place
	void ArenaExchangeInfo()
	{
		ExchangeInfoMsg msg = new ExchangeInfoMsg();
		lock (StandInState.Lock)
		{
			msg.rank = (uint)ArenaRank(role);
		}
		Send(SMsgDefine.RSP_QUALIFY_EXCHANGE_INFO, msg);
	}
}
