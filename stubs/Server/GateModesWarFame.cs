// Stand-in for the game server's tournament (名声竞技): a season of six days, one round a day
// (WarFame.csv rows 1-6), counted on the stand-in's clock from the day the tournament is first
// asked for (the chat's `@day N` moves that clock on). On day 1 a role signs up by entering the
// place of the next of 64 seeds (shown to it as an open team), taken two by two so that they meet
// in round 2; round 1 pairs seed i with seed 65-i, each later round the winners as the client's
// bracket draws them, day 6 the final (team 1) and the match for third place (team 3).
// A role's fight is fought when it enters: with no opponent it goes on by a bye, else it fights
// the opponent's copy in the round's scene. Others bet gold on a side (guess_use, three bets a
// day) and earn the round's points; the rewards (WarFameReward.csv: type 1 by rounds won, type 2
// by points) are claimed once a season. A round nobody fought is settled when its day is over:
// the higher seed goes on. A fight not won in its time, or the role's death in it, is lost: the
// round is the opponent's.
using System;
using System.Collections.Generic;
using System.Threading;
using SoulProtocol;

partial class StandInRole
{
	// the tournament's reports (unix time, report), points by season, bets today, rewards taken
	public List<KeyValuePair<uint, PReport>> warFameReports = new List<KeyValuePair<uint, PReport>>();
	public Dictionary<uint, int> warFamePoints = new Dictionary<uint, int>();
	public DateTime warFameGuessDay;
	public int warFameGuesses;
	public HashSet<string> warFameTaken = new HashSet<string>();
	// the team of today's round the role is fighting in (0: none)
	public uint warFameFight;
}

partial class GateSession
{
	const int WarFameSeeds = 64;
	const int WarFameGuessesADay = 3;
	const float WarFameFightSeconds = 180f;
	// the client's FailReason of a fight whose time ran out (the client sends nothing then)
	const int FightTimeOut = 5;
	// PReport.type and state as UIWarFameReport words them
	const int WarFameOwn = 1, WarFameBet = 2;
	const int WarFameWon = 1, WarFameBye = 2, WarFameLost = 5;

	// PWarFameTipsRsp.state (the client's EWarFameTips)
	enum WarFameTips
	{
		GuessNumNotEnough = 1, GuessHasGuessTheTeam = 2, GuessIsFighting = 3, GuessHasFightWin = 4,
		GuessHasFightFail = 5, GuessNotGuessMain = 6, GuessSucced = 7, GuessFail = 8, GuessGodNotEnough = 9,
		RewardHasGet = 10, RewardHasNo = 11, RewardGetSucced = 12, BattleRoleLost = 13, HasToFight = 14, NeedRefResh = 15,
	}

	class WarFameTeam
	{
		public int winner;
		public List<uint> fans1 = new List<uint>(), fans2 = new List<uint>();
	}

	class WarFameSeason
	{
		public uint period;
		public DateTime start;
		public uint end;
		public List<int> seeds = new List<int>();
		public Dictionary<string, WarFameTeam> teams = new Dictionary<string, WarFameTeam>();
	}

	static WarFameSeason warFame;
	static readonly List<WarFameSeason> warFamePast = new List<WarFameSeason>();

	void RegisterWarFame()
	{
		handlers[SMsgDefine.PWarFameDayReq] = body => WarFameDay(Parse<PWarFameDayReq>(body).day);
		handlers[SMsgDefine.PWarFameEnterReq] = body => WarFameEnter();
		handlers[SMsgDefine.PWarFameNotWaitReq] = body => { };
		handlers[SMsgDefine.PWarFameGuessInfoReq] = body => WarFameGuessInfo(Parse<PWarFameGuessInfoReq>(body));
		handlers[SMsgDefine.PWarFameGuessReq] = body => WarFameGuess(Parse<PWarFameGuessReq>(body).id);
		handlers[SMsgDefine.PWarFameReqortReq] = body => WarFameReports(Parse<PWarFameReqortReq>(body).time);
		handlers[SMsgDefine.PWarFameRewardListReq] = body => WarFameRewardList();
		handlers[SMsgDefine.PWarFameRewardReq] = body => WarFameReward(Parse<PWarFameRewardReq>(body));
		handlers[SMsgDefine.PWarFameBeforeReq] = body => WarFameBefore(Parse<PWarFameBeforeReq>(body).time);
		handlers[SMsgDefine.PWarFameCourseReq] = body => WarFameCourse(Parse<PWarFameCourseReq>(body).period);
	}

