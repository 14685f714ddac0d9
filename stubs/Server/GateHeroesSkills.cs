// Stand-in for the game server's skills: the role's learned skills and their levels, the three
// equipped slots, the ex skill and the spirit (credit) the upgrades cost, from Skill.csv and SkillLv.csv.
using System;
using System.Collections.Generic;
using SoulProtocol;

partial class StandInRole
{
	public bool skillsReady;
	// skill group (a Skill row of the career) -> skill or stage id -> level
	public Dictionary<uint, Dictionary<uint, uint>> skills = new Dictionary<uint, Dictionary<uint, uint>>();
	// equipped slot 1..3 -> skill group
	public Dictionary<int, uint> skillSlots = new Dictionary<int, uint>();
	public uint exSkill;
	public uint exSkillLv;
	// the spirit skill upgrades cost (the client's credit)
	public uint spirit = GateSession.StartSpirit;
}

partial class GateSession
{
	// a new role's spirit
	public const uint StartSpirit = 300;
	const int EquipSlots = 3;
	// SkillType of the client
	const int SkillTypeSkill = 2;
	const int SkillTypeEx = 3;

	void RegisterHeroSkills()
	{
		handlers[SMsgDefine.MSG_ROLESKILL_INFO] = body => SendSkillInfo();
		handlers[SMsgDefine.MSG_ROLESKILL_UPGRADE] = body => UpgradeSkill(Parse<RoleSkillUpgradeReq>(body));
		handlers[SMsgDefine.MSG_ROLESKILL_EQUIP] = body => EquipSkill(Parse<RoleSkillEquipReq>(body));
	}

	// the career's skills of a type, in table order
	List<Dictionary<string, string>> CareerSkills(string type)
	{
		return Tables.Rows("Skill").FindAll(r => r["type"] == type && Tables.Int(r, "job") == (int)role.career);
	}

	static Dictionary<string, string> SkillLvRow(uint id, uint lv)
	{
		return Tables.Row("SkillLv", id * 100 + lv - 1);
	}

	// a new role knows, at level 1, each skill of its career whose first level it is old enough
	// for; the first ones fill the equipped slots
	void InitSkills()
	{
		if (role.skillsReady)
		{
			return;
		}
		role.skillsReady = true;
		foreach (Dictionary<string, string> row in CareerSkills("Skill"))
		{
			uint id = (uint)Tables.Int(row, "id");
			if (role.level >= Tables.Int(SkillLvRow(id, 1), "needLv") && SkillLvRow(id, 1) != null)
			{
				role.skills[id] = new Dictionary<uint, uint>();
				role.skills[id][id] = 1;
				if (role.skillSlots.Count < EquipSlots)
				{
					role.skillSlots[role.skillSlots.Count + 1] = id;
				}
			}
		}
		List<Dictionary<string, string>> ex = CareerSkills("Ex");
		if (ex.Count > 0)
		{
			role.exSkill = (uint)Tables.Int(ex[0], "id");
			role.exSkillLv = SkillLvRow(role.exSkill, 1) != null && role.level >= Tables.Int(SkillLvRow(role.exSkill, 1), "needLv") ? 1u : 0u;
		}
	}

	void SendSkillInfo()
	{
		RoleSkillInfoRsp msg = new RoleSkillInfoRsp();
		lock (StandInState.Lock)
		{
			InitSkills();
			foreach (KeyValuePair<uint, Dictionary<uint, uint>> group in role.skills)
			{
				RoleActiveSkillInfo a = new RoleActiveSkillInfo();
				a.id = group.Key;
				foreach (KeyValuePair<uint, uint> cell in group.Value)
				{
					a.cell_skills.Add(new RoleCellSkillInfo { id = cell.Key, lv = cell.Value });
				}
				msg.actives.Add(a);
			}
			foreach (KeyValuePair<int, uint> slot in role.skillSlots)
			{
				msg.equip.Add(new RoleSkillEquip { index = slot.Key, id = slot.Value });
			}
			msg.ex = new RoleSkillInfoRsp.Ex();
			msg.ex.id = role.exSkill;
			msg.ex.lv = role.exSkillLv;
			msg.spirit = role.spirit;
		}
		Send(SMsgDefine.MSG_ROLESKILL_INFO, msg);
	}

