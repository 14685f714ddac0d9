// Stand-in for the game server's tower (星链迷阵): the floors of Pata.csv, each challenged in the
// tower scene (scene 4, as the client's CPata names it) and fought floor by floor; the role's
// highest floor, today's best, its passing times, the target rewards of the floors reached, and the
// server's ranking of the climbers with the rank rewards of Pata_rankreward.csv.
using System;
using System.Collections.Generic;
using SoulProtocol;

partial class StandInRole
{
	// the highest floor passed, today's best and the day it counts for, each floor's best time
	public int pataPassed;
	public int pataToday;
	public DateTime pataDay;
	public Dictionary<int, double> pataTimes = new Dictionary<int, double>();
	// the floor being challenged, challenges made today, target rewards taken, rank reward taken
	public int pataFloor;
	public int pataTries;
	public List<int> pataTargets = new List<int>();
	public bool pataRankTaken;
}

// a floor's first climber and fastest climber, for the whole server
class PataFloorRecord
{
	public string first;
	public string fast;
	public double fastTime = double.MaxValue;
}

partial class GateSession
{
	const uint PataScene = 4;
	// challenges a day (CPata.DEFAULT_CHALLENGE_COUNT) and the ranking's page
	const int PataTriesMax = 3;
	const int PataRankPage = 8;
	// refusals, shown from ErrorStr.csv
	public const int ERR_PATA_FLOOR = -15010;	// a floor not reached, or no such floor
	public const int ERR_PATA_TRIES = -15011;	// no challenge left today
	public const int ERR_PATA_TAKEN = -15012;	// the reward is taken, or not reached

	static readonly Dictionary<int, PataFloorRecord> pataFloors = new Dictionary<int, PataFloorRecord>();

	void RegisterPata()
	{
		handlers[SMsgDefine.MSG_PATA_GETINFO] = body => PataInfo();
		handlers[SMsgDefine.MSG_PATA_GETLEVELINFO] = body => PataLevelInfo(Parse<PataLevelMsg>(body).level);
		handlers[SMsgDefine.MSG_PATA_CHALLENGE] = body => PataChallenge(Parse<PataLevelMsg>(body).level);
		handlers[SMsgDefine.MSG_PATA_GETTARGETREWARDINFO] = body => PataTargetInfo();
		handlers[SMsgDefine.MSG_PATA_GETTARGETREWARD] = body => PataTarget(Parse<PataLevelMsg>(body).level);
		handlers[SMsgDefine.MSG_PATA_GETRANKLIST] = body => PataRankList(Parse<PataReqPageRankMsg>(body).page);
		handlers[SMsgDefine.MSG_PATA_GETRANKREWARD_INFO] = body => PataRankRewardInfo();
		handlers[SMsgDefine.MSG_PATA_GETRANKREWARD] = body => PataRankReward(Parse<PataRankRewardMsg>(body).csv_id);
		handlers[SMsgDefine.MSG_PATA_GETYESTERDAYREWARD] = body => SendError(RSP_ERROR_CODE, ERR_PATA_TAKEN, "no record yesterday");
	}

	static int PataTop()
	{
		return Tables.Rows("Pata").Count;
	}

	// a new day clears today's best and challenges
	void PataToday()
	{
		if (role.pataDay != Now().Date)
		{
			role.pataDay = Now().Date;
			role.pataToday = 0;
			role.pataTries = 0;
		}
	}

	// the floor the role may challenge next, up to the top
	int PataCurrent()
	{
		return Math.Min(role.pataPassed + 1, PataTop());
	}

	// the roles of the server that climbed (the ones that entered the world), highest floor first, the faster at the same floor first
	static List<StandInRole> PataRanking()
	{
		List<StandInRole> list = KnownRoles.All().FindAll(r => r.pataPassed > 0);
		list.Sort((a, b) => a.pataPassed != b.pataPassed ? b.pataPassed.CompareTo(a.pataPassed) : a.pataTimes[a.pataPassed].CompareTo(b.pataTimes[b.pataPassed]));
		return list;
	}

	void PataInfo()
	{
		PataInfoRsp msg = new PataInfoRsp();
		lock (StandInState.Lock)
		{
			PataToday();
			msg.cur_level = (uint)PataCurrent();
			msg.max_level = (uint)PataTop();
			double time;
			msg.pass_time = role.pataTimes.TryGetValue(role.pataPassed, out time) ? (int)time : 0;
			msg.rank = (uint)(PataRanking().IndexOf(role) + 1);
			// -1 (none) as the client reads these fields back into an int
			msg.day_hightest = role.pataToday > 0 ? (uint)role.pataToday : uint.MaxValue;
			msg.ytd_hightest = uint.MaxValue;
		}
		Send(SMsgDefine.MSG_PATA_ONINFO, msg);
	}

	void PataLevelInfo(int level)
	{
		PataLevelInfoMsg msg = new PataLevelInfoMsg();
		msg.level = level;
		lock (StandInState.Lock)
		{
			double time;
			msg.self_time = role.pataTimes.TryGetValue(level, out time) ? time : 0;
			PataFloorRecord rec;
			if (pataFloors.TryGetValue(level, out rec))
			{
				msg.first_player = rec.first;
				msg.fast_player = rec.fast;
			}
		}
		Send(SMsgDefine.MSG_PATA_ONLEVELINFO, msg);
	}