	static uint WarFameUnixNow()
	{
		return (uint)(DateTimeOffset.UtcNow.ToUnixTimeSeconds() + ClockOffset);
	}

	// the season under way, the ones whose six days are over closed (their rounds settled)
	static WarFameSeason WarFameNow()
	{
		if (warFame == null)
		{
			warFame = new WarFameSeason();
			warFame.period = 1;
			warFame.start = Now().Date;
		}
		while ((Now().Date - warFame.start).Days >= 7)
		{
			WarFameWinner(warFame, 6, 1);
			WarFameWinner(warFame, 6, 3);
			warFame.end = WarFameUnixNow();
			warFamePast.Add(warFame);
			WarFameSeason next = new WarFameSeason();
			next.period = warFame.period + 1;
			next.start = warFame.start.AddDays(7);
			warFame = next;
		}
		return warFame;
	}

	// the day of the season, 1 to 6 (the seventh day still shows the final's)
	static uint WarFameToday(WarFameSeason s)
	{
		return (uint)Math.Min(6, (Now().Date - s.start).Days + 1);
	}

	static bool WarFameOver(WarFameSeason s, uint day)
	{
		return s != warFame || (Now().Date - s.start).Days + 1 > day;
	}

	// the teams of a round by id
	static uint[] WarFameTeamIds(uint day)
	{
		if (day == 6)
		{
			return new uint[] { 1, 3 };
		}
		uint[] ids = new uint[WarFameSeeds >> (int)day];
		for (int i = 0; i < ids.Length; i++)
		{
			ids[i] = (uint)i + 1;
		}
		return ids;
	}

	static WarFameTeam WarFameTeamOf(WarFameSeason s, uint day, uint team)
	{
		string key = day + ":" + team;
		WarFameTeam t;
		if (!s.teams.TryGetValue(key, out t))
		{
			t = new WarFameTeam();
			s.teams[key] = t;
		}
		return t;
	}

	// the two roles of a team (0: no one): seeds in round 1, then the winners of the teams the
	// client's bracket joins (team i and team 2n-i+1 of the round before); on day 6 the final's two
	// and the two losers of the semi-finals
	static int[] WarFameMembers(WarFameSeason s, uint day, uint team)
	{
		if (day == 1)
		{
			return new int[] { WarFameSeed(s, (int)team), WarFameSeed(s, WarFameSeeds + 1 - (int)team) };
		}
		if (day == 6)
		{
			if (team == 1)
			{
				return new int[] { WarFameWinner(s, 5, 1), WarFameWinner(s, 5, 2) };
			}
			return new int[] { WarFameLoser(s, 5, 1), WarFameLoser(s, 5, 2) };
		}
		uint n = (uint)(WarFameSeeds >> (int)day);
		return new int[] { WarFameWinner(s, day - 1, team), WarFameWinner(s, day - 1, 2 * n - team + 1) };
	}

	// the role at a seed (0: none)
	static int WarFameSeed(WarFameSeason s, int seed)
	{
		for (int k = 1; k <= s.seeds.Count; k++)
		{
			if (WarFameSeedOf(k) == seed)
			{
				return s.seeds[k - 1];
			}
		}
		return 0;
	}

	// the seed of the k-th role to sign up: by twos into the round-1 teams j and 33-j, whose
	// winners round 2 pairs; from the 33rd on, the other place of those teams
	static int WarFameSeedOf(int k)
	{
		int half = WarFameSeeds / 2, j = (k - 1) % half;
		int team = j % 2 == 0 ? j / 2 + 1 : half - j / 2;
		return k <= half ? team : WarFameSeeds + 1 - team;
	}

	// who won a team's fight: as fought, or, once its day is over, the higher seed (the one who came)
	static int WarFameWinner(WarFameSeason s, uint day, uint team)
	{
		WarFameTeam t = WarFameTeamOf(s, day, team);
		if (t.winner == 0 && WarFameOver(s, day))
		{
			int[] m = WarFameMembers(s, day, team);
			if (m[0] != 0 || m[1] != 0)
			{
				WarFameSettle(s, day, team, m[0] != 0 ? m[0] : m[1], false);
			}
		}
		return t.winner;
	}

