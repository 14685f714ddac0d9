/*
 * Builds a full-screen window with two tabs: a 40-stage map shown four stages per page, and an
 * exchange shop that spends a stored currency field. On creation it turns off the main UI's
 * RealActive flag, and OnDestoryUI turns it back on. Switching tabs destroys the previous tab's
 * objects before the new tab is built. Both tabs read player and stage state from shared
 * singletons (MHerosoulStage, MRole, MCsv), and they send requests through CHerosoulStage and
 * CQualifying. The stage tab keeps its current page in mPageIndex, which ChooseRefresh recomputes
 * from a stage number.
 */
using System.Collections.Generic;
using UnityEngine;
using CYDATO;
using static UIBaseSystem;
public class UIHerosoulStage : UISingleton<UIHerosoulStage>
{
	private FUIPanel mMainPanel = null;
	private UILabelPage mLabelPage = null;
	/// <summary>
	/// When true, ShowChoose draws the stages from the cached MHerosoulStage data and sends no
	/// ReqInfo. Show clears it, so every fresh open starts with a request.
	/// </summary>
	public bool mJustReq = false;
	public bool mMustOpen = false;

    /// <summary>
    /// Tab to open first. OnPageChange overwrites it whenever the tab changes.
    /// </summary>
    private Page mPage = Page.CHOOSE;
    public enum Page
    {
        CHOOSE,
        EXCHAGE
    }
	///////////////////////PUBLIC////////////////////////////////////////////
	public void Show(Page page, FUIManage backUi = null,object backArg = null)
    {
        // Resets both flags before building, so earlier settings do not carry over into this open.
        mPage = page;
		mJustReq = false;
		mMustOpen = false;
		CreateUI(backUi,backArg);
    }
	/// <summary>
	/// Creation order matters: mMainPanel must exist before the tab control is parented to it, and
	/// the tab control must exist before Chacge selects the tab that matches mPage.
	/// </summary>
	protected override void OnCreateUI()
    {
        // Paired with OnDestoryUI, which sets this back to true when the window is destroyed.
        MainSingleton<UIMain>.Instance.RealActive = false;

		mMainPanel = FUI.NoSpritePanel(Center, "base boj", new FVector4(1280,720,0,0));
		CreateUiFrame();

        // Tab captions come in enum order: index 0 is CHOOSE and index 1 is EXCHAGE, so the int
        // from the tab control casts straight to Page.
        string[] itembtm = new string[2] { LSingleton<MCsv>.Instance.Str("soul_stage33"), LSingleton<MCsv>.Instance.Str("soul_stage34") };
        mLabelPage = new UILabelPage();
        mLabelPage.Create(mMainPanel.GameObj,itembtm,OnPageChange,OnClose);

        UIRes p = new UIRes(WindowParent,new UIRes.EN_RES_TYPE[] { UIRes.EN_RES_TYPE.SOUSP },new Vector2(470, 317));
        mLabelPage.Chacge((int)mPage);
    }

	#region PageManage
    /// <summary>
    /// Only one tab's content exists at a time. Both roots are torn down first, then the chosen
    /// page is rebuilt from scratch.
    /// </summary>
    private void OnPageChange(int index)
    {
		// mChooseBackPanel is not nulled here. After its root is destroyed, Unity's null
		// comparison reports its GameObj as null, so a later ChooseRefresh exits at its guard.
		if (mChooseRoot != null)
		{
			GameObject.DestroyImmediate(mChooseRoot);
			mChooseRoot = null;
		}
		// Nulling mExchangePanel makes RefreshExchange return early if it is called while the
		// stage tab is showing.
		if (mExchangePanel != null && mExchangePanel.GameObj != null)
		{
			GameObject.DestroyImmediate(mExchangePanel.GameObj);
			mExchangePanel = null;
		}
        mPage = (Page)index;

		switch ((Page)index)
        {
            case Page.CHOOSE:
                ShowChoose();
                break;
            case Page.EXCHAGE:
                ShowExchange();
                break;
        }
    }
	#endregion
    

