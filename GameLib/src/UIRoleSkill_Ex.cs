/*
 * Builds and drives the Ex skill panel: a fixed frame with four equip buttons, plus two
 * sub-layouts under mGo, an upgrade view and a rune view, of which SetView shows one at a time.
 * Create must run before anything else, since every other member works on the widgets it makes. It
 * ends by filling both views and choosing the upgrade layout. UpdateInfo reads the player's career
 * and Ex level, looks up the Ex skill's current and next level rows, and rewrites the effect text
 * and upgrade requirements. The upgrade button rechecks the same requirements before sending the
 * upgrade request, and the equip and back buttons only switch layout.
 */
using UnityEngine;
using CYDATO;
using System.Collections.Generic;

/// <summary>
/// Ex模块UI
/// </summary>
public class UIRoleSkill_Ex : LSingleton<UIRoleSkill_Ex>
{
    /// <summary>
    /// Selects which of the two child layouts SetView leaves active.
    /// </summary>
    enum EN_EX_VIEW_LAYOUT
    { 
        UPGRAGE,
        RUNE,
    }

    //-------------------------主界面---------------------
    /// <summary>
    /// 主节点
    /// </summary>
    private GameObject mGo;

    /// <summary>
    /// 装备按钮组
    /// </summary>
    private FUIButton[] mBtnEquips; 
    /// <summary>
    /// 技能按钮组
    /// </summary>
    private FUIScrollGroup mSGSkills;
    /// <summary>
    /// 技能组
    /// </summary>
    private List<FUIButton> mSkills;

    //-----------------升级
    /// <summary>
    /// 升级节点
    /// </summary>
    private GameObject mGoUpgrade;
    /// <summary>
    /// 升级条件标签
    /// </summary>
    private FUILabel mLbUpgradeCondition;
    /// <summary>
    /// 需要等级标签
    /// </summary>
    private FUILabel mLBNeedLv;
    private FUILabel mLBNeedSpirit;
    private FUILabel mLBCurLvEffect;
    private FUILabel mLBNextLvEffect;
    private FUILabel mLBCurLvEffectContent;
    private FUILabel mLBNextLvEffectContent;
    private FUILabel mLBNeedLvContent;
    private FUILabel mLBNeedSpiritContent;

    //-------------------符文
    /// <summary>
    /// 符文节点
    /// </summary>
    private GameObject mGoRune;
    private FUIScrollGroup mSGRunes;
    private FUILabel mLBRuneTitle;
    private FUILabel mLBRuneEffect;

    /// <summary>
    /// 显示布局
    /// </summary>
    EN_EX_VIEW_LAYOUT mViewLayout;

