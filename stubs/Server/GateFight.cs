// Stand-in for the game server's battle side: the stages a stage door lists, entering a stage, the
// actors of a battle (the role and the monsters of each zone, from RoadLine.csv, Spawn.csv and
// Actor.csv), the damage of each hit, death and relive, the result and its rewards (from the stage's
// Instance.csv row), practice of a passed stage and the coins of the cut-boss minigame. It works for
// any stage id the tables hold.
using System;
using System.Collections.Generic;
using System.Globalization;
using SoulProtocol;

// what the role has done in the stages
partial class StandInRole
{
	// stage id -> how the role stands in it
	public Dictionary<uint, FightStageState> fightStages = new Dictionary<uint, FightStageState>();
	// practice runs used today
	public int practiseNum;
}

class FightStageState
{
	public int count;						// runs today
	public List<int> target = new List<int>();	// indexes of the goals met, best run
	public bool passed;
}

// one actor of a battle as the server keeps it
class FightActor
{
	public uint id;
	public uint actorId;
	public uint type;		// ActorType: 1 role, 3 monster
	public uint camp;
	public int hp, hpmax, mp, sp;
	public int patk, pdef, matk, mdef;
	public uint index;
	public float x, z;
	public bool boss;
}

// the battle a session is in
class FightBattle
{
	public uint stageId;
	public uint sceneId;
	public uint zoneId;
	public bool roleSent;
	public bool over;
	public int relives;
	public uint nextId = 2000001;
	public DateTime start = DateTime.Now;
	public Dictionary<uint, FightActor> actors = new Dictionary<uint, FightActor>();
	public int coins;
}

partial class GateSession
{
	// the client's ActorType values the replies carry
	const uint FightRole = 1;
	const uint FightMonster = 3;
	// the goals of an Instance.csv row (target_i, with value_i): pass the stage, within value seconds,
	// with at most value relives
	const int FightGoalPass = 1;
	const int FightGoalTime = 2;
	const int FightGoalRelive = 3;
	// the client's FailReason: 1 success, 3 dead
	const int FightSuccess = 1;
	const int FightDead = 3;
	// practice runs a day, and the diamonds a relive costs (MBattle.ReliveUseDiamondNum)
	const int FightPractiseMax = 10;
	// where a stage whose scene names no parent (Scene.csv fId) is left to: the main city
	const uint FightCityScene = 1000;
	const int FightReliveDiamond = 10;
	// error codes the client shows from ErrorStr.csv
	const int ErrFightNoStage = -11001;
	const int ErrFightEp = -11002;
	const int ErrFightCount = -11003;
	const int ErrFightNotPassed = -11004;
	const int ErrFightDiamond = -11005;

	FightBattle battle;

	partial void RegisterFight()
	{
		handlers[SMsgDefine.MSG_LEVELINFO_ID] = body => FightLevelInfo(Parse<StageInfoReq>(body).enterId);
		handlers[SMsgDefine.MSG_ENTER_STAGE] = body => FightEnterStage(Parse<EnterStageReq>(body).stageId);
		handlers[SMsgDefine.MSG_REQ_SPAWN_MONSTER] = body => FightSpawn();
		handlers[SMsgDefine.REQ_Fight_CalcHurt] = body => FightHurt(Parse<CalcHurtReq>(body));
		handlers[SMsgDefine.MSG_RELIVE_ID] = body => FightRelive(Parse<ReliveReq>(body).id);
		handlers[SMsgDefine.MSG_QUITSTAGE] = body => FightQuit();
		handlers[SMsgDefine.MSG_STAGEOVER] = body => FightQuit();
		handlers[SMsgDefine.MSG_PAUSE_ID] = body => FightPause(Parse<PauseReq>(body).state);
		handlers[SMsgDefine.MSG_PRACTICE_INFO] = body => FightPracticeInfo(Parse<PracticeInfoReq>(body).level_id);
		handlers[SMsgDefine.MSG_PRACTICE_DO] = body => FightPractice(Parse<DoPracticeReq>(body));
		handlers[SMsgDefine.MSG_CUTBOSS_ADDCOIN] = body => FightCutBossCoin(Parse<HitTimeReq>(body));
		// what the client tells of a fight that changes nothing here
		handlers[SMsgDefine.REQ_Fight_UseSkill] = body => { };
		handlers[SMsgDefine.REQ_Fight_Move] = body => { };
		handlers[SMsgDefine.REQ_Fight_AddBuff] = body => { };
		handlers[SMsgDefine.REQ_Fight_CalcBuff] = body => { };
		handlers[SMsgDefine.REQ_Fight_DelBuff] = body => { };
	}

