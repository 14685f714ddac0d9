/*
 * Builds and runs a wing upgrade panel. CreateUI lays out a left side (role avatar, exp or
 * blessing bar, stage preview arrows, wear button) and a right side (level, combat, attributes,
 * cost, two upgrade buttons). It then either calls Refresh(true) or, when MWing has no wing yet,
 * asks CWing for it. Refresh copies the server wing into mTmpEWing, picks level-up or stage-up
 * mode and item or diamond payment, and fills every widget. OnUp and OnSureUp send upgrade
 * requests. Refresh(List<uint>) then starts a tick-driven animation in OnShowAttrUpdate that moves
 * the displayed wing mCurEWing toward the new values and calls Refresh() when it is done.
 */
using System.Collections.Generic;
using UnityEngine;
using CYDATO;

// ------------------------------------------------------------------------------
// 描 述 : 翅膀
// ------------------------------------------------------------------------------
public class UIWing : LSingleton<UIWing>
{
    /// <summary>
    /// Payment mode chosen in Refresh. OnUp branches on it, and its int value is passed with every
    /// upgrade request.
    /// </summary>
    public enum Kind
    {
        Item = 0,
        Diamond = 1,
    }

    /// <summary>
    /// Picks which popup ShowResult builds: a crit sprite with a number, a level-up sprite or a
    /// stage-up sprite.
    /// </summary>
    private enum Result
    {
        Crit = 0,
        UpLevel = 1,
        UpStage = 2,
    }

    /// <summary>
    /// Widgets created by CreateUI. mUi is null before CreateUI and after DestoryUI or OnDestory,
    /// so Refresh, ShowResult and the update tick return early when it is null.
    /// </summary>
    private class UISet
    {
        public FUIPanel Panel_Base;
        public FUIPanel Panel_Main;

        public FUIButton Button_Up;
        public FUIButton Button_AutoUp;

        public FUIButton Button_Cost;

        public FUIButton Button_Prev;
        public FUIButton Button_Next;

        public FUILabel Label_Cost;
        /// <summary>
        /// Press handler on Button_Cost. Refresh destroys the old one before adding a new one, so
        /// only the handler for the current material stays attached.
        /// </summary>
        public IFOnEvent Event_Cost;

        public FUILabel Label_Attr;

        public FUILabel Label_LevelMax;
        public FUILabel Label_Level;

        public FUILabel Label_RightHeader;
        public FUILabel Label_RightStage;
        public UIFontSprite Font_RightCombat;

        public FUILabel Label_LeftHeader;
        public FUILabel Label_LeftStage;
        public FUIButton Button_Select;

        public FUISprite Sprite_Exp;
        public FUILabel Label_Exp;
        public FUILabel Label_ExpType; //"经验" or "祝福"

        public FUILabel Label_Bless1;
        public FUILabel Label_Bless2;

        public FUILabel Label_Vip;

        public FUILabel Label_CombatUp;
    }

    private UISet mUi = null;
    private EActor mEActor = null;
    /// <summary>
    /// Wing state as displayed. The animation changes its exp, showPro and level, and the end of
    /// each Refresh overwrites it with a copy of mTmpEWing.
    /// </summary>
    private EWing mCurEWing;
    /// <summary>
    /// Fresh copy of MWing.TheEWing made on every Refresh, used as the actual server state.
    /// </summary>
    private EWing mTmpEWing;
    /// <summary>
    /// Per-attempt gains passed to Refresh(List&lt;uint&gt;). The animation reads one entry every
    /// UpdateIndexMax ticks.
    /// </summary>
    private List<uint> mExpList = null;

    /// <summary>
    /// True while the wing's level is below its stage's lvMax. It decides the button texts, which
    /// request is sent, and how the animation reads mExpList.
    /// </summary>
    private bool mIsUpLevel = false;

    //当前已经有的数量
    private uint mCostTotal = 0;

    //一次升级需要消耗材料数量
    private uint mCostNum = 1;

    //10次祝福 或 一次升级 花费数量
    private uint mCostTimes = 0;

    //使用钻石花费
    private uint mCost = 0;

    //戰力
    private uint mCombat = 0;
    /// <summary>
    /// Initial attribute text, used only until CalcCombat first fills it.
    /// </summary>
    private string mAttrStr = "+";

    /// <summary>
    /// Daily blessing reset count. CreateUI overwrites this default from MCsv.Cost_Bless, and
    /// Refresh shows it minus the wing's days.
    /// </summary>
    private int mBlessClear = 3;
    /// <summary>
    /// Arguments for the "Wing_Vip1" string. Slot 1 holds the VIP daily cap; slot 0 holds the
    /// remaining count, updated in level-up mode.
    /// </summary>
    private string[] mVipStr = new string[2];

    /// <summary>
    /// Handle of the stage-up effect most recently spawned by ShowFx.
    /// </summary>
    private AssetHandler mStageUpFx = null;
    /// <summary>
    /// Current payment mode, set by each Refresh in both modes except on the final stage, where it
    /// keeps its last value.
    /// </summary>
    private UIWing.Kind mKind = UIWing.Kind.Item;

    //cache
    private ECsvVip mCsvVip = null;

    /// <summary>
    /// Material row for the current mode. The animation uses its name to redraw the cost label as
    /// items are used.
    /// </summary>
    private ECsvItem mCsvItem = null;

    /// <summary>
    /// Level and stage rows for the server state. The level-up animation moves mCsvWingLevel
    /// forward one level at a time as the displayed level rises.
    /// </summary>
    private ECsvWingLevel mCsvWingLevel = null;
    private ECsvWingStage mCsvWingStage = null;

    /// <summary>
    /// Track argument shared by the cost button's press handler and by OnUp's redirect when
    /// materials run short. Refresh sets trackId to the current material id.
    /// </summary>
    private CTrackItem.TrackArg mTrackArg;

    //资源释放
    public void OnDestory()
    {
        // Only drops references. Unlike DestoryUI, it neither despawns the avatar actor nor stops
        // the animation flag.
        mUi = null;
        mEActor = null;
    }

    /// <summary>
    /// Despawns the preview actor, drops the widgets and clears mShowUpdate so no animation is
    /// pending if the UI is built again.
    /// </summary>
    public void DestoryUI()
    {
        AssetManager<ActorManager>.Instance.ReqDespawn(mEActor);
        mEActor = null;

        mUi = null;

        mShowUpdate = false;
    }