	static int WarFameLoser(WarFameSeason s, uint day, uint team)
	{
		int w = WarFameWinner(s, day, team);
		int[] m = WarFameMembers(s, day, team);
		return w == 0 ? 0 : (m[0] == w ? m[1] : m[0]);
	}

	// the team of a round a role is in (0: none)
	static uint WarFameTeamOfRole(WarFameSeason s, uint day, int roleId)
	{
		foreach (uint team in WarFameTeamIds(day))
		{
			int[] m = WarFameMembers(s, day, team);
			if (roleId != 0 && (m[0] == roleId || m[1] == roleId))
			{
				return team;
			}
		}
		return 0;
	}

	// the place a role has after a round: the winner of round d is in the last n of it, the loser
	// in the last 2n; on day 6 the final's two are 1 and 2, the other match's 3 and 4
	static int WarFamePlace(uint day, uint team, bool won)
	{
		if (day == 6)
		{
			return (team == 1 ? 1 : 3) + (won ? 0 : 1);
		}
		int n = WarFameSeeds >> (int)day;
		return won ? n : 2 * n;
	}

	// a team's fight decided: both roles' reports, the bettors' points and reports
	static void WarFameSettle(WarFameSeason s, uint day, uint team, int winner, bool fought)
	{
		WarFameTeam t = WarFameTeamOf(s, day, team);
		int[] m = WarFameMembers(s, day, team);
		int loser = m[0] == winner ? m[1] : m[0];
		t.winner = winner;
		StandInRole w = KnownRoles.Find(winner), l = KnownRoles.Find(loser);
		uint now = WarFameUnixNow();
		if (w != null)
		{
			w.warFameReports.Add(new KeyValuePair<uint, PReport>(now,
				WarFameReport(s, day, l == null ? "" : l.nick, WarFamePlace(day, team, true), l == null ? WarFameBye : WarFameWon, WarFameOwn)));
		}
		if (l != null && fought)
		{
			l.warFameReports.Add(new KeyValuePair<uint, PReport>(now,
				WarFameReport(s, day, w.nick, WarFamePlace(day, team, false), WarFameLost, WarFameOwn)));
		}
		Dictionary<string, string> row = Tables.Row("WarFame", day);
		List<uint> right = m[0] == winner ? t.fans1 : t.fans2, wrong = m[0] == winner ? t.fans2 : t.fans1;
		foreach (uint fan in right)
		{
			WarFameBetSettled(s, day, KnownRoles.Find((int)fan), w, Tables.Int(row, "point_Win"), WarFameWon, now);
		}
		foreach (uint fan in wrong)
		{
			WarFameBetSettled(s, day, KnownRoles.Find((int)fan), l, Tables.Int(row, "point_fail"), WarFameLost, now);
		}
	}

	static void WarFameBetSettled(WarFameSeason s, uint day, StandInRole fan, StandInRole on, int points, int state, uint now)
	{
		if (fan == null || on == null)
		{
			return;
		}
		int had;
		fan.warFamePoints.TryGetValue(s.period, out had);
		fan.warFamePoints[s.period] = had + points;
		fan.warFameReports.Add(new KeyValuePair<uint, PReport>(now, WarFameReport(s, day, on.nick, 0, state, WarFameBet)));
	}

	static PReport WarFameReport(WarFameSeason s, uint day, string nick, int place, int state, int type)
	{
		PReport r = new PReport();
		r.index = day;
		r.period = (int)s.period;
		r.nick = nick;
		r.rank = place;
		r.state = state;
		r.type = type;
		return r;
	}

	static PWarFameRole WarFameRole(int roleId, List<uint> fans)
	{
		StandInRole r = KnownRoles.Find(roleId);
		if (r == null)
		{
			return null;
		}
		PWarFameRole msg = new PWarFameRole();
		msg.id = (uint)r.id;
		msg.nick = r.nick;
		msg.tid = r.career;
		msg.force = (uint)KnownRoles.Power(r);
		msg.avatar = DefaultAvatar();
		if (fans != null)
		{
			msg.supporter.AddRange(fans);
		}
		return msg;
	}

	// the team of the seed a role not yet in the bracket would take, while it can sign up (day 1,
	// seeds left); 0: none
	uint WarFameSignUpTeam(WarFameSeason s)
	{
		if (WarFameToday(s) != 1 || s.seeds.Contains(role.id) || s.seeds.Count >= WarFameSeeds)
		{
			return 0;
		}
		int seed = WarFameSeedOf(s.seeds.Count + 1);
		return (uint)(seed <= WarFameSeeds / 2 ? seed : WarFameSeeds + 1 - seed);
	}