    /// <summary>
    /// Create
    /// </summary>
    /// <param name="go"></param>
    public void Create(GameObject go)
    {
        mGo = FUITool.AddEmptyObject(go, "ex");
        FUISprite.Create(mGo, 12003, new FVector2(-270.0f, 0.0f), UIWidget.Pivot.TopLeft);
        FUISprite.Create(mGo, 12004, new FVector2(-270.0f, 0.0f), UIWidget.Pivot.TopLeft);
        FUILabel en_title = new FUILabel(mGo, LSingleton<MCsv>.Instance.Str("skill_ex_tip"), 10102015, new FVector2(-525.0f, -242.0f), UIWidget.Pivot.Center);
        en_title.MaxLineCount = 2;
        en_title.MaxWidth = 510;

        mBtnEquips = new FUIButton[4];
        for (int i = 0; i < 4; i++)
        {
            mBtnEquips[i] = new FUIButton(mGo, 12015, " ",10102315);
            // The four equip buttons form a 2x2 grid: the column comes from i % 2 (375 apart) and
            // the row from i / 2 (265 apart), so i = 3 lands at (-80, -145).
            mBtnEquips[i].LocalPosition = new Vector3(-455 + 375 * (i % 2), 120 - 265 * (i / 2));
            mBtnEquips[i].Label.LocalPosition = new Vector3(0, -70);
            // Every equip button opens the rune layout, and no per-button argument is bound, so
            // the handler cannot tell the four clicks apart.
            mBtnEquips[i].AddEvent(FEventType.OnClick, OnClickEquipRune);
        }
        //-----------------------------------升级

        mGoUpgrade = FUITool.AddEmptyObject(mGo, "upgrade");

        FUILabel textCurEffect = new FUILabel(mGoUpgrade, LSingleton<MCsv>.Instance.Str("upgrade_effect"), 11101715, new FVector2(320.0f, 190.0f), UIWidget.Pivot.TopLeft);
        // Only the current-level header gets a fixed position; the content and next-level labels
        // are placed by UpdateInfo relative to it on each refresh.
        mLBCurLvEffect = new FUILabel(mGoUpgrade, "", 10101815, new FVector2(100.0f, 145.0f), UIWidget.Pivot.Center);
        mLBCurLvEffectContent = new FUILabel(mGoUpgrade, "", 10102315, UIWidget.Pivot.Top);
        mLBCurLvEffectContent.MaxWidth = 290;
        mLBNextLvEffect = new FUILabel(mGoUpgrade, "", 10101815, UIWidget.Pivot.Center);
        mLBNextLvEffectContent = new FUILabel(mGoUpgrade, "", 10102315, UIWidget.Pivot.Top);
        mLBNextLvEffectContent.MaxWidth = 300;
        // This label is parented to mGo rather than mGoUpgrade, so SetView does not hide it; only
        // UpdateInfo toggles it, by whether a next level exists.
        mLbUpgradeCondition = new FUILabel(mGo, LSingleton<MCsv>.Instance.Str("upgrade_condition"), 11101715, new FVector2(320.0f, -72.0f), UIWidget.Pivot.TopLeft);
        mLBNeedLv = new FUILabel(mGoUpgrade, LSingleton<MCsv>.Instance.Str("role_lv_need") + ":", 10101815, new FVector2(100.0f, -110.0f), UIWidget.Pivot.Center);
        mLBNeedLvContent = new FUILabel(mGoUpgrade, "", 10102315, new FVector2(240.0f, -110.0f), UIWidget.Pivot.Center);
        mLBNeedSpirit = new FUILabel(mGoUpgrade, LSingleton<MCsv>.Instance.Str("need_spirit") + ":", 10101815, new FVector2(100.0f, -150.0f), UIWidget.Pivot.Center);
        mLBNeedSpiritContent = new FUILabel(mGoUpgrade, "", 10102315, new FVector2(195.0f, -150.0f), UIWidget.Pivot.Center);

        FUIButton btUpgrade = new FUIButton(mGoUpgrade, (int)EFUIDefaultAtlasIconID.ANNIU, LSingleton<MCsv>.Instance.Str("skill_shengjiWushuang"), 11102315);
        btUpgrade.LocalPosition = new Vector3(449, -255);
        btUpgrade.AddEvent(FEventType.OnClick, OnClickUpgrade);

        //-------------------------------------------符文
        mGoRune = FUITool.AddEmptyObject(mGo, "rune");

        FUISprite.Create(mGoRune, 5008, new FVector2(320.0f, -110.0f), UIWidget.Pivot.TopLeft);
        // UpdateRune adds the rune icons into this group, and the positions it computes assume
        // pages 480 wide.
        mSGRunes = new FUIScrollGroup(mGoRune, new Vector2(157.2f, 62.9f), new Vector4(170.0f, 0.0f, 480.0f, 300.0f),
            new Vector2(10.0f, 0.0f), FUIScrollGroup.STYLE.HORIZONTAL, true);

        // The btUpgrade local is reused for the arrow and back buttons; the arrows are handed to
        // the scroll group through ContainButton as its left and right controls.
        btUpgrade = new FUIButton(mGoRune, (int)EFUIDefaultAtlasIconID.ARROW_LEFT, "",-1);
        btUpgrade.LocalPosition = new Vector3(32, 23);
        mSGRunes.ContainButton(btUpgrade, Direction.Left);
        btUpgrade = new FUIButton(mGoRune, (int)EFUIDefaultAtlasIconID.ARROW_RIGHT, "",-1);
        btUpgrade.LocalPosition = new Vector3(555, 23);
        mSGRunes.ContainButton(btUpgrade, Direction.Right);

        FUILabel labalRuneTitle = new FUILabel(mGoRune, LSingleton<MCsv>.Instance.Str("rune") + ":", 10101815,
            new FVector2(90.0f, -130.0f), UIWidget.Pivot.Center);
        mLBRuneTitle = new FUILabel(mGoRune, "...", 10102315, new FVector2(145.0f, -130.0f), UIWidget.Pivot.Center);
        LUtil.UseVariable(mLBRuneTitle);

        FUILabel labalRuneEffect = new FUILabel(mGoRune, LSingleton<MCsv>.Instance.Str("rune_effect") + ":", 10101815,
            new FVector2(90.0f, -170.0f), UIWidget.Pivot.Center);
        mLBRuneEffect = new FUILabel(mGoRune, "...", 10102315, new FVector2(190.0f, -170.0f), UIWidget.Pivot.Center);
        LUtil.UseVariable(mLBRuneEffect);
        //返回
        btUpgrade = new FUIButton(mGoRune, (int)EFUIDefaultAtlasIconID.ANNIU, LSingleton<MCsv>.Instance.Str("role_back"),12101612);
        btUpgrade.LocalPosition = new Vector3(434.4f, -276.5f);
        btUpgrade.AddEvent(FEventType.OnClick, OnClickReturn);

        // Both views are filled once at creation, then the upgrade layout is shown by default.
        UpdateInfo();
        UpdateRune();
        SetView(EN_EX_VIEW_LAYOUT.UPGRAGE);
    }