    #region UI相关
    public GameObject CreateUI(GameObject parent)
    {
        // CreateUI can be called again. The UISet object is reused and the previous base panel is
        // destroyed before a new one is made.
        if (mUi == null)
            mUi = new UISet();

        if (mUi.Panel_Base != null && mUi.Panel_Base.GameObj != null)
            GameObject.DestroyImmediate(mUi.Panel_Base.GameObj);
        mUi.Panel_Base = FUI.NoSpritePanel(parent, "Panel_Wing", new FVector4(1280f, 720f, 640f, -356f));

        //使用成就系统追踪
        mTrackArg = new CTrackItem.TrackArg(0, UIBaseSystem.Instance, BaseSystemTabType.WingTab);

        #region 主面板
        mUi.Panel_Main = new FUIPanel(mUi.Panel_Base.GetAnchor(UIWidget.Pivot.TopLeft),
                                       "Panel_Main", 5003);
        mUi.Panel_Main.LocalScal = new Vector3(1250, 602, 0);
        mUi.Panel_Main.LocalPosition = new Vector3(0, -50f, 0);
        #region 分隔线 横线
        FUISprite mUndkleftLine = FUISprite.Create(mUi.Panel_Main.GetAnchor(UIWidget.Pivot.TopRight), 5005);
        mUndkleftLine.LocalScal = new Vector3(mUi.Panel_Main.LocalScal.x - 20, 46, 0);
        mUndkleftLine.LocalPosition = new Vector3(0, -22, mUndkleftLine.LocalPosition.z);
        #endregion
        #endregion


        #region 左面板
        FUIPanel mLeftPanel = new FUIPanel(mUi.Panel_Main.GameObj, "Panel_Left", 5004);
        mLeftPanel.LocalScal = new Vector3(750, 550, 0);
        mLeftPanel.LocalPosition = new Vector3(-230, 6, 0);
        // The collider lets the left panel receive drag events, which OnDarg turns into rotation
        // of the preview avatar.
        mLeftPanel.AddCollider();
        mLeftPanel.AddEvent(FEventType.OnDrag, OnDarg);
        #region 左表头
        UIPanel aLeftHeaderPanel = FUITool.GetAPanel(mLeftPanel.GameObj, "Panel_Header");
        aLeftHeaderPanel.transform.localPosition = new Vector3(40, 230f, -250f);
        FUISprite LeftHeaderSprite = FUISprite.Create(aLeftHeaderPanel.gameObject, 3059, new FVector2(-35, 0));
        LeftHeaderSprite.LocalScal = new Vector3(300, 60, 0);
        mUi.Label_LeftHeader = new FUILabel(aLeftHeaderPanel.gameObject,
                                                "Name", 11101415, new FVector2(-54, 0));
        FUISprite LeftStageBg = FUISprite.Create(aLeftHeaderPanel.gameObject, 2091, new FVector2(50, 0));
        LeftStageBg.LocalScal = new Vector3(62, 115, 1);
        mUi.Label_LeftStage = new FUILabel(aLeftHeaderPanel.gameObject,
                                                "Stage", 11111415, new FVector2(50, 24), UIWidget.Pivot.TopRight);
        #endregion

        //表现角色
        if (mEActor != null)
        {
            // When the UI is rebuilt, the previous preview actor is despawned first so only one
            // copy of the role is shown.
            AssetManager<ActorManager>.Instance.ReqDespawn(mEActor);
            mEActor = null;
        }
        mEActor = new EActor(LSingleton<MRole>.Instance.eRole);
        // The preview copy of the role is drawn at 1.25 times its avatar scale.
        mEActor.avatar.scale *= 1.25f;
        AssetManager<ActorManager>.Instance.UISpawn(mEActor,
                                                    mLeftPanel.transform,
                                                    new Vector2(0, -160),
                                                    new Vector3(0, 175, 0f));

        //祝福进度条
        mUi.Label_ExpType = new FUILabel(mLeftPanel.GameObj,
                                        LSingleton<MCsv>.Instance.Str("exp"), 11101815, new FVector2(-235, -208));

        FUI.SpriteWithId(mLeftPanel.GameObj, 2073, UIWidget.Pivot.Center, new FVector4(420, 42, -190, -210));

        // A horizontal filled sprite over the background bar. Refresh and the animation set its
        // FillAmount as a ratio from 0 to 1.
        mUi.Sprite_Exp = FUI.SpriteWithId(mLeftPanel.GameObj, 1014, UIWidget.Pivot.Center, new FVector4(410, 24, -186, -210));
        mUi.Sprite_Exp.Type = UISprite.Type.Filled;
        mUi.Sprite_Exp.FillDirection = UISprite.FillDirection.Horizontal;
        mUi.Label_Exp = new FUILabel(mLeftPanel.GameObj,
                                                "1 / 1", 12102315, new FVector2(0, -211));

        //cache
        mBlessClear = (int)LSingleton<MCsv>.Instance.Cost(MCsv.Cost_Bless);

        mUi.Label_Bless1 = new FUILabel(mLeftPanel.GameObj, LSingleton<MCsv>.Instance.Str("Wing_Bless1"), 10102015,
                        new FVector2(0, -175));

        mUi.Label_Bless2 = new FUILabel(mLeftPanel.GameObj, LSingleton<MCsv>.Instance.Str("Wing_Bless2"), 10101815,
                        new FVector2(0, -245));
        #region 底
        // Both arrows share OnPreview. The event argument false steps back a stage and true steps
        // forward.
        mUi.Button_Prev = new FUIButton(mLeftPanel.GameObj, 3062, "");
        mUi.Button_Prev.LocalScal = new Vector3(63, 74, 1);
        mUi.Button_Prev.LocalPosition = new Vector3(-340, 0, mUi.Button_Prev.LocalPosition.z);
        mUi.Button_Prev.AddEvent(FEventType.OnClick, OnPreview, false);
        mUi.Button_Next = new FUIButton(mLeftPanel.GameObj, 3063, "");
        mUi.Button_Next.LocalScal = new Vector3(63, 74, 1);
        mUi.Button_Next.LocalPosition = new Vector3(340, 0, mUi.Button_Next.LocalPosition.z);
        mUi.Button_Next.AddEvent(FEventType.OnClick, OnPreview, true);

        FUIButton tipsButton = new FUIButton(mLeftPanel.GameObj, 3060, "");
        tipsButton.LocalPosition = new Vector3(-330, 230f, tipsButton.LocalPosition.z);

        tipsButton.AddEvent(FEventType.OnClick, OnTips, true);

        // The wear button sends mCurStage, the stage whose wing the avatar is currently showing.
        mUi.Button_Select = new FUIButton(mLeftPanel.GameObj, 3141,
                                    3138, LSingleton<MCsv>.Instance.Str("Wing_Select"), 10102315);
        mUi.Button_Select.Label.LocalPosition = new Vector3(80, 0, 0);
        mUi.Button_Select.BoxCollider.size = new Vector3(80, 80, 0);
        mUi.Button_Select.LocalPosition = new Vector3(140, 230, 0);
        mUi.Button_Select.AddEvent(FEventType.OnClick, OnCheckBoxSelect, true);
        #endregion
        #endregion


        #region 右面板
        FUIPanel mRightPanel = new FUIPanel(mUi.Panel_Main.GameObj, "Panel_Right", 5004);
        mRightPanel.LocalScal = new Vector3(450, 550, 0);
        mRightPanel.LocalPosition = new Vector3(380, 6, 0);
        mUi.Label_LevelMax = new FUILabel(mRightPanel.GameObj,
                                                "LvMax", 10102015, new FVector2(210, 250), UIWidget.Pivot.Right);
        FUISprite LvSprite = FUISprite.Create(mRightPanel.GameObj, 6036);
        LvSprite.LocalPosition = new Vector3(0, 180, LvSprite.LocalPosition.z);
        mUi.Label_Level = new FUILabel(mRightPanel.GameObj,
                                                "Lv", 11102315, new FVector2(-92, 180), UIWidget.Pivot.Right);
        mUi.Label_RightHeader = new FUILabel(mRightPanel.GameObj,
                                                "Name", 11101415, new FVector2(-6.5f, 180));
        mUi.Label_RightStage = new FUILabel(mRightPanel.GameObj,
                                            "Stage", 11111415, new FVector2(100, 204), UIWidget.Pivot.TopRight);
        FUISprite RightStageBg = FUISprite.Create(mRightPanel.GameObj, 2091);
        RightStageBg.LocalScal = new Vector3(62, 115, 1);
        RightStageBg.LocalPosition = new Vector3(100.5f, 185, RightStageBg.LocalPosition.z);

        #region 战斗力
        FUISprite rightCombatBg = FUISprite.Create(mRightPanel.GameObj, 1052);
        rightCombatBg.LocalPosition = new Vector3(-60, 120, rightCombatBg.LocalPosition.z);
        // Combat number built from mCombat, which is 0 until Refresh runs CalcCombat.
        mUi.Font_RightCombat = new UIFontSprite(mRightPanel.GameObj,
                              mCombat.ToString(), EFontSpriteStyle.Hurt, EFrontSprite.None, 0);
        mUi.Font_RightCombat.LocalPosition = new Vector3(-10, 118, mUi.Font_RightCombat.LocalPosition.z);
        #endregion

        //成就战力提示
        mUi.Label_CombatUp = new FUILabel(mRightPanel.GameObj,
                                                "CombatUp", 10101815, new FVector2(-92, 85), UIWidget.Pivot.Center);
        // Hidden until OnPreview shows a stage higher than the current one.
        mUi.Label_CombatUp.Active = false;

        #region 属性
        FUISprite attrsBg = FUISprite.Create(mRightPanel.GameObj, 5008, new FVector2(0, 60));
        attrsBg.LocalScal = new Vector3(445, 7, 0);
        // This label also hosts the periodic update event that drives OnShowAttrUpdate, set to
        // fire every 0.05 seconds.
        mUi.Label_Attr = new FUILabel(mRightPanel.GameObj, mAttrStr, 10102315, new FVector2(-180, 50), UIWidget.Pivot.Top);

        (mUi.Label_Attr.AddEvent(FEventType.OnUpdate, OnShowAttrUpdate) as IFOnUpdate).Times = 0.05f;
        #endregion

        #region 底
        FUISprite bottomBg = FUISprite.Create(mRightPanel.GameObj, 5008, new FVector2(0, -50));
        bottomBg.LocalScal = new Vector3(445, 7, 0);
        // Its middle sprite shows the material icon. Refresh attaches a press handler that tracks
        // where the material comes from.
        mUi.Button_Cost = new FUIButton(mRightPanel.GameObj,
                                6031, 1301001, LSingleton<MCsv>.Instance.Str("Cost"), 10101815);

        mUi.Button_Cost.LocalScal = new Vector3(90, 90, 1);
        mUi.Button_Cost.LocalPosition = new Vector3(-70, -110, mUi.Button_Cost.LocalPosition.z);
        mUi.Button_Cost.Label.LocalPosition = new Vector3(-90, 0, mUi.Button_Cost.Label.LocalPosition.z);

        mUi.Label_Cost = new FUILabel(mRightPanel.GameObj,
                            "Cost", 10102315, new FVector2(-10, -110), UIWidget.Pivot.Center);

        FUISprite bottomClearBg = FUISprite.Create(mRightPanel.GameObj, 5008, new FVector2(0, -165));
        bottomClearBg.LocalScal = new Vector3(445, 7, 0);

        mUi.Button_Up = new FUIButton(mRightPanel.GameObj,
                                    3072, 3023, "Up", 11111511);

        mUi.Button_Up.LocalPosition = new Vector3(-110, -210, mUi.Button_Up.LocalPosition.z);
        // Both buttons call OnUp. The argument false means a single attempt and true means the
        // batch (auto) attempt.
        mUi.Button_Up.AddEvent(FEventType.OnClick, OnUp, false);

        mUi.Button_Up.MiddleSprite.LocalPosition = new Vector3(-60, 0, mUi.Button_Up.MiddleSprite.LocalPosition.z);

        mUi.Button_AutoUp = new FUIButton(mRightPanel.GameObj,
                                            3072, 3023, "AutoUp", 11111511);
        mUi.Button_AutoUp.LocalPosition = new Vector3(115, -210, mUi.Button_AutoUp.LocalPosition.z);
        // Its label text is replaced on each Refresh with the auto-level, auto-stage or "x10"
        // text.
        mUi.Button_AutoUp.AddEvent(FEventType.OnClick, OnUp, true);
        mUi.Button_AutoUp.MiddleSprite.LocalPosition = new Vector3(-60, 0, mUi.Button_AutoUp.MiddleSprite.LocalPosition.z);

        // For English text the auto button's label is right-pivoted and moved to fit.
        if (SConfig.IsEN())
        {
            mUi.Button_AutoUp.Label.Pivot = UIWidget.Pivot.Right;
            mUi.Button_AutoUp.Label.LocalPosition = new Vector3(82, 0);
        }

        //每天 剩余升級 xxx/xx（xx為vip等級增加）
        //每天 剩余进阶 xxx/xx（xx为vip等级增加，剩余0不能在升阶了）
        //每天 剩餘升級 xxx/xx（xx為vip等級增加）
        mCsvVip = LSingleton<MCsv>.Instance.Get<ECsvVip>(LSingleton<MVip>.Instance.mLv, true);

        // Both slots start as the VIP daily cap privilege18. In level-up mode Refresh overwrites
        // slot 0 with the count that remains.
        mVipStr[0] = mVipStr[1] = mCsvVip.privilege18.ToString();

        mUi.Label_Vip = new FUILabel(mRightPanel.GameObj,
                                        LSingleton<MCsv>.Instance.Str("Wing_Vip1", mVipStr), 15101815,
                                        new FVector2(0, -250f));


        #endregion
        #endregion

        //process
        if (LSingleton<MWing>.Instance.TheEWing != null)
        {
            // When wing data is already loaded, the panel is filled at once and the displayed wing
            // is seeded from it.
            Refresh(true);
        }
        else
        {
            // Without wing data only a request is sent, so the widgets keep their placeholder
            // texts.
            LSingleton<CWing>.Instance.ReqGet();
        }

        return mUi.Panel_Base.GameObj;
    }