	// a team as the bracket shows it; state 1 (the client's enter button): the asking role's own
	// fight, open today, or the place it would sign up for
	PWarFameFightTeam WarFameTeamMsg(WarFameSeason s, uint day, uint team)
	{
		int[] m = WarFameMembers(s, day, team);
		bool signUp = day == 1 && team == WarFameSignUpTeam(s);
		if (m[0] == 0 && m[1] == 0 && !signUp)
		{
			return null;
		}
		WarFameTeam t = WarFameTeamOf(s, day, team);
		PWarFameFightTeam msg = new PWarFameFightTeam();
		msg.teamId = team;
		msg.role1 = WarFameRole(m[0], t.fans1);
		msg.role2 = WarFameRole(m[1], t.fans2);
		msg.winner = (uint)WarFameWinner(s, day, team);
		if (msg.winner != 0)
		{
			msg.state = 2;
		}
		else if ((m[0] == role.id || m[1] == role.id || signUp) && !WarFameOver(s, day))
		{
			msg.state = 1;
		}
		return msg;
	}

	// the bracket of a day (0: today)
	void WarFameDay(uint day)
	{
		PWarFameDayRsp msg = new PWarFameDayRsp();
		lock (StandInState.Lock)
		{
			WarFameSeason s = WarFameNow();
			uint today = WarFameToday(s);
			msg.today = day == 0 || day > today ? today : day;
			msg.period = (int)s.period;
			if (warFamePast.Count > 0)
			{
				msg.last = WarFameRole(WarFameWinner(warFamePast[warFamePast.Count - 1], 6, 1), null);
			}
			foreach (uint team in WarFameTeamIds(msg.today))
			{
				PWarFameFightTeam t = WarFameTeamMsg(s, msg.today, team);
				if (t != null)
				{
					msg.teams.Add(t);
				}
			}
			if (WarFameOver(s, 6))
			{
				msg.title = WarFameRole(WarFameWinner(s, 6, 1), null);
			}
		}
		Send(SMsgDefine.PWarFameDayRsp, msg);
	}

	void WarFameTip(WarFameTips tip)
	{
		PWarFameTipsRsp msg = new PWarFameTipsRsp();
		msg.state = (int)tip;
		Send(SMsgDefine.PWarFameTipsRsp, msg);
	}

	// entering: on day 1 a role not in the bracket signs up (the next seed); a role in today's
	// round fights its team's fight, by a bye when it has no opponent; one out of the bracket is told
	void WarFameEnter()
	{
		PReport done = null;
		int foe = 0;
		uint sceneId = 0;
		lock (StandInState.Lock)
		{
			WarFameSeason s = WarFameNow();
			uint today = WarFameToday(s);
			uint team = WarFameTeamOfRole(s, today, role.id);
			if (!s.seeds.Contains(role.id))
			{
				if (today != 1 || s.seeds.Count >= WarFameSeeds)
				{
					WarFameTip(WarFameTips.BattleRoleLost);
					return;
				}
				s.seeds.Add(role.id);
				Console.WriteLine("[gate] tournament " + s.period + ": " + role.nick + " signs up, seed " + WarFameSeedOf(s.seeds.Count));
				WarFameTip(WarFameTips.NeedRefResh);
				return;
			}
			if (team == 0 || WarFameOver(s, today))
			{
				WarFameTip(WarFameTips.BattleRoleLost);
				return;
			}
			int winner = WarFameTeamOf(s, today, team).winner;
			if (winner != 0)
			{
				// lost: the next round is closed to it
				WarFameTip(winner == role.id ? WarFameTips.NeedRefResh : WarFameTips.BattleRoleLost);
				return;
			}
			int[] m = WarFameMembers(s, today, team);
			foe = m[0] == role.id ? m[1] : m[0];
			if (foe == 0)
			{
				WarFameSettle(s, today, team, role.id, true);
				done = role.warFameReports[role.warFameReports.Count - 1].Value;
			}
			else
			{
				role.warFameFight = team;
				sceneId = (uint)Tables.Int(Tables.Row("WarFame", today), "sceneId");
			}
		}
		if (done != null)
		{
			PWarFameFightDoneRsp msg = new PWarFameFightDoneRsp();
			msg.info = done;
			Send(SMsgDefine.PWarFameFightDoneRsp, msg);
			// the bracket, open behind the result, shows the team won
			WarFameTip(WarFameTips.NeedRefResh);
			return;
		}
		// to the round's scene (back from it, the client opens the tournament again); the real-time
		// fight's actors come once the client has entered it (MSG_ENTERSCENE_ID sets the role's
		// scene), where it waits for them and the start
		WarFameTip(WarFameTips.HasToFight);
		FightTransfer(sceneId, WarFameSpawn);
	}

