// Stand-in for the game server's hero-soul stage (魂将演武): a trial of 40 stages, each a
// HerosoulStage.csv row (the rows in turn), whose enemy souls the role's souls fight on four slots
// in the row's scene (a HeroSoulStage scene); the souls' and the enemies' hit points carry from
// one fight to the next, a cleared stage opens the next and pays its gold and items, and a page can
// be reset once a day for free.
using System;
using System.Collections.Generic;
using SoulProtocol;

partial class StandInRole
{
	// the stage to fight (from 1), the stages cleared, each stage's enemies' hit points left (slot ->
	// hp), the souls on the slots (slot 1..4 -> package pos), the souls' hit points (pos -> hp),
	// free resets used today and their day
	public uint soulStageCur = 1;
	public HashSet<uint> soulStageCleared = new HashSet<uint>();
	public Dictionary<uint, Dictionary<uint, uint>> soulStageEnemyHp = new Dictionary<uint, Dictionary<uint, uint>>();
	public Dictionary<uint, uint> soulStageOn = new Dictionary<uint, uint>();
	public Dictionary<int, int> soulStageHp = new Dictionary<int, int>();
	public int soulStageResets;
	public DateTime soulStageDay;
}

partial class GateSession
{
	const uint SoulStages = 40;
	const int SoulStageFreeResets = 1;
	// the client's ActorType of a soul fighting for the role
	const uint FightHero = 2;
	// refusals, shown from ErrorStr.csv
	public const int ERR_SOULSTAGE_SOUL = -15020;	// no such soul, or it is dead or on a slot
	public const int ERR_SOULSTAGE_SLOT = -15021;	// no such slot, or it is empty
	public const int ERR_SOULSTAGE_NONE = -15022;	// no soul on the slots, or the trial is done
	public const int ERR_SOULSTAGE_RESET = -15023;	// no free reset left today

	void RegisterSoulStage()
	{
		handlers[SMsgDefine.REQ_SOULSTAGE_INFO] = body => SoulStageInfo(SMsgDefine.MSG_SOULSTAGE_INFO);
		handlers[SMsgDefine.REQ_SOULSTAGE_PUTON] = body => SoulStagePutOn(Parse<SoulStageReq>(body));
		handlers[SMsgDefine.REQ_SOULSTAGE_TAKEDOWN] = body => SoulStageTakeDown(Parse<SoulStageReq>(body).pos);
		handlers[SMsgDefine.REQ_SOULSTAGE_RESET] = body => SoulStageReset(Parse<SoulStageReq>(body).id);
		handlers[SMsgDefine.REQ_SOULSTAGE_FIGHT] = body => SoulStageFight(false);
		handlers[SMsgDefine.REQ_SOULSTAGE_FIGHTNEXT] = body => SoulStageFight(true);
	}

	// the HerosoulStage.csv row of a stage: the rows in turn
	static Dictionary<string, string> SoulStageRow(uint index)
	{
		List<Dictionary<string, string>> rows = Tables.Rows("HerosoulStage");
		return rows.Count == 0 ? null : rows[(int)((index - 1) % rows.Count)];
	}

	// a soul's full hit points at its level (RoleAttr.csv hpmax + hpmax_step a level)
	static int SoulHpMax(int id, int level)
	{
		Dictionary<string, string> row = Tables.Row("RoleAttr", id);
		return Tables.Int(row, "hpmax") + Tables.Int(row, "hpmax_step") * level;
	}

	int SoulHp(int pos)
	{
		int hp;
		StandInSoul soul = role.souls[pos];
		return role.soulStageHp.TryGetValue(pos, out hp) ? hp : SoulHpMax(soul.id, soul.level);
	}