    /// <summary>
    /// Rebuilds every widget from MWing.TheEWing. With first set it also seeds mCurEWing and the
    /// avatar. Otherwise it compares the previous displayed state in mCurEWing with the new state
    /// to set up attribute ticking, the stage-up popup and the effect.
    /// </summary>
    public void Refresh(bool first = false)
    {
        if (mUi == null)
        {
            return;
        }

        if (first)
        {
            // Only the first call seeds the displayed state. Later calls need the old mCurEWing to
            // detect level and stage changes below.
            mCurEWing = new EWing(LSingleton<MWing>.Instance.TheEWing);
        }
        // Any stage being browsed with the arrows is dropped, so previewing starts again from the
        // real stage.
        mPreviewOffset = 0;

        mTmpEWing = new EWing(LSingleton<MWing>.Instance.TheEWing);

        // A missing stage or level row logs an error and returns early, leaving the widgets as
        // they were and mCurEWing unchanged.
        mCsvWingStage = LSingleton<MCsv>.Instance.Get<ECsvWingStage>(mTmpEWing.stage);
        if (mCsvWingStage == null)
        {
            LUtil.LogError("ECsvWingStage Error id:" + mTmpEWing.stage);
            return;
        }

        // Example: with lvMax 10, level 9 gives level-up mode and level 10 gives stage-up mode.
        mIsUpLevel = mTmpEWing.level < mCsvWingStage.lvMax; //true 升级 false 提升阶级

        // Level rows are keyed by stage and level together through MWing.WingLevelID.
        uint key = MWing.WingLevelID(mTmpEWing.stage, mTmpEWing.level);
        mCsvWingLevel = LSingleton<MCsv>.Instance.Get<ECsvWingLevel>(key);
        if (mCsvWingLevel == null)
        {
            LUtil.LogError("ECsvWingLevel Error id:" + mTmpEWing.level);
            return;
        }

        // Combat and attribute text come from the current level row's attributes.
        CalcCombat(mCsvWingLevel.attr, out mCombat, out mAttrStr);

        mUi.Font_RightCombat.Content = mCombat.ToString();

        mUi.Label_Attr.text = mAttrStr;

        // 基本属性
        mUi.Label_Level.text = LSingleton<MCsv>.Instance.Str("level_info", mTmpEWing.level.ToString());

        mUi.Label_LevelMax.text = LSingleton<MCsv>.Instance.Str("level_max", mCsvWingStage.lvMax.ToString());

        mUi.Label_RightHeader.text = mCsvWingStage.name;

        mUi.Label_RightStage.text = mCsvWingStage.stageName;

        mUi.Label_LeftHeader.text = mCsvWingStage.name;

        mUi.Label_LeftStage.text = mCsvWingStage.stageName;

        Color costColor = Color.white;
        float expPercent = 1.0f;
        string costStr = null;
        string buttonUpStr = null;
        string buttonAutoUpStr = null;
        string expTypeStr = null;
        string expStr = null;
        // Level-up mode costs one item per attempt, limited each day by the VIP privilege18 count.
        if (mIsUpLevel) //升级
        {
            buttonUpStr = LSingleton<MCsv>.Instance.Str("up_level");
            buttonAutoUpStr = LSingleton<MCsv>.Instance.Str("auto_up_level");
            expTypeStr = LSingleton<MCsv>.Instance.Str("exp");
            expStr = mTmpEWing.exp + " / " + mCsvWingLevel.exp;

            // Example: exp 30 of 120 gives a bar fill of 0.25.
            expPercent = (float)mTmpEWing.exp / (float)mCsvWingLevel.exp;

            mVipStr[0] = (mCsvVip.privilege18 - mTmpEWing.times).ToString();
            mUi.Label_Vip.text = LSingleton<MCsv>.Instance.Str("Wing_Vip1", mVipStr);

            mCsvItem = LSingleton<MCsv>.Instance.Get<ECsvItem>(mCsvWingStage.itemLvUp);
            mUi.Button_Cost.MiddleSprite.Active = true;
            mUi.Button_Cost.MiddleSprite.IconId = mCsvItem.icon;
            
            // The old press handler is destroyed before a new one is added with the current
            // material's track id.
            GameObject.Destroy(mUi.Event_Cost as Object);
            mTrackArg.trackId = mCsvWingStage.itemLvUp;
            mUi.Event_Cost = mUi.Button_Cost.AddEvent(FEventType.OnPress, LSingleton<CTrackItem>.Instance.OnTrackIitemPress, mTrackArg);

            mCostNum = 1;
            // The number owned is read from the package. It is both shown and used by OnUp to
            // decide whether items can pay.
            mCostTotal = (uint)LSingleton<CPackage>.Instance.GetItemNum((int)mCsvItem.id);
            costStr = mCsvItem.name + " ( " + mCostTotal + " / " + mCostNum + " )";
            if (mCostTotal < mCostNum)
            {
                costColor = Color.red;
            }

            // Diamonds are offered only when items are short and daily attempts remain. Otherwise
            // mode stays Item, and OnUp redirects to tracking when items are short.
            if (mCostNum > mCostTotal && mTmpEWing.times < mCsvVip.privilege18)
            {
                mKind = Kind.Diamond;

                mUi.Button_Up.MiddleSprite.Active = mUi.Button_AutoUp.MiddleSprite.Active = true;
                mCost = mCsvWingStage.costLvUp;

                // The batch size is the remaining daily attempts, capped at 10, then capped by
                // affordability. Example: cap 20 and 5 used gives 15, then 10; with 300 diamonds
                // at cost 50, can is 6, so the batch is 6.
                mCostTimes = mCsvVip.privilege18 - mTmpEWing.times;
                mCostTimes = mCostTimes < 10 ? mCostTimes : 10;

                uint can = LSingleton<MRole>.Instance.eEconomy.diamond / mCost;
                mCostTimes = mCostTimes < can ? mCostTimes : can;

                // The button text becomes the per-attempt diamond price, padded with spaces; its
                // middle sprite was made visible just above.
                buttonUpStr = "    " + mCost;
                buttonAutoUpStr = LSingleton<MCsv>.Instance.Str("up_level10", mCostTimes.ToString());
            }
            else
            {
                mKind = Kind.Item;
                mUi.Button_Up.MiddleSprite.Active = mUi.Button_AutoUp.MiddleSprite.Active = false;
            }

            mUi.Button_Up.Enable = true;
            mUi.Button_AutoUp.Enable = true;

            mUi.Label_Bless1.Active = false;

            mUi.Label_Bless2.Active = false;
        }
        else //阶级
        {
            buttonUpStr = LSingleton<MCsv>.Instance.Str("up_stage");
            buttonAutoUpStr = LSingleton<MCsv>.Instance.Str("auto_up_stage");
            expTypeStr = LSingleton<MCsv>.Instance.Str("bless");

            // The blessing bar is out of 10000. Values at or above 10000 show as full.
            if (mTmpEWing.showPro < 10000)
            {
                expStr = mTmpEWing.showPro + " / 10000";
                expPercent = (float)mTmpEWing.showPro / 10000;
            }
            else
            {
                expStr = "10000 / 10000";
                expPercent = 1.0f;
            }
            mUi.Label_Vip.text = LSingleton<MCsv>.Instance.Str("Wing_Vip2");
            // An itemStageUp of 0 marks the last stage, the same test UpdatePreview uses to
            // disable the next arrow.
            if (mCsvWingStage.itemStageUp != 0)//后面有
            {
                mCsvItem = LSingleton<MCsv>.Instance.Get<ECsvItem>(mCsvWingStage.itemStageUp);
                mUi.Button_Cost.MiddleSprite.Active = true;
                mUi.Button_Cost.MiddleSprite.IconId = mCsvItem.icon;
                
                GameObject.Destroy(mUi.Event_Cost as Object);
                mTrackArg.trackId = mCsvWingStage.itemStageUp;
                mUi.Event_Cost = mUi.Button_Cost.AddEvent(FEventType.OnPress, LSingleton<CTrackItem>.Instance.OnTrackIitemPress, mTrackArg);

                // Stage-up needs the stage's num items per attempt, and diamond attempts here have
                // no VIP daily limit.
                mCostNum = mCsvWingStage.num;
                mCostTotal = (uint)LSingleton<CPackage>.Instance.GetItemNum((int)mCsvItem.id);
                costStr = mCsvItem.name + " ( " + mCostTotal + " / " + mCostNum + " )";
                if (mCostTotal < mCostNum)
                {
                    costColor = Color.red;
                }

                if (mCostNum > mCostTotal)
                {
                    mKind = Kind.Diamond;

                    mUi.Button_Up.MiddleSprite.Active = mUi.Button_AutoUp.MiddleSprite.Active = true;
                    mCost = mCsvWingStage.costStageUp;

                    // The diamond batch starts at 10 and is then capped by how many attempts the
                    // diamonds can pay for.
                    mCostTimes = 10;


                    uint can = LSingleton<MRole>.Instance.eEconomy.diamond / mCost;
                    mCostTimes = mCostTimes < can ? mCostTimes : can;

                    buttonUpStr = "    " + mCost;
                    buttonAutoUpStr = LSingleton<MCsv>.Instance.Str("up_stage10", mCostTimes.ToString());
                }
                else
                {
                    mKind = Kind.Item;
                    mUi.Button_Up.MiddleSprite.Active = mUi.Button_AutoUp.MiddleSprite.Active = false;
                }
                mUi.Button_Up.Enable = true;
                mUi.Button_AutoUp.Enable = true;
            }
            else //现在已经开启所有阶级
            {
                // On the last stage there is nothing to buy. The cost label is cleared, the track
                // handler removed and both buttons disabled.
                mUi.Button_Cost.MiddleSprite.Active = false;
                mUi.Button_AutoUp.MiddleSprite.Active = false;
                GameObject.Destroy(mUi.Event_Cost as Object);
                mCostNum = 0;
                // A total of 1 against a need of 0 keeps the cost from counting as short.
                mCostTotal = 1;
                costStr = string.Empty;

                mUi.Button_Up.Enable = false;
                mUi.Button_AutoUp.Enable = false;
            }

            mUi.Label_Bless1.Active = true;

            // The second blessing line appears only above the stage threshold MCsv.Cost_Clear. It
            // shows the days left: with mBlessClear 3 and days 1 it shows 2.
            if (mTmpEWing.stage > LSingleton<MCsv>.Instance.Cost(MCsv.Cost_Clear))
            {
                mUi.Label_Bless2.Active = true;
                mUi.Label_Bless2.text = LSingleton<MCsv>.Instance.Str("Wing_Bless2", (mBlessClear - mTmpEWing.days).ToString());
            }
            else
            {
                mUi.Label_Bless2.Active = false;
            }
        }

        mUi.Label_Cost.text = costStr;
        mUi.Label_Cost.color = costColor;

        mUi.Sprite_Exp.FillAmount = expPercent;
        mUi.Label_Exp.text = expStr;

        mUi.Label_ExpType.text = expTypeStr;

        mUi.Button_Up.Label.text = buttonUpStr;
        mUi.Button_AutoUp.Label.text = buttonAutoUpStr;

        //面板按钮状态刷新
        UpdatePreview(mCsvWingStage);

        //上面属性全部刷新 仅仅是展示层 刷数据体没变
        if (first)
        {
            // On the first fill the avatar shows the current stage's wing and the wear button
            // state is set.
            UpdateAvatar(mCsvWingStage);
        }
        else
        {
            // After a level change, mAttr starts from the old level's attributes so the animation
            // can tick them up to the new values.
            if (mCurEWing.level != mTmpEWing.level)
            {
                key = MWing.WingLevelID(mCurEWing.stage, mCurEWing.level);
                ECsvWingLevel temp = LSingleton<MCsv>.Instance.Get<ECsvWingLevel>(key);
                mAttr = temp.attr; //升级后 属性变量为 升级前的
            }

            // After a stage change, the attributes restart from the old level, the avatar switches
            // to the new wing, the combat-up hint is hidden and the stage-up popup and effect
            // play.
            if (mCurEWing.stage != mTmpEWing.stage)
            {
                key = MWing.WingLevelID(mCurEWing.stage, mCurEWing.level);
                ECsvWingLevel temp = LSingleton<MCsv>.Instance.Get<ECsvWingLevel>(key);
                mAttr = temp.attr; //升阶后 属性变量为 升阶前的
                UpdateAvatar(mCsvWingStage);

                mUi.Label_CombatUp.Active = false;

                ShowResult(Result.UpStage);
                ShowFx();
            }
        }
        // The server state becomes the displayed state, the base for the next comparison.
        mCurEWing = new EWing(mTmpEWing);//将现在的阶级记录下来
    }