    /// <summary>
    /// 是否已经创建
    /// </summary>
    public bool IsCreate()
    {
        // mGo is set only by Create, so callers can check this before Active, UpdateInfo or
        // UpdateRune touch the widgets.
        return mGo != null;
    }

    /// <summary>
    /// 设置激活状态
    /// </summary>
    public bool Active
    {
        set
        {
            // Requires Create to have run, since mGo is used without a null check. Showing the
            // panel refreshes the upgrade view, so level and currency changes made while it was
            // hidden appear.
            mGo.SetActive(value);
            if (value) 
            {
                UpdateInfo();
                LSingleton<CHerosoul>.Instance.RuneList ();
            }
        }
    }

    /// <summary>
    /// 更新显示界面
    /// </summary>
    public void UpdateInfo()
    {
        // Only the first Ex skill id listed for the player's career is used, here and in
        // OnClickUpgrade.
        List<uint> listId = LSingleton<MCsv>.Instance.GetSkill_ByJobType((uint)LSingleton<MRole>.Instance.eActor.career, SkillType.Ex);
        if (null == listId) return;
        ECsvSkill csvEx = LSingleton<MCsv>.Instance.Get<ECsvSkill>(listId[0]);
        if (null == csvEx)
        {
            LUtil.LogWarning("(UIRoleSkill_Ex.UpdateInfo)csvEx == null , job = " + LSingleton<MRole>.Instance.eActor.career);
            return;
        }

        uint curLv = LSingleton<MRole>.Instance.eActor.eSkill.exLv;
        mLBCurLvEffect.text = LSingleton<MCsv>.Instance.Str("current_lv") + curLv.ToString() + LSingleton<MCsv>.Instance.Str("effect") + ":"; //当前等级效果：
        // The content label sits to the right of its header, offset by the header's LocalScal.x,
        // and 15 higher; this runs after the header text is set, so the header's size is current.
        mLBCurLvEffectContent.SetVector2Pos(mLBCurLvEffect.LocalPosition.x + mLBCurLvEffect.LocalScal.x, mLBCurLvEffect.LocalPosition.y + 15);

        // Level 0 means the Ex skill has no level yet, so there is no level row to read.
        if (0 == curLv)
        {
            mLBCurLvEffectContent.text = LSingleton<MCsv>.Instance.Str("no_effect");
        }
        else
        {
            ECsvSkillLv csvSkillLv = LSingleton<MCsv>.Instance.GetSkillLv(csvEx.id, curLv);
            if (null == csvSkillLv)
            {
                LUtil.LogWarning("(ESetInfo)csvSkillLv == null,id = " + csvEx.id + ",lv = " + curLv);
                // A missing level row stops the refresh before the next-level part, leaving those
                // labels as the previous refresh left them.
                return;
            }
            mLBCurLvEffectContent.text = csvSkillLv.desc;
        }

        // The next-level header goes below the current content by its LocalScal.y plus 20, so a
        // multi-line description pushes it down.
        mLBNextLvEffect.SetVector2Pos(mLBCurLvEffect.LocalPosition.x, mLBCurLvEffectContent.LocalPosition.y - mLBCurLvEffectContent.LocalScal.y - 20);

        // At or past lvMax every requirement widget is hidden; the path below turns them back on,
        // so the method stays correct when run again after any level change.
        if (curLv >= csvEx.lvMax)
        {
            mLBNextLvEffect.text = LSingleton<MCsv>.Instance.Str("no_next_lv");
            mLBNextLvEffectContent.Active = false;
            mLBNeedLv.Active = false;
            mLBNeedLvContent.Active = false;
            mLBNeedSpirit.Active = false;
            mLBNeedSpiritContent.Active = false;
            mLbUpgradeCondition.Active = false;
            return;
        }

        ECsvSkillLv csvNextSkillLv = LSingleton<MCsv>.Instance.GetSkillLv(csvEx.id, curLv + 1);
        // With no row for the next level, the method returns with whatever visibility the previous
        // refresh set.
        if (null == csvNextSkillLv)
        {
            return;
        }
        mLbUpgradeCondition.Active = true;
        mLBNextLvEffect.text = LSingleton<MCsv>.Instance.Str("next_lv") + (curLv + 1).ToString() + LSingleton<MCsv>.Instance.Str("effect") + ":"; //下一等级效果
        mLBNextLvEffectContent.Active = true;
        mLBNextLvEffectContent.SetVector2Pos(mLBNextLvEffect.LocalPosition.x + mLBNextLvEffect.LocalScal.x, mLBNextLvEffect.LocalPosition.y + 15);
        mLBNextLvEffectContent.text = csvNextSkillLv.desc;

        mLBNeedLv.Active = true;
        mLBNeedLvContent.Active = true;
        // A requirement value takes font 10111310's color when the player falls short and
        // 10102315's otherwise; the same pair is used for spirit below.
        if (LSingleton<MRole>.Instance.eActor.level < csvNextSkillLv.needLv)
            mLBNeedLvContent.color = LSingleton<MFont>.Instance.GetFont(10111310).color;
        else
            mLBNeedLvContent.color = LSingleton<MFont>.Instance.GetFont(10102315).color;
        mLBNeedLvContent.text = csvNextSkillLv.needLv.ToString();

        mLBNeedSpirit.Active = true;
        mLBNeedSpiritContent.Active = true;
        if (LSingleton<MRole>.Instance.eEconomy.credit < csvNextSkillLv.needSpirit)
            mLBNeedSpiritContent.color = LSingleton<MFont>.Instance.GetFont(10111310).color;
        else
            mLBNeedSpiritContent.color = LSingleton<MFont>.Instance.GetFont(10102315).color;
        // Shown as owned/needed: credit 300 against a cost of 500 reads 300/500.
        mLBNeedSpiritContent.text = LSingleton<MRole>.Instance.eEconomy.credit + "/" + csvNextSkillLv.needSpirit;
    }