	// a floor the role has reached, while it has challenges left today: a challenge is taken and the
	// client goes to the tower scene, where the floor is fought (stage scene * 10, its zone
	// scene * 10000 + 1 as CPata.MakeZoneID counts it)
	void PataChallenge(int level)
	{
		lock (StandInState.Lock)
		{
			PataToday();
			if (Tables.Row("Pata", level) == null || level < 1 || level > PataCurrent())
			{
				SendError(RSP_ERROR_CODE, ERR_PATA_FLOOR, "floor " + level);
				return;
			}
			if (role.pataTries >= PataTriesMax)
			{
				SendError(RSP_ERROR_CODE, ERR_PATA_TRIES, "no tries left");
				return;
			}
			role.pataTries++;
			role.pataFloor = level;
		}
		FightBegin(PataScene * 10);
		battle.zoneId = PataScene * 10000 + 1;
		Send(SMsgDefine.MSG_PATA_ONCHALLENGE, (byte[])null);
	}

	// a floor passed: its time, the role's highest and today's best, the floor's first and fastest
	// climber, and the floor's reward added to the result
	void PataWon(FightBattle b, ResultMsg msg)
	{
		int floor;
		lock (StandInState.Lock)
		{
			floor = role.pataFloor;
			double time;
			if (!role.pataTimes.TryGetValue(floor, out time) || msg.passTime < time)
			{
				role.pataTimes[floor] = msg.passTime;
			}
			role.pataPassed = Math.Max(role.pataPassed, floor);
			role.pataToday = Math.Max(role.pataToday, floor);
			PataFloorRecord rec;
			if (!pataFloors.TryGetValue(floor, out rec))
			{
				rec = new PataFloorRecord();
				rec.first = role.nick;
				pataFloors[floor] = rec;
			}
			if (msg.passTime < rec.fastTime)
			{
				rec.fastTime = msg.passTime;
				rec.fast = role.nick;
			}
		}
		int diamond;
		FightReward r = ModeReward((uint)Tables.Int(Tables.Row("Pata", floor), "reward"), out diamond);
		msg.gold += r.gold;
		msg.exp += r.exp;
		foreach (KeyValuePair<uint, int> item in r.items)
		{
			ResultMsg.Item ri = new ResultMsg.Item();
			ri.id = item.Key;
			ri.num = (uint)item.Value;
			msg.items.Add(ri);
		}
		ModePay((uint)Tables.Int(Tables.Row("Pata", floor), "reward"));
	}

	// the role dead on its floor: the battle ends in the client's result of a death; the floor is
	// not passed and nothing is recorded (the challenge stays taken)
	void PataLost(FightBattle b)
	{
		b.over = true;
		SendFightLost(b, FightDead);
	}

	void PataTargetInfo()
	{
		PataTargetRewardMsg msg = new PataTargetRewardMsg();
		lock (StandInState.Lock)
		{
			msg.levels.AddRange(role.pataTargets);
		}
		Send(SMsgDefine.MSG_PATA_ONTARGETREWARDINFO, msg);
	}

	// a floor's target reward, once, when the role has passed the floor
	void PataTarget(int level)
	{
		uint effect = (uint)Tables.Int(Tables.Row("Pata", level), "target");
		lock (StandInState.Lock)
		{
			if (effect == 0 || role.pataPassed < level || role.pataTargets.Contains(level))
			{
				SendError(RSP_ERROR_CODE, ERR_PATA_TAKEN, "target " + level);
				return;
			}
			role.pataTargets.Add(level);
		}
		ModePay(effect);
		PataTargetInfo();
	}

	void PataRankList(int page)
	{
		PataRankListMsg msg = new PataRankListMsg();
		lock (StandInState.Lock)
		{
			List<StandInRole> ranking = PataRanking();
			for (int i = page * PataRankPage; i < ranking.Count && i < (page + 1) * PataRankPage; i++)
			{
				StandInRole r = ranking[i];
				PataRankListMsg.SingleMsg one = new PataRankListMsg.SingleMsg();
				one.rank = i + 1;
				one.role_id = (uint)r.id;
				one.nick = r.nick;
				one.career = (int)r.career;
				one.level = r.pataPassed;
				one.time = r.pataTimes[r.pataPassed];
				one.avatar = DefaultAvatar();
				msg.rank_list.Add(one);
			}
		}
		Send(SMsgDefine.MSG_PATA_ONRANKLIST, msg);
	}

	// the Pata_rankreward.csv row of the role's place in the ranking; no reply when it has none
	uint PataRankRow()
	{
		int rank = PataRanking().IndexOf(role) + 1;
		foreach (Dictionary<string, string> row in Tables.Rows("Pata_rankreward"))
		{
			if (rank > 0 && rank >= Tables.Int(row, "min") && rank <= Tables.Int(row, "max"))
			{
				return (uint)Tables.Int(row, "id");
			}
		}
		return 0;
	}

	void PataRankRewardInfo()
	{
		PataRankRewardMsg msg = new PataRankRewardMsg();
		lock (StandInState.Lock)
		{
			msg.csv_id = PataRankRow();
			msg.is_got = role.pataRankTaken;
		}
		if (msg.csv_id != 0)
		{
			Send(SMsgDefine.MSG_PATA_ONRANKREWARD_INFO, msg);
		}
	}

	// the rank reward of the role's place, once
	void PataRankReward(uint csvId)
	{
		lock (StandInState.Lock)
		{
			if (csvId == 0 || csvId != PataRankRow() || role.pataRankTaken)
			{
				SendError(RSP_ERROR_CODE, ERR_PATA_TAKEN, "rank reward " + csvId);
				return;
			}
			role.pataRankTaken = true;
		}
		ModePay((uint)Tables.Int(Tables.Row("Pata_rankreward", csvId), "reward"));
		PataRankRewardInfo();
	}
}