    /// <summary>
    /// Starts the upgrade animation from per-attempt results. Each entry is spread over
    /// UpdateIndexMax ticks: 5 in level mode, 10 in stage mode. Setting mUpdateIndex to that
    /// maximum makes the first tick read entry 0 at once. A null or empty list just refreshes. The
    /// mode used is the one set by the last Refresh.
    /// </summary>
    public void Refresh(List<uint> list)
    {
        if (list == null || list.Count == 0)
        {
            Refresh(false);
            return;
        }

        mExpList = list;
        if (mIsUpLevel)
        {
            UpdateIndexMax = 5;
        }
        else
        {
            UpdateIndexMax = 10;
        }

        mShowUpdate = true;
        mUpdateIndex = UpdateIndexMax;
        index = 0;
    }

    /// <summary>
    /// Spawns an effect on the base panel that lasts the given number of seconds.
    /// </summary>
    public void ShowFx(float time = 1)
    {
        mStageUpFx = AssetHandler.Create(85, new Vector3(-245, 0, -317), Vector3.zero, mUi.Panel_Base.transform, time);
        AssetManager<FxManager>.Instance.ReqSpawn(mStageUpFx);
    }

    /// <summary>
    /// Builds a short-lived popup panel for a crit (sprite plus number), a level-up or a stage-up.
    /// OnTweenFinish destroys the panel when its animation ends.
    /// </summary>
    private void ShowResult(Result res, int value = 0)
    {
        if (mUi == null)
        {
            return;
        }

        UIPanel aPanel = FUITool.GetAPanel(mUi.Panel_Base.GameObj, "ShowResult");
        aPanel.transform.localPosition = new Vector3(-200f, -100f, -550f);

        GameObject _tGameObject = FUITool.AddEmptyObject(aPanel.gameObject, "UIAnimation");
        switch (res)
        {
            case Result.Crit:
                {
                    FUISprite _tFUISprite = FUISprite.Create(_tGameObject, 1121);
                    _tFUISprite.LocalPosition = new Vector3(-80f, 0f, _tFUISprite.LocalPosition.z);
                    UIFontSprite _tUIFontSprite = new UIFontSprite(_tGameObject, value.ToString(), EFontSpriteStyle.HPGood, EFrontSprite.None, 0);
                    break;
                }
            case Result.UpLevel:
                {
                    FUISprite.Create(_tGameObject, 1122);
                    break;
                }
            case Result.UpStage:
                {
                    FUISprite.Create(_tGameObject, 1123);
                    break;
                }
            default: break;
        }

        FUITool.UIAnimation(_tGameObject.transform, 8, OnTweenFinish, aPanel.gameObject);
    }

