/*
 * Keeps the local role's skill state in step with the server and runs each actor's skill cooldowns
 * and costs. Register binds OnSkillInfo and OnUpgrade to their message IDs. ReqSkillInfo,
 * ReqUpgradeSkill and ReqEquipSkill send requests and store in fields what the reply handlers
 * should do, so each reply is read against the most recent request. OnSkillInfo rebuilds the whole
 * ESkill and swaps it into the role, while OnUpgrade changes one level in place. PayNeed checks
 * and spends cooldown charges and attribute costs, and Refresh counts sub-cooldowns and cooldowns
 * down by the elapsed time it is given.
 */
using System;
using System.Collections.Generic;

using SoulProtocol;

public class CSkill : LSingleton<CSkill>
{
    /// <summary>
    /// Binds the skill-info and upgrade replies to OnSkillInfo and OnUpgrade; call it once, before
    /// the matching requests are sent.
    /// </summary>
    public void Register()
    {
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_ROLESKILL_INFO,
            new MessageDispatcher.MessageDispatcherDelegate(OnSkillInfo));
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_ROLESKILL_UPGRADE,
            new MessageDispatcher.MessageDispatcherDelegate(OnUpgrade));
    }

    /// <summary>
    /// Returns whether the role meets the prerequisite for level lv of skillID. A missing level row
    /// is logged and gives false. A row whose prerequisite id or level is zero gives true.
    /// Otherwise every active group is searched for preSkillId, and any group holding it at
    /// preSkillLv or higher is enough. Example: needSkillId 301 with needSkillLv 3 passes if some
    /// group maps 301 to 4, and fails if the highest level found is 2.
    /// </summary>
    public static bool IsHavePreSkill(uint skillID, uint lv)
    {
        ECsvSkillLv csvLvTemp = LSingleton<MCsv>.Instance.GetSkillLv(skillID, lv);
        if (null == csvLvTemp)
        {
            LUtil.LogWarning("(IsHavePreSkill)csvLvTemp == null , " + skillID + "," + lv);
            return false;
        }

        uint preSkillId = csvLvTemp.needSkillId;
        uint preSkillLv = csvLvTemp.needSkillLv;
        if (preSkillId == 0 ||
            preSkillLv == 0)
        {
            return true;
        }

        // active maps an owner skill id to its cell skills (cell id to level), so the prerequisite
        // may sit under any owner.
        Dictionary<uint, Dictionary<uint, uint>> skillDictTemp = LSingleton<MRole>.Instance.eActor.eSkill.active;
        foreach(KeyValuePair<uint, Dictionary<uint, uint>> temp in skillDictTemp)
        {
            if (null == temp.Value)
            {
                continue;
            }

            uint lvTemp = 0;
            if (null == temp.Value)
            {
            }
            else
            {
                if (temp.Value.TryGetValue(preSkillId, out lvTemp))
                {
                    if (lvTemp >= preSkillLv)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Tells OnSkillInfo what to do with the skill window when the next info reply arrives.
    /// </summary>
    public enum EN_RECEIEVE_INFO
    {
        NOTHING = 0,  
        OPEN_UI = 1,
        REFRESH_UI = 2,
        TO_SHOW_ACTIVE = 3
    }

    /// <summary>
    /// Seconds added when a cooldown starts from an empty stack, so the client timer runs a little
    /// longer than the table value; a cooldown reloaded for a later stack in Refresh gets the plain
    /// table value.
    /// </summary>
    const float NetDelayFix = 0.2f;

    /// <summary>
    /// Written by ReqSkillInfo, ReqUpgradeSkill and ReqEquipSkill and read by OnSkillInfo; each
    /// request overwrites it, so only the latest request decides the UI action.
    /// </summary>
    EN_RECEIEVE_INFO mDoWhenRecieveInfo = EN_RECEIEVE_INFO.NOTHING;

    public void ReqSkillInfo(EN_RECEIEVE_INFO doWhenRecieveInfo = EN_RECEIEVE_INFO.NOTHING)
    {
        mDoWhenRecieveInfo = doWhenRecieveInfo;

        RoleSkillInfoReq req = new RoleSkillInfoReq();
        LSingleton<CGateServer>.Instance.RequestT<RoleSkillInfoReq>(req, SMsgDefine.MSG_ROLESKILL_INFO);
    }
    
    /// <summary>
    /// Builds a fresh ESkill from the reply and replaces the role's, so nothing from the previous
    /// table survives. Dictionary.Add throws on a duplicate owner, cell or passive id in the reply.
    /// </summary>
    public void OnSkillInfo(byte[] msg)
    {
        RoleSkillInfoRsp rsp = ProtobufNet.Deserialize<RoleSkillInfoRsp>(msg);

        ESkill eSkill = new ESkill();

        foreach (RoleActiveSkillInfo pSkillTemp in rsp.actives)
        {
            Dictionary<uint, uint> cellSkillTemp = new Dictionary<uint, uint>();

            foreach (RoleCellSkillInfo roleSkillTemp in pSkillTemp.cell_skills)
            {
                RoleCellSkillInfo info = roleSkillTemp;
                cellSkillTemp.Add(info.id, info.lv);
            }

            eSkill.active.Add(pSkillTemp.id, cellSkillTemp);
        }

        foreach (RoleCellSkillInfo roleSkillTemp in rsp.passivitys)
        {
            RoleCellSkillInfo info = roleSkillTemp;
            eSkill.passive.Add(info.id, info.lv);
        }

        // The ex skill is also entered as an active group holding only itself, so lookups through
        // active, such as IsHavePreSkill, find it; the indexer replaces any group with the same id
        // taken from rsp.actives.
        eSkill.ex = rsp.ex.id;
        eSkill.exLv = rsp.ex.lv;
        if (eSkill.ex != 0 &&
            eSkill.exLv != 0)
        {
            eSkill.active[eSkill.ex] = new Dictionary<uint, uint>();
            eSkill.active[eSkill.ex][eSkill.ex] = eSkill.exLv;

            // Runes are copied only when their count fits MAX_RUNE_COUNT; a longer list is logged
            // and none of it is copied.
            if (rsp.ex.rune.Count > ESkill.MAX_RUNE_COUNT)
            {
                LUtil.LogWarning("(OnSkillInfo)rsp.Ex.RuneCount > ESkill.MAX_RUNE_COUNT"
                    + rsp.ex.rune.Count + "," + ESkill.MAX_RUNE_COUNT);
            }
            else
            {
                for (int i = 0, count = rsp.ex.rune.Count; i < count; ++i)
                {
                    eSkill.equipRune[i] = rsp.ex.rune[i];
                }
            }
        }

        // The ex skill id goes under key 5 first, and an equip entry with index 5 then replaces
        // it. Equip keys are the server's indexes cast to uint.
        eSkill.equipActive = new Dictionary<uint, uint>();
        eSkill.equipActive[5] = rsp.ex.id;
        foreach (RoleSkillEquip pSkillTemp in rsp.equip)
        {
            eSkill.equipActive[(uint)pSkillTemp.index] = pSkillTemp.id;
        }

        LSingleton<MRole>.Instance.eActor.eSkill = eSkill;

        // The reply's spirit value becomes the role's credit balance before the resource display
        // is refreshed.
        LSingleton<MRole>.Instance.eEconomy.credit = rsp.spirit;
        UIRes.Refresh();

        // NOTHING does nothing. REFRESH_UI and TO_SHOW_ACTIVE act only while the skill window is
        // active, and OPEN_UI creates it.
        if (null != CYDATO.UISingleton<UIRoleSkill>.Instance)
        {
            switch (mDoWhenRecieveInfo)
            {
                case EN_RECEIEVE_INFO.OPEN_UI:
                    CYDATO.UISingleton<UIRoleSkill>.Instance.CreateUI();
                    break;
                case EN_RECEIEVE_INFO.REFRESH_UI:
                    if (CYDATO.UISingleton<UIRoleSkill>.Instance.IsActive)
                    {
                        CYDATO.UISingleton<UIRoleSkill>.Instance.RefreshUI();
                    }
                    break;
                case EN_RECEIEVE_INFO.TO_SHOW_ACTIVE:
                    if (CYDATO.UISingleton<UIRoleSkill>.Instance.IsActive)
                    {
                        CYDATO.UISingleton<UIRoleSkill>.Instance.SetView(UIRoleSkill.EN_TYPE.ACTIVE);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Rebuilds equipped slots from pSkills for any actor. The whole equipActive map is replaced,
    /// but only the active groups named in pSkills are reset and refilled. An info in slot 1 also
    /// gets a new cooldown entry built from its skill-level id, which replaces any running cooldown
    /// for that id. Only a Role actor fires SkillInfoArrive.
    /// </summary>
    public void UpdateSkillInfo(EActor eActor, IList<PSkill> pSkills)
    {
        ESkill eSkill = eActor.eSkill;
        eSkill.equipActive = new Dictionary<uint, uint>(pSkills.Count);
        foreach (PSkill pSkill in pSkills)
        {
            eSkill.active[pSkill.id] = new Dictionary<uint, uint>();
            eSkill.equipActive[pSkill.slot] = pSkill.id;
            List<PSkill.Info> infosTemp = new List<PSkill.Info>(pSkill.infos);

            foreach(var info in infosTemp)
            {
                if (info.slot == 1)
                {
                    eSkill.cd[info.id] = new ESkill.CDInfo(LSingleton<MCsv>.Instance.GetSkillLvId(info.id, info.lv));
                }
                eSkill.active[pSkill.id][info.id] = info.lv;
            }
        }

        if (eActor.type == ActorType.Role)
        {
            LSingleton<CTrigger>.Instance.Trigger(ETriggerType.SkillInfoArrive, 0, null);
        }
    }

    /// <summary>
    /// Stores the upgrade target and spirit cost for OnUpgrade, which applies the change locally
    /// when the reply comes, and sets REFRESH_UI for the next info reply. upgradeLv goes only into
    /// the request; OnUpgrade works out the local level itself.
    /// </summary>
    public void ReqUpgradeSkill(SkillType skillType, uint ownID, uint upgradeId, uint upgradeLv, uint spiritNeed = 0)
    {
        mDoWhenRecieveInfo = EN_RECEIEVE_INFO.REFRESH_UI;

        mUpgradeSkillType = skillType;
        mUpgradeOwnID = ownID;
        mUpgradeSkillID = upgradeId;
        mSpiritNeed = spiritNeed;

        RoleSkillUpgradeReq req = new RoleSkillUpgradeReq();
        req.skill_type = (int)skillType;
        req.own_id = ownID;
        req.upgrade_id = upgradeId;
        req.upgrade_lv = upgradeLv;
        LSingleton<CGateServer>.Instance.RequestT<RoleSkillUpgradeReq>(req, SMsgDefine.MSG_ROLESKILL_UPGRADE);
    }

    /// <summary>
    /// Set by ReqUpgradeSkill and read by OnUpgrade; a second upgrade request sent before the first
    /// reply overwrites them.
    /// </summary>
    uint mUpgradeOwnID;
    uint mUpgradeSkillID;
    uint mUpgradeSkillLv;
    uint mSpiritNeed;
    SkillType mUpgradeSkillType = SkillType.Skill;
    
    /// <summary>
    /// Applies the last requested upgrade locally without reading msg. The spirit cost is
    /// subtracted only when credit covers it, so the unsigned credit never wraps below zero. Skill
    /// upgrades raise the cell level under mUpgradeOwnID by one, or insert it at level 1 and create
    /// the owner group if needed. Passive upgrades do the same in the passive table, and Ex only
    /// refreshes its window. All three types then play the upgrade voice and report task progress.
    /// </summary>
    public void OnUpgrade(byte[] msg)
    {
        if (LSingleton<MRole>.Instance.eEconomy.credit >= mSpiritNeed)
            LSingleton<MRole>.Instance.eEconomy.credit -= mSpiritNeed;
        UIRes.Refresh();

        Dictionary<uint, Dictionary<uint, uint>> upActive;
        Dictionary<uint, uint> cellActive;
        uint tempLv;
        switch (mUpgradeSkillType)
        {
            case SkillType.Skill:
                upActive = LSingleton<MRole>.Instance.eActor.eSkill.active;

                cellActive = null;
                if (upActive.TryGetValue(mUpgradeOwnID, out cellActive))
                {
                    if (cellActive.ContainsKey(mUpgradeSkillID))
                    {
                        Dictionary<uint, uint> upCell = cellActive;
                        // Example: a cell at level 3 becomes 4, and 4 is stored both in the table
                        // and in mUpgradeSkillLv.
                        mUpgradeSkillLv = upCell[mUpgradeSkillID] = tempLv = upCell[mUpgradeSkillID] + 1;
                    }
                    else
                    {
                        cellActive.Add(mUpgradeSkillID, 1);
                        mUpgradeSkillLv = 1;
                        LUtil.UseVariable(mUpgradeSkillLv);
                    }
                }
                else
                {
                    cellActive = new Dictionary<uint, uint>();
                    cellActive.Add(mUpgradeSkillID, 1);
                    upActive.Add(mUpgradeOwnID, cellActive);
                }

                LSingleton<UIRoleSkill_Active>.Instance.SetUpgradeSkill();
                LSingleton<UIRoleSkill_Active>.Instance.SetInfo();
                LSingleton<UIRoleSkill_Active>.Instance.ShowUpgradeFX();
                break;

            case SkillType.Passive:
                if (LSingleton<MRole>.Instance.eActor.eSkill.passive.ContainsKey(mUpgradeSkillID))
                {
                    Dictionary<uint, uint> upPassive = LSingleton<MRole>.Instance.eActor.eSkill.passive;
                    upPassive[mUpgradeSkillID] = tempLv = upPassive[mUpgradeSkillID] + 1;
                }
                else
                {
                    LSingleton<MRole>.Instance.eActor.eSkill.passive[mUpgradeSkillID] = 1;
                }

                LSingleton<UIRoleSkill_Passivity>.Instance.SetInfo();
                break;

            case SkillType.Ex:
                LSingleton<UIRoleSkill_Ex>.Instance.UpdateInfo();
                break;
        }

        LSingleton<CAudio>.Instance.PlayVoice(VOICE_T.UPGRADE_SKILL_PRN);

        LSingleton<CTask>.Instance.ChangeProgress(ETaskNumType.SkillUpgradeNum, 23, 1);
    }

    public void ReqEquipSkill(int equipIndex, uint skillID)
    {
        mDoWhenRecieveInfo = EN_RECEIEVE_INFO.REFRESH_UI;

        RoleSkillEquipReq req = new RoleSkillEquipReq();
        req.index = equipIndex;
        req.skillID = skillID;
        LSingleton<CGateServer>.Instance.RequestT<RoleSkillEquipReq>(req, SMsgDefine.MSG_ROLESKILL_EQUIP);
    }

    /// <summary>
    /// Returns false as soon as one cost key, from hp up to key value 23, needs more than the
    /// actor's current attribute. Each cost is basis plus mult times Cur2Max of that key, truncated
    /// to uint. Example: basis 10, mult 0.5 and Cur2Max 100 give 60. With no cost table the skill
    /// is affordable. Cooldowns are not looked at here.
    /// </summary>
    public bool CheckCost(ECsvSkillLv skillLv, EActor eActor)
    {
        if (null != skillLv.cost)
        {
            uint need = 0;
            for (CsvKey key = CsvKey.hp; (int)key <= 23; ++key)
            {
                ECsvPelx pelx;
                if (skillLv.cost.TryGetValue(key, out pelx))
                {
                    need = (uint)(pelx.basis +
                        pelx.mult * eActor.FinalAttr.Cur2Max(key));

                    if (need > eActor.FinalAttr.Get(key))
                    {
                        return false;
                    }
                }
            }
        }
        
        return true;
    }

    /// <summary>
    /// Checks a skill's cooldown and costs and, unless isCheck is true, spends them. The cooldown
    /// key is the skill-level id divided by 100, so 30105 gives 301. With isCheck true nothing is
    /// changed, and the result only says whether the skill could be used now.
    /// </summary>
    public bool PayNeed(ECsvSkillLv csvSkillLv, EActor eActor, bool isCheck = false)
    {
        bool subAlreadyExist = false;
        uint id = csvSkillLv.id / 100;
        ESkill.CDInfo cdInfoTemp = null;
        if (eActor.eSkill.cd.TryGetValue(id, out cdInfoTemp))
        {
            // When rollNeedCd is false, the roll skill skips all cooldown and cost handling.
            if (id == eActor.eSkill.roll && !rollNeedCd)
            {
                return true;
            }

            // A running sub-cooldown means a follow-up use is open, so the check passes and the
            // cost is not charged again. Failing that, a running cd blocks use only once stack has
            // reached the row's stack limit; below the limit another charge is allowed.
            if (cdInfoTemp.subCd > 0)
            {
                subAlreadyExist = true;
                if (isCheck)
                {
                    return true;
                }
            }
            else if (cdInfoTemp.cd > 0 && cdInfoTemp.stack >= csvSkillLv.stack)
            {
                if (!isCheck && LSingleton<MBattle>.Instance.IsRole(eActor.id))
                {
                    LUtil.Log(csvSkillLv.id + " skill cd: " + cdInfoTemp.cd, LUtil.LogType.Normal, false);
                    LSingleton<UISceneLabel>.Instance.Show("not_enough_cd", null);
                }
                return false;
            }
        }

        // Costs are worked out into needs first and subtracted later, only after every key has
        // passed, so a failure on a later key leaves all attributes untouched.
        Dictionary<CsvKey, uint> needs = new Dictionary<CsvKey, uint>(3);
        if (null != csvSkillLv.cost && !subAlreadyExist)
        {
            for (CsvKey key = CsvKey.hp; (int)key <= 23; ++key)
            {
                ECsvPelx pelx;
                if (csvSkillLv.cost.TryGetValue(key, out pelx))
                {
                    needs[key] = (uint)(pelx.basis +
                        pelx.mult * eActor.FinalAttr.Cur2Max(key));

                    if (needs[key] > eActor.FinalAttr.Get(key))
                    {
                        if (!isCheck && LSingleton<MBattle>.Instance.IsRole(eActor.id))
                        {
                            LSingleton<UISceneLabel>.Instance.Show("not_enough_" + key, null);
                        }
                        return false;
                    }
                }
            }
        }

        if (!isCheck)
        {
            // dojob
            if (eActor.eSkill.cd.ContainsKey(id))
            {
                cdInfoTemp = eActor.eSkill.cd[id];
                // Using the follow-up closes the sub-window and counts a charge; the cooldown
                // timer starts only if no charge was already running.
                if (cdInfoTemp.subCd > 0)
                {
                    cdInfoTemp.subCd = 0;
                    if (cdInfoTemp.stack == 0)
                    {
                        cdInfoTemp.cd = csvSkillLv.cd + NetDelayFix;
                    }
                    ++cdInfoTemp.stack;
                    eActor.eSkill.cd[id] = cdInfoTemp;
                }
                else
                {
                    // A skill with a sub-cooldown opens its follow-up window instead of taking a
                    // charge. The charge is taken when the follow-up is used or when Refresh lets
                    // the window run out.
                    if (csvSkillLv.subCd > 0)
                    {
                        cdInfoTemp.subCd = csvSkillLv.subCd;
                        eActor.eSkill.cd[id] = cdInfoTemp;
                    }
                    else if (csvSkillLv.cd > 0)
                    {
                        if (cdInfoTemp.stack == 0)
                        {
                            cdInfoTemp.cd = csvSkillLv.cd + NetDelayFix;
                        }
                        ++cdInfoTemp.stack;
                        eActor.eSkill.cd[id] = cdInfoTemp;
                    }
                    
                    foreach (var need in needs)
                    {
                        eActor.FinalAttr.Sub(need.Key, need.Value);
                    }

                    // Paying an hp cost never leaves the actor at 0 hp; it is set to 1 instead.
                    if (eActor.FinalAttr.hp == 0)
                    {
                        eActor.FinalAttr.hp = 1;
                    }
                }
            }

            if (LSingleton<MBattle>.Instance.IsRole(eActor.id))
            {
                CYDATO.MainSingleton<UIBattle>.Instance.Refresh();
            }
        }
        return true;
    }

    /// <summary>
    /// Moves every cooldown entry forward by deltaTime seconds. A sub-window counts down first and,
    /// when it runs out, becomes a charge just as a follow-up use would; while it runs, the cd is
    /// left alone. When a cd runs out, one stack is dropped and, if stacks remain, the cd restarts
    /// from the table value. Example: table cd 5 and two uses give cd 5.2 and stack 2; after 5.2 s
    /// it is stack 1 with cd 5, then 0 and 0.
    /// </summary>
    public void Refresh(ESkill eSkill, float deltaTime)
    {
        if (eSkill == null)
            return;

        foreach (var item in eSkill.cd)
        {
            var cd = item.Value;
            // CDInfo is a class, since PayNeed assigns it null, so changes made through cd update
            // the stored entry without writing back to the dictionary.
            var csvLvTemp = LSingleton<MCsv>.Instance.Get<ECsvSkillLv>(cd.id);

            // subcd check
            if (cd.subCd > 0)
            {
                cd.subCd -= deltaTime;
                if (cd.subCd <= 0)
                {
                    cd.subCd = 0;
                    if (cd.stack == 0)
                    {
                        cd.cd = csvLvTemp.cd + NetDelayFix;
                    }
                    ++cd.stack;
                }
                continue;
            }

            // cd check
            if (cd.cd > 0)
            {
                cd.cd -= deltaTime;
                if (cd.cd <= 0)
                {
                    --cd.stack;
                    if (cd.stack > 0)
                    {
                        cd.cd = csvLvTemp.cd;
                    }
                    else
                    {
                        cd.cd = 0;
                        cd.stack = 0;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the first equip key holding skillID minus 1, or -1 if it is not equipped. Key 1
    /// gives 0, and the ex entry under key 5 gives 4.
    /// </summary>
    public int RemoveEquipSkillRtSetIndex(uint skillID)
    {
        int setSkillIndex = -1;
        Dictionary<uint, uint> dictActive = LSingleton<MRole>.Instance.eActor.eSkill.equipActive;
        foreach (var item in dictActive)
        {
            if (item.Value == skillID)
            {
                setSkillIndex = (int)item.Key - 1;
                break;
            }
        }

        return setSkillIndex;
    }

    /// <summary>
    /// Replaces the stored rune list with ids and has the ex-skill window redraw its runes.
    /// </summary>
    public void SetRuneList(System.Collections.Generic.IList<int> ids)
    {
        LSingleton<MSkill>.Instance.Runes.Clear();
        LSingleton<MSkill>.Instance.Runes.AddRange(ids);
        LSingleton<UIRoleSkill_Ex>.Instance.UpdateRune();
    }

    /// <summary>
    /// Read by PayNeed: when false, the roll skill is exempt from cooldown and costs.
    /// </summary>
    public bool rollNeedCd = true;
}