    /// <summary>
    /// 更新符文显示界面
    /// </summary>
    public void UpdateRune()
    {
        // Does nothing until Create has made the scroll group.
        if (null == mGo) return;
        List<int> listId = LSingleton<MSkill>.Instance.Runes;
        ECsvSkill csvRune;
        FUIButton btIcon;
        int segment = 0;//段标识
        // Icons are laid out in pages of 8, each two rows of 4, 120 apart across and 120 down,
        // with each page shifted 480. For example, i = 9 gives segment 1, column 1 and row 0, so x
        // = 600 and y = 0.
        for (int i = 0, count = listId.Count; i < count; i++)
        {
            csvRune = LSingleton<MCsv>.Instance.Get<ECsvSkill>((uint)listId[i]);

            // Each call adds new buttons to the group without removing earlier ones.
            btIcon = new FUIButton(mSGRunes.GameObj, csvRune.ico,"",-1);
            segment = i / 8;//换段增加scrollgroup长度的偏移位置，max:8
            btIcon.LocalPosition = new Vector3(segment * 480 + 120 * (i % 4), -120 * (i / 4 % 2));

            mSGRunes.AddObject(btIcon.GameObj);
        }
    }

    /// <summary>
    /// 设置显示布局
    /// </summary>
    /// <param name="viewLayout"></param>
    void SetView(EN_EX_VIEW_LAYOUT viewLayout)
    {
        // Only the two child nodes switch; the frame, title and equip buttons on mGo stay visible
        // in both layouts.
        mViewLayout = viewLayout;

        switch (mViewLayout)
        {
            case EN_EX_VIEW_LAYOUT.UPGRAGE:
                mGoRune.SetActive(false);
                mGoUpgrade.SetActive(true);
                break;
            case EN_EX_VIEW_LAYOUT.RUNE:
                mGoRune.SetActive(true);
                mGoUpgrade.SetActive(false);
                break;
            default:
                break;
        }
    }