	// the role and its opponent's copy (the career's Actor.csv row under the opponent's name) enter
	void WarFameSpawn()
	{
		FightBattle b = FightCurrent();
		if (b == null || b.over || b.roleSent)
		{
			return;
		}
		InitEnterMsg msg = new InitEnterMsg();
		lock (StandInState.Lock)
		{
			WarFameSeason s = WarFameNow();
			int[] m = WarFameMembers(s, WarFameToday(s), role.warFameFight);
			StandInRole foe = KnownRoles.Find(m[0] == role.id ? m[1] : m[0]);
			FightRoleEnters(b, msg, 0f);
			FightCopyEnters(b, msg, foe);
		}
		Send(SMsgDefine.MSG_Fight_OnInitEnter, msg);
		// both sides in: the real-time fight starts (the client waits for it to open its battle screen)
		FightStartMsg start = new FightStartMsg();
		start.time = WarFameFightSeconds;
		Send(SMsgDefine.MSG_Fight_OnFightStart, start);
		// the stand-in holds the fight to its time: not won by then, it is lost
		uint team = role.warFameFight;
		Timer timer = null;
		timer = new Timer(_ =>
		{
			timer.Dispose();
			try
			{
				WarFameFightLost(b, team, FightTimeOut);
			}
			catch (Exception)
			{
				// the session has closed
			}
		}, null, (int)(WarFameFightSeconds * 1000), Timeout.Infinite);
	}

	// the fight of a team lost (its time out or the role dead): the round is the opponent's (its
	// report, the bets), the client gets its lost report and the result of the reason
	void WarFameFightLost(FightBattle b, uint team, int reason)
	{
		PWarFameFightDoneRsp msg = new PWarFameFightDoneRsp();
		lock (StandInState.Lock)
		{
			if (b.over || team == 0 || role.warFameFight != team)
			{
				return;
			}
			b.over = true;
			role.warFameFight = 0;
			WarFameSeason s = WarFameNow();
			uint today = WarFameToday(s);
			if (WarFameTeamOf(s, today, team).winner != 0)
			{
				return;
			}
			int[] m = WarFameMembers(s, today, team);
			WarFameSettle(s, today, team, m[0] == role.id ? m[1] : m[0], true);
			msg.info = role.warFameReports[role.warFameReports.Count - 1].Value;
			Console.WriteLine("[gate] tournament " + s.period + ": " + role.nick + " loses round " + today + (reason == FightDead ? " (dead)" : " (time out)"));
		}
		Send(SMsgDefine.PWarFameFightDoneRsp, msg);
		SendFightLost(b, reason);
	}

	// the opponent's copy beaten: the team's fight is the role's
	void WarFameFightWon()
	{
		PWarFameFightDoneRsp msg = new PWarFameFightDoneRsp();
		lock (StandInState.Lock)
		{
			WarFameSeason s = WarFameNow();
			uint today = WarFameToday(s);
			uint team = role.warFameFight;
			role.warFameFight = 0;
			if (team == 0 || WarFameTeamOf(s, today, team).winner != 0)
			{
				return;
			}
			WarFameSettle(s, today, team, role.id, true);
			msg.info = role.warFameReports[role.warFameReports.Count - 1].Value;
		}
		Send(SMsgDefine.PWarFameFightDoneRsp, msg);
	}