    protected override void OnDestoryUI()
    {
        MainSingleton<UIMain>.Instance.RealActive = true;
    }

    /// <summary>
    /// Marks the close as player-initiated before tearing the window down.
    /// </summary>
    public void OnClose(object obj, object args, object backargs)
    {
        mIsPlayerClose = true;
        DestoryUI();
    }
	#region ChooseRound
    /// <summary>
    /// Parent of everything the stage tab draws. Destroying it removes the whole tab.
    /// </summary>
    private GameObject mChooseRoot = null;
    private FUIPanel mChooseBackPanel = null;
    /// <summary>
    /// Child of mChooseBackPanel that holds the per-page nodes, arrows and reward icons.
    /// ChooseRefresh replaces it on each page change.
    /// </summary>
    private GameObject mChooseRefreshObj = null;
    /// <summary>
    /// Page number from 1 to 10. Page p shows stages 4p-3 to 4p, so page 3 shows stages 9 to 12.
    /// </summary>
    private uint mPageIndex = 0;
    /// <summary>
    /// Offsets of the path dots for the node in slot 1, relative to that node's button. mPathPos2
    /// and mPathPos3 serve slots 2 and 3. Slot 0 has no path.
    /// </summary>
    private FVector2[] mPathPos1 = new FVector2[] { new FVector2(-172f, -89f), new FVector2(-150f, -47.5f), new FVector2(-116.5f, -10.5f), new FVector2(-70.5f, 10f) };
    private FVector2[] mPathPos2 = new FVector2[] { new FVector2(-196f, 135f), new FVector2(-175f, 90f), new FVector2(-147f, 49f), new FVector2(-108.5f, 22f), new FVector2(-64f, 6.5f) };
    private FVector2[] mPathPos3 = new FVector2[] { new FVector2(-172.5f, -230f), new FVector2(-120f, -226f), new FVector2(-72.5f, -204f), new FVector2(-30f, -162f), new FVector2(-16f, -110f), new FVector2(-6.5f, -67f) };

	/// <summary>
	/// Builds the static frame of the stage tab. Per-page content comes only from ChooseRefresh,
	/// which needs mChooseBackPanel to be assigned first.
	/// </summary>
	public void ShowChoose()
    {
		if (mChooseRoot != null) GameObject.DestroyImmediate(mChooseRoot);
		mChooseRoot = FUITool.AddEmptyObject(mMainPanel.GameObj, "choose");

		FUIPanel panelback = new FUIPanel(mChooseRoot,"common",5003);
		panelback.LocalScal = new Vector3(1300, 620);
		panelback.LocalPosition = new Vector3(0,-43,0);

		// The scroll group is used for its drag callback. With restriction off and drag allowed
		// even when content fits, any horizontal swipe reaches OnPackDragDirection.
		FUIScrollGroup group = new FUIScrollGroup(panelback.GameObj,new Vector2(0,12),
			new Vector4(0,12, 1300, 650),Vector2.zero,FUIScrollGroup.STYLE.NONE,true);
		group.IsRestrictWithinPanel = false;
		group.DraggablePanel.disableDragIfFits = false;
        group.OnDragDirection = OnPackDragDirection;

		mChooseBackPanel = new FUIPanel(panelback.GameObj, "back", 5004);
		mChooseBackPanel.LocalScal = new Vector3(1155, 575);
		mChooseBackPanel.LocalPosition = new Vector3(0, 5);

        FUIButton btnTips = new FUIButton(mChooseBackPanel.GameObj, 3060, "", -1);
        btnTips.LocalPosition = new Vector3(-535, 245);
        btnTips.AddEvent(FEventType.OnClick, OnTips);

        FUISprite.Create(mChooseBackPanel.GameObj, 3234, new FVector2(0, 86)).LocalScal = new Vector3(1140, 390);
		FUIButton btnReward = new FUIButton(mChooseBackPanel.GameObj,3059,LSingleton<MCsv>.Instance.Str("soul_stage17"),11101815);
        btnReward.BackSprite.LocalScal = btnReward.BackSprite.LocalScal * 0.8f;
        btnReward.LocalPosition = new Vector3(0, 260);

        new FUILabel(mChooseBackPanel.GameObj,LSingleton<MCsv>.Instance.Str("soul_stage18"), 11101815, new FVector2(-466, -200));
		new FUILabel(mChooseBackPanel.GameObj, LSingleton<MCsv>.Instance.Str("soul_stage19"), 15102015, new FVector2(-465, -231));
        FUIButton btnReset = new FUIButton(mChooseBackPanel.GameObj, 3075, 3072, LSingleton<MCsv>.Instance.Str("soul_stage20"), 11102315);
        btnReset.LocalScal = new Vector3(btnReset.LocalScal.x * 0.8f, btnReset.LocalScal.y);
        btnReset.LocalPosition = new Vector3(475, -225);
        btnReset.AddEvent(FEventType.OnClick, OnReset);

        new FUILabel(btnReset.GameObj, LSingleton<MCsv>.Instance.Str("soul_stage21"), 10102015, new FVector2(29, 55), UIWidget.Pivot.Right);

        // With fresh data, the page containing the current stage is drawn at once. Otherwise only
        // a ReqInfo is sent, and the node layout waits for a later ChooseRefresh call.
        if (mJustReq)   ChooseRefresh(LSingleton<MHerosoulStage>.Instance.mCurIndex);
        else LSingleton<CHerosoulStage>.Instance.ReqInfo();

		group.AddObject(mChooseBackPanel.GameObj);
    }
    