	void SoulStageInfo(ushort id)
	{
		SoulStageInfoMsg msg = new SoulStageInfoMsg();
		lock (StandInState.Lock)
		{
			if (role.soulStageDay != Now().Date)
			{
				role.soulStageDay = Now().Date;
				role.soulStageResets = 0;
			}
			msg.cur_index = role.soulStageCur;
			msg.count = (uint)role.soulStageResets;
			msg.count_max = SoulStageFreeResets;
			for (uint i = 1; i <= SoulStages; i++)
			{
				SoulStage stage = new SoulStage();
				stage.index = i;
				stage.id = (uint)Tables.Int(SoulStageRow(i), "id");
				stage.open = role.soulStageCleared.Contains(i) ? 1 : 0;
				Dictionary<uint, uint> hps;
				if (role.soulStageEnemyHp.TryGetValue(i, out hps))
				{
					foreach (KeyValuePair<uint, uint> hp in hps)
					{
						stage.hps.Add(new SoulStageReq { id = hp.Key, pos = hp.Value });
					}
				}
				msg.stages.Add(stage);
			}
			foreach (KeyValuePair<uint, uint> on in role.soulStageOn)
			{
				msg.ons.Add(new SoulStageReq { id = on.Value, pos = on.Key });
			}
			foreach (int pos in role.souls.Keys)
			{
				msg.souls.Add(new SoulStageReq { id = (uint)pos, pos = (uint)SoulHp(pos) });
			}
		}
		Send(id, msg);
	}

	// a living soul of the package onto a slot
	void SoulStagePutOn(SoulStageReq req)
	{
		lock (StandInState.Lock)
		{
			if (!role.souls.ContainsKey((int)req.id) || SoulHp((int)req.id) == 0 || role.soulStageOn.ContainsValue(req.id))
			{
				SendError(RSP_ERROR_CODE, ERR_SOULSTAGE_SOUL, "soul " + req.id);
				return;
			}
			if (req.pos < 1 || req.pos > 4)
			{
				SendError(RSP_ERROR_CODE, ERR_SOULSTAGE_SLOT, "slot " + req.pos);
				return;
			}
			role.soulStageOn[req.pos] = req.id;
		}
		Send(SMsgDefine.MSG_SOULSTAGE_PUTON, req);
	}

	void SoulStageTakeDown(uint slot)
	{
		lock (StandInState.Lock)
		{
			if (!role.soulStageOn.Remove(slot))
			{
				SendError(RSP_ERROR_CODE, ERR_SOULSTAGE_SLOT, "slot " + slot);
				return;
			}
		}
		Send(SMsgDefine.MSG_SOULSTAGE_TAKEDOWN, new SoulStageReq { pos = slot });
	}

	// a reset, free while today's are left: the souls heal, the page's stages are fought afresh from
	// its first
	void SoulStageReset(uint page)
	{
		lock (StandInState.Lock)
		{
			if (role.soulStageResets >= SoulStageFreeResets || page < 1 || page > SoulStages / 4)
			{
				SendError(RSP_ERROR_CODE, ERR_SOULSTAGE_RESET, "resets " + role.soulStageResets);
				return;
			}
			role.soulStageResets++;
			role.soulStageHp.Clear();
			role.soulStageCur = page * 4 - 3;
			for (uint i = role.soulStageCur; i <= SoulStages; i++)
			{
				role.soulStageCleared.Remove(i);
				role.soulStageEnemyHp.Remove(i);
			}
		}
		SoulStageInfo(SMsgDefine.MSG_SOULSTAGE_RESET);
	}

	// the current stage fought (after a win, from its reward screen, the next one): with a living
	// soul on a slot, in the stage row's scene
	void SoulStageFight(bool next)
	{
		uint scene;
		lock (StandInState.Lock)
		{
			bool anyOn = false;
			foreach (uint pos in role.soulStageOn.Values)
			{
				anyOn |= role.souls.ContainsKey((int)pos) && SoulHp((int)pos) > 0;
			}
			if (!anyOn || role.soulStageCleared.Contains(role.soulStageCur))
			{
				SendError(RSP_ERROR_CODE, ERR_SOULSTAGE_NONE, "nothing to fight");
				return;
			}
			scene = (uint)Tables.Int(SoulStageRow(role.soulStageCur), "scene");
		}
		if (next)
		{
			SoulStageInfo(SMsgDefine.MSG_SOULSTAGE_FIGHTNEXT);
		}
		ModeFight(scene, scene * 10, scene * 100);
	}