	// the stages behind a stage door: the scenes whose enter_id is the door, each scene's rows of
	// Instance.csv (stage id = scene id * 10 + degree)
	void FightLevelInfo(uint enterId)
	{
		StageInfoMsg msg = new StageInfoMsg();
		lock (StandInState.Lock)
		{
			List<uint> commons = new List<uint>();
			foreach (Dictionary<string, string> scene in Tables.Rows("Scene"))
			{
				if (Tables.Int(scene, "enter_id") != enterId || enterId == 0)
				{
					continue;
				}
				int sceneId = Tables.Int(scene, "id");
				foreach (Dictionary<string, string> row in Tables.Rows("Instance"))
				{
					uint id = (uint)Tables.Int(row, "id");
					if (id / 10 != sceneId)
					{
						continue;
					}
					PStageInfo info = new PStageInfo();
					info.id = id;
					FightStageState st = FightStage(id);
					info.count = st.count;
					info.max_count = Tables.Int(row, "times");
					info.target.AddRange(st.target);
					info.state = (int)FightStageOpen(id);
					msg.stages.Add(info);
					if (info.state != 0 && id % 10 == 1)
					{
						msg.curStageId = id;
					}
				}
			}
			msg.practise_num = role.practiseNum;
			msg.practise_max = FightPractiseMax;
		}
		Send(SMsgDefine.MSG_Fight_LEVELINFO, msg);
	}

	FightStageState FightStage(uint stageId)
	{
		FightStageState st;
		if (!role.fightStages.TryGetValue(stageId, out st))
		{
			st = new FightStageState();
			role.fightStages[stageId] = st;
		}
		return st;
	}

	// ELevelState: 0 closed, 1 open, 2 passed; a Common stage opens when the scene before it in
	// the door's order (stage_no) is passed, a harder one when the stage a degree below is passed
	int FightStageOpen(uint stageId)
	{
		if (FightStage(stageId).passed)
		{
			return 2;
		}
		if (stageId % 10 > 1)
		{
			return FightStage(stageId - 1).passed ? 1 : 0;
		}
		Dictionary<string, string> scene = Tables.Row("Scene", stageId / 10);
		int no = Tables.Int(scene, "stage_no");
		foreach (Dictionary<string, string> other in Tables.Rows("Scene"))
		{
			if (Tables.Int(other, "enter_id") == Tables.Int(scene, "enter_id") && Tables.Int(other, "stage_no") == no - 1)
			{
				return FightStage((uint)Tables.Int(other, "id") * 10 + 1).passed ? 1 : 0;
			}
		}
		return 1;
	}

	// a stage is entered when it is open, the role has the stamina and runs left; the stamina is
	// taken and the role goes to the stage's scene
	void FightEnterStage(uint stageId)
	{
		Dictionary<string, string> row = Tables.Row("Instance", stageId);
		lock (StandInState.Lock)
		{
			if (row == null || FightStageOpen(stageId) == 0 || Tables.Int(row, "lvl_limit") > role.level)
			{
				SendError(RSP_ERROR_CODE, ErrFightNoStage, "stage " + stageId + " not open");
				return;
			}
			int times = Tables.Int(row, "times");
			if (times > 0 && FightStage(stageId).count >= times)
			{
				SendError(RSP_ERROR_CODE, ErrFightCount, "no runs left");
				return;
			}
			int ep = Tables.Int(row, "ep");
			if (role.ep < ep)
			{
				SendError(RSP_ERROR_CODE, ErrFightEp, "stamina " + role.ep + " < " + ep);
				return;
			}
			role.ep -= ep;
		}
		SendEconomy();
		FightBegin(stageId);
		TransferSceneMsg msg = new TransferSceneMsg();
		msg.scene_id = stageId / 10;
		msg.pos = Pos(msg.scene_id);
		role.sceneId = msg.scene_id;
		Send(RSP_SCENE_TRANSFER, msg);
	}

	// a stage's first zone is RoadLine row stage * 100 + 1, as the client's UIBattleDoorCtrl has it
	void FightBegin(uint stageId)
	{
		battle = new FightBattle();
		battle.stageId = stageId;
		battle.sceneId = stageId / 10;
		battle.zoneId = stageId * 100 + 1;
	}

