/*
 * Builds and drives the passive talent panel: a horizontal scroll group with one button per talent
 * of the player's career, a selection marker, and labels that describe the selected talent's
 * current and next level. Create makes the widgets and selects the first button. A talent click
 * moves the marker, stores that talent's id in mISelectedSkillID and calls SetInfo. SetInfo and
 * OnClickUpgrade both read the talent's level from the actor's passive dictionary, where a missing
 * entry counts as level 0, and look up level rows in the TalentLv table by the key id * 100 +
 * level index. The upgrade button checks max level, player level and credit before sending the
 * request.
 */
using System;
using UnityEngine;
using CYDATO;
using System.Collections.Generic;

/// <summary>
/// 被动界面
/// </summary>
public class UIRoleSkill_Passivity : LSingleton<UIRoleSkill_Passivity>
{
    /// <summary>
    /// 节点
    /// </summary>
    private GameObject mGo;

    /// <summary>
    /// 技能区滚动组
    /// </summary>
    private FUIScrollGroup mSGSkills;
    /// <summary>
    /// 被动按钮
    /// </summary>
    private List<FUIButton> mBtnSkills;

    //升级界面
    FUILabel mLbTitle;
    FUILabel mLbCurLv;
    FUILabel mLbCurLvText;
    FUILabel mLbNextLv;
    FUILabel mLbNextLvText;
    FUILabel mLbUpgradeCondition;
    FUILabel mLbLvNeed;
    FUILabel mLbLvNeedT;
    FUILabel mLbSpiritNeed;
    FUILabel mLbSpiritNeedT;

    /// <summary>
    /// SetSelected reparents this sprite under the chosen button to mark it.
    /// </summary>
    FUISprite mSprSelected;
    FUISprite mSprSelectedT;

    /// <summary>
    /// 当前选中的技能ID
    /// </summary>
    uint mISelectedSkillID;
    /// <summary>
    /// 当前选中的技能等级
    /// </summary>
    uint mISelectedLv;

