/*
 * Builds and drives a role panel for active skills: a row of up to five skills, three upgrade
 * slots for the picked skill, an upgrade-effect text and requirement area, and a three-slot equip
 * view. Create builds the whole widget tree once under one root. After that, the Active setter,
 * the Set* methods and the click handlers keep refreshing it from MCsv table rows and MRole actor
 * state. The selection state is shared by SetUpgradeSkill, SetInfo, IsOk2Upgrade and
 * GetCurrentSelectedMaxLv: mCsvSelectedSkill holds the picked skill and mISelectedSkillLvIndex
 * holds the picked slot. A skill must be selected before its slot, because SetInfo reads the skill
 * row. Upgrade and equip clicks end in CSkill requests, and RefreshUI and RefreshEquip are the
 * entry points for refreshing the equip slots from outside.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UIRoleSkill_Active : LSingleton<UIRoleSkill_Active>
{
    /// <summary>
    /// Root object of the panel. It is assigned first in Create, so IsCreate reports true even when
    /// Create returns early.
    /// </summary>
    private GameObject mGo;
    /// <summary>
    /// The describe and set groups are two views that exclude each other; the Active setter,
    /// OnClickSet and OnClickReturn switch between them. The upgrade group is shown by
    /// SetSelectedSkill and hidden whenever the selection is cleared.
    /// </summary>
    private GameObject mGoDescribe;
    private GameObject mGoSet;
    private GameObject mGoUpgrade;

    #region describe
    /// <summary>
    /// Five fixed slots, of which only the first skills.Count are filled, so every loop over this
    /// array skips null entries. Each button's Name holds its skill id as a decimal string, and
    /// that string is the only link from the button back to its table row.
    /// </summary>
    private CYDATO.FUIButton[] mBtnSkills;
    private CYDATO.FUISprite mSprSelectedSkill;

    /// <summary>
    /// Index 0 is the selected skill itself; indexes 1 and 2 show stageIds[0] and stageIds[1] of
    /// that skill.
    /// </summary>
    private CYDATO.FUIButton[] mBtnUpgradeSkills;
    private CYDATO.FUIButton[] mBtnUpgradeSkillLvs;
    /// <summary>
    /// When an upgrade is possible, each arrow's Name carries
    /// "slotSkillId&amp;currentLevel&amp;cost&amp;slotIndex", which OnClickSkillUpgrade parses.
    /// </summary>
    private CYDATO.FUIButton[] mBtnUpgradeSkillArrow;
    /// <summary>
    /// Highlight that is reparented onto the chosen upgrade slot; ShowUpgradeFX also spawns the
    /// effect under it.
    /// </summary>
    private CYDATO.FUISprite mSprSelectedUpgradeSkill;
    /// <summary>
    /// Tip i-1 sits between slot i-1 and slot i and is shown only when stage slot i exists.
    /// </summary>
    private CYDATO.FUISprite[] mSprUpgradeTips;

    private CYDATO.FUILabel mLbCurLv;
    private CYDATO.FUILabel mLbCurLvText;
    private CYDATO.FUILabel mLbNextLv;
    private CYDATO.FUILabel mLbNextLvText;
    /// <summary>
    /// Each requirement row pairs a heading label (ending in T) with a value label, and SetInfo
    /// fills and colours the value.
    /// </summary>
    private CYDATO.FUILabel mLbLvNeedT;
    private CYDATO.FUILabel mLbLvNeed;
    private CYDATO.FUILabel mLbSkillNeedT;
    private CYDATO.FUILabel mLbSkillNeed;
    private CYDATO.FUILabel mLbSpiritNeedT;
    private CYDATO.FUILabel mLbSpiritNeed;
    private CYDATO.FUILabel mLbItemNeedT;
    private CYDATO.FUILabel mLbItemNeed;
    private CYDATO.FUILabel mLbUpgradeCondition;

    private CYDATO.FUILabel[] mLbSetSkills;
    private CYDATO.FUIButton[] mBtnSetSkills;
    /// <summary>
    /// Opens the set view; SetSkill shows it only when the player meets the level-1 needLv of every
    /// listed skill.
    /// </summary>
    private CYDATO.FUIButton mBtnSet;
    #endregion
    /// <summary>
    /// Current selected skill's csv
    /// </summary>
    private ECsvSkill mCsvSelectedSkill;
    /// <summary>
    /// Current selected skill, need upgraded level's csv 
    /// </summary>
    private ECsvSkillLv mCsvSelectedSkillLv;
    /// <summary>
    /// Next level skill csv
    /// </summary>
    private ECsvSkillLv mCsvNextSkillLv;
    /// <summary>
    /// 0 is skill identity id, 1 2 is stage id's index
    /// </summary>
    int mISelectedSkillLvIndex;

    private const int IndexOffset = 1;
    /// <summary>
    /// Handle of the spawned upgrade effect. Each path that changes the selection or hides the
    /// panel despawns it and sets it to null, so at most one effect is alive.
    /// </summary>
    private AssetHandler mTfUpgradeFX;

    /// <summary>
    /// Must run before any other member is used. If the skill list is null or holds more than five
    /// entries, it logs a warning and returns once only mGo and the title label exist.
    /// </summary>
    public void Create(GameObject go)
    {
        mGo = CYDATO.FUITool.AddEmptyObject(go, "active");
        new CYDATO.FUILabel(mGo, LSingleton<MCsv>.Instance.Str("my_skill"), (int)IFont.EType.FT_Gray15,
        new CYDATO.FVector2(-500, 188), UIWidget.Pivot.TopLeft);
        // Skills of type Skill for the player's career, in table order; this order becomes the
        // slot order.
        List<uint> skills = LSingleton<MCsv>.Instance.GetSkill_ByJobType((uint)LSingleton<MRole>.Instance.eActor.career, SkillType.Skill);
        if (skills == null || skills.Count > 5)
        {
            LUtil.LogWarning("Skill error, or count illegal, more than 5");
            return;
        }
        CYDATO.FUILabel lb;
        CYDATO.FUIButton btn;
        uint skillID;
        ECsvSkill csv;
        CYDATO.FUISprite skillIcon;
        int i = 0;
        // The array is always five long, whatever the count, so the unused tail stays null.
        mBtnSkills = new CYDATO.FUIButton[5];
        {
            for (int count = skills.Count; i < count; i++)
            {
                skillID = skills[i];
                // Each skill button gets a 78-unit icon and a title label below it. Its click
                // passes the slot index i, which OnClickSkill unboxes as an int.
                mBtnSkills[i] = new CYDATO.FUIButton(mGo, 12015, "");
                btn = mBtnSkills[i];
                csv = LSingleton<MCsv>.Instance.Get<ECsvSkill>(skillID);
                btn.Name = skillID.ToString();
                skillIcon = CYDATO.FUISprite.Create(btn.GameObj, csv.ico, UIWidget.Pivot.TopLeft);
                skillIcon.LocalScal = new Vector3(78, 78, 1);
                btn.setMiddleOnlyStyle(skillIcon);
                lb = new CYDATO.FUILabel(btn.GameObj, "test", (int)IFont.EType.FT_Gray12,
                    new CYDATO.FVector2(0, -75), UIWidget.Pivot.TopLeft);
                btn.setLabelOnlyStyle(lb);
                btn.AddEvent(CYDATO.FEventType.OnClick, OnClickSkill, i);
                btn.Text = csv.title;
                // In the English configuration the title label gets a fixed scale of 18 by 21.
                if (SConfig.IsEN())
                {
                    lb.LocalScal = new Vector3(18, 21);
                }
            }
        }

        //apply and set pos
        mSprSelectedSkill = CYDATO.FUISprite.Create(mGo, 12010, UIWidget.Pivot.TopLeft);
        // The selection highlight is created once and later only reparented by SetSelectedSkill.
        mSprSelectedSkill.TweenScale(new Vector3(150, 150, 1), 0.3f);

        //set button to upgrade and set
        CYDATO.FUISprite.Create(mGo, 5008, new CYDATO.FVector2(-280, -45), UIWidget.Pivot.TopLeft);

        #region upgrade
        mGoUpgrade = CYDATO.FUITool.AddEmptyObject(mGo, "upgrade");
        new CYDATO.FUILabel(mGoUpgrade, LSingleton<MCsv>.Instance.Str("skill_upgrade"), (int)IFont.EType.FT_Gray15,
            new CYDATO.FVector2(-500, -80), UIWidget.Pivot.TopLeft);
        mBtnUpgradeSkills = new CYDATO.FUIButton[3];
        mBtnUpgradeSkillLvs = new CYDATO.FUIButton[3];
        mBtnUpgradeSkillArrow = new CYDATO.FUIButton[3];
        i = 0;
        // Three upgrade slots at x = -450 + 191 * i, which gives -450, -259 and -68.
        for (int count = 3; i < count; i++)
        {
            mBtnUpgradeSkills[i] = new CYDATO.FUIButton(mGoUpgrade, 12011, "");
            btn = mBtnUpgradeSkills[i];
            btn.LocalPosition = new Vector3(-450 + 191 * i, -196);
            // Placeholder icon; SetUpgradeSkill replaces its IconId with the selected skill's ico.
            skillIcon = CYDATO.FUISprite.Create(btn.GameObj, 1640001, UIWidget.Pivot.TopLeft);
            skillIcon.LocalScal = new Vector3(78, 78, 1);
            btn.setMiddleOnlyStyle(skillIcon);
            lb = new CYDATO.FUILabel(btn.GameObj, "", (int)IFont.EType.FT_Gray12,
                new CYDATO.FVector2(0, -75), UIWidget.Pivot.TopLeft);
            btn.setLabelOnlyStyle(lb);
            mBtnUpgradeSkillLvs[i] = new CYDATO.FUIButton(btn.GameObj, 3100, ".", (int)IFont.EType.FT_Gray12);
            mBtnUpgradeSkillLvs[i].LocalPosition = new Vector3(35, -40);
            mBtnUpgradeSkillLvs[i].BackSprite.LocalScal = new Vector3(45, 45);
            mBtnUpgradeSkillArrow[i] = new CYDATO.FUIButton(btn.GameObj, 14309, "");
            mBtnUpgradeSkillArrow[i].SetVector2Pos(0, 71);
            // The arrow click carries no argument, so OnClickSkillUpgrade reads everything it
            // needs from the arrow's Name.
            mBtnUpgradeSkillArrow[i].AddEvent(CYDATO.FEventType.OnClick, OnClickSkillUpgrade, null);
            mBtnUpgradeSkillArrow[i].TweenPosition(mBtnUpgradeSkillArrow[i].LocalPosition + new Vector3(0, 2, 0), 0.3f);

            // The slot index travels as Arguments to OnClickSkillLv.
            btn.AddEvent(CYDATO.FEventType.OnClick, OnClickSkillLv, i);
        }

        mSprUpgradeTips = new CYDATO.FUISprite[2];
        i = 0;
        // Two tips at x = -353 + 190 * i, which gives -353 and -163, between neighbouring slots;
        // they stay hidden until SetUpgradeSkill decides.
        for (int count = 2; i < count; i++)
        {
            mSprUpgradeTips[i] = CYDATO.FUISprite.Create(mGoUpgrade, 9089,
                new CYDATO.FVector2(-353 + i * 190, -198.5f), UIWidget.Pivot.TopLeft);
            mSprUpgradeTips[i].Active = false;
        }
        // The highlight starts on slot 0, matching the default of SetSelectedSkillLv(0).
        mSprSelectedUpgradeSkill = CYDATO.FUISprite.Create(mBtnUpgradeSkills[0].GameObj, 12012,
            UIWidget.Pivot.TopLeft);
        #endregion

        #region describe

        mGoDescribe = CYDATO.FUITool.AddEmptyObject(mGo, "describe");
        new CYDATO.FUILabel(mGoDescribe, LSingleton<MCsv>.Instance.Str("upgrade_effect"), (int)IFont.EType.FT_Gray15,
            new CYDATO.FVector2(328.2f, 184.5f), UIWidget.Pivot.TopLeft);
        // The English configuration places the current-level heading higher, at y 146 instead of
        // 117.
        if (SConfig.IsEN())
        {
            mLbCurLv = new CYDATO.FUILabel(mGoDescribe, LSingleton<MCsv>.Instance.Str("current_lv"), (int)IFont.EType.FT_Gray13,
                new CYDATO.FVector2(100, 146), UIWidget.Pivot.Center);
        }
        else
        {
            mLbCurLv = new CYDATO.FUILabel(mGoDescribe, LSingleton<MCsv>.Instance.Str("current_lv"), (int)IFont.EType.FT_Gray13,
              new CYDATO.FVector2(100, 117), UIWidget.Pivot.Center);
        }

        // The text labels get no position here; SetInfo places them relative to their headings
        // each time it runs.
        mLbCurLvText = new CYDATO.FUILabel(mGoDescribe, ".", (int)IFont.EType.FT_Gray12,
            UIWidget.Pivot.Top, null);

        mLbCurLvText.MaxWidth = 300;
        mLbNextLv = new CYDATO.FUILabel(mGoDescribe, LSingleton<MCsv>.Instance.Str("next_lv"), (int)IFont.EType.FT_Gray13,
            UIWidget.Pivot.Center, null);
        mLbNextLvText = new CYDATO.FUILabel(mGoDescribe, ".", (int)IFont.EType.FT_Gray12,
            UIWidget.Pivot.Top, null);

        mLbNextLvText.MaxWidth = 300;
        if (SConfig.IsEN())
        {
            mLbCurLvText.LocalScal = new Vector3(21, 18);
            mLbNextLvText.LocalScal = new Vector3(21, 18);
        }

        // Requirement rows step 40 units down the panel: y = -99, -139, -179 and -219.
        mLbLvNeedT = new CYDATO.FUILabel(mGoDescribe, LSingleton<MCsv>.Instance.Str("need_lv") + ":", (int)IFont.EType.FT_Gray13,
            new CYDATO.FVector2(100, -99), UIWidget.Pivot.Center);
        mLbLvNeed = new CYDATO.FUILabel(mGoDescribe, ".", (int)IFont.EType.FT_Gray12,
            new CYDATO.FVector2(200, -99), UIWidget.Pivot.Center);
        mLbSkillNeedT = new CYDATO.FUILabel(mGoDescribe, LSingleton<MCsv>.Instance.Str("need_skill") + ":", (int)IFont.EType.FT_Gray13,
            new CYDATO.FVector2(100, -139), UIWidget.Pivot.Center);
        mLbSkillNeed = new CYDATO.FUILabel(mGoDescribe, ".", (int)IFont.EType.FT_Gray12,
            new CYDATO.FVector2(200, -139), UIWidget.Pivot.Center);
        mLbSpiritNeedT = new CYDATO.FUILabel(mGoDescribe, LSingleton<MCsv>.Instance.Str("need_spirit") + ":", (int)IFont.EType.FT_Gray13,
            new CYDATO.FVector2(100, -179), UIWidget.Pivot.Center);
        mLbSpiritNeed = new CYDATO.FUILabel(mGoDescribe, ".", (int)IFont.EType.FT_Gray12,
            new CYDATO.FVector2(200, -179), UIWidget.Pivot.Center);
        mLbItemNeedT = new CYDATO.FUILabel(mGoDescribe, LSingleton<MCsv>.Instance.Str("need_item") + ":", (int)IFont.EType.FT_Gray13,
            new CYDATO.FVector2(100, -219), UIWidget.Pivot.Center);
        mLbItemNeed = new CYDATO.FUILabel(mGoDescribe, ".", (int)IFont.EType.FT_Gray12,
            new CYDATO.FVector2(200, -219), UIWidget.Pivot.Center);
        mLbUpgradeCondition = new CYDATO.FUILabel(mGoDescribe, LSingleton<MCsv>.Instance.Str("upgrade_condition"), (int)IFont.EType.FT_Gray15,
            new CYDATO.FVector2(320, -72), UIWidget.Pivot.TopLeft);

        mBtnSet = new CYDATO.FUIButton(mGoDescribe, 3072, LSingleton<MCsv>.Instance.Str("skill_peizhi"), 12101612);
        mBtnSet.LocalPosition = new Vector3(448, -248);
        mBtnSet.AddEvent(CYDATO.FEventType.OnClick, OnClickSet);

        #endregion
        #region setting
        mGoSet = CYDATO.FUITool.AddEmptyObject(mGo, "set");
        new CYDATO.FUILabel(mGoSet, LSingleton<MCsv>.Instance.Str("skill_set"), (int)IFont.EType.FT_Yellow19,
            new CYDATO.FVector2(328.2f, 184.5f), UIWidget.Pivot.TopLeft);
        mLbSetSkills = new CYDATO.FUILabel[3];
        mBtnSetSkills = new CYDATO.FUIButton[3];
        // Three equip rows at height = -147 + i * 117.7, which gives -147, -29.3 and 88.4; each
        // row is labelled with its 1-based slot number.
        for (i = 0; i < 3; i++)
        {
            float height = -147 + (i) * 117.7f;
            lb = new CYDATO.FUILabel(mGoSet, LSingleton<MCsv>.Instance.Str("skill_1") + " " + (i + 1).ToString() + " :", (int)IFont.EType.FT_Gray12,
                new CYDATO.FVector2(222.6f, height), UIWidget.Pivot.TopLeft);

            mBtnSetSkills[i] = new CYDATO.FUIButton(mGoSet,
                12015
                , 12012
                , 12012
                , "");
            mBtnSetSkills[i].MiddleSprite.LocalScal = new Vector3(78, 78, 1);
            // The front sprite marks a slot as ready to receive the picked skill; it appears only
            // when a skill is selected in the set view.
            mBtnSetSkills[i].FrontSprite.Active = false;
            mBtnSetSkills[i].LocalPosition = new Vector3(327.92f, height);
            // The row index i is 0-based; OnClickEquip adds 1 before it sends the request.
            mBtnSetSkills[i].AddEvent(CYDATO.FEventType.OnClick, OnClickEquip, i);

            mLbSetSkills[i] = new CYDATO.FUILabel(mGoSet, "", (int)IFont.EType.FT_Gray12,
                new CYDATO.FVector2(400, height), UIWidget.Pivot.Center);
        }
        btn = new CYDATO.FUIButton(mGoSet, 3072, LSingleton<MCsv>.Instance.Str("role_back"), 12101612);
        btn.LocalPosition = new Vector3(210, -274);
        btn.AddEvent(CYDATO.FEventType.OnClick, OnClickReturn);
        #endregion
        // The set view starts hidden, so the first display shows the describe view.
        mGoSet.SetActive(false);
    }

    public bool IsCreate()
    {
        return mGo != null;
    }

    /// <summary>
    /// Showing the panel resets it to the describe view. SetSkill lays out the skill row, then
    /// SetSelectedSkill(0) loads the first skill, then SetSelectedSkillLv(0) fills the description;
    /// that order matters because SetInfo needs the skill row already loaded. Hiding clears the
    /// selection and despawns any effect. Create must have run first, because mGo is used directly.
    /// </summary>
    public bool Active
    {
        set
        {
            mGo.SetActive(value);
            if (value)
            {
                mGoDescribe.SetActive(true);
                mGoSet.SetActive(false);
                SetSkill();
                SetSelectedSkill(0);
                SetSelectedSkillLv(0);
            }
            else
            {
                UnSelectedSetSkill();
                if (mTfUpgradeFX != null)
                {
                    AssetManager<FxManager>.Instance.ReqDespawn(mTfUpgradeFX);
                    mTfUpgradeFX = null;
                }
            }
        }
    }

    /// <summary>
    /// Return skill's exist (can) max lv
    /// </summary>
    /// <returns></returns>
    public uint GetCurrentSelectedMaxLv()
    {
        uint maxLv = 0;
        if (this.mISelectedSkillLvIndex == 0)
            maxLv = mCsvSelectedSkill.lvMax;
        else
            maxLv = mCsvSelectedSkill.stageLvMaxs[this.mISelectedSkillLvIndex - 1];
        return maxLv;
    }
    /// <param name="id"></param>
    /// <param name="lv"></param>
    /// <param name="needSpirit">需求金币，前面的检查未通过时为0</param>
    /// <returns>1=技能已经满级，2=玩家等级不够，3=需求前置技能id（该技能本身为0级时，仅判断本身等级是否达到，和前置技能无关）， 4=金币不够，-1 为csv数据异常</returns>
    public int IsOk2Upgrade(uint id, uint lv
        , out uint needSpirit)
    {
        needSpirit = 0;
        // lv is the target level, and only going above the maximum fails. For example, with a
        // maximum of 10, a target of 10 passes while a target of 11 returns 1. The checks run in
        // the order the codes are listed, and the first one that fails decides the result.
        if (lv > GetCurrentSelectedMaxLv())
            return 1;
        ECsvSkillLv skillLvCSV = LSingleton<MCsv>.Instance.GetSkillLv(id, lv);
        if (skillLvCSV == null)
        {
            LUtil.LogWarning("(UIRoleSkill_Active)IsOk2Upgrade,csv is null,id = " + id + ",lv = " + lv);
            return -1;
        }
        if (LSingleton<MRole>.Instance.eActor.level < skillLvCSV.needLv)
            return 2;
        if (!CSkill.IsHavePreSkill(id, lv))
            return 3;
        // The cost is filled in before the credit check, so a caller that gets code 4 still learns
        // the cost.
        needSpirit = skillLvCSV.needSpirit;
        if (LSingleton<MRole>.Instance.eEconomy.credit < skillLvCSV.needSpirit) return 4;
        return 0;
    }

    public void ShowUpgradeFX()
    {
        // Any earlier effect is removed first, so repeated calls never stack effects.
        if (mTfUpgradeFX != null)
        {
            AssetManager<FxManager>.Instance.ReqDespawn(mTfUpgradeFX);
            mTfUpgradeFX = null;
        }
        // The effect is parented to the selected-slot highlight at z -20, so it appears on
        // whichever slot is currently highlighted.
        mTfUpgradeFX = AssetManager<FxManager>.Instance.ReqEasySpawn(72u,
                new Vector3(0, 0, -20),
                Vector3.zero,
                this.mSprSelectedUpgradeSkill.transform);
    }

    #region Pic and word
    /// <summary>
    /// 浏览 >> Pic and word
    /// </summary>
    public void SetSkill()
    {
        bool lvEnough = true;
        int index = 0;

        foreach (CYDATO.FUIButton btn in mBtnSkills)
        {
            if (btn == null) continue;
            uint id = Convert.ToUInt32(btn.Name);
            // In the set view lvEnough stays true, but mBtnSet sits in the describe group, which
            // is hidden at that time.
            if (mGoSet.activeSelf)
            {
                if (id % 10 == 1)
                {
                    btn.Active = false;
                    continue;
                }
                Dictionary<uint, uint> dic;
                if (!LSingleton<MRole>.Instance.eActor.eSkill.active.TryGetValue(id, out dic))
                {
                    btn.Active = false;
                    continue;
                }
            }
            else
            {
                // Showing every button again here undoes any hiding done in the set view.
                btn.Active = true;
                ECsvSkillLv skillLvCsv = LSingleton<MCsv>.Instance.GetSkillLv(Convert.ToUInt32(btn.Name), 1);
                if (LSingleton<MRole>.Instance.eActor.level >= skillLvCsv.needLv)
                {
                    if (btn.MiddleSprite != null)
                        btn.MiddleSprite.Color = new Color(1, 1, 1);
                }
                else
                {
                    lvEnough = false;
                    if (btn.MiddleSprite != null)
                        btn.MiddleSprite.Color = new Color(0, 1, 1);
                }
            }
            // Only visible buttons get a position and advance index, so the shown skills close up
            // from the left. For example, if slot 1 is hidden, slot 2 takes x = -496 + 1 * 119 =
            // -377.
            btn.SetVector2Pos(-496 + index * 119, 72.2f);
            index++;
        }
        mBtnSet.Active = lvEnough;
    }
    /// <summary>
    /// 浏览-上级放置区 >> Pic and word
    /// 说明：掌管器ico，名字，等级
    /// 
    /// </summary>
    public void SetUpgradeSkill()
    {
        if (mCsvSelectedSkill == null || mCsvSelectedSkill.stageIds == null) return;
        if (mBtnUpgradeSkills == null || mBtnUpgradeSkills.Length != 3) return;
        if (mSprUpgradeTips == null || mSprUpgradeTips.Length != 2) return;
        if (mBtnUpgradeSkillArrow == null || mBtnUpgradeSkillArrow.Length != 3) return;
        int i = 0;
        for (int count = 3; i < count; i++)
        {
            CYDATO.FUIButton btn = mBtnUpgradeSkills[i];
            if (btn == null) continue;
            if (i > 0 && mCsvSelectedSkill.stageIds[i - 1] == 0)//means no have up level skill
            {
                btn.Active = false;//不显示图标
                if (i > 0)
                    mSprUpgradeTips[i - 1].Active = false;//不显示箭头
                continue;

            }
            else
            {
                if (i > 0)
                    mSprUpgradeTips[i - 1].Active = true;
            }
            btn.Active = true;
            uint skillLvId = 0;
            // Slot 0 uses the skill's own id; stage slots use their stage ids.
            if (i == 0)
                skillLvId = mCsvSelectedSkill.id;
            else
                skillLvId = mCsvSelectedSkill.stageIds[i - 1];
            ECsvSkillLv csv = LSingleton<MCsv>.Instance.GetSkillLv(skillLvId, 1);
            if (csv != null
                && LSingleton<MRole>.Instance.eActor != null)
            {
                if (i != 0)
                {
                    if (LSingleton<MRole>.Instance.eActor.level < csv.needLv)
                    {
                        btn.MiddleSprite.Active = false; //前置条件没达到玩家等级，不显示前置技能图标
                        btn.BoxCollider.enabled = false;
                        // Reached only for stage slots the player's level does not yet unlock; the
                        // badge, the arrow and the title are cleared as well.
                        if (btn.MiddleSprite != null) btn.MiddleSprite.Color = new Color(1, 1, 1);

                        mBtnUpgradeSkillArrow[i].Active = false;
                        mBtnUpgradeSkillLvs[i].Active = false;
                        mBtnUpgradeSkills[i].Text = "";
                        continue;
                    }
                }
                btn.MiddleSprite.Active = true;
                // Every visible slot shows the selected skill's own icon, not an icon looked up
                // for the stage id.
                btn.MiddleSprite.IconId = mCsvSelectedSkill.ico;
                btn.BoxCollider.enabled = true;
                uint selectLvId = 0;
                ESkill skill = LSingleton<MRole>.Instance.eActor.eSkill;
                if (skill != null)
                {
                    Dictionary<uint, uint> dic = null;
                    // The actor's active dictionary maps the base skill id to a map from slot id
                    // to learned level. A missing entry leaves the level at 0, meaning not
                    // learned.
                    if (skill.active.TryGetValue(mCsvSelectedSkill.id, out dic))
                    {
                        if (dic != null)
                        {
                            if (dic.ContainsKey(skillLvId))
                                selectLvId = dic[skillLvId];
                        }
                    }
                    mBtnUpgradeSkillLvs[i].Active = true;
                    mBtnUpgradeSkillLvs[i].Text = selectLvId.ToString();

                    uint spirit;
                    // The slot index is swapped in around IsOk2Upgrade so that
                    // GetCurrentSelectedMaxLv reads this slot's maximum, then restored so that the
                    // real selection is unchanged.
                    int selIndex = mISelectedSkillLvIndex;
                    mISelectedSkillLvIndex = i;
                    int upgradeState = IsOk2Upgrade(skillLvId, selectLvId + 1, out spirit);
                    mISelectedSkillLvIndex = selIndex;
                    if (upgradeState == 0)
                    {
                        // The second field is the current level, not the target level. For
                        // example, slot 1 with id 2001 at level 3 and a cost of 500 gives
                        // "2001&3&500&1".
                        mBtnUpgradeSkillArrow[i].Name = skillLvId + "&" + selectLvId + "&" + spirit + "&" + i;
                        mBtnUpgradeSkillArrow[i].Active = true;
                        if (btn.MiddleSprite != null) btn.MiddleSprite.Color = new Color(1, 1, 1);
                        btn.Label.color = Color.white;
                    }
                    else
                    {
                        // When no upgrade is possible, only an unlearned slot (level 0) is tinted;
                        // learned slots keep normal colour.
                        if (selectLvId == 0)
                        {
                            if (btn.MiddleSprite != null) btn.MiddleSprite.Color = new Color(0, 1, 1);
                        }
                        else
                        {
                            if (btn.MiddleSprite != null) btn.MiddleSprite.Color = new Color(1, 1, 1);
                        }
                        mBtnUpgradeSkillArrow[i].Active = false;
                    }
                    btn.Text = csv.title;
                }
            }
        }
    }

    /// <summary>
    /// 浏览-描述区 >> Pic and word
    /// 说明：提示浏览/升级，按钮显示等级：当前选中等级，激活/升级选择等级
    /// </summary>
    public void SetInfo()
    {
        if (mCsvSelectedSkill == null) return;
        ESkill skill = LSingleton<MRole>.Instance.eActor.eSkill;
        Dictionary<uint, uint> dic = null;
        // For an unlearned skill, TryGetValue leaves dic null, and the check below handles that.
        skill.active.TryGetValue(mCsvSelectedSkill.id, out dic);
        uint id = 0;
        uint lv = 0;
        if (mISelectedSkillLvIndex == 0)
            id = mCsvSelectedSkill.id;
        else
            id = mCsvSelectedSkill.stageIds[mISelectedSkillLvIndex - 1];

        // When nothing is found, lv stays 0, so the next level shown is 1.
        if (dic != null && dic.TryGetValue(id, out lv))
        {
            this.mCsvSelectedSkillLv = LSingleton<MCsv>.Instance.GetSkillLv(id, lv);
        }
        else
        {
            this.mCsvSelectedSkillLv = null;
        }
        if (mCsvSelectedSkillLv == null)
        {
            mLbCurLv.Active = false;
            mLbCurLvText.Active = false;
        }
        else
        {
            mLbCurLv.Active = true;
            mLbCurLv.text = LSingleton<MCsv>.Instance.Str("current_lv") + mCsvSelectedSkillLv.level +
                LSingleton<MCsv>.Instance.Str("effect") +
                ":";

            mLbCurLvText.Active = true;
            // The text starts right of its heading, offset by the heading's x scale, and 15 units
            // higher, so heading and text line up.
            mLbCurLvText.SetVector2Pos(mLbCurLv.LocalPosition.x + mLbCurLv.LocalScal.x, mLbCurLv.LocalPosition.y + 15);
            mLbCurLvText.text = mCsvSelectedSkillLv.desc;
        }
        uint maxlv = 0;
        if (mISelectedSkillLvIndex == 0)
            maxlv = mCsvSelectedSkill.lvMax;
        else
            maxlv = mCsvSelectedSkill.stageLvMaxs[mISelectedSkillLvIndex - 1];
        if (lv < maxlv)
        {
            mLbUpgradeCondition.Active = true;
            mLbNextLv.Active = true;

            // With no current row, the next-level heading takes the current heading's fixed spot;
            // otherwise it sits 20 units below the bottom of the current text.
            if (mCsvSelectedSkillLv == null)
                mLbNextLv.SetVector2Pos(100, 145);
            else
                mLbNextLv.SetVector2Pos(mLbCurLv.LocalPosition.x,
                    mLbCurLvText.LocalPosition.y - mLbCurLvText.LocalScal.y - 20);
            mCsvNextSkillLv = LSingleton<MCsv>.Instance.GetSkillLv(id, lv + 1);
            // Without a row for lv + 1, the method returns after the heading is shown and
            // positioned, and the requirement labels keep their earlier values.
            if (mCsvNextSkillLv == null)
            {
                return;
            }

            mLbNextLv.text = LSingleton<MCsv>.Instance.Str("next_lv") +
                (lv + 1) +
                LSingleton<MCsv>.Instance.Str("effect") +
                ":";

            mLbNextLvText.Active = true;
            mLbNextLvText.SetVector2Pos(mLbNextLv.LocalPosition.x + mLbNextLv.LocalScal.x,
                mLbNextLv.LocalPosition.y + 15);
            mLbNextLvText.text = mCsvNextSkillLv.desc;

            mLbLvNeedT.Active = true;
            mLbLvNeed.Active = true;
            // Each requirement with a value of 0 reads "nothing" in gray. Otherwise it turns red
            // when the player does not meet it.
            if (mCsvNextSkillLv.needLv == 0)
            {
                mLbLvNeed.text = LSingleton<MCsv>.Instance.Str("nothing");
                mLbLvNeed.color = LSingleton<MFont>.Instance.GetFont((int)IFont.EType.FT_Gray12).color;
            }
            else
            {
                if (LSingleton<MRole>.Instance.eActor.level < mCsvNextSkillLv.needLv)
                    mLbLvNeed.color = LSingleton<MFont>.Instance.GetFont((int)IFont.EType.FT_Red12).color;
                else
                    mLbLvNeed.color = LSingleton<MFont>.Instance.GetFont((int)IFont.EType.FT_Gray12).color;
                mLbLvNeed.text = mCsvNextSkillLv.needLv.ToString();
            }

            mLbSkillNeedT.Active = true;
            mLbSkillNeed.Active = true;
            if (mCsvNextSkillLv.needSkillId == 0)
            {
                mLbSkillNeed.text = LSingleton<MCsv>.Instance.Str("nothing");
                mLbSkillNeed.color = LSingleton<MFont>.Instance.GetFont((int)IFont.EType.FT_Gray12).color;
            }
            else
            {
                ECsvSkillLv skillLvCSV = LSingleton<MCsv>.Instance.GetSkillLv(mCsvNextSkillLv.needSkillId,
                    mCsvNextSkillLv.needSkillLv);
                if (skillLvCSV != null)
                {
                    mLbSkillNeed.text = skillLvCSV.title + skillLvCSV.level + LSingleton<MCsv>.Instance.Str("level");
                    // The prerequisite check is made for the target level lv + 1, the same level
                    // IsOk2Upgrade would test.
                    if (CSkill.IsHavePreSkill(id, lv + 1))
                        mLbSkillNeed.color = LSingleton<MFont>.Instance.GetFont((int)IFont.EType.FT_Gray12).color;
                    else
                        mLbSkillNeed.color = LSingleton<MFont>.Instance.GetFont((int)IFont.EType.FT_Red12).color;
                }
                else
                {
                    LUtil.LogWarning("not find skill csv data, id = " + mCsvNextSkillLv.needSkillId + ","
                        + mCsvNextSkillLv.needSkillLv);
                }
            }

            mLbSpiritNeedT.Active = true;
            mLbSpiritNeed.Active = true;
            if (mCsvNextSkillLv.needSpirit == 0)
            {
                mLbSpiritNeed.text = LSingleton<MCsv>.Instance.Str("nothing");
                mLbSpiritNeed.color = LSingleton<MFont>.Instance.GetFont((int)IFont.EType.FT_Gray12).color;
            }
            else
            {
                // Shows owned credit over the cost, for example "300/500", red while credit is
                // below the cost.
                mLbSpiritNeed.text = LSingleton<MRole>.Instance.eEconomy.credit.ToString() + "/" +
                    mCsvNextSkillLv.needSpirit.ToString();
                if (LSingleton<MRole>.Instance.eEconomy.credit < mCsvNextSkillLv.needSpirit)
                    mLbSpiritNeed.color = LSingleton<MFont>.Instance.GetFont((int)IFont.EType.FT_Red12).color;
                else
                    mLbSpiritNeed.color = LSingleton<MFont>.Instance.GetFont((int)IFont.EType.FT_Gray12).color;
            }
            mLbItemNeedT.Active = true;
            mLbItemNeed.Active = true;
            if (mCsvNextSkillLv.needItemId == 0)
            {
                mLbItemNeed.text = LSingleton<MCsv>.Instance.Str("nothing");
                mLbItemNeed.color = LSingleton<MFont>.Instance.GetFont((int)IFont.EType.FT_Gray12).color;
            }
            else
            {
                // The item name is read from the item table by needItemId; an empty name leaves
                // the label blank and logs a warning.
                Dictionary<uint, ECsvBase> items = LSingleton<MCsv>.Instance.GetDict<ECsvItem>();
                string name = ((ECsvItem)items[mCsvNextSkillLv.needItemId]).name;
                
                if (!string.IsNullOrEmpty(name))
                {
                    mLbItemNeed.text = name;
                }
                else
                {
                    mLbItemNeed.text = "";
                    LUtil.LogWarning("upgrade skill need item,but no item");
                }
            }
        }
        else
        {
            mLbNextLv.Active = false;
            mLbNextLvText.Active = false;
            mLbLvNeedT.Active = false;
            mLbLvNeed.Active = false;
            mLbSkillNeedT.Active = false;
            mLbSkillNeed.Active = false;
            mLbSpiritNeedT.Active = false;
            mLbSpiritNeed.Active = false;
            mLbItemNeedT.Active = false;
            mLbItemNeed.Active = false;
            mLbUpgradeCondition.Active = false;
        }
    }

    /// <summary>
    /// 浏览-最左 >> Pic and word（描述区，学（升级）到配置技能）
    /// 说明：设置描述区的显示，
    /// </summary>
    public void SetSelectedSkill(int index)
    {
        CYDATO.FUIButton btn = mBtnSkills[index];
        mSprSelectedSkill.Parent = btn.GameObj;
        mSprSelectedSkill.Active = true;
        mCsvSelectedSkill = LSingleton<MCsv>.Instance.Get<ECsvSkill>(Convert.ToUInt32(btn.Name));
        if (!mGoUpgrade.activeSelf)
            mGoUpgrade.SetActive(true);
        SetUpgradeSkill();
        if (mGoSet.activeSelf)
        {
            foreach (CYDATO.FUIButton b in mBtnSetSkills)
            {
                b.FrontSprite.Active = true;
            }
        }
    }
    /// <summary>
    /// 浏览>> Pic and word
    /// 由外部调用的方法，用于学习技能后的自动选中选择
    /// </summary>
    /// <param name="skillID"></param>
    public void SetSelectedSkill(uint skillID)
    {
        string skillIDStr = skillID.ToString();
        int btnIndex = -1;
        for (int i = 0; i < mBtnSkills.Length; i++)
        {
            if (mBtnSkills[i] == null) continue;
            if (skillIDStr == mBtnSkills[i].Name)//get index in mbtnskills
            {
                btnIndex = i;
                break;
            }
        }
        if (btnIndex == -1) return;

        SetSelectedSkill(btnIndex);
    }
    /// <summary>
    /// 浏览-激活替换技能 >> Pic and word
    /// 说明：重置替换技能各属性为未选中状态
    /// </summary>
    public void UnSelectedSetSkill()
    {
        foreach (CYDATO.FUIButton btn in mBtnSetSkills)
        {
            btn.FrontSprite.Active = false;
        }
        mGoUpgrade.SetActive(false);
        mSprSelectedSkill.Active = false;
        mSprSelectedUpgradeSkill.Active = false;
        mCsvSelectedSkill = null;
    }

    /// <summary>
    /// 浏览 >> Pic and word
    /// </summary>
    /// <param name="index">0 is skill identity id, 1 2 is stage id's index</param>
    private void SetSelectedSkillLv(int index)
    {
        // The index is stored before SetInfo runs, because SetInfo and GetCurrentSelectedMaxLv
        // read it.
        mISelectedSkillLvIndex = index;
        CYDATO.FUIButton btn = mBtnUpgradeSkills[mISelectedSkillLvIndex];
        mSprSelectedUpgradeSkill.Parent = btn.GameObj;
        mSprSelectedUpgradeSkill.Active = true;
        SetInfo();
    }

    /// <summary>
    /// 浏览-激活 设置（外部调用）
    /// </summary>
    public void RefreshEquip()
    {
        // For each of the three equip slots, MSkill returns the equipped skill id, and 0 means the
        // slot is empty. The icon sprite is created only the first time a slot gets a skill; after
        // that only its IconId changes.
        for (int i = 0; i < 3; i++)
        {
            uint id = LSingleton<MSkill>.Instance.GetSetSkill(i);
            if (id != 0)
            {
                ECsvSkill skillCSV = LSingleton<MCsv>.Instance.Get<ECsvSkill>(id);
                // A slot whose skill row is missing is skipped, so its previous icon and title
                // stay.
                if (skillCSV == null) continue;
                CYDATO.FUISprite skillIcon = mBtnSetSkills[i].MiddleSprite;
                if (skillIcon == null)
                {
                    skillIcon = CYDATO.FUISprite.Create(mBtnSetSkills[i].GameObj, skillCSV.ico, UIWidget.Pivot.TopLeft);
                    skillIcon.LocalScal = new Vector3(78, 78, 1);
                    mBtnSetSkills[i].setMiddleOnlyStyle(skillIcon);
                }
                else skillIcon.IconId = skillCSV.ico;

                CYDATO.FUILabel lb = mLbSetSkills[i];
                lb.text = skillCSV.title;
                mBtnSetSkills[i].MiddleSprite.Active = true;
            }
            else
            {
                if (mBtnSetSkills[i].MiddleSprite != null) mBtnSetSkills[i].MiddleSprite.Active = false;
                mLbSetSkills[i].text = "";
            }
        }
    }
    /// <summary>
    /// 浏览-激活 设置（外部调用）
    /// </summary>
    public void RefreshUI()
    {
        // Equip slots are refreshed only while the set view is visible, because RefreshEquip
        // touches only that view.
        if (mGoSet != null && mGoSet.activeSelf)
            RefreshEquip();
    }

    #endregion
    #region events
    /// <summary>
    /// Arguments is the slot index boxed in Create. In the describe view it also selects slot 0 to
    /// refresh the description; in the set view it only picks the skill for OnClickEquip.
    /// </summary>
    private void OnClickSkill(object ReceiveObj, object Arguments, object backArg)
    {
        SetSelectedSkill((int)Arguments);
        if (mGoDescribe.activeSelf)
            SetSelectedSkillLv(0);
        if (mTfUpgradeFX != null)
        {
            AssetManager<FxManager>.Instance.ReqDespawn(mTfUpgradeFX);
            mTfUpgradeFX = null;
        }
    }

    private void OnClickSkillLv(object ReceiveObj, object Arguments, object backArg)
    {
        // Slot clicks are ignored in the set view, where the upgrade group is hidden.
        if (mGoSet.activeSelf) return;
        SetSelectedSkillLv((int)Arguments);
        if (mTfUpgradeFX != null)
        {
            AssetManager<FxManager>.Instance.ReqDespawn(mTfUpgradeFX);
            mTfUpgradeFX = null;
        }
    }

    /// <summary>
    /// Parses the arrow's Name and returns if there are not four parts or any part is not a number.
    /// It selects the clicked slot, hides the arrow so it cannot be pressed again until
    /// SetUpgradeSkill shows it, and asks CSkill to upgrade it with the base id, slot id, current
    /// level and cost.
    /// </summary>
    private void OnClickSkillUpgrade(object ReceiveObj, object Arguments, object backArg)
    {
        CYDATO.FUIButton this_ = ReceiveObj as CYDATO.FUIButton;
        string[] strs = this_.Name.Split('&');
        if (strs.Length != 4) return;
        uint skillID = 0;
        if (!uint.TryParse(strs[0], out skillID))
            return;
        uint maxSkillLv = 0;
        if (!uint.TryParse(strs[1], out maxSkillLv))
            return;
        uint spirit = 0;
        if (!uint.TryParse(strs[2], out spirit))
            return;
        int index = 0;
        if (!int.TryParse(strs[3], out index))
            return;
        SetSelectedSkillLv(index);
        this_.Active = false;
        LSingleton<CSkill>.Instance.ReqUpgradeSkill(SkillType.Skill, this.mCsvSelectedSkill.id, skillID, maxSkillLv, spirit);

    }

    /// <summary>
    /// Switches to the set view. SetSkill must run after mGoSet is active so that it applies the
    /// set-view filter. The selection is cleared so that the next skill click picks what to equip,
    /// and the equip slots are refreshed.
    /// </summary>
    private void OnClickSet(object ReceiveObj, object Arguments, object backArg)
    {
        mGoDescribe.SetActive(false);
        mGoUpgrade.SetActive(false);
        mGoSet.SetActive(true);
        SetSkill();
        mSprSelectedSkill.Active = false;
        mSprSelectedUpgradeSkill.Active = false;
        mCsvSelectedSkill = null;
        RefreshEquip();
        if (mTfUpgradeFX != null)
        {
            AssetManager<FxManager>.Instance.ReqDespawn(mTfUpgradeFX);
            mTfUpgradeFX = null;
        }
    }

    /// <summary>
    /// Returns to the describe view with the same order of steps as showing the panel: clear,
    /// switch views, lay out the row, select skill 0, then slot 0.
    /// </summary>
    private void OnClickReturn(object ReceiveObj, object Arguments, object backArg)
    {
        UnSelectedSetSkill();
        mGoDescribe.SetActive(true);
        mGoSet.SetActive(false);
        SetSkill();
        SetSelectedSkill(0);
        SetSelectedSkillLv(0);
    }

    /// <summary>
    /// Arguments is the 0-based equip row, and requests use row + 1. An empty slot with no picked
    /// skill shows a prompt; an occupied slot with no picked skill selects the equipped skill. With
    /// a skill picked, the slot is filled or replaced, and the selection is then cleared.
    /// </summary>
    private void OnClickEquip(object ReceiveObj, object Arguments, object backArg)
    {
        int index = (int)Arguments;

        uint id = LSingleton<MSkill>.Instance.GetSetSkill(index);
        if (id == 0)
        {
            if (mCsvSelectedSkill == null)
            {
                CYDATO.ErrorSingleton<UIMessageBox>.Instance.CreateMessageBox(LSingleton<MCsv>.Instance.Str("skill_set_select"));
            }
            else
            {
                LSingleton<CSkill>.Instance.ReqEquipSkill(index + 1, this.mCsvSelectedSkill.id);
                UnSelectedSetSkill();
            }
        }
        else
        {
            if (mCsvSelectedSkill == null)
            {
                SetSelectedSkill(id);
            }
            else
            {
                LSingleton<CSkill>.Instance.ReqEquipSkill(index + 1, this.mCsvSelectedSkill.id);
                UnSelectedSetSkill();
            }
        }
    }
    #endregion

}
