/*
 * Skill window whose tabs switch between three sub-panels held as lazily created singletons.
 * OnCreateUI draws the frame and backgrounds and builds the tab buttons. It hides the EX tab until
 * that function is unlocked, then requests skill info from the skill controller. SetView records
 * the page, sets the selected tab's sprite to 3016 and restores the previous one to 3014. It also
 * creates the chosen sub-panel on first use and deactivates the others that already exist.
 * RefreshUI forwards only on the active-skill page, and closing clears the tab references and
 * fires a close-UI trigger.
 */
using UnityEngine;
using CYDATO;

public class UIRoleSkill : UISingleton<UIRoleSkill>
{
    // 被选中的页面
    public enum EN_TYPE
    {
        ACTIVE = 0,
        PASSIVITY,
        EX,
        SIZE
    }
    private FUIButton[] mBtnTabs = null;
    private FUIButton mBtnPreSelectedTab = null;
    //记录当前打开的页面
    private EN_TYPE mCurPage = EN_TYPE.ACTIVE;

    /// <summary>
    /// Returns null instead of throwing when the tabs are not built yet or the index is out of
    /// range, such as SIZE; the PASSIVITY slot also yields null since no button is made for it.
    /// </summary>
    public FUIButton GetTab(EN_TYPE tabType)
    {
        try
        {
            return mBtnTabs[(int)tabType];
        }
        catch
        {
            return null;
        }
    }

    protected override void OnCreateUI()
    {
        CreateUiFrame();

        // 背景
        FUI.SpriteWithId(Center, 100001, UIWidget.Pivot.Center, new FVector4(1280, 720, 0, 0));
        // 上边条
        FUI.SpriteWithId(Top, 100002, UIWidget.Pivot.Right, new FVector4(1280, 85, 0, 0));

        // brown bg
        FUISprite bg1 = FUISprite.Create(Center, 5004, new FVector2(0, -30), UIWidget.Pivot.Center);
        bg1.LocalScal = new Vector3(1200, 600, 1);
        bg1 = FUISprite.Create(Center, 5004, new FVector2(-258.55f, -40.9f), UIWidget.Pivot.Center);
        bg1.LocalScal = new Vector3(629, 530, 0);
        bg1 = FUISprite.Create(Center, 5004, new FVector2(326.9f, -40.9f), UIWidget.Pivot.Center);
        bg1.LocalScal = new Vector3(500, 530, 0);
        // 背景 柱子
        bg1 = FUISprite.Create(Center, 5005, new FVector2(0, 246), UIWidget.Pivot.Center);
        bg1.LocalScal = new Vector3(1000, 44, 1);
        bg1 = FUISprite.Create(Center, 5006, new FVector2(0, -320), UIWidget.Pivot.Center);
        bg1.LocalScal = new Vector3(1000, 15, 1);
        FUISprite.Create(Center, 5007, new FVector2(-290f, 221.6f), UIWidget.Pivot.Center);
        FUISprite.Create(Center, 5007, new FVector2(305f, 224), UIWidget.Pivot.Center);

        //-----------------
        // 3个标签页
        //-----------------
        mBtnTabs = new FUIButton[(int)EN_TYPE.SIZE];
        int x = 0;
        for (int i = 0; i < 3; i++)
        {
            // Index 1 is skipped, so only ACTIVE and EX tabs exist; x advances only for built
            // tabs, placing them at -550 and -375.
            if (i == 1) continue;
            mBtnTabs[i] = new FUIButton(Center, 3014, LSingleton<MCsv>.Instance.Str("skill" + i), 13102315);
            mBtnTabs[i].LocalPosition = new Vector3((float)(-550 + x++ * 175), 319);
            // The enum value rides along as the click argument and reaches SetView through
            // OnClickTab.
            mBtnTabs[i].AddEvent(FEventType.OnClick, OnClickTab, (EN_TYPE)i);
            // Each built tab is registered with the tip controller under its own tip type, with
            // the same offset and sprite.
            if (i == 0)
                LSingleton<CTip>.Instance.Map(EN_TIP_TYPE.skill, mBtnTabs[i], 66, 18, 3060);
            else if (i == 2)
                LSingleton<CTip>.Instance.Map(EN_TIP_TYPE.exskill, mBtnTabs[i], 66, 18, 3060);
        }

        if (!LSingleton<MTask>.Instance.FuncIsOpen(EFunction.SkillWuShuang))
        {
            // Slot 2 is the EX tab, hidden while its function is still locked.
            mBtnTabs[2].Active = false;
        }
        
        // 关闭按钮
        FUIButton btnClose = new FUIButton(Center, 3056, "", -1);
        btnClose.LocalPosition = new Vector3(590.3f, 312.7f);
        btnClose.AddEvent(FEventType.OnClick, OnClose);

        new UIRes(WindowParent, new UIRes.EN_RES_TYPE[]{UIRes.EN_RES_TYPE.CREDIT}, new Vector2(450, 317));

        // No sub-panel is shown here; the request is sent with the TO_SHOW_ACTIVE mode.
        LSingleton<CSkill>.Instance.ReqSkillInfo(CSkill.EN_RECEIEVE_INFO.TO_SHOW_ACTIVE);
    }