    /// <summary>
    /// Create
    /// </summary>
    /// <param name="go"></param>
    public void Create(GameObject go)
    {
        mGo = FUITool.AddEmptyObject(go, "passivity");

        // mBtnSkills holds only the buttons actually created, so its indices differ from
        // talent-list indices once any id-0 rows are skipped.
        mBtnSkills = new List<FUIButton>();
        mSGSkills = new FUIScrollGroup(mGo, new Vector2(-540.0f, 220.0f), new Vector4(270.0f, -245.0f, 510.0f, 520.0f),
            new Vector2(10.0f, 0.0f), FUIScrollGroup.STYLE.HORIZONTAL, true);

        FUIButton btSkill;
        ECsvTalent csvTalent;
        int row = 0, col = 0;
        int startX = 10;

        List<ECsvTalent> listTalentId = LSingleton<MCsv>.Instance.JobToTalents((int)LSingleton<MRole>.Instance.eActor.career);
        uint skillId;
        for (int i = 0, count = listTalentId.Count; i < count; ++i)
        {
            csvTalent = listTalentId[i];

            skillId = csvTalent.id;
            // A talent row with id 0 gets no button. Its index i is still used for layout.
            if(0 == skillId)
                continue;

            // The grid has 4 columns 130 apart and rows 160 apart; row 3 is moved back to the top
            // and shifted 440 to the right. For example, i = 13 gives row 3 and col 1, so the
            // button lands at x = 450 + 130 = 580, y = -10.
            row = i / 4;
            col = i % 4;
            // startX is reset on each pass, so the shift applies only to row-3 buttons.
            startX = 10;
            if (row == 3)
            {
                row = 0;
                startX += 440;
            }
            btSkill = new FUIButton(mSGSkills.GameObj, csvTalent.ico, csvTalent.title,10131510);
            // The skill id is kept in the button's Name, and SetSelected parses it back with
            // Convert.ToUInt32.
            btSkill.Name = skillId.ToString();
            btSkill.Pivot = UIWidget.Pivot.Top;
            btSkill.LocalPosition = new Vector3(startX + col * 130, -10 -row * 160);
            btSkill.Label.LocalPosition = new Vector3(0, -76);
            // The button's position in mBtnSkills is passed as the click argument. OnClickSkill uses it to index
            // mBtnSkills.
            btSkill.AddEvent(FEventType.OnClick, OnClickSkill, mBtnSkills.Count);
            mSGSkills.AddObject(btSkill.GameObj);
            mBtnSkills.Add(btSkill);
        }

        btSkill = new FUIButton(mGo, (int)EFUIDefaultAtlasIconID.ARROW_LEFT, "",-1);
        btSkill.LocalPosition = new Vector3(-550, -48);
        mSGSkills.ContainButton(btSkill, Direction.Left);
        btSkill = new FUIButton(mGo, (int)EFUIDefaultAtlasIconID.ARROW_RIGHT,"",-1);
        btSkill.LocalPosition = new Vector3(10, -48);
        mSGSkills.ContainButton(btSkill, Direction.Right);

        btSkill = new FUIButton(mGo, (int)EFUIDefaultAtlasIconID.ANNIU, LSingleton<MCsv>.Instance.Str("skill_shengji"), 12101612);
        btSkill.LocalPosition = new Vector3(350, -265);
        btSkill.AddEvent(FEventType.OnClick, OnClickUpgrade);

        // SetInfo overwrites these placeholder texts. The current-content and next-level labels
        // get no fixed position here; SetInfo places them.
        mLbTitle = new FUILabel(mGo, "1", 11111710, new FVector2(327.0f, 190.0f), UIWidget.Pivot.TopLeft);
        mLbCurLv = new FUILabel(mGo, ".", 10131510, new FVector2(100.0f, 140.0f), UIWidget.Pivot.Center);
        mLbCurLvText = new FUILabel(mGo, "1", 10111810, UIWidget.Pivot.Top);
        mLbCurLvText.MaxWidth = 300;
        mLbNextLv = new FUILabel(mGo, ".", 10131510, UIWidget.Pivot.Center);
        mLbNextLvText = new FUILabel(mGo, ".", 10111810, UIWidget.Pivot.Top);
        mLbNextLvText.MaxWidth = 300;
        mLbUpgradeCondition = new FUILabel(mGo, LSingleton<MCsv>.Instance.Str("upgrade_condition"), 11111710, new FVector2(320.0f, -18.0f), UIWidget.Pivot.TopLeft);
        mLbLvNeedT = new FUILabel(mGo, LSingleton<MCsv>.Instance.Str("need_lv") + ":", 10131510, new FVector2(100.0f, -60.0f), UIWidget.Pivot.Center);
        mLbLvNeed = new FUILabel(mGo, ".", 10111810, new FVector2(200.0f, -60.0f), UIWidget.Pivot.Center);
        mLbSpiritNeedT = new FUILabel(mGo, LSingleton<MCsv>.Instance.Str("need_spirit") + ":", 10131510, new FVector2(100.0f, -100.0f), UIWidget.Pivot.Center);
        mLbSpiritNeed = new FUILabel(mGo, "4", 10111810, new FVector2(200.0f, -100.0f), UIWidget.Pivot.Center);

        mSprSelected = FUISprite.Create(mGo, 12010);

        // Selects the first created button, which needs at least one talent with a nonzero id;
        // this also fills the labels through SetInfo.
        SetSelected(0);
    }

    /// <summary>
    /// 是否已经创建
    /// </summary>
    public bool IsCreate()
    {
        // mGo is set only in Create.
        return mGo != null;
    }

    /// <summary>
    /// 设置激活状态
    /// </summary>
    public bool Active
    {
        set
        {
            // Requires Create to have run. Showing the panel refreshes the selected talent, so
            // level changes made while it was hidden appear.
            mGo.SetActive(value);
            if (value) SetInfo();
        }
    }