    /// <summary>
    /// Tween callback. The argument is the popup's panel object, destroyed here so repeated results
    /// do not pile up.
    /// </summary>
    private void OnTweenFinish(UITweener tween, object arg)
    {
        GameObject obj = (GameObject)arg;
        if (obj != null)
        {
            GameObject.DestroyImmediate(obj);
        }
    }

    /// <summary>
    /// Called every 0.05 s while mShowUpdate is set. Every UpdateIndexMax ticks it reads the next
    /// mExpList entry and counts one item as used. In level mode an entry is a multiplier of the
    /// stage's exp: entry 2 with stage exp 20 shows a crit of 40 and adds 8 on each of 5 ticks. In
    /// stage mode an entry of 500 adds 50 on each of 10 ticks. When both the exp and the attribute
    /// phases end, it stops and calls Refresh().
    /// </summary>
    private void OnShowAttrUpdate(object obj, object args, object n)
    {
        if (mUi == null)
        {
            return;
        }

        if (!mShowUpdate)
        {
            return;
        }

        if (mUpdateIndex == UpdateIndexMax)
        {
            if (index < mExpList.Count)
            {
                mIsShowExp = true;
                // The shown item count drops by one attempt's cost per entry and stops at zero
                // instead of wrapping.
                if (mCostTotal >= mCostNum)
                {
                    mCostTotal -= mCostNum;
                }
                mUi.Label_Cost.text = mCsvItem.name + " ( " + mCostTotal + " / " + mCostNum + " )";

                exp = mExpList[index];
                if (mIsUpLevel)
                {
                    if (exp > 1)
                    {
                        ShowResult(Result.Crit, (int)(mCsvWingStage.exp * (int)exp));
                    }

                    exp = mCsvWingStage.exp * exp / UpdateIndexMax;
                }
                else
                {
                    // Here mUpdateIndex still equals UpdateIndexMax, because it is reset only
                    // below, so the entry is split evenly across the coming ticks.
                    exp = exp / mUpdateIndex; 
                }
            }
            else
            {
                // Once every entry has been read, the exp phase ends. The attribute phase may
                // still be running.
                mIsShowExp = false;
            }

            // Resetting to 0 and then adding 1 gives the entry ticks 1 to UpdateIndexMax before
            // the next entry is read.
            mUpdateIndex = 0;

            ++index;
        }
        ++mUpdateIndex;

        if (mIsShowExp)
        {
            string expStr;
            float percent = 1.0f;
            if (mIsUpLevel)
            {
                // When the displayed exp reaches the level's threshold, mAttr takes a copy of that
                // level's attributes as the start values for ticking.
                mCurEWing.exp += (uint)exp;
                if (mCurEWing.exp >= mCsvWingLevel.exp)
                {
                    mAttr = mCsvWingLevel.attr != null ? new Dictionary<CsvKey, int>(mCsvWingLevel.attr) : null;
                    mIsShowAttr = true;

                    // Below lvMax the displayed level goes up, exp restarts at 0, and mUpdateIndex
                    // is set so the next tick reads the next entry, dropping this entry's
                    // remaining ticks. The next level's row becomes the target.
                    if (mCurEWing.level < mCsvWingStage.lvMax)
                    {
                        mUpdateIndex = UpdateIndexMax;
                        mCurEWing.exp = 0;
                        ++mCurEWing.level;

                        uint key = MWing.WingLevelID(mCurEWing.stage, mCurEWing.level);
                        mCsvWingLevel = LSingleton<MCsv>.Instance.Get<ECsvWingLevel>(key); //重新获取等级

                        mUi.Label_Level.text = LSingleton<MCsv>.Instance.Str("level_info", mCurEWing.level.ToString());

                        ShowResult(Result.UpLevel);
                    }
                }
                expStr = mCurEWing.exp + " / " + mCsvWingLevel.exp;

                percent = (float)mCurEWing.exp / (float)mCsvWingLevel.exp;
            }
            else
            {
                // Blessing progress builds up in showPro, and the display caps at 10000.
                mCurEWing.showPro += (uint)exp;

                if (mCurEWing.showPro < 10000)
                {
                    expStr = mCurEWing.showPro + " / 10000";

                    percent = (float)mCurEWing.showPro / 10000;
                }
                else
                {
                    expStr = "10000 / 10000";

                    percent = 1.0f;
                }
            }

            mUi.Sprite_Exp.FillAmount = percent;
            mUi.Label_Exp.text = expStr;
        }


        // On each tick, every attribute still below the level row's value rises by 1, or by 5 for
        // hpmax. Example: hpmax 1000 toward 1012 goes 1005, 1010, 1015. The phase ends on the
        // first tick where nothing rose.
        if (mIsShowAttr)
        {
            bool isExit = true;
            //属性叠加
            if (mAttr == null)
            {
                mAttr = new Dictionary<CsvKey, int>();
            }

            if (mCsvWingLevel.attr != null)
            {
                int currValue;
                foreach (var v in mCsvWingLevel.attr)
                {
                    if (!mAttr.TryGetValue(v.Key, out currValue))
                    {
                        // An attribute that is new in this level starts from 0 in the animated
                        // set.
                        currValue = mAttr[v.Key] = 0;
                    }

                    if (currValue < v.Value)
                    {
                        if (v.Key == CsvKey.hpmax)
                        {
                            mAttr[v.Key] = mAttr[v.Key] + 5;
                        }
                        else
                        {
                            mAttr[v.Key] = mAttr[v.Key] + 1;
                        }

                        isExit = false;
                    }
                }
            }

            // Combat and attribute text are recalculated from the animated values every tick, so
            // they climb along with the attributes.
            CalcCombat(mAttr, out mCombat, out mAttrStr);
            mUi.Font_RightCombat.Content = mCombat.ToString();
            mUi.Label_Attr.text = mAttrStr;

            if (isExit)
            {
                mIsShowAttr = false;
            }
        }

        if ((!mIsShowExp) && (!mIsShowAttr))
        {
            mShowUpdate = false;
            // The final Refresh reads the server state again and compares it with the animated
            // mCurEWing.
            Refresh();
        }
    }