    /// <summary>
    /// A swipe with direction.x below -0.2 moves to the next page, and one above 0.2 moves to the
    /// previous page. Smaller horizontal components do nothing. Pages are clamped to 1 through 10.
    /// </summary>
    private void OnPackDragDirection(Vector3 direction, float power)
	{
		if (direction.x < -0.2f)
		{
			if (mPageIndex < 10)
			{
				ChangePage(++mPageIndex);
			}
		}
		else if (direction.x > 0.2f)
		{
			if (mPageIndex <= 1)
			{
				return;
			}
			ChangePage(--mPageIndex);
		}
	}
    /// <summary>
    /// Takes a 1-based stage number, not a page number. Index 7 gives page (6)/4+1 = 2, which shows
    /// stages 5 to 8.
    /// </summary>
    public void ChooseRefresh(uint index)
    {
		// The page is stored before the guard, so it updates even when nothing can be drawn yet.
		mPageIndex = (index - 1) / 4 + 1;

		if (mChooseBackPanel == null || mChooseBackPanel.GameObj == null) return;
		if (mChooseRefreshObj != null) GameObject.DestroyImmediate(mChooseRefreshObj);
		mChooseRefreshObj = FUITool.AddEmptyObject(mChooseBackPanel.GameObj, "refresh");

        // First stage on the page: page 2 gives 2*4-3 = 5.
        uint realindex = mPageIndex * 4 - 3;

		MHerosoulStage.StageInfo stageInfo = null;
		ECsvHerosoulStage csvStage = null;
		ECsvActor csvActor = null;
		FUIButton btn = null;
        // Fixed screen positions of the four nodes, in slot order 0 to 3.
        Vector3[] poss = new Vector3[] { 
            new Vector3(-380, 0),
            new Vector3(-148, 140), 
            new Vector3(100, -35),
            new Vector3(340, 193)
        };
        for (uint i = 0; i < 4; i++)
        {
            // mSoulStages is indexed by the 1-based stage number here. The click handler receives
            // that same number as its argument.
            stageInfo = LSingleton<MHerosoulStage>.Instance.mSoulStages[realindex + i];
            csvStage = LSingleton<MCsv>.Instance.Get<ECsvHerosoulStage>(stageInfo.id);
            csvActor = LSingleton<MCsv>.Instance.Get<ECsvActor>((uint)csvStage.soul1 / 100);
            btn = new FUIButton(mChooseRefreshObj, 12011,csvActor.ico, 12012,csvStage.name, 10102315);
		
            btn.MiddleSprite.LocalScal = btn.MiddleSprite.LocalScal* 0.8f;
            btn.Label.LocalPosition = new Vector3(0,65);
            btn.LocalPosition = poss[i];
            btn.FrontSprite.Active = false;
            btn.AddEvent(FEventType.OnClick, OnStageInfo, realindex + i);
            // Stages beyond the current one hide their icon sprite. Earlier stages keep the icon
            // with Enable set to false. The current stage keeps it as is.
            if (stageInfo.index > LSingleton<MHerosoulStage>.Instance.mCurIndex)
            {
                btn.MiddleSprite.Active = false;
            }
            else if (stageInfo.index < LSingleton<MHerosoulStage>.Instance.mCurIndex)
            {
                btn.MiddleSprite.Enable = false;
            }
            // A path into a slot is drawn only when the stage in that slot is reached. Slot 0
            // never gets one, so the path does not cross from one page to the next.
            if (i > 0 && realindex + i <= LSingleton<MHerosoulStage>.Instance.mCurIndex)
            {
                CreatePath(btn.GameObj, i);
            }
            if (realindex + i == LSingleton<MHerosoulStage>.Instance.mCurIndex) 
            {
                btn.FrontSprite.Active = true;
            }

            // On stage 40, if the entry's open flag is 1, the node loses its current-stage marker
            // and its icon is disabled like a passed stage.
            if (LSingleton<MHerosoulStage>.Instance.mCurIndex == 40 && realindex + i == 40)
            {
                MHerosoulStage.StageInfo stage = LSingleton<MHerosoulStage>.Instance.mSoulStages[LSingleton<MHerosoulStage>.Instance.mCurIndex];
                if (stage.open == 1)
                {
                    btn.MiddleSprite.Enable = false;
                    btn.FrontSprite.Active = false;
                }
            }
		}

        FUIButton btnPre = new FUIButton(mChooseRefreshObj, 3062, "", -1);
        btnPre.LocalPosition = new Vector3(-593, 85);
        btnPre.AddEvent(FEventType.OnClick, OnChangePage, Dir.PRE);

        FUIButton btnNext = new FUIButton(mChooseRefreshObj, 3063, "", -1);
        btnNext.LocalPosition = new Vector3(593, 85);
        btnNext.AddEvent(FEventType.OnClick, OnChangePage, Dir.NXT);

        // The page arrows are always created and then destroyed at the ends, so page 1 has no
        // previous arrow and page 10 has no next arrow. This bounds OnChangePage.
        if (mPageIndex <= 1) GameObject.DestroyImmediate(btnPre.GameObj);
        if (mPageIndex >= 10) GameObject.DestroyImmediate(btnNext.GameObj);

        MHerosoulStage.StageInfo stageMain = LSingleton<MHerosoulStage>.Instance.mSoulStages[LSingleton<MHerosoulStage>.Instance.mCurIndex];
        ECsvHerosoulStage csvStageMain = LSingleton<MCsv>.Instance.Get<ECsvHerosoulStage>(stageMain.id);
        // Shows the remaining uses as mCountMax minus mCount. OnReset compares the same two
        // fields.
        new FUILabel(mChooseRefreshObj, (LSingleton<MHerosoulStage>.Instance.mCountMax - LSingleton<MHerosoulStage>.Instance.mCount).ToString(),
                                            10102015, new FVector2(520, -171));
		new FUILabel(mChooseRefreshObj, csvStageMain.name, 11101815, new FVector2(-467, -162));

        // Three reward slots are filled left to right, in the order gold, item, box. m advances
        // only for rewards that are present, so missing rewards leave no gap. With gold 0 and both
        // item and box set, they take slots 0 and 1.
        poss = new Vector3[] { new Vector3(-315, -200), new Vector3(-168, -200), new Vector3(-21, -200) };
        int m = 0;
        if (csvStageMain.gold != 0)
        {
            FUIButton btnMoney = new FUIButton(mChooseRefreshObj, 6010, 1408001, csvStageMain.gold.ToString(), 10102315);
            btnMoney.Label.Pivot = UIWidget.Pivot.Right;
            btnMoney.Label.LocalPosition = new Vector3(53, -45);
            btnMoney.LocalPosition = poss[m++];
        }
        if (csvStageMain.item != 0)
        {
            ECsvItem csvItemItem = LSingleton<MCsv>.Instance.Get<ECsvItem>(csvStageMain.item);
            // EQUIPMENT_BOTTOM is indexed by the item's color minus one, so colors count from 1.
            // This item's amount label is created from itemamount[1] and then hidden.
            FUIButton btnItem = new FUIButton(mChooseRefreshObj, EQUIPMENT_BOTTOM[csvItemItem.color - 1], csvItemItem.icon, csvStageMain.itemamount[1].ToString(), 10102315);
            btnItem.Label.Pivot = UIWidget.Pivot.Right;
            btnItem.Label.LocalPosition = new Vector3(53, -45);
            btnItem.LocalPosition = poss[m++];
            btnItem.Label.Active = false;
            btnItem.AddEvent(FEventType.OnClick, OnItemInfo, csvItemItem.id);
        }
        if (csvStageMain.box != 0)
        {
            ECsvItem csvItemBox = LSingleton<MCsv>.Instance.Get<ECsvItem>(csvStageMain.box);
            FUIButton btnBox = new FUIButton(mChooseRefreshObj, EQUIPMENT_BOTTOM[csvItemBox.color - 1], csvItemBox.icon, "1", 10102315);
            btnBox.Label.Pivot = UIWidget.Pivot.Right;
            btnBox.Label.LocalPosition = new Vector3(53, -45);
            btnBox.LocalPosition = poss[m++];

            btnBox.AddEvent(FEventType.OnClick, OnItemInfo, csvItemBox.id);
        }
        
    }
    /// <summary>
    /// Draws the dots for a node in slot 1, 2 or 3, choosing the offset array by slot. Any index
    /// other than 1 or 2 falls to mPathPos3.
    /// </summary>
    public void CreatePath(GameObject root, uint index)
    {
        FVector2[] poss = null;
        if (index == 1)
        {
            poss = mPathPos1;
        }
        else if (index == 2)
        {
            poss = mPathPos2;
        }
        else 
        {
            poss = mPathPos3;
        }

        for (int i = 0; i < poss.Length; i++)
        {
            FUISprite.Create(root, 3067, poss[i]);
        }
    }
    public enum Dir
    {
        PRE = 1,
        NXT,
    }
    /// <summary>
    /// Converts a page to its first stage number, so ChooseRefresh recomputes the same page. Page 3
    /// gives 9, and (9-1)/4+1 = 3.
    /// </summary>
    public void ChangePage(uint page)
    {
        ChooseRefresh((page * 4) -3);
    }
    /// <summary>
    /// mPageIndex moves before the call. No range check is made here because the arrow for the
    /// out-of-range direction does not exist at pages 1 and 10.
    /// </summary>
    public void OnChangePage(object obj, object args, object backargs)
    {
        Dir dir = (Dir)args;
        if (dir == Dir.PRE)
        {
			ChangePage(--mPageIndex);
        }
        else 
        {
			ChangePage(++mPageIndex);
        }
    }
    /// <summary>
    /// The argument is the stage number bound when the node was created.
    /// </summary>
    public void OnStageInfo(object obj, object args, object backargs)
    {
        uint index = (uint)args;
        // For a stage not yet reached, a timed message formats in the name from the stage entry
        // one below the clicked stage. Reached stages open the detail tips for that stage.
        if (index > LSingleton<MHerosoulStage>.Instance.mCurIndex)
        {
            MHerosoulStage.StageInfo stageInfo = LSingleton<MHerosoulStage>.Instance.mSoulStages[index - 1];
            ECsvHerosoulStage csvStage = LSingleton<MCsv>.Instance.Get<ECsvHerosoulStage>(stageInfo.id);
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(string.Format(LSingleton<MCsv>.Instance.Str("soul_stage22"), csvStage.name), true, 1.5f);
        }
        else
        {
            TipsSingleton<UIHerosoulStageTips1>.Instance.Show(index);
        }
        
    }
    /// <summary>
    /// While mCount is below mCountMax, a confirmation window opens and hands the result to
    /// OnConfirmReset. Otherwise no request is made, and one of two messages is chosen by whether
    /// the real VIP level is below 10.
    /// </summary>
    public void OnReset(object obj, object args, object backargs)
    {
        if (LSingleton<MHerosoulStage>.Instance.mCount < LSingleton<MHerosoulStage>.Instance.mCountMax) //可免费
        {
            ErrorSingleton<UIHintWindow>.Instance.CreateHintWindow(LSingleton<MCsv>.Instance.Str("soul_stage23"),OnConfirmReset);
        }
        else
        {
			if (LSingleton<MVip>.Instance.mRealLv < 10) LSingleton<UIErrorTips>.Instance.CreateMessageWindow(string.Format(LSingleton<MCsv>.Instance.Str("soul_stage24"),10), true, 1.5f);
			else
			{
				LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("soul_stage25"), true, 1.5f);
			}
        }
    }
    /// <summary>
    /// backargs carries the hint window's yes/no result. A refusal ends here.
    /// </summary>
    public void OnConfirmReset(object obj, object args, object backargs)
    {
		if (!(bool)backargs) return;
        // When the last stage is at its open state, an extra message is shown, but the reset
        // request is still sent afterwards.
        if (LSingleton<MHerosoulStage>.Instance.mCurIndex == 40)
        {
			if (LSingleton<MHerosoulStage>.Instance.mSoulStages[40].open == 1) LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("soul_stage14"), false, 1.5f);
        }
        // Sends the current page number with the reset request.
        LSingleton<CHerosoulStage>.Instance.ReqReset(mPageIndex);
    }

    /// <summary>
    /// The item id is set on the tips singleton before CreateUI, so the window can read it while it
    /// builds.
    /// </summary>
    public void OnItemInfo(object obj, object args, object backargs)
    {
        TipsSingleton<UIHerosoulMarketTips>.Instance.mItemid = (uint)args;
        TipsSingleton<UIHerosoulMarketTips>.Instance.CreateUI();
    }
    public void OnTips(object obj, object args, object backargs)
    {
        TipsSingleton<UIHerosoulStageTips3>.Instance.CreateUI();
    }
	#endregion

	#region Exchange

    private FUIPanel mExchangePanel = null;
    private FUIScrollGroup mExchangeGroup = null;
    private GameObject mExchangeObj = null;

    /// <summary>
    /// Sends the exchange-info request and builds the panel and vertical scroll group. The cards
    /// are then drawn from the current local data through RefreshExchange.
    /// </summary>
    public void ShowExchange()
    {
        LSingleton<CQualifying>.Instance.ExchangeInfo();
        mExchangePanel = new FUIPanel(mMainPanel.GetAnchor(UIWidget.Pivot.TopLeft), "marketPanel", 5003);
        mExchangePanel.LocalScal = new Vector3(1200, 620);
        mExchangePanel.LocalPosition = new Vector3(0, -43, 0);
		mExchangeObj = FUITool.AddEmptyObject(mExchangePanel.GameObj, "obj");
        mExchangeGroup = new FUIScrollGroup(mExchangePanel.GetAnchor(UIWidget.Pivot.TopLeft),  new Vector2(0.2199707f,274.0001f),
                            new Vector4(-0.2199707f,-274.0001f, 1117.56f, 531),new Vector2(5, 5),FUIScrollGroup.STYLE.VERTICLE,true);
        RefreshExchange();
    }
    /// <summary>
    /// Rebuilds every card from the exchange table. Clearing the group first keeps repeated calls
    /// from stacking duplicate cards.
    /// </summary>
    public void RefreshExchange()
    {
		if (mExchangePanel == null || mExchangePanel.GameObj == null) return;
		if (mExchangeObj != null) GameObject.DestroyImmediate(mExchangeObj);
		mExchangeObj = FUITool.AddEmptyObject(mExchangePanel.GameObj, "obj");
        mExchangeGroup.Clear();

		Vector3 pos = new Vector3(-381,-145);
		int i = 0;
		foreach (var item in LSingleton<MCsv>.Instance.GetDict<ECsvExchangeTable>().Values)
        {
			ECsvExchangeTable exchangeInfo = (ECsvExchangeTable)item;
			uint exchangeID = exchangeInfo.id;
			// Only ids whose thousands value is 4 are listed, so 4000 to 4999 pass and 3999 or
			// 5000 are skipped.
			if (exchangeID / 1000 != 4) continue;
            Dictionary<uint, ECsvBase> listItem = LSingleton<MCsv>.Instance.GetDict<ECsvItem>();

            uint id = 0;
            // Each row has a separate item for male and other characters. The same choice is made
            // again in OnExchange, so the confirmation names the item that is shown.
            if (LSingleton<MRole>.Instance.eActor.sex == Sex.male) id = exchangeInfo.item1;
            else id = exchangeInfo.item2;

            int itemicon = ((ECsvItem)listItem[id]).icon;
            string itemname = ((ECsvItem)listItem[id]).name;

            uint limit = exchangeInfo.limit;
            SCommon.ExchangeCost usestyle = (SCommon.ExchangeCost)exchangeInfo.use_style;
            uint usenum = exchangeInfo.use_num;
            string usemoney = LSingleton<MCsv>.Instance.Str("score"+(int)usestyle)+":";
			LUtil.UseVariable(usemoney);

            SCommon.ExchangeRule rule = (SCommon.ExchangeRule)exchangeInfo.rule;
            // Only rows with the unlimited rule reach the card code. Because of this, the rule
            // check further down always passes.
            if (rule != SCommon.ExchangeRule.unlimited) continue;

            FUIPanel bodyPanel = new FUIPanel(mExchangeGroup.GameObj, "itemPanel" + exchangeID, 5004);
            bodyPanel.LocalScal = new Vector3(342, 244);
            bodyPanel.LocalPosition = pos;

            FUISprite t = FUISprite.Create(bodyPanel.GetAnchor(UIWidget.Pivot.TopRight), 5006);
            t.LocalScal = new Vector3(bodyPanel.LocalScal.x-20, 15);
            t.LocalPosition = new Vector3(0, 2);
            
            FUIButton itemFront = new FUIButton(bodyPanel.GameObj, EQUIPMENT_BOTTOM[((ECsvItem)listItem[id]).color - 1], itemicon, "", -1);
            itemFront.LocalPosition = new Vector3(-100, 40);
            itemFront.AddEvent(FEventType.OnClick, OnItemInfo, id);
             
            new FUILabel(bodyPanel.GameObj, itemname, 11101715, UIWidget.Pivot.Center,new FVector2(-30,80));


            if (rule == SCommon.ExchangeRule.unlimited)
            {
                SCommon.ExchangeCondition conty1 = (SCommon.ExchangeCondition)exchangeInfo.Conditions1;
                uint condl1 = exchangeInfo.ConditionsLv1;
                new FUILabel(bodyPanel.GameObj, LSingleton<MCsv>.Instance.Str("limited_price") + ":", 10101815, UIWidget.Pivot.Center, new FVector2(-30, 5));
                FUILabel labelNum = new FUILabel(bodyPanel.GameObj, usenum.ToString(), 10102315, UIWidget.Pivot.Center, new FVector2(35, 5));
				LUtil.UseVariable(labelNum);
                if (conty1 != SCommon.ExchangeCondition.unknow) new FUILabel(bodyPanel.GameObj,
                            string.Format(LSingleton<MCsv>.Instance.Str("QualifyingExchageText1"), LSingleton<MCsv>.Instance.Str("rank"+condl1)),10102010, new FVector2(0, -28.5f));
                FUIButton btnEx = new FUIButton(bodyPanel.GameObj,3072, 3075, 1708001, LSingleton<MCsv>.Instance.Str("partner_duihuan"), 11102315);
                btnEx.FrontSprite.LocalScal = new Vector3(40,40);
                btnEx.FrontSprite.transform.localPosition = new Vector3(-50, 0,-21);
                btnEx.Label.LocalPosition = new Vector3(15,0);
                btnEx.MiddleSprite.Active = false;
                btnEx.LocalPosition = new Vector3(0, -80);
                mExchangeGroup.AddObject(bodyPanel.GameObj);

				// Affordability is checked against soulsp when the card is drawn. An unaffordable
				// card shows the middle sprite instead of the back sprite and gets no click
				// handler.
				bool canex = true;
                if (LSingleton<MRole>.Instance.eEconomy.soulsp < usenum) canex = false;

				if (!canex)
				{
					btnEx.MiddleSprite.Active = true;
					btnEx.BackSprite.Active = false;
				}
				else btnEx.AddEvent(FEventType.OnClick, OnExchange, exchangeID);

                // Cards fill three per row starting at x -381, stepping 380 to the right. After
                // each third card (i = 2, 5, 8 …), the next row starts at y -145 - j*265. For
                // example, i = 2 moves to y -410 and i = 5 moves to y -675.
                if (i != 0 && (i + 1) % 3 == 0)
                {
                    int j = (i + 1) / 3;
                    pos = new Vector3(-381, -145 - (j * 265));
                }
                else
                {
                    pos += new Vector3(380,0);
                }
                i++;
            }
        }
    }
    /// <summary>
    /// Opens a confirmation showing the cost and the item name, passing the exchange id on to
    /// OnConfirmExchange as its args.
    /// </summary>
    public void OnExchange(object obj, object args, object backargs)
    {
        uint idex = (uint)args;
        ECsvExchangeTable exchange = LSingleton<MCsv>.Instance.Get<ECsvExchangeTable>(idex);
        uint cost = exchange.use_num;
        uint itemid = LSingleton<MRole>.Instance.eActor.sex == Sex.male ? exchange.item1 : exchange.item2;
        ECsvItem itemBase = LSingleton<MCsv>.Instance.Get<ECsvItem>(itemid);

        ErrorSingleton<UIHintWindow>.Instance.CreateHintWindow(LSingleton<MCsv>.Instance.Str("ExchangeText2", new string[] { cost.ToString(), itemBase.name }), OnConfirmExchange, idex);

    }
    /// <summary>
    /// backargs is the yes/no result and args is the exchange id.
    /// </summary>
    public void OnConfirmExchange(object obj, object args, object backargs)
    {
        if (!(bool)backargs) return;
        uint idex = (uint)args;
        ECsvExchangeTable exchange = LSingleton<MCsv>.Instance.Get<ECsvExchangeTable>(idex);
        uint cost = exchange.use_num;
        uint buy = exchange.limit;
        // The balance is checked again against the current soulsp, since it may have changed after
        // the card was drawn. When it is too low, a message is shown and no request is sent.
        if (cost > LSingleton<MRole>.Instance.eEconomy.soulsp) 
        {
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("soul_stage31"), true, 1.5f);
            return;
        }
        LSingleton<CHerosoulStage>.Instance.ReqExchange(idex);
    }
	#endregion

}