	// a team's bets: the role's points this season, its bets left today, the team of that day
	void WarFameGuessInfo(PWarFameGuessInfoReq req)
	{
		PWarFameGuessInfoRsp msg = new PWarFameGuessInfoRsp();
		lock (StandInState.Lock)
		{
			WarFameSeason s = WarFameNow();
			uint day = req.day == 0 || req.day > WarFameToday(s) ? WarFameToday(s) : req.day;
			WarFameGuessToday();
			int points;
			role.warFamePoints.TryGetValue(s.period, out points);
			msg.num = (uint)points;
			msg.period = (int)s.period;
			msg.times = WarFameGuessesADay - role.warFameGuesses;
			msg.today = day;
			msg.team = WarFameTeamMsg(s, day, req.teamId);
		}
		if (msg.team == null)
		{
			WarFameTip(WarFameTips.GuessFail);
			return;
		}
		Send(SMsgDefine.PWarFameGuessInfoRsp, msg);
	}

	void WarFameGuessToday()
	{
		if (role.warFameGuessDay != Now().Date)
		{
			role.warFameGuessDay = Now().Date;
			role.warFameGuesses = 0;
		}
	}

	// a bet on a role of today's round: the day's price in gold, one side of a team, not one's own
	void WarFameGuess(uint roleId)
	{
		WarFameTips tip;
		lock (StandInState.Lock)
		{
			WarFameSeason s = WarFameNow();
			uint today = WarFameToday(s);
			uint team = WarFameTeamOfRole(s, today, (int)roleId);
			WarFameGuessToday();
			int cost = Tables.Int(Tables.Row("WarFame", today), "guess_use");
			WarFameTeam t = team == 0 ? null : WarFameTeamOf(s, today, team);
			if (t == null || WarFameOver(s, today))
			{
				tip = WarFameTips.GuessFail;
			}
			else if (role.warFameGuesses >= WarFameGuessesADay)
			{
				tip = WarFameTips.GuessNumNotEnough;
			}
			else if (WarFameTeamOfRole(s, today, role.id) == team)
			{
				tip = WarFameTips.GuessNotGuessMain;
			}
			else if (t.winner != 0)
			{
				tip = t.winner == (int)roleId ? WarFameTips.GuessHasFightWin : WarFameTips.GuessHasFightFail;
			}
			else if (t.fans1.Contains((uint)role.id) || t.fans2.Contains((uint)role.id))
			{
				tip = WarFameTips.GuessHasGuessTheTeam;
			}
			else if (role.gold < cost)
			{
				tip = WarFameTips.GuessGodNotEnough;
			}
			else
			{
				role.gold -= cost;
				role.warFameGuesses++;
				(WarFameMembers(s, today, team)[0] == (int)roleId ? t.fans1 : t.fans2).Add((uint)role.id);
				tip = WarFameTips.GuessSucced;
			}
		}
		if (tip == WarFameTips.GuessSucced)
		{
			SendEconomy();
		}
		WarFameTip(tip);
	}

	// the role's reports since the time it last asked
	void WarFameReports(uint since)
	{
		PWarFameReportRsq msg = new PWarFameReportRsq();
		lock (StandInState.Lock)
		{
			WarFameNow();
			for (int i = role.warFameReports.Count - 1; i >= 0; i--)
			{
				if (role.warFameReports[i].Key > since)
				{
					msg.reports.Add(role.warFameReports[i].Value);
				}
			}
			msg.time = WarFameUnixNow();
		}
		Send(SMsgDefine.PWarFameReportRsq, msg);
	}

	// rounds the role won in a season
	static int WarFameRoundsWon(WarFameSeason s, int roleId)
	{
		int won = 0;
		for (uint day = 1; day <= 6; day++)
		{
			uint team = WarFameTeamOfRole(s, day, roleId);
			if (team != 0 && WarFameTeamOf(s, day, team).winner == roleId && !(day == 6 && team == 3))
			{
				won++;
			}
		}
		return won;
	}

	// whether a WarFameReward.csv row is earned in a season: type 1 by rounds won, type 2 by points
	bool WarFameEarned(WarFameSeason s, Dictionary<string, string> row)
	{
		int points;
		role.warFamePoints.TryGetValue(s.period, out points);
		int have = Tables.Int(row, "type") == 1 ? WarFameRoundsWon(s, role.id) : points;
		return have >= Tables.Int(row, "from");
	}

