// Stand-in for the game server's modes: purgatory road, hunt-devil cards, world boss, hero-soul
// raid, tournament, hero-soul stage, tower and arena. Each mode answers from its own file
// (GateModes<Mode>.cs) and keeps its state in the role; this file holds what they share: the
// modes' schedule (Function.csv open_type Day, open_info and progress_time, on the stand-in's
// clock), the role's stage progress and the start of a mode's battle, which the battle side
// (GateFight.cs) then fights.
using System;
using System.Collections.Generic;
using System.Globalization;
using SoulProtocol;

partial class GateSession
{
	// the client's Function.csv ids of the modes (EFunction)
	const int FuncPurgatory = 35, FuncHunter = 36, FuncTeam = 37, FuncPata = 39, FuncHeroSoulRaid = 40;
	const int FuncWarFame = 41, FuncHerosoulStage = 42, FuncQualifying = 34;

	partial void RegisterModes()
	{
		RegisterPurgatory();
		RegisterHuntdevil();
		RegisterHunter();
		RegisterPata();
		RegisterArena();
		RegisterSoulStage();
		RegisterRaid();
		RegisterWarFame();
		// the actors of the arena's and the hero-soul battles are the modes' own; the battle side's
		// spawn (registered before the modes) serves every other scene
		Action<byte[]> spawn = handlers[SMsgDefine.MSG_REQ_SPAWN_MONSTER];
		handlers[SMsgDefine.MSG_REQ_SPAWN_MONSTER] = body =>
		{
			if (!ModeSpawn())
			{
				spawn(body);
			}
		};
	}

	// a mode's opening times today, as the client's battle hub reads its Function.csv row: a Day
	// row with open_info ("[\"0:12:00:00\",...]", day:hour:minute:second as ECsvTime reads it) is
	// open from each time for progress_time seconds; one with none, or of another open_type, all day
	static List<double[]> ModeTimes(int funcId)
	{
		Dictionary<string, string> row = Tables.Row("Function", funcId);
		string info = Tables.Cell(row, "open_info").Trim('[', ']', ' ');
		List<double[]> times = new List<double[]>();
		if (Tables.Cell(row, "open_type") != "Day" || info.Length == 0)
		{
			times.Add(new double[] { 0, 24 * 3600 });
			return times;
		}
		foreach (string entry in info.Split(','))
		{
			string[] parts = entry.Trim().Trim('"').Split(':');
			int[] t = new int[4];
			for (int i = 0; i < 4 && i < parts.Length; i++)
			{
				int.TryParse(parts[i], NumberStyles.Integer, CultureInfo.InvariantCulture, out t[i]);
			}
			double start = t[1] * 3600 + t[2] * 60 + t[3];
			times.Add(new double[] { start, start + Tables.Int(row, "progress_time") });
		}
		return times;
	}

	// whether a mode is open now, on the stand-in's clock (--clock)
	static bool ModeOpen(int funcId)
	{
		double now = Now().TimeOfDay.TotalSeconds;
		return ModeTimes(funcId).Exists(t => now >= t[0] && now < t[1]);
	}

	// seconds until the mode opens, or, while it is open, until it shuts
	static uint ModeSecondsToChange(int funcId)
	{
		double now = Now().TimeOfDay.TotalSeconds;
		double next = double.MaxValue;
		foreach (double[] t in ModeTimes(funcId))
		{
			if (now >= t[0] && now < t[1])
			{
				return (uint)(t[1] - now);
			}
			next = Math.Min(next, t[0] > now ? t[0] - now : t[0] + 24 * 3600 - now);
		}
		return (uint)next;
	}

	// the furthest stage of the role's stage doors it has passed (MSG_UPDATE_LEVEL), which the
	// modes' entry checks read (MBattle.CurLevel); nothing while it has passed none
	void SendStageProgress()
	{
		UpdateLevelMsg msg = new UpdateLevelMsg();
		lock (StandInState.Lock)
		{
			foreach (KeyValuePair<uint, FightStageState> st in role.fightStages)
			{
				string type = Tables.Cell(Tables.Row("Scene", st.Key / 10), "type");
				if (st.Value.passed && (type == "PVE" || type == "Story") && st.Key > msg.id)
				{
					msg.id = (int)st.Key;
				}
			}
		}
		if (msg.id == 0)
		{
			return;
		}
		msg.level_state = 2;
		Send(SMsgDefine.MSG_UPDATE_LEVEL, msg);
	}