	// the role goes to a real-time fight's scene (its Common stage); once the client has entered it
	// (MSG_ENTERSCENE_ID sets the role's scene) entered brings the fight's actors
	void FightTransfer(uint sceneId, Action entered)
	{
		FightBegin(sceneId * 10);
		TransferSceneMsg msg = new TransferSceneMsg();
		msg.scene_id = sceneId;
		msg.pos = Pos(sceneId);
		Send(RSP_SCENE_TRANSFER, msg);
		System.Threading.Tasks.Task.Run(() =>
		{
			for (int i = 0; i < 600 && role.sceneId != sceneId; i++)
			{
				System.Threading.Thread.Sleep(100);
			}
			if (role.sceneId == sceneId)
			{
				entered();
			}
		});
	}

	// the battle of the scene the role is in; a scene entered without MSG_ENTER_STAGE fights as the
	// client counts it: a Story scene (the opening) is stage scene * 10 with first zone scene * 1000
	// + 1, any other its Common stage
	FightBattle FightCurrent()
	{
		if (role == null)
		{
			return null;
		}
		if (battle == null || battle.sceneId != role.sceneId)
		{
			Dictionary<string, string> scene = Tables.Row("Scene", role.sceneId);
			if (scene != null && scene.ContainsKey("type") && scene["type"] == "Story")
			{
				FightBegin(role.sceneId * 10);
				battle.zoneId = role.sceneId * 1000 + 1;
			}
			else if (Tables.Row("Instance", role.sceneId * 10 + 1) != null)
			{
				FightBegin(role.sceneId * 10 + 1);
			}
			else
			{
				return null;
			}
		}
		return battle;
	}

	// the role's own actor enters a battle, dz ahead of the scene's born point (the stages and the
	// modes' scenes); the battle has the role from then on
	void FightRoleEnters(FightBattle b, InitEnterMsg msg, float dz)
	{
		b.roleSent = true;
		float[] born = SceneTable.Born(b.sceneId);
		FightActor r = FightFromTable(role.career, FightRole);
		r.id = (uint)role.id;
		r.camp = 1;
		r.x = born[0];
		r.z = born[1] + dz;
		b.actors[r.id] = r;
		msg.actors.Add(FightInfo(r, role.nick, true));
	}

	// the role (first time) and the monsters of the current zone enter the battle
	void FightSpawn()
	{
		FightBattle b = FightCurrent();
		if (b == null || b.over)
		{
			return;
		}
		InitEnterMsg msg = new InitEnterMsg();
		lock (StandInState.Lock)
		{
			if (!b.roleSent)
			{
				FightRoleEnters(b, msg, 0f);
			}
			Dictionary<string, string> zone = Tables.Row("RoadLine", b.zoneId);
			float[] at = FightNumbers(zone, "pos");
			int n = 0;
			foreach (float spawnId in FightNumbers(zone, "spawn_ids"))
			{
				foreach (float monster in FightNumbers(Tables.Row("Spawn", (long)spawnId), "monster"))
				{
					FightActor m = FightFromTable((uint)monster, FightMonster);
					m.id = b.nextId++;
					m.camp = 2;
					m.x = (at.Length > 0 ? at[0] : 0) + 1.5f * n - 0.75f;
					m.z = (at.Length > 2 ? at[2] : 0) + 2f;
					b.actors[m.id] = m;
					msg.actors.Add(FightInfo(m, "", false));
					n++;
				}
			}
		}
		Send(SMsgDefine.MSG_Fight_OnInitEnter, msg);
	}

	// an actor's fighting values from its Actor.csv row
	static FightActor FightFromTable(uint actorId, uint type)
	{
		Dictionary<string, string> row = Tables.Row("Actor", actorId);
		FightActor a = new FightActor();
		a.actorId = actorId;
		a.type = type;
		a.hp = a.hpmax = Tables.Int(row, "hp");
		a.mp = Tables.Int(row, "mp");
		a.sp = 0;
		a.patk = Tables.Int(row, "patk");
		a.pdef = Tables.Int(row, "pdef");
		a.matk = Tables.Int(row, "matk");
		a.mdef = Tables.Int(row, "mdef");
		a.boss = row != null && row.ContainsKey("rank") && row["rank"] == "Boss";
		return a;
	}