    /// <summary>
    /// Stage id 1 is treated as the first stage and an itemStageUp of 0 as the last, so the arrows
    /// are disabled at each end.
    /// </summary>
    private void UpdatePreview(ECsvWingStage csvWingStage)
    {
        //切换前置
        mUi.Button_Prev.Enable = csvWingStage.id != 1;
        //切换后置
        mUi.Button_Next.Enable = csvWingStage.itemStageUp != 0;
        //选择翅膀按钮放在updateModel那里
    }

    /// <summary>
    /// Shows the given stage's wing on the preview actor, using the wing array indexed by the
    /// role's job. It also records that stage in mCurStage for the wear button.
    /// </summary>
    private void UpdateAvatar(ECsvWingStage csvWingStage)
    {
        //展示选择的翅膀
        mCurStage = csvWingStage.id;
        int job = LSingleton<MRole>.Instance.eActor.job;

        //切换翅膀怪物Avatar展示
        mEActor.avatar.Pendant.id = csvWingStage.wing[job];
        AssetManager<ActorManager>.Instance.UpdateAvatar(mEActor);

        //判断是否是佩戴翅膀
        if (LSingleton<MRole>.Instance.eActor.avatar.Pendant.id == mEActor.avatar.Pendant.id)
        {
            mUi.Button_Select.BoxCollider.enabled = false;
            mUi.Button_Select.MiddleSprite.Active = true;
            mUi.Button_Select.Enable = true;
        }
        else
        {
            mUi.Button_Select.BoxCollider.enabled = true;
            mUi.Button_Select.MiddleSprite.Active = false;
            mUi.Button_Select.Enable = csvWingStage.id <= mTmpEWing.stage;
        }
    }