	// a mode's battle: the role goes to the scene and fights there the stage and first zone given
	// (the battle side reads the stage's Instance.csv row and the zone's RoadLine.csv row)
	void ModeFight(uint sceneId, uint stageId, uint zoneId)
	{
		FightBegin(stageId);
		battle.sceneId = sceneId;
		battle.zoneId = zoneId;
		TransferSceneMsg msg = new TransferSceneMsg();
		msg.scene_id = sceneId;
		msg.pos = Pos(sceneId);
		role.sceneId = sceneId;
		Send(RSP_SCENE_TRANSFER, msg);
	}

	// a battle won: the mode of its scene records it
	partial void ModeWon(FightBattle b, ResultMsg msg)
	{
		switch (Tables.Cell(Tables.Row("Scene", b.sceneId), "type"))
		{
			case "Hunter":
				HunterWon(b);
				break;
			case "Pata":
				PataWon(b, msg);
				break;
			case "Qualifying":
				ArenaWon(msg);
				break;
			case "HeroSoulStage":
				SoulStageWon(b, msg);
				break;
			case "HeroSoulRaid":
				RaidWon();
				break;
			case "RealTime":
				WarFameFightWon();
				break;
		}
	}

	// the role dead in a battle: the mode of its scene, where the server ends the battle, loses it
	void ModeLost(FightBattle b)
	{
		switch (Tables.Cell(Tables.Row("Scene", b.sceneId), "type"))
		{
			case "GuildWar":
				WarLost(b);
				break;
			case "Pata":
				PataLost(b);
				break;
			case "Qualifying":
				ArenaLost(b);
				break;
			case "RealTime":
				WarFameFightLost(b, role.warFameFight, FightDead);
				break;
		}
	}

	// an ItemEffect.csv reward as the battle side pays it (gold, exp, items), and its diamonds
	FightReward ModeReward(uint effectId, out int diamond)
	{
		Dictionary<string, string> row = Tables.Row("ItemEffect", effectId);
		FightReward r = new FightReward();
		float[] gold = FightNumbers(row, "gold"), exp = FightNumbers(row, "exp"), dia = FightNumbers(row, "diamond");
		r.gold = gold.Length > 0 ? (int)gold[gold.Length - 1] : 0;
		r.exp = exp.Length > 0 ? (int)exp[exp.Length - 1] : 0;
		diamond = dia.Length > 0 ? (int)dia[dia.Length - 1] : 0;
		string items = Tables.Cell(row, "items");
		if (items.StartsWith("["))
		{
			foreach (LitJson.JsonData item in LitJson.JsonMapper.ToObject(items))
			{
				r.items.Add(new KeyValuePair<uint, int>((uint)(int)item["id"], (int)item["num"]));
			}
		}
		return r;
	}

	// pays an ItemEffect.csv reward to the role (its integral to the arena's credit)
	void ModePay(uint effectId)
	{
		int diamond;
		FightReward r = ModeReward(effectId, out diamond);
		float[] integral = FightNumbers(Tables.Row("ItemEffect", effectId), "integral");
		lock (StandInState.Lock)
		{
			role.diamond += diamond;
			role.arenaCredit += integral.Length > 0 ? (int)integral[integral.Length - 1] : 0;
		}
		FightGive(r);
		if (integral.Length > 0)
		{
			SendArenaPurse();
		}
	}

	// the actors of a mode's scene that are not a zone's monsters; false for any other scene
	bool ModeSpawn()
	{
		if (role == null)
		{
			return false;
		}
		switch (Tables.Cell(Tables.Row("Scene", role.sceneId), "type"))
		{
			case "Qualifying":
				if (role.arenaFoe == 0)
				{
					return false;
				}
				ArenaSpawn();
				return true;
			case "HeroSoulStage":
				SoulStageSpawn();
				return true;
			case "HeroSoulRaid":
				if (role.raidTarget == 0)
				{
					return false;
				}
				RaidSpawn();
				return true;
		}
		return false;
	}

	// how many times the role has won a stage
	int ModeWins(uint stageId)
	{
		FightStageState st;
		return role.fightStages.TryGetValue(stageId, out st) ? st.count : 0;
	}
}