	// raises one skill, stage or the ex skill by a level: the level row's role level, prerequisite
	// skill, spirit and item are checked and paid; the reply, then the whole skill info
	void UpgradeSkill(RoleSkillUpgradeReq req)
	{
		int error = 0;
		lock (StandInState.Lock)
		{
			InitSkills();
			Dictionary<string, string> own = Tables.Row("Skill", req.own_id);
			uint cur = 0;
			uint max = 0;
			if (own == null || Tables.Int(own, "job") != (int)role.career)
			{
				error = ERR_HERO_BAD;
			}
			else if (req.skill_type == SkillTypeSkill && own["type"] == "Skill")
			{
				if (req.upgrade_id == req.own_id)
				{
					max = (uint)Tables.Int(own, "lvMax");
				}
				else if (req.upgrade_id != 0 && req.upgrade_id == Tables.Int(own, "stage2Id"))
				{
					max = (uint)Tables.Int(own, "stage2LvMax");
				}
				else if (req.upgrade_id != 0 && req.upgrade_id == Tables.Int(own, "stage3Id"))
				{
					max = (uint)Tables.Int(own, "stage3LvMax");
				}
				else
				{
					error = ERR_HERO_BAD;
				}
				Dictionary<uint, uint> cells;
				if (role.skills.TryGetValue(req.own_id, out cells))
				{
					cells.TryGetValue(req.upgrade_id, out cur);
				}
			}
			else if (req.skill_type == SkillTypeEx && req.own_id == role.exSkill && req.upgrade_id == role.exSkill)
			{
				max = (uint)Tables.Int(own, "lvMax");
				cur = role.exSkillLv;
			}
			else
			{
				error = ERR_HERO_BAD;
			}
			Dictionary<string, string> next = SkillLvRow(req.upgrade_id, cur + 1);
			if (error == 0 && req.upgrade_lv != cur)
			{
				error = ERR_HERO_BAD;
			}
			else if (error == 0 && (cur + 1 > max || next == null))
			{
				error = ERR_HERO_MAX;
			}
			else if (error == 0 && role.level < Tables.Int(next, "needLv"))
			{
				error = ERR_HERO_LEVEL;
			}
			else if (error == 0 && !HasSkill((uint)Tables.Int(next, "needSkillId"), (uint)Tables.Int(next, "needSkillLv")))
			{
				error = ERR_HERO_PRE;
			}
			else if (error == 0 && role.spirit < Tables.Int(next, "needSpirit"))
			{
				error = ERR_HERO_MONEY;
			}
			else if (error == 0 && Tables.Int(next, "needItemId") > 0 && CountItem(Tables.Int(next, "needItemId")) < Tables.Int(next, "needItemNum"))
			{
				error = ERR_HERO_ITEM;
			}
			if (error == 0)
			{
				role.spirit -= (uint)Tables.Int(next, "needSpirit");
				if (req.skill_type == SkillTypeEx)
				{
					role.exSkillLv = cur + 1;
				}
				else
				{
					if (!role.skills.ContainsKey(req.own_id))
					{
						role.skills[req.own_id] = new Dictionary<uint, uint>();
					}
					role.skills[req.own_id][req.upgrade_id] = cur + 1;
				}
			}
		}
		if (error != 0)
		{
			SendError(RSP_ERROR_CODE, error, "skill " + req.upgrade_id + " lv " + req.upgrade_lv);
			return;
		}
		Dictionary<string, string> paid = SkillLvRow(req.upgrade_id, req.upgrade_lv + 1);
		if (Tables.Int(paid, "needItemId") > 0)
		{
			TakeItemType(Tables.Int(paid, "needItemId"), Tables.Int(paid, "needItemNum"));
		}
		Send(SMsgDefine.MSG_ROLESKILL_UPGRADE, (byte[])null);
		SendSkillInfo();
	}

	// true when no skill is needed, or some learned skill or stage has the id at the level or above
	bool HasSkill(uint id, uint lv)
	{
		if (id == 0 || lv == 0)
		{
			return true;
		}
		foreach (Dictionary<uint, uint> cells in role.skills.Values)
		{
			uint have;
			if (cells.TryGetValue(id, out have) && have >= lv)
			{
				return true;
			}
		}
		return id == role.exSkill && role.exSkillLv >= lv;
	}

	// puts a learned skill in slot 1..3; a skill already in another slot trades places with the one
	// the slot held
	void EquipSkill(RoleSkillEquipReq req)
	{
		lock (StandInState.Lock)
		{
			InitSkills();
			if (req.index < 1 || req.index > EquipSlots || !role.skills.ContainsKey(req.skillID))
			{
				SendError(RSP_ERROR_CODE, ERR_HERO_BAD, "slot " + req.index + " skill " + req.skillID);
				return;
			}
			uint old;
			role.skillSlots.TryGetValue(req.index, out old);
			foreach (KeyValuePair<int, uint> slot in new List<KeyValuePair<int, uint>>(role.skillSlots))
			{
				if (slot.Value == req.skillID && slot.Key != req.index)
				{
					if (old != 0)
					{
						role.skillSlots[slot.Key] = old;
					}
					else
					{
						role.skillSlots.Remove(slot.Key);
					}
				}
			}
			role.skillSlots[req.index] = req.skillID;
		}
		SendSkillInfo();
	}
}