	// the stage's actors: the role (kept out of the fight by the client), its souls on the slots and
	// the stage's enemy souls, each with the hit points it has left
	void SoulStageSpawn()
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
			foreach (KeyValuePair<uint, uint> on in role.soulStageOn)
			{
				StandInSoul soul;
				if (!role.souls.TryGetValue((int)on.Value, out soul) || SoulHp((int)on.Value) == 0)
				{
					continue;
				}
				FightActor a = SoulActor(soul.id, soul.level, FightHero, b.nextId++, 1, born[0] + 1.5f * on.Key - 3.75f, born[1]);
				a.hp = SoulHp((int)on.Value);
				a.index = on.Value;
				b.actors[a.id] = a;
				msg.actors.Add(FightInfo(a, Tables.Cell(Tables.Row("RoleAttr", soul.id), "name"), false));
			}
			Dictionary<string, string> row = SoulStageRow(role.soulStageCur);
			Dictionary<uint, uint> left;
			role.soulStageEnemyHp.TryGetValue(role.soulStageCur, out left);
			for (uint slot = 1; slot <= 4; slot++)
			{
				int id = Tables.Int(row, "soul" + slot);
				uint hp = 0;
				if (id == 0 || (left != null && left.TryGetValue(slot, out hp) && hp == 0))
				{
					continue;
				}
				FightActor e = SoulActor(id, Tables.Int(row, "lv" + slot), FightMonster, b.nextId++, 2, born[0] + 1.5f * slot - 3.75f, born[1] + 4f);
				if (left != null && left.ContainsKey(slot))
				{
					e.hp = (int)hp;
				}
				e.index = slot;
				b.actors[e.id] = e;
				msg.actors.Add(FightInfo(e, Tables.Cell(Tables.Row("RoleAttr", id), "name"), false));
			}
		}
		Send(SMsgDefine.MSG_Fight_OnInitEnter, msg);
	}

	// a soul in a fight: its actor (RoleAttr id / 100) with RoleAttr.csv's values at its level
	static FightActor SoulActor(int id, int level, uint type, uint actorId, uint camp, float x, float z)
	{
		Dictionary<string, string> row = Tables.Row("RoleAttr", id);
		FightActor a = FightFromTable((uint)id / 100, type);
		a.id = actorId;
		a.camp = camp;
		a.x = x;
		a.z = z;
		a.hp = a.hpmax = SoulHpMax(id, level);
		a.patk = Tables.Int(row, "patk") + Tables.Int(row, "patk_step") * level;
		a.pdef = Tables.Int(row, "pdef") + Tables.Int(row, "pdef_step") * level;
		a.matk = Tables.Int(row, "matk") + Tables.Int(row, "matk_step") * level;
		a.mdef = Tables.Int(row, "mdef") + Tables.Int(row, "mdef_step") * level;
		return a;
	}

	// a stage cleared: the souls keep the hit points they have left, the next stage opens, and the
	// row's gold and items are paid and shown with the result
	void SoulStageWon(FightBattle b, ResultMsg msg)
	{
		Dictionary<string, string> row;
		lock (StandInState.Lock)
		{
			foreach (FightActor a in b.actors.Values)
			{
				if (a.type == FightHero)
				{
					role.soulStageHp[(int)a.index] = a.hp;
				}
			}
			row = SoulStageRow(role.soulStageCur);
			role.soulStageCleared.Add(role.soulStageCur);
			role.soulStageEnemyHp.Remove(role.soulStageCur);
			if (role.soulStageCur < SoulStages)
			{
				role.soulStageCur++;
			}
		}
		FightReward r = new FightReward();
		r.gold = Tables.Int(row, "gold");
		float[] amount = FightNumbers(row, "itemamount");
		if (Tables.Int(row, "item") != 0 && amount.Length > 1)
		{
			r.items.Add(new KeyValuePair<uint, int>((uint)Tables.Int(row, "item"), (int)amount[1]));
		}
		if (Tables.Int(row, "box") != 0)
		{
			r.items.Add(new KeyValuePair<uint, int>((uint)Tables.Int(row, "box"), 1));
		}
		msg.gold += r.gold;
		foreach (KeyValuePair<uint, int> item in r.items)
		{
			msg.items.Add(new ResultMsg.Item { id = item.Key, num = (uint)item.Value });
		}
		FightGive(r);
	}
}