    /// <summary>
    /// 设置显示信息
    /// </summary>
    public void SetInfo()
    {
        Dictionary<uint, uint> passivity = LSingleton<MRole>.Instance.eActor.eSkill.passive;

        mISelectedLv = 0;
        // TryGetValue leaves 0 when the talent is not in the passive dictionary, which means it
        // has no level yet.
        passivity.TryGetValue(mISelectedSkillID, out mISelectedLv);

        Dictionary<uint, ECsvBase> csvTalent = LSingleton<MCsv>.Instance.GetDict<ECsvTalent>();
        if (null == csvTalent)
        {
            LUtil.LogWarning("(SetInfo) Talent csv not exist");
            return;
        }
        Dictionary<uint, ECsvBase> csvTalentLv = LSingleton<MCsv>.Instance.GetDict<ECsvTalentLv>();
        if (null == csvTalentLv)
        {
            LUtil.LogWarning("(SetInfo) TalentLv csv not exist");
            return;
        }

        ECsvBase itemInfo = null;
        // TryGetValue is used here so a missing talent id logs a warning and stops the refresh.
        if (!csvTalent.TryGetValue(mISelectedSkillID, out itemInfo))
        {
            LUtil.LogWarning("(passivity skill)csv id line not exist , id = " + mISelectedSkillID);
            return;
        }
        mLbTitle.text = ((ECsvTalent)itemInfo).title;

        mLbCurLv.text = LSingleton<MCsv>.Instance.Str("current_lv") + mISelectedLv.ToString() + LSingleton<MCsv>.Instance.Str("effect") + ":"; //当前等级效果：
        mLbCurLvText.transform.localPosition = new Vector3(mLbCurLv.LocalPosition.x + mLbCurLv.LocalScal.x, mLbCurLv.LocalPosition.y + 10);
        if (0 == mISelectedLv)
        {
            mLbCurLvText.text = LSingleton<MCsv>.Instance.Str("no_effect");
        }else
        {
            // Level rows are keyed id * 100 + (level - 1), so the row for level L sits at index L
            // - 1. For example, id 12 at level 2 reads row 1201, and the next-level lookup below
            // reads 1202.
            ECsvTalentLv csvLvLine = (ECsvTalentLv)csvTalentLv[mISelectedSkillID * 100 + mISelectedLv - 1];
            if(null == csvLvLine)
            {
                LUtil.LogWarning("(Setinfo)csvLvLine == null,id = " + mISelectedSkillID + ",lv = " + mISelectedLv);
                return;
            }
            mLbCurLvText.text = csvLvLine.desc;
        }
        // The next-level header is placed under the current description by its LocalScal.y plus a
        // gap of 20, so longer text pushes it down.
        mLbNextLv.transform.localPosition = new Vector3(mLbCurLv.LocalPosition.x, mLbCurLvText.LocalPosition.y - mLbCurLvText.LocalScal.y - 20);
        int talentMaxLv = ((ECsvTalent)itemInfo).lvMax;
        // At max level all requirement widgets are hidden; the else branch re-enables them, so
        // switching to a talent that is not maxed restores them.
        if (mISelectedLv >= talentMaxLv)
        {
            mLbNextLv.text = LSingleton<MCsv>.Instance.Str("no_next_lv");
            mLbNextLvText.Active = false;
            mLbUpgradeCondition.Active = false;
            mLbLvNeed.Active = false;
            mLbLvNeedT.Active = false;
            mLbSpiritNeed.Active = false;
            mLbSpiritNeedT.Active = false;
        }else
        {
            mLbUpgradeCondition.Active = true;
            // The key id * 100 + current level is the row for the next level, the same row
            // OnClickUpgrade checks.
            ECsvTalentLv csvLvNext = (ECsvTalentLv)csvTalentLv[mISelectedSkillID * 100 + mISelectedLv];
            mLbNextLv.text = LSingleton<MCsv>.Instance.Str("next_lv") + (mISelectedLv + 1).ToString() + LSingleton<MCsv>.Instance.Str("effect") + ":"; //下一等级效果
            mLbNextLvText.text = csvLvNext.desc;
            mLbNextLvText.Active = true;
            mLbNextLvText.transform.localPosition = new Vector3(mLbNextLv.LocalPosition.x + mLbNextLv.LocalScal.x, mLbNextLv.LocalPosition.y + 10);

            mLbLvNeed.Active = true;
            mLbLvNeedT.Active = true;
            int needLv = csvLvNext.needLv;
            // Font 10111310's color marks a shortfall and 10111810's a met requirement; the same
            // pair colors the spirit value.
            if (LSingleton<MRole>.Instance.eActor.level < needLv)
                mLbLvNeed.color = LSingleton<MFont>.Instance.GetFont(10111310).color;
            else
                mLbLvNeed.color = LSingleton<MFont>.Instance.GetFont(10111810).color;
            mLbLvNeed.text = needLv.ToString();

            mLbSpiritNeedT.Active = true;
            int needSpirit = csvLvNext.needSpirit;
            mLbSpiritNeed.Active = true;
            if (LSingleton<MRole>.Instance.eEconomy.credit < needSpirit)
                mLbSpiritNeed.color = LSingleton<MFont>.Instance.GetFont(10111310).color;
            else
                mLbSpiritNeed.color = LSingleton<MFont>.Instance.GetFont(10111810).color;
            // Shown as needed/owned, the reverse of the Ex panel's order: a cost of 500 with
            // credit 300 reads 500/300.
            mLbSpiritNeed.text = needSpirit.ToString() + "/" + LSingleton<MRole>.Instance.eEconomy.credit;
        }
    }