    /// <summary>
    /// Static. It turns an attribute map into a combat value through SCommon.CalcCombat for the
    /// role's career, and into display text. Null attributes give 0 and an empty string.
    /// </summary>
    public static void CalcCombat(Dictionary<CsvKey, int> attr, out uint combat, out string attrStr)
    {
        combat = 0;
        attrStr = string.Empty;

        if (attr != null)
        {
            int i = 0;
            // Values are placed by the CsvKey number into a 17-slot array, so every key used must
            // be below 17. Keys that are missing stay 0.
            float[] attrs = new float[17];
            foreach (var v in attr)
            {
                attrs[(int)v.Key] = v.Value;
                //格式化显示
                if (i == 1 || i == 3)
                {
                    attrStr += "\n\t";
                }
                attrStr += LSingleton<MCsv>.Instance.Str(v.Key.ToString()) + ":" + string.Format("{0,8}", v.Value) + "     ";
                ++i;
            }
            combat += (uint)SCommon.CalcCombat((SCommon.Career)LSingleton<MRole>.Instance.eRole.career, attrs);
        }
    }

    /// <summary>
    /// Diamond mode checks that one attempt is affordable, then asks for confirmation of mCost
    /// times the count, where the count is mCostTimes for auto and 1 otherwise. Item mode asks for
    /// the whole stock for auto, or one attempt's cost otherwise. It redirects to tracking when the
    /// stock is short or the count is 0. Both buttons stay disabled until the next Refresh.
    /// </summary>
    private void OnUp(object obj, object args, object backargs)
    {
        bool isAuto = (bool)args;
        uint level = 0;
        if (mKind == Kind.Diamond)
        {
            if (!SCommon.MoneyCostEnough(SCommon.Money.diamond, (int)mCost))
            {
                return;
            }

            level = (uint)(isAuto ? mCostTimes : 1);

            string hint;
            if (mIsUpLevel)
            {
                hint = LSingleton<MCsv>.Instance.Str("Wing_Sure1", (mCost * level).ToString(), level.ToString());
            }
            else
            {
                hint = LSingleton<MCsv>.Instance.Str("Wing_Sure2", (mCost * level).ToString(), level.ToString());
            }


            //弹出询问框
            CYDATO.ErrorSingleton<UIHintWindow>.Instance.CreateHintWindow(hint, OnSureUp, level, null, "", "", "", NoMoreTipType.Wing);

        }
        else
        {
            level = isAuto ? mCostTotal : mCostNum;

            //材料小于消耗材料数量 跳转
            if (mCostTotal < level || level == 0)
            {
                LSingleton<CTrackItem>.Instance.Track(mTrackArg.trackId);
                return;
            }
            else
            {
                if (mIsUpLevel)
                {
                    LSingleton<CWing>.Instance.ReqUpLevel(level, (int)mKind);
                }
                else
                {

                    LSingleton<CWing>.Instance.ReqUpStage(level, (int)mKind);
                }

                mUi.Button_Up.Enable = false;
                mUi.Button_AutoUp.Enable = false;
            }
        }
    }