	PActorInfo FightInfo(FightActor a, string nick, bool skills)
	{
		Dictionary<string, string> row = Tables.Row("Actor", a.actorId);
		PActorInfo p = new PActorInfo();
		p.id = a.id;
		p.actor_id = a.actorId;
		p.actor_type = a.type;
		p.camp = a.camp;
		p.nick = nick;
		p.pos = new PVector2();
		p.pos.x = a.x;
		p.pos.y = a.z;
		PActorAttr attr = FightNoAttr();
		attr.hp = a.hp;
		attr.hpmax = a.hpmax;
		attr.mp = attr.mpmax = a.mp;
		attr.sp = 0;
		attr.spmax = Tables.Int(row, "sp");
		attr.patk = a.patk;
		attr.pdef = a.pdef;
		attr.matk = a.matk;
		attr.mdef = a.mdef;
		attr.crit = Tables.Int(row, "crit");
		attr.parry = Tables.Int(row, "parry");
		attr.hit = Tables.Int(row, "hit");
		attr.dodge = Tables.Int(row, "dodge");
		attr.speed = Tables.Int(row, "speed");
		attr.level = a.type == FightRole ? (int)role.level : Tables.Int(row, "level");
		p.attr = attr;
		if (skills)
		{
			// the skills of the role's Actor.csv row, each at the level the row gives, in the battle
			// screen's skill slots from 0
			uint slot = 0;
			foreach (KeyValuePair<uint, uint> s in FightSkillLevels(row))
			{
				PSkill ps = new PSkill();
				ps.id = s.Key;
				ps.slot = slot++;
				PSkill.Info info = new PSkill.Info();
				info.id = s.Key;
				info.lv = s.Value;
				info.slot = 1;
				ps.infos.Add(info);
				p.skills.Add(ps);
			}
		}
		return p;
	}

	// the "skill" cell of an Actor.csv row: {"id":level,...}
	static List<KeyValuePair<uint, uint>> FightSkillLevels(Dictionary<string, string> row)
	{
		List<KeyValuePair<uint, uint>> list = new List<KeyValuePair<uint, uint>>();
		string cell;
		if (row == null || !row.TryGetValue("skill", out cell))
		{
			return list;
		}
		foreach (string pair in cell.Trim('{', '}').Split(','))
		{
			string[] kv = pair.Split(':');
			uint id, lv;
			if (kv.Length == 2 && uint.TryParse(kv[0].Trim().Trim('"'), out id) && uint.TryParse(kv[1].Trim(), out lv))
			{
				list.Add(new KeyValuePair<uint, uint>(id, lv));
			}
		}
		return list;
	}

	// the numbers of a cell such as [1,2] or [[5,0,5]]
	static float[] FightNumbers(Dictionary<string, string> row, string column)
	{
		string cell;
		if (row == null || !row.TryGetValue(column, out cell))
		{
			return new float[0];
		}
		List<float> list = new List<float>();
		foreach (string part in cell.Replace("[", "").Replace("]", "").Split(','))
		{
			float f;
			if (float.TryParse(part.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out f))
			{
				list.Add(f);
			}
		}
		return list.ToArray();
	}

	// every field "unchanged" (negative), as the client reads PActorAttr
	static PActorAttr FightNoAttr()
	{
		PActorAttr a = new PActorAttr();
		a.crit = a.darkatk = a.darkdef = a.dodge = a.exp = a.hit = a.holyatk = a.holydef = -1;
		a.hp = a.hpmax = a.level = a.matk = a.mdef = a.mp = a.mpmax = a.natureatk = a.naturedef = -1;
		a.parry = a.patk = a.pdef = a.sp = a.speed = a.spmax = a.weakatk = a.weakdef = -1;
		return a;
	}