    void OnClickEquipRune(object ReceiveObj, object Arguments, object backArg)
    {
        SetView(EN_EX_VIEW_LAYOUT.RUNE);
    }

    void OnClickUpgrade(object ReceiveObj, object Arguments, object backArg)
    {
        // Career, Ex skill and level are re-read at click time rather than taken from what
        // UpdateInfo displayed.
        List<uint> listId = LSingleton<MCsv>.Instance.GetSkill_ByJobType((uint)LSingleton<MRole>.Instance.eActor.career, SkillType.Ex);
        
        ECsvSkill csvEx = LSingleton<MCsv>.Instance.Get<ECsvSkill>(listId[0]);

        uint curLv = LSingleton<MRole>.Instance.eActor.eSkill.exLv;

        ECsvSkillLv csvNextSkillLv = LSingleton<MCsv>.Instance.GetSkillLv(csvEx.id, curLv + 1);
        if (null == csvNextSkillLv)
        {
            // The checks run in order: a next-level row exists, then player level, then credit.
            // The first failure ends the click.
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("no_next_lv"), true, 1.5f);
            return;
        }
        if (LSingleton<MRole>.Instance.eActor.level < csvNextSkillLv.needLv)
        {
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("lv_need"), true, 1.5f);
            return;
        }
        // When credit falls short, the click returns without a message of its own here.
        if (!SCommon.MoneyCostEnough(SCommon.Money.credit, (int)csvNextSkillLv.needSpirit))
        {
            return;
        }

        // The Ex skill id is passed for both id arguments, together with the current (not next)
        // level and the next level's credit cost.
        LSingleton<CSkill>.Instance.ReqUpgradeSkill(SkillType.Ex, csvEx.id, csvEx.id,
            curLv, csvNextSkillLv.needSpirit);
    }

    void OnClickReturn(object ReceiveObj, object Arguments, object backArg)
    {
        // The back button in the rune layout returns to the upgrade view.
        SetView(EN_EX_VIEW_LAYOUT.UPGRAGE);
    }
}