    /// <summary>
    /// The dialog callback. A true isPress means the dialog was cancelled. Otherwise it sends the
    /// level or stage request for the chosen count in the mode set when the dialog opened.
    /// </summary>
    private void OnSureUp(object obj, object arg, object isPress)
    {
        //如果是取消
        if ((bool)isPress) return;
        uint level = (uint)arg;

        if (mIsUpLevel)
        {
            LSingleton<CWing>.Instance.ReqUpLevel(level, (int)mKind);
        }
        else
        {

            LSingleton<CWing>.Instance.ReqUpStage(level, (int)mKind);
        }
        mUi.Button_Up.Enable = false;
        mUi.Button_AutoUp.Enable = false;
    }

    /// <summary>
    /// Offset from the real stage to the stage being previewed. Refresh resets it to 0.
    /// </summary>
    private int mPreviewOffset = 0;

    /// <summary>
    /// Steps the preview one stage away from stage plus offset. Example: at stage 3 with offset 0,
    /// forward looks up stage 4 and the offset becomes 1. If no row exists, nothing changes. For a
    /// stage above the current one it shows the combat gain of that stage's level 0 over mCombat.
    /// </summary>
    private void OnPreview(object obj, object args, object backargs)
    {
        bool isForward = (bool)args;
        ECsvWingStage csvWingStage;
        uint key;
        if (isForward)
        {
            key = (uint)(mTmpEWing.stage + mPreviewOffset + 1);
            if (!LSingleton<MCsv>.Instance.TryGetValue<ECsvWingStage>(key, out csvWingStage))
            {
                return;
            }
            ++mPreviewOffset;
        }
        else
        {
            key = (uint)(mTmpEWing.stage + mPreviewOffset - 1);
            if (!LSingleton<MCsv>.Instance.TryGetValue<ECsvWingStage>(key, out csvWingStage))
            {
                return;
            }
            --mPreviewOffset;
        }

        UpdatePreview(csvWingStage);
        UpdateAvatar(csvWingStage);
        mUi.Label_LeftHeader.text = csvWingStage.name;
        mUi.Label_LeftStage.text = csvWingStage.stageName;

        uint combat;
        string outStr;
        //需要计算预览的第一阶的战力
        if (csvWingStage.id > mCurEWing.stage)
        {
            key = MWing.WingLevelID(csvWingStage.id, 0);
            ECsvWingLevel temp = LSingleton<MCsv>.Instance.Get<ECsvWingLevel>(key);
            CalcCombat(temp.attr, out combat, out outStr);

            mUi.Label_CombatUp.Active = true;
            mUi.Label_CombatUp.text = LSingleton<MCsv>.Instance.Str("Wing_CombatUp", (combat - mCombat).ToString());
        }
        else
        {
            mUi.Label_CombatUp.Active = false;
        }
    }

    public void OnTips(object obj, object args, object backargs)
    {
        UIWingTips.Instance.CreateUI();
    }

    private void OnDarg(object obj, object arg, object d)
    {
        // The drag delta in x turns the preview actor about its vertical axis; dragging right
        // turns it the negative way.
        Vector2 delta = (Vector2)d;
        if (mEActor != null && mEActor.xform != null)
        {
            mEActor.xform.Rotate(Vector3.up, -delta.x);
        }
    }

    /// <summary>
    /// The button shows as checked and is disabled at once. The actual change of wing is left to
    /// the CWing request for the shown stage.
    /// </summary>
    private void OnCheckBoxSelect(object obj, object arg, object d)
    {
        mUi.Button_Select.BoxCollider.enabled = false;
        mUi.Button_Select.MiddleSprite.Active = true;

        LSingleton<CWing>.Instance.ReqSelect(mCurStage);
    }

    /// <summary>
    /// Stage whose wing the avatar shows, set by UpdateAvatar and sent by the wear button.
    /// </summary>
    private uint mCurStage = 0;

    #endregion

    #region 数值相关
    /// <summary>
    /// Attribute values shown during the animation. Refresh and the level-up tick set their
    /// starting point, and the attribute tick raises them toward mCsvWingLevel.attr.
    /// </summary>
    private Dictionary<CsvKey, int> mAttr = new Dictionary<CsvKey, int>(); //属性

    //UI 刷新用 最好接受消息之后 刷新自己
    private bool mShowUpdate = false;
    /// <summary>
    /// The exp phase and the attribute phase run at the same time. The animation ends only when
    /// both flags are false.
    /// </summary>
    private bool mIsShowExp = false;
    private bool mIsShowAttr = false;
    /// <summary>
    /// Tick counter within the current mExpList entry, and the position of the next entry.
    /// </summary>
    private int mUpdateIndex = 0;
    private int index = 0;
    /// <summary>
    /// Ticks per entry: 5 in level mode, 10 in stage mode.
    /// </summary>
    private int UpdateIndexMax = 10;
    /// <summary>
    /// Gain per tick for the current entry, added to exp or showPro and truncated to uint there.
    /// </summary>
    private float exp;
    #endregion
}