	// a hit: each target loses what the skill stage's row gives against its defence; a monster at 0
	// is dead, the last one ends the zone or the stage, the role at 0 is dead (and loses the guild
	// war's, the arena's, the tower's or the tournament's battle)
	void FightHurt(CalcHurtReq req)
	{
		FightBattle b = FightCurrent();
		if (b == null || b.over || req.caster == null)
		{
			return;
		}
		HurtInfosMsg msg = new HurtInfosMsg();
		msg.skill_stage_id = req.skill_stage_id;
		bool roleDied = false;
		lock (StandInState.Lock)
		{
			FightActor caster;
			if (!b.actors.TryGetValue(req.caster.id, out caster) || caster.hp == 0)
			{
				return;
			}
			caster.index = req.caster.index;
			Dictionary<string, string> stage = Tables.Row("SkillStage", req.skill_stage_id);
			float pPer = FightFloat(stage, "pAtkPer"), pBase = FightFloat(stage, "pAtkBase");
			float mPer = FightFloat(stage, "mAtkPer"), mBase = FightFloat(stage, "mAtkBase");
			foreach (PHurtInfo hit in req.hurt_infos)
			{
				FightActor target;
				if (!b.actors.TryGetValue(hit.id, out target) || target.hp == 0 || target.camp == caster.camp)
				{
					continue;
				}
				int damage = 0;
				if (pPer != 0 || pBase != 0)
				{
					damage += Math.Max(1, (int)(caster.patk * pPer + pBase) - target.pdef / 2);
				}
				if (mPer != 0 || mBase != 0)
				{
					damage += Math.Max(1, (int)(caster.matk * mPer + mBase) - target.mdef / 2);
				}
				target.hp = Math.Max(0, target.hp - damage);
				target.index = hit.index;
				if (hit.pos != null)
				{
					target.x = hit.pos.x;
					target.z = hit.pos.y;
				}
				msg.hurt_infos.Add(FightHurtInfo(target));
				roleDied |= target.type == FightRole && target.hp == 0;
			}
			msg.caster = FightHurtInfo(caster);
		}
		if (msg.hurt_infos.Count == 0)
		{
			return;
		}
		Send(SMsgDefine.MSG_Fight_OnHurt, msg);
		if (!roleDied)
		{
			FightZoneCheck(b);
		}
		else
		{
			ModeLost(b);
		}
	}

	static PHurtInfo FightHurtInfo(FightActor a)
	{
		PHurtInfo h = new PHurtInfo();
		h.id = a.id;
		h.hp = (uint)a.hp;
		h.mp = (uint)a.mp;
		h.sp = (uint)a.sp;
		h.index = a.index;
		return h;
	}