    public void SetView(EN_TYPE skillType)
    {
        mCurPage = skillType;
        // The previous highlight is reset first, so at most one tab carries the selected sprite.
        if (mBtnPreSelectedTab != null && mBtnPreSelectedTab.BackSprite != null)
            mBtnPreSelectedTab.BackSprite.IconId = 3014;
        // The range check keeps the cast enum from indexing past the array.
        if (mBtnTabs != null && (int)skillType >= 0 && (int)skillType < mBtnTabs.Length)
        {
            FUIButton btnPreSelectedTab = mBtnTabs[(int)skillType];
            if (btnPreSelectedTab.BackSprite != null) btnPreSelectedTab.BackSprite.IconId = 3016;
            mBtnPreSelectedTab = btnPreSelectedTab;
        }

        if (skillType == EN_TYPE.ACTIVE)
        {
            // Sub-panels are created under Center on first use and only toggled later, so their
            // state persists across tab switches.
            if (!LSingleton<UIRoleSkill_Active>.Instance.IsCreate())
                LSingleton<UIRoleSkill_Active>.Instance.Create(Center);
            LSingleton<UIRoleSkill_Active>.Instance.Active = true;
            if(LSingleton<UIRoleSkill_Passivity>.Instance.IsCreate()) LSingleton<UIRoleSkill_Passivity>.Instance.Active = false;
            if(LSingleton<UIRoleSkill_Ex>.Instance.IsCreate()) LSingleton<UIRoleSkill_Ex>.Instance.Active = false;
        }
        else if (skillType == EN_TYPE.PASSIVITY)
        {
            if (!LSingleton<UIRoleSkill_Passivity>.Instance.IsCreate())
                LSingleton<UIRoleSkill_Passivity>.Instance.Create(Center);
            LSingleton<UIRoleSkill_Passivity>.Instance.Active = true;
           if(LSingleton<UIRoleSkill_Active>.Instance.IsCreate()) LSingleton<UIRoleSkill_Active>.Instance.Active = false;
           if(LSingleton<UIRoleSkill_Ex>.Instance.IsCreate()) LSingleton<UIRoleSkill_Ex>.Instance.Active = false;
        }
        else if (skillType == EN_TYPE.EX)
        {
            if (!LSingleton<UIRoleSkill_Ex>.Instance.IsCreate())
                LSingleton<UIRoleSkill_Ex>.Instance.Create(Center);
            LSingleton<UIRoleSkill_Ex>.Instance.Active = true;
            if (LSingleton<UIRoleSkill_Active>.Instance.IsCreate()) LSingleton<UIRoleSkill_Active>.Instance.Active = false;
            if (LSingleton<UIRoleSkill_Passivity>.Instance.IsCreate()) LSingleton<UIRoleSkill_Passivity>.Instance.Active = false;
            
        }
    }

    void OnClickTab(object ReceiveObj, object Arguments, object backArg)
    {
        SetView((EN_TYPE)Arguments);
    }

    void OnClose(object ReceiveObj, object Arguments, object backArg)
    {
        // The window is marked as closed by the player before teardown begins.
        mIsPlayerClose = true;
        DestoryUI();
    }

    public void RefreshUI()
    {
        // Only the active-skill page is refreshed; any other page ignores the call.
        switch (mCurPage)
        {
            case EN_TYPE.ACTIVE:
                LSingleton<UIRoleSkill_Active>.Instance.RefreshUI();
                break;
            default:
                break;
        }
    }

    protected override void OnDestoryUI()
    {
        // With references cleared, GetTab returns null and SetView skips highlighting until
        // OnCreateUI builds the tabs again.
        mBtnTabs = null;
        mBtnPreSelectedTab = null;
        // The close trigger fires last, after the window's own references are released.
        LSingleton<CTrigger>.Instance.Trigger(ETriggerType.CloseUi, 10, null);
    }
}