	// the season's rewards, and those earned and not taken in the seasons before
	void WarFameRewardList()
	{
		PWarFameRewardListRsq msg = new PWarFameRewardListRsq();
		lock (StandInState.Lock)
		{
			List<WarFameSeason> seasons = new List<WarFameSeason>(warFamePast);
			seasons.Add(WarFameNow());
			foreach (WarFameSeason s in seasons)
			{
				foreach (Dictionary<string, string> row in Tables.Rows("WarFameReward"))
				{
					PWarFameRewardListRsq.PReward r = new PWarFameRewardListRsq.PReward();
					r.period = s.period;
					r.index = (uint)Tables.Int(row, "id");
					r.isGet = role.warFameTaken.Contains(r.period + ":" + r.index);
					if (s == warFame || (!r.isGet && WarFameEarned(s, row)))
					{
						msg.rewards.Add(r);
					}
				}
			}
		}
		Send(SMsgDefine.PWarFameRewardListRsq, msg);
	}

	// a reward claimed: once, when earned; the career's column of the row (reward1, reward2 for
	// the runner, reward4 for the warrior) pays it; the list is sent again
	void WarFameReward(PWarFameRewardReq req)
	{
		WarFameTips tip;
		uint effect = 0;
		lock (StandInState.Lock)
		{
			WarFameNow();
			WarFameSeason s = warFame.period == req.period ? warFame : warFamePast.Find(p => p.period == req.period);
			Dictionary<string, string> row = Tables.Row("WarFameReward", req.index);
			if (s == null || row == null || !WarFameEarned(s, row))
			{
				tip = WarFameTips.RewardHasNo;
			}
			else if (!role.warFameTaken.Add(req.period + ":" + req.index))
			{
				tip = WarFameTips.RewardHasGet;
			}
			else
			{
				effect = (uint)Tables.Int(row, role.career == 2 ? "reward2" : role.career == 4 ? "reward4" : "reward1");
				tip = WarFameTips.RewardGetSucced;
			}
		}
		if (effect != 0)
		{
			ModePay(effect);
		}
		WarFameTip(tip);
		if (tip == WarFameTips.RewardGetSucced)
		{
			WarFameRewardList();
		}
	}

	// the seasons over since the time asked: their first three
	void WarFameBefore(uint since)
	{
		PWarFameBeforeRsp msg = new PWarFameBeforeRsp();
		lock (StandInState.Lock)
		{
			WarFameNow();
			foreach (WarFameSeason s in warFamePast)
			{
				if (s.end > since)
				{
					PWarFameBeforeRsp.LastTitle t = new PWarFameBeforeRsp.LastTitle();
					t.period = s.period;
					t.role1 = WarFameRole(WarFameWinner(s, 6, 1), null);
					t.role2 = WarFameRole(WarFameLoser(s, 6, 1), null);
					t.role3 = WarFameRole(WarFameWinner(s, 6, 3), null);
					msg.list.Add(t);
				}
			}
			msg.time = WarFameUnixNow();
		}
		Send(SMsgDefine.PWarFameBeforeRsp, msg);
	}

	// a season's course: the seeds and, each round, the winners by the place they came from (round 1
	// its seed, a later round its team of the round before; the final's, its semi-final)
	void WarFameCourse(uint period)
	{
		PWarFameCourseRsp msg = new PWarFameCourseRsp();
		lock (StandInState.Lock)
		{
			WarFameNow();
			WarFameSeason s = warFame.period == period ? warFame : warFamePast.Find(p => p.period == period);
			msg.period = period;
			if (s != null)
			{
				for (int i = 0; i < s.seeds.Count; i++)
				{
					PWarFameCourseRsp.Role r = new PWarFameCourseRsp.Role();
					r.nick = KnownRoles.Find(s.seeds[i]).nick;
					r.rank = (uint)WarFameSeedOf(i + 1);
					msg.players.Add(r);
				}
				List<uint>[] wins = { msg.win1, msg.win2, msg.win3, msg.win4, msg.win5 };
				for (uint day = 1; day <= 5; day++)
				{
					foreach (uint team in WarFameTeamIds(day))
					{
						int w = WarFameTeamOf(s, day, team).winner;
						if (w != 0)
						{
							wins[day - 1].Add(day == 1 ? (uint)WarFameSeedOf(s.seeds.IndexOf(w) + 1) : WarFameTeamOfRole(s, day - 1, w));
						}
					}
				}
				int title = WarFameTeamOf(s, 6, 1).winner;
				msg.title = title == 0 ? 0 : WarFameTeamOfRole(s, 5, title);
			}
		}
		Send(SMsgDefine.PWarFameCourseRsp, msg);
	}
}