    private void SetSelected(int index)
    {
        // index is a position in mBtnSkills, not in the talent list.
        FUIButton itemButton = mBtnSkills[index];
        mSprSelected.Parent = itemButton.GameObj;
        mISelectedSkillID = Convert.ToUInt32(itemButton.Name);
        SetInfo();
    }

    void OnClickSkill(object ReceiveObj, object Arguments, object backArg)
    {
        SetSelected((int)Arguments);
    }

    void OnClickUpgrade(object ReceiveObj, object Arguments, object backArg)
    {
        uint curLv = 0;
        // The level is read from the passive dictionary at click time, and is 0 when absent, as in
        // SetInfo.
        if (LSingleton<MRole>.Instance.eActor.eSkill.passive.ContainsKey(mISelectedSkillID))
            curLv = LSingleton<MRole>.Instance.eActor.eSkill.passive[mISelectedSkillID];

        Dictionary<uint, ECsvBase> csvTalent = LSingleton<MCsv>.Instance.GetDict<ECsvTalent>();
        if (null == csvTalent)
        {
            LUtil.LogWarning("(on click passivity skill) Talent csv not exist");
            return;
        }
        ECsvBase itemInfo = csvTalent[mISelectedSkillID];
        if (null == itemInfo)
        {
            LUtil.LogWarning("(passivity skill)csv id line not exist , id = " + mISelectedSkillID);
            return;
        }
        int talentMaxLv = ((ECsvTalent)itemInfo).lvMax;
        // The max-level check comes before the level-row lookup, so a maxed talent never needs a
        // row beyond lvMax.
        if (curLv >= talentMaxLv)
        {
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("no_next_lv"), true, 1.5f);
            return;
        }

        Dictionary<uint, ECsvBase> csvTalentLv = LSingleton<MCsv>.Instance.GetDict<ECsvTalentLv>();
        if (null == csvTalentLv)
        {
            LUtil.LogWarning("(on click passivity skill) TalentLv csv not exist");
            return;
        }
        // For example, id 12 at level 0 looks up key 1200, the row for reaching level 1.
        uint iLvTmp = mISelectedSkillID * 100 + curLv;
        ECsvTalentLv csvLvNext = (ECsvTalentLv)csvTalentLv[iLvTmp];
        if (null == csvLvNext)
        {
            LUtil.LogWarning("(on click passivity skill) lv line not exist , id = " + iLvTmp);
            return;
        }
        int needLv = csvLvNext.needLv;
        // Player level is checked first, then credit; a credit shortfall returns without a message
        // of its own here.
        if (LSingleton<MRole>.Instance.eActor.level < needLv)
        {
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("lv_need"), true, 1.5f);
            return;
        }
        int needSpirit = csvLvNext.needSpirit;
        if (!SCommon.MoneyCostEnough(SCommon.Money.credit, (int)needSpirit))
        {
            return;
        }

        // Passes the talent id for both id arguments, together with the current level and the next
        // row's credit cost.
        LSingleton<CSkill>.Instance.ReqUpgradeSkill(SkillType.Passive, mISelectedSkillID, mISelectedSkillID,
            curLv, (uint)csvLvNext.needSpirit);
    }
}