	static float FightFloat(Dictionary<string, string> row, string column)
	{
		string v;
		float f;
		return row != null && row.TryGetValue(column, out v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : 0f;
	}

	// with no monster of the zone alive: the guild war's next opposing team comes, the next zone
	// (RoadLine next_zone) opens, or the stage is won
	void FightZoneCheck(FightBattle b)
	{
		lock (StandInState.Lock)
		{
			foreach (FightActor a in b.actors.Values)
			{
				if (a.type == FightMonster && a.hp > 0)
				{
					return;
				}
			}
			if (WarTeamBeaten(b))
			{
				return;
			}
			int next = Tables.Int(Tables.Row("RoadLine", b.zoneId), "next_zone");
			if (next != 0)
			{
				b.zoneId = (uint)next;
			}
			else
			{
				b.over = true;
			}
		}
		if (!b.over)
		{
			Send(SMsgDefine.MSG_Fight_OnNextZone, (byte[])null);
			return;
		}
		FightWin(b);
	}

	// the stage is won: its goals are counted, the run is recorded and the rewards of its row are
	// given (ItemEffect.csv pass_reward: gold[1] and exp[1]; the drop list of the role's career, one
	// of each; the VipDrop.csv row when the role's VIP level reaches it)
	void FightWin(FightBattle b)
	{
		Dictionary<string, string> row = Tables.Row("Instance", b.stageId);
		ResultMsg msg = new ResultMsg();
		msg.ret = FightSuccess;
		msg.passTime = (int)(DateTime.Now - b.start).TotalSeconds;
		lock (StandInState.Lock)
		{
			FightStageState st = FightStage(b.stageId);
			st.count++;
			st.passed = true;
			List<int> met = new List<int>();
			for (int i = 0; i < 3; i++)
			{
				int kind = Tables.Int(row, "target_" + i);
				int value = Tables.Int(row, "value_" + i);
				if (kind == FightGoalPass || (kind == FightGoalTime && msg.passTime <= value) || (kind == FightGoalRelive && b.relives <= value))
				{
					met.Add(i);
				}
			}
			if (met.Count >= st.target.Count)
			{
				st.target = met;
			}
			msg.target.AddRange(met);
		}
		FightReward reward = FightRewardOf(row);
		msg.gold = reward.gold;
		msg.exp = reward.exp;
		foreach (KeyValuePair<uint, int> item in reward.items)
		{
			ResultMsg.Item ri = new ResultMsg.Item();
			ri.id = item.Key;
			ri.num = (uint)item.Value;
			msg.items.Add(ri);
		}
		FightGive(reward);
		ModeWon(b, msg);
		Send(SMsgDefine.MSG_Fight_OnResult, msg);
	}

	// a mode's own record of a won battle, which may add its own rewards to the result
	// (GateModes*.cs)
	partial void ModeWon(FightBattle b, ResultMsg msg);

	// a lost battle's result: the client's FailReason and the time it took
	void SendFightLost(FightBattle b, int reason)
	{
		Send(SMsgDefine.MSG_Fight_OnResult, new ResultMsg { ret = reason, passTime = (int)(DateTime.Now - b.start).TotalSeconds });
	}

	class FightReward
	{
		public int gold, exp;
		public List<KeyValuePair<uint, int>> items = new List<KeyValuePair<uint, int>>();
	}

	FightReward FightRewardOf(Dictionary<string, string> row)
	{
		FightReward r = new FightReward();
		Dictionary<string, string> effect = Tables.Row("ItemEffect", Tables.Int(row, "pass_reward"));
		float[] gold = FightNumbers(effect, "gold"), exp = FightNumbers(effect, "exp");
		r.gold = gold.Length > 1 ? (int)gold[1] : 0;
		r.exp = exp.Length > 1 ? (int)exp[1] : 0;
		string list = role.career == 2 ? "drop_list2" : role.career == 4 ? "drop_list4" : "drop_list1";
		// item ids whole (a float keeps only 7 digits of an id such as 1300000002)
		foreach (string cell in Tables.Cell(row, list).Trim('[', ']').Split(','))
		{
			uint item;
			if (uint.TryParse(cell.Trim(), out item))
			{
				r.items.Add(new KeyValuePair<uint, int>(item, 1));
			}
		}
		return r;
	}

	// adds the reward to the role and sends what changed: money, exp (and levels by ExpLvl.csv),
	// items
	void FightGive(FightReward r)
	{
		RoleLevelUpMsg up = null;
		PActorAttr attr = FightNoAttr();
		lock (StandInState.Lock)
		{
			role.gold += r.gold;
			role.exp += r.exp;
			int pre = (int)role.level;
			int need;
			while ((need = Tables.Int(Tables.Row("ExpLvl", role.level), "role_exp")) > 0 && role.exp >= need)
			{
				role.exp -= need;
				role.level++;
			}
			if (pre != role.level)
			{
				up = new RoleLevelUpMsg();
				up.preLvl = pre;
				up.curLvl = (int)role.level;
			}
			attr.exp = role.exp;
			attr.level = (int)role.level;
		}
		SendEconomy();
		Send(SMsgDefine.RSP_ATTRS_UPDATE, attr);
		if (up != null)
		{
			Send(SMsgDefine.RSP_ROLE_LEVELUP, up);
		}
		foreach (KeyValuePair<uint, int> item in r.items)
		{
			GiveItem((int)item.Key, item.Value);
		}
	}

	// a relive costs diamonds; the actor comes back at full health
	void FightRelive(uint id)
	{
		FightBattle b = FightCurrent();
		if (b == null || b.over)
		{
			return;
		}
		lock (StandInState.Lock)
		{
			FightActor a;
			if (!b.actors.TryGetValue(id, out a) || a.hp > 0)
			{
				return;
			}
			if (role.diamond < FightReliveDiamond)
			{
				SendError(RSP_ERROR_CODE, ErrFightDiamond, "diamonds " + role.diamond);
				return;
			}
			role.diamond -= FightReliveDiamond;
			a.hp = a.hpmax;
			b.relives++;
		}
		SendEconomy();
		ReliveMsg msg = new ReliveMsg();
		msg.id = id;
		Send(SMsgDefine.MSG_Fight_OnRelive, msg);
	}

	// leaving a stage: back to the scene the stage's scene belongs to (Scene.csv fId), else the city
	void FightQuit()
	{
		FightBattle b = FightCurrent();
		uint to = FightCityScene;
		if (b != null)
		{
			int f = Tables.Int(Tables.Row("Scene", b.sceneId), "fId");
			if (f != 0)
			{
				to = (uint)f;
			}
		}
		battle = null;
		TransferSceneMsg msg = new TransferSceneMsg();
		msg.scene_id = to;
		msg.pos = Pos(to);
		role.sceneId = to;
		Send(RSP_SCENE_TRANSFER, msg);
	}

	void FightPause(int state)
	{
		FightBattle b = FightCurrent();
		if (b == null)
		{
			return;
		}
		Dictionary<string, string> row = Tables.Row("Instance", b.stageId);
		PauseMsg msg = new PauseMsg();
		msg.timeRemain = Math.Max(0, Tables.Int(row, "limit_time") - (float)(DateTime.Now - b.start).TotalSeconds);
		Send(SMsgDefine.MSG_Fight_OnPause, msg);
	}

	// practice repeats a stage passed with all its goals met
	bool FightCanPractise(uint stageId)
	{
		FightStageState st = FightStage(stageId);
		return Tables.Row("Instance", stageId) != null && st.passed && st.target.Count >= 3;
	}

	void FightPracticeInfo(uint stageId)
	{
		PracticeInfoMsg msg = new PracticeInfoMsg();
		lock (StandInState.Lock)
		{
			if (!FightCanPractise(stageId))
			{
				SendError(RSP_ERROR_CODE, ErrFightNotPassed, "stage " + stageId + " not passed");
				return;
			}
			msg.level_id = stageId;
			msg.level_num = (uint)role.practiseNum;
			msg.level_max = FightPractiseMax;
		}
		Send(SMsgDefine.RSP_PRACTICE_INFO, msg);
	}

	// one practice run: the stage's stamina (or a diamond past the free runs) for its rewards
	void FightPractice(DoPracticeReq req)
	{
		Dictionary<string, string> row = Tables.Row("Instance", req.level_id);
		DoPracticeMsg msg = new DoPracticeMsg();
		lock (StandInState.Lock)
		{
			if (!FightCanPractise(req.level_id))
			{
				SendError(RSP_ERROR_CODE, ErrFightNotPassed, "stage " + req.level_id + " not passed");
				return;
			}
			int ep = Tables.Int(row, "ep");
			int times = Tables.Int(row, "times");
			FightStageState st = FightStage(req.level_id);
			if (role.ep < ep)
			{
				SendError(RSP_ERROR_CODE, ErrFightEp, "stamina " + role.ep + " < " + ep);
				return;
			}
			if (times > 0 && st.count >= times)
			{
				SendError(RSP_ERROR_CODE, ErrFightCount, "no runs left");
				return;
			}
			bool free = role.practiseNum < FightPractiseMax;
			if (!free && role.diamond < 1)
			{
				SendError(RSP_ERROR_CODE, ErrFightDiamond, "diamonds " + role.diamond);
				return;
			}
			role.ep -= ep;
			if (free)
			{
				role.practiseNum++;
			}
			else
			{
				role.diamond -= 1;
			}
			st.count++;
			msg.level_id = req.level_id;
			msg.index = req.index;
			msg.max = req.max;
			msg.level_count = (uint)st.count;
			msg.level_num = (uint)role.practiseNum;
			msg.level_max = FightPractiseMax;
		}
		FightReward reward = FightRewardOf(row);
		msg.gold = reward.gold;
		msg.exp = reward.exp;
		msg.gold_rate = 1;
		msg.exp_rate = 1;
		foreach (KeyValuePair<uint, int> item in reward.items)
		{
			DoPracticeMsg.Item pi = new DoPracticeMsg.Item();
			pi.id = (int)item.Key;
			pi.num = item.Value;
			msg.items.Add(pi);
		}
		FightGive(reward);
		Send(SMsgDefine.RSP_PRACTICE_DO, msg);
	}

	// the cut-boss coins: cut_coin of the boss's Actor.csv row for each hit, up to cut_max hits,
	// added to the role's gold; the reply carries the battle's coins so far
	void FightCutBossCoin(HitTimeReq req)
	{
		FightBattle b = FightCurrent();
		HitTimeMsg msg = new HitTimeMsg();
		lock (StandInState.Lock)
		{
			FightActor boss;
			if (b == null || !b.actors.TryGetValue(req.id, out boss) || !boss.boss)
			{
				return;
			}
			Dictionary<string, string> row = Tables.Row("Actor", boss.actorId);
			int coins = Tables.Int(row, "cut_coin") * Math.Min((int)req.times, Tables.Int(row, "cut_max"));
			b.coins += coins;
			role.gold += coins;
			msg.coin = (uint)b.coins;
		}
		SendEconomy();
		Send(SMsgDefine.MSG_BOSSCOIN, msg);
	}
}
