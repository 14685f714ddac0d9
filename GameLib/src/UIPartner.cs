/*
 * Builds and runs the partner window, which has two tabs: a partner page with equipment and soul
 * slots, and a timed training page. Show checks that the feature is unlocked and stores the start
 * page. OnCreateUI builds the frame and tabs, and the tab callback OnPageChange tears down
 * whichever page root exists before it builds the selected one. The training page shares
 * mTrainExp, mExpSlot, mAcceleButton and mMaxRate with the time helpers (GetTimelapse,
 * GetTrainExp, ReText), so TrainShow must set them before those helpers run. Spawned actors and
 * effects are kept in lists so that page rebuilds and BeforeDestoryUI can despawn them.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using CYDATO;

public class UIPartner : UISingleton<UIPartner> {
	public delegate bool CanShow(int index);
	
	/// <summary>
	/// The values of Page are used as tab indices: PARTNER is 0 and TRAIN is 1, matching the order
	/// of pageNames in OnCreateUI and the casts in OnPageChange.
	/// </summary>
	public enum Page {
		PARTNER, TRAIN
	}
	
	FUIPanel			mMainPanel = null;
	UILabelPage			mLabelPage = null;
	Page				mStartPage = Page.PARTNER;
	/// <summary>
	/// Set to true in OnCreateUI and reset to false in OnDestoryUI, so it is true only while the
	/// window is built.
	/// </summary>
	public bool			mOpening = false;
	EActor				mActor = null;
	
	/// <summary>
	/// Maps each nonzero model id to the smallest ECsvExpLvl id that uses it. It is built lazily by
	/// InitData, either on first call or when TrainShow finds it null.
	/// </summary>
	public Dictionary<int, int> mModelLv = null;
	
	/// <summary>
	/// Groups ECsvExpLvl rows by model and skips rows with model 0, then keeps the lowest id per
	/// model. For example, rows 12, 10 and 15 with model 3 give mModelLv[3] = 10. Calling it again
	/// replaces the whole dictionary.
	/// </summary>
	public void	InitData() {
		mModelLv = new Dictionary<int, int>();
		Dictionary<int, List<int>> modelIds = new Dictionary<int, List<int>>();
		foreach (ECsvBase ecsv in LSingleton<MCsv>.Instance.GetDict<ECsvExpLvl>().Values) {
			ECsvExpLvl expLvl = (ECsvExpLvl) ecsv;
			int model = expLvl.model;
			if (model == 0)
				continue;
			List<int> ids = null;
			if(!modelIds.TryGetValue(model, out ids)) {
				ids = new List<int>();
				modelIds[model] = ids;
			}
			ids.Add((int)expLvl.id);
		}
		foreach (int model in modelIds.Keys) {
			List<int> ids = modelIds[model];
			// Sorting ascending puts the smallest id at index 0. Each list has at least one entry,
			// because a list is only created when an id is added.
			ids.Sort((int m1, int m2)=>m1.CompareTo(m2));
			mModelLv[model] = ids[0];
		}
	}
	
	protected override uint OnActiveTween() {
		return 12;
	}
	/// <summary>
	/// arg must be a boxed Page (or a compatible enum value), or the cast throws.
	/// </summary>
	public override void DoJumpUi(object arg)
	{
		Show((Page)arg);
	}
	/// <summary>
	/// backUi and backArg are passed straight to CreateUI. If the Partner function is locked, a
	/// message window is shown and no UI is created.
	/// </summary>
	public void Show(Page page,FUIManage backUi = null,object backArg = null) {
		if(!LSingleton<MTask>.Instance.FuncIsOpen(EFunction.Partner)) {
			LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("FuncNotOpen"), true);
			return;
		}
		mStartPage = page;
		CreateUI(backUi,backArg);
	}
	
	protected override void OnCreateUI() {
		// The tabs are created with the names in Page order, so tab index 0 is PARTNER and tab
		// index 1 is TRAIN.
		mOpening = true;
		mMainPanel = FUI.NoSpritePanel(Center, "base obj", new FVector4(1280f, 720f, 0, 0));
		CreateUiFrame();
		
		string[] pageNames = {
			LSingleton<MCsv>.Instance.Str("partner_table_1"),
			LSingleton<MCsv>.Instance.Str("partner_table_3")};
		mLabelPage = new UILabelPage();
		FUIButton[] btns = mLabelPage.Create(mMainPanel.GameObj, pageNames, OnPageChange, OnClose);
		// The training tab (btns[1]) stays built but is hidden until the PartnerPeiXun function is
		// open.
		if(!LSingleton<MTask>.Instance.FuncIsOpen(EFunction.PartnerPeiXun))
			btns[1].Active = false;
		
		LSingleton<CTip>.Instance.Map( EN_TIP_TYPE.partner_train, btns[1], 66, 18, 3060 );
		
		FUIPanel uiBackGround = new FUIPanel(mMainPanel.GameObj, "common", 5003);
		uiBackGround.LocalScal				= new Vector3(1200, 602);
		uiBackGround.LocalPosition			= new Vector3(0, -43);
		FUISprite top = FUISprite.Create(uiBackGround.GetAnchor(UIWidget.Pivot.TopRight), 5005);
		top.LocalScal = new Vector3(uiBackGround.LocalScal.x - 20, 46);
		top.LocalPosition = new Vector3(0, -22);
		FUISprite bottom = FUISprite.Create(uiBackGround.GetAnchor(UIWidget.Pivot.Bottom), 5007);
		bottom.LocalScal = new Vector3(uiBackGround.LocalScal.x - 20, 37);
		bottom.LocalPosition = new Vector3(0, 15);
		new UIRes(WindowParent, new UIRes.EN_RES_TYPE[]{ UIRes.EN_RES_TYPE.STARSOUL, UIRes.EN_RES_TYPE.DIA }, new Vector2(300f, 317f) );
		
		// Selects the tab for mStartPage, which was stored by Show before CreateUI.
		mLabelPage.Chacge((int)mStartPage);
	}
	/// <summary>
	/// Clears every page reference so that the null checks in OnPageChange, TrainShow and
	/// WeaponRefresh see a closed window. mStartPage goes back to PARTNER for the next open.
	/// </summary>
	protected override void OnDestoryUI() {
		mMainPanel	= null;
		mLabelPage 	= null;
		mStartPage	= Page.PARTNER;
		mOpening	= false;
		mActor = null;
		mTrainRoot = null;
		mMaxRate = 0;
		mTrainExp = 0;
		mExpSlot = null;
		mAcceleButton = null;
		mAcceleEnable = false;
		mTrainObj = null;
		mWeaponRoot = null;
		LSingleton<CTrigger>.Instance.Trigger(ETriggerType.CloseUi, 11, null );
	}
	/// <summary>
	/// Destroys both page roots, not just the current one, so that only the selected page's objects
	/// stay under mMainPanel.
	/// </summary>
	private void OnPageChange(int index)
	{
		if(mWeaponRoot != null) {
			GameObject.DestroyImmediate(mWeaponRoot);
			mWeaponRoot = null;
		}
		if(mTrainRoot != null) {
			GameObject.DestroyImmediate(mTrainRoot);
			mTrainRoot = null;
		}
		switch((Page)index) {
		case Page.PARTNER:
			WeaponShow();
			break;
		case Page.TRAIN:
			TrainShow();
			break;
		}
	}
	/// <summary>
	/// A true backargs only plays the press animation on the close button. The window is destroyed
	/// only when backargs is false.
	/// </summary>
	public void OnClose(object obj,object args ,object backargs)
	{
		if((bool)backargs)
		{
			FUIButton btn = (FUIButton)obj;
			FUITool.UIAnimation(btn.transform, 7, null, null);
			return;
		}
		mIsPlayerClose = true;
		DestoryUI();
	}
	/// <summary>
	/// Returns the pooled equipment effects and the actors from both pages to their managers before
	/// the window's objects go away. mActor is not cleared here; OnDestoryUI nulls it afterwards.
	/// </summary>
	protected override void BeforeDestoryUI() {
		AssetManager<FxManager>.Instance.ReqDespawnArray(mEquipmentFx.ToArray(), 0);
		mEquipmentFx.Clear();
		foreach(EActor e in mPartnerActors)
			AssetManager<ActorManager>.Instance.ReqDespawn(e);
		mPartnerActors.Clear();
		if(mActor != null)
			AssetManager<ActorManager>.Instance.ReqDespawn(mActor);
	}
	/// <summary>
	/// Effects spawned on equipment buttons by WeaponShow, despawned on each WeaponShow rebuild and
	/// in BeforeDestoryUI.
	/// </summary>
	public List<AssetHandler>	mEquipmentFx = new List<AssetHandler>();
	
	public GameObject			mTrainRoot = null;
	/// <summary>
	/// Full pixel width of the training progress bar (625), set in TrainShow and used by ReText to
	/// scale mExpSlot.
	/// </summary>
	private float				mMaxRate = 0;
	/// <summary>
	/// Holds the VIP training cap taken from TRAIN_MAX. The integer division by 1000 gives the cap
	/// in hours, and the value itself is the experience earned at full time.
	/// </summary>
	private int					mTrainExp = 0;
	FUISprite					mExpSlot = null;
	FUIButton					mAcceleButton = null;
	/// <summary>
	/// Set by ReText: false once the elapsed time reaches the full cap, true otherwise. OnAccele
	/// ignores presses while it is false.
	/// </summary>
	bool						mAcceleEnable = false;
	GameObject					mTrainObj = null;
	/// <summary>
	/// Actors spawned on the training page (the current and next partner models), despawned at the
	/// start of every TrainShow.
	/// </summary>
	List<EActor>				mPartnerActors = new List<EActor>();
	/// <summary>
	/// Rebuilds the whole training page under a new mTrainRoot. When flag is true it also calls
	/// CPartner.TrainInfo; TrainRefresh passes false so that no new TrainInfo call is made. It
	/// returns early if the main panel no longer exists.
	/// </summary>
	public void TrainShow(bool flag = true) {
		foreach (var e in mPartnerActors)
			AssetManager<ActorManager>.Instance.ReqDespawn(e);
		mPartnerActors.Clear();
		if(null == mMainPanel || null == mMainPanel.GameObj)
			return;
		if(mTrainRoot != null)
			GameObject.DestroyImmediate(mTrainRoot);
		mTrainRoot = FUITool.AddEmptyObject(mMainPanel.GameObj, "train");
		if(flag)
			LSingleton<CPartner>.Instance.TrainInfo();
		// The accelerate state is reset here and set again by the first ReText call below.
		mTrainExp = 0;
		mAcceleEnable = false;
		{
			FUIPanel left = new FUIPanel(mTrainRoot, "left", 5004);
			left.LocalScal = new Vector3(255, 555);
			left.LocalPosition = new Vector3(-453, -34);
			
			FUIPanel right = new FUIPanel(mTrainRoot, "right", 5004);
			right.LocalScal = new Vector3(897, 555);
			right.LocalPosition = new Vector3(133, -34);
			ECsvExpLvl csv = LSingleton<MCsv>.Instance.Get<ECsvExpLvl>(LSingleton<MRole>.Instance.ePartner.level);
				new FUILabel(right.GameObj, LSingleton<MCsv>.Instance.Str("current_lv")+" : [ffffff]" + csv.aide_name, 10101815, new FVector2(-318, 236), UIWidget.Pivot.Center);
				new FUILabel(right.GameObj, LSingleton<MCsv>.Instance.Str("PartnerWeapon1"), 10101715, new FVector2(-368, 185), UIWidget.Pivot.Center);
				
				SCommon.Attr[] attrs = new SCommon.Attr[]{
					SCommon.Attr.hp, SCommon.Attr.patk, SCommon.Attr.pdef, SCommon.Attr.matk, SCommon.Attr.mdef};
				FVector2 local = new FVector2(-340, 154);
				// Row 600000 of ECsvRoleAttr supplies the base and per-level step for each stat
				// shown.
				ECsvRoleAttr d = LSingleton<MCsv>.Instance.Get<ECsvRoleAttr>(600000);
				for(int i = 0; i < attrs.Length; ++i) {
					string attrName = attrs[i].ToString();
					if(attrName == "hp")
						attrName = "hpmax";
					// The value is base + step × level, truncated to int. For example, base 100,
					// step 12.5 and level 4 give 150.
					int attrValue = (int)(d[attrName].ToFloat() + d[attrName + "_step"].ToFloat() * LSingleton<MRole>.Instance.ePartner.level);
					new FUILabel(right.GameObj, LSingleton<MCsv>.Instance.Str(attrs[i].ToString()) + ":[ffffff]" + attrValue, 10101815, local, UIWidget.Pivot.TopLeft);
					// Lays the stats out two per row: i=0 goes at x -340 and i=1 at x -132, then
					// the next row starts 35 lower at (-340, 119). The fifth stat sits alone at
					// (-340, 84).
					if((i+1)%2==0)
						local = new FVector2(-340, 154 - 35 * ((i+1)/2));
					else
						local += new FVector2(208, 0);
				}
				
				uint nextLevel = LSingleton<MRole>.Instance.ePartner.level + 1;
				ECsvExpLvl csvNext = null;
				LSingleton<MCsv>.Instance.TryGetValue<ECsvExpLvl>(nextLevel, out csvNext);
				
				// The next-level column is drawn only when a row for level + 1 exists and has a
				// non-empty name.
				if(csvNext != null && csvNext.aide_name != "") {
					new FUILabel(right.GameObj, LSingleton<MCsv>.Instance.Str("next_lv")+" : [ffffff]" + csvNext.aide_name, 10101815, new FVector2(121, 236), UIWidget.Pivot.Center);
					new FUILabel(right.GameObj, LSingleton<MCsv>.Instance.Str("PartnerWeapon1"), 10101715, new FVector2(83, 185), UIWidget.Pivot.Center);
					
					local = new FVector2(117, 154);
					for(int i = 0; i < attrs.Length; ++i) {
						string attrName = attrs[i].ToString();
						if(attrName == "hp")
							attrName = "hpmax";
						// Same formula as the current column but with nextLevel, printed in green.
						int attrValue = (int)(d[attrName].ToFloat() + d[attrName + "_step"].ToFloat() * nextLevel);
						new FUILabel(right.GameObj, LSingleton<MCsv>.Instance.Str(attrs[i].ToString()) + "：[22ff4c]" + attrValue, 10101815, local, UIWidget.Pivot.TopLeft);
						if((i+1)%2==0)
							local = new FVector2(117, 154 - 35 * ((i+1)/2));
						else
							local += new FVector2(208, 0);
					}
				}
				ECsvExpLvl csvLimit = LSingleton<MCsv>.Instance.Get<ECsvExpLvl>(LSingleton<MRole>.Instance.ePartner.level);
				float max = csvLimit.aide_exp;
			//经验显示
			{
				FUISprite icon3038 = FUISprite.Create(right.GameObj, 3140, new FVector2(-369, 19), UIWidget.Pivot.Center);
				icon3038.LocalScal = new Vector3(55, 25);
				FUISprite icon3011 = FUISprite.Create(right.GameObj, 2073, new FVector2(-307, 18), UIWidget.Pivot.Center);
				icon3011.LocalScal = new Vector3(685, 28);
				// A zero aide_exp skips the fill sprite entirely, so the division below never
				// divides by zero.
				if(max != 0f) {
					FUISprite icon3012 = FUISprite.Create(right.GameObj, 2074, new FVector2(-303, 18), UIWidget.Pivot.Center);
					// The fill ratio is clamped to 1 and then scaled to 676 px. For example, exp
					// 300 of 1000 gives 202.8 px. Widths below 22 hide the fill rather than draw a
					// sliver.
					float rate = (float)(LSingleton<MRole>.Instance.ePartner.exp) / max;
					if(rate>1) rate=1;
					float width = rate * 676f;
					if(width < 22) icon3012.Active = false;
					else icon3012.LocalScal = new Vector3(width, 18);
				}
			}
			new FUILabel(right.GameObj, LSingleton<MCsv>.Instance.Str("PartnerTrain4"), 10101815, new FVector2(-215, -44), UIWidget.Pivot.TopLeft);
			//右下角货币
			{
				mTrainObj = FUITool.AddEmptyObject(right.GameObj, "token");
				mTrainObj.transform.localPosition = new Vector3(355, -73);
				ECsvItem csvItem = LSingleton<MCsv>.Instance.Get<ECsvItem>(1903100001);
				FUISprite.Create(mTrainObj, csvItem.icon, new FVector2(-178, 34), UIWidget.Pivot.TopLeft).LocalScal = new Vector3(39, 35);
				
				FUILabel tokenLabel = new FUILabel(mTrainObj, string.Format(LSingleton<MCsv>.Instance.Str("PartnerTrain6"), LSingleton<MRole>.Instance.eEconomy.token), 10102315, new FVector2(-157, 34), UIWidget.Pivot.Center);
				// The second icon is placed from the token label's measured width, so it follows
				// the formatted text length.
				Vector3 v3 = new Vector3(tokenLabel.LocalPosition.x + FUITool.GetObjScal(tokenLabel.transform.gameObject).x, tokenLabel.LocalPosition.y);
				FUISprite s2 = FUISprite.Create(mTrainObj, csvItem.icon, new FVector2(v3.x + 20, 34), UIWidget.Pivot.TopLeft);
				s2.LocalScal = new Vector3(39, 35);
				new FUILabel(mTrainObj, LSingleton<MCsv>.Instance.Str("PartnerTrain7"), 10102315, new FVector2(s2.LocalPosition.x + 70, 34), UIWidget.Pivot.TopLeft);
			}
			
			// The cap comes from the VIP privilege rate. For example, 8000 gives maxH = 8 hours.
			// It is stored in mTrainExp before any time helper runs, because GetTimelapse and
			// GetTrainExp read it.
			int MAX_TIME = (int)LSingleton<CVip>.Instance.GetRate(MVip.VIP_PRIVILEGE.TRAIN_MAX);
			int maxH = MAX_TIME / 1000;
			mTrainExp = MAX_TIME;

			FUISprite.Create(right.GameObj, 16002, new FVector2(-375, -67), UIWidget.Pivot.Center).LocalScal = new Vector3(57, 72);
			FUISprite.Create(right.GameObj, 2073, new FVector2(-309, -78), UIWidget.Pivot.Center).LocalScal = new Vector3(635, 27);
			// mExpSlot starts hidden, and ReText shows it once its width reaches 22 px.
			mExpSlot = FUISprite.Create(right.GameObj, 2075, new FVector2(-305, -78.5f), UIWidget.Pivot.Center);
			mExpSlot.LocalScal = new Vector3(625, 17);
			mExpSlot.Active = false;
			mMaxRate = 625;
			
			// The accelerate button and mExpSlot must exist before the ReText call below, because
			// ReText writes to both.
			mAcceleButton = new FUIButton(right.GameObj, 10068, "", -1);
			mAcceleButton.LocalPosition = new Vector3(358, -80);
			mAcceleButton.AddEvent(FEventType.OnPress, OnAccele);
			
			FUILabel label = new FUILabel(right.GameObj, string.Format("{0}/{1}", "00:00:00", SCommon.FormatTime(maxH*3600)), 10102315, new FVector2(-115, -44), UIWidget.Pivot.Center);
			// OnTimeUpdate gets MAX_TIME as its argument each update, so the label keeps using the
			// cap captured at build time.
			label.AddEvent(FEventType.OnUpdate, OnTimeUpdate, MAX_TIME);
			// An immediate refresh with flag false, so the progress bar is sized now rather than
			// waiting for a whole-minute tick.
			ReText(label, MAX_TIME, false);
			
			FUIButton cache = new FUIButton(right.GameObj, 3072, 3075, 3022, LSingleton<MCsv>.Instance.Str("PartnerTrain8"), 11102315);
			cache.FrontSprite.LocalScal = new Vector3(38, 40);
			cache.FrontSprite.LocalPosition = new Vector3(-55, 0);
			cache.Label.LocalPosition = new Vector3(21.5f, 0);
			cache.LocalPosition = new Vector3(-175, -200);
			// The fetch buttons get a press handler only when some experience has accrued.
			// Otherwise their middle sprite stays visible and pressing does nothing.
			if(GetTrainExp() > 0) {
				cache.MiddleSprite.Active = false;
				// Argument 0 selects the gold fetch in OnFetchExp, and 1 selects the diamond
				// (double) fetch.
				cache.AddEvent(FEventType.OnPress, OnFetchExp, 0);
			}
			new FUILabel(right.GameObj, LSingleton<MCsv>.Instance.Str("parther_add_exp"), 10102315, new FVector2(284, -245), UIWidget.Pivot.TopLeft);
			FUIButton batch = new FUIButton(right.GameObj, 3074, 3075, 3023, LSingleton<MCsv>.Instance.Str("PartnerTrain9"), 11102315);
			batch.FrontSprite.LocalScal = new Vector3(38, 40);
			batch.FrontSprite.LocalPosition = new Vector3(-55, 0);
			batch.Label.LocalPosition = new Vector3(21.5f, 0);
			batch.LocalPosition = new Vector3(279, -200);
			if(GetTrainExp() > 0) {
				batch.MiddleSprite.Active = false;
				batch.AddEvent(FEventType.OnPress, OnFetchExp, 1);
			}
			
			FUIButton vipButton = new FUIButton(right.GameObj, 3060, "", -1);
			vipButton.BackSprite.LocalScal = new Vector3(26, 26);
			vipButton.LocalPosition = new Vector3(-182, -120);
			vipButton.AddEvent(FEventType.OnClick, OnVip);
			new FUILabel(right.GameObj, LSingleton<MCsv>.Instance.Str("PartnerTrain12"), 10102015, new FVector2(-160, -120));
			
			FUILabel partnerX = new FUILabel(left.GameObj, LSingleton<MCsv>.Instance.Str("PartnerTrain14"), 10102315, new FVector2(0, 90), UIWidget.Pivot.TopLeft);
			
			UnityEngine.Vector2 position = new UnityEngine.Vector3(0,171);
			EActor actor = new EActor((uint)csv.model, false);
			AssetManager<ActorManager>.Instance.UISpawn(actor, left.transform, position);
			mPartnerActors.Add(actor);
			// The next model id is the current one plus 1. It is shown only when mModelLv has an
			// entry for it, together with the level that first uses it.
			int nextLv = csv.model + 1;
			if(null == mModelLv) {
				InitData();
			}
			if(mModelLv.ContainsKey(nextLv)) {
				new FUILabel(left.GameObj, string.Format(LSingleton<MCsv>.Instance.Str("PartnerTrain15"), mModelLv[nextLv]), 10102315, new FVector2(0, -110), UIWidget.Pivot.TopLeft);
				Vector2 position2 = new Vector3(0,-55);
				EActor actor2 = new EActor((uint)nextLv, false);
				AssetManager<ActorManager>.Instance.UISpawn(actor2, left.transform, position2);
				mPartnerActors.Add(actor2);
			}
			
			FUIButton preView = new FUIButton(left.GameObj, 3072, LSingleton<MCsv>.Instance.Str("PartnerTrain16"), 11102315);
			preView.LocalPosition = new Vector3(0, -205);
			preView.AddEvent(FEventType.OnClick, OnPreview, 0);
		}
	}
	/// <summary>
	/// Rebuilds the training page without requesting TrainInfo, then reports the cost and exp. If
	/// gold is nonzero the message uses gold; otherwise it uses diamond.
	/// </summary>
	public void TrainRefresh(int gold, int diamond, int exp) {
		TrainShow(false);
		string temp = LSingleton<MCsv>.Instance.Str("PartnerTrain10");
		string tt = "";
		if(gold != 0)
			tt = string.Format(temp, gold, LSingleton<MCsv>.Instance.Str("gold"), exp);
		else
			tt = string.Format(temp, diamond, LSingleton<MCsv>.Instance.Str("Shop_Diamond"), exp);
		LSingleton<UIErrorTips>.Instance.CreateMessageWindow(tt, false);
	}
	public void TrainRefresh() {
		TrainShow(false);
	}
	
	/// <summary>
	/// 训练了多久的时间
	/// 单位 秒
	/// </summary>
	/// <returns>The timelapse.</returns>
	public int GetTimelapse() {
		// Remaining seconds = stored remaining time − (now − start), floored at 0. For example,
		// 28800 remaining with 3600 elapsed gives 25200.
		int needTime = LSingleton<MRole>.Instance.ePartner.trainRemainTime - (int)(LUtil.GetTime() - LSingleton<MRole>.Instance.ePartner.startTime);
		if(needTime <= 0)
			needTime = 0;
		// Elapsed = full duration (3600 × mTrainExp / 1000) − remaining. With mTrainExp 8000 and
		// 25200 remaining, this gives 28800 − 25200 = 3600 seconds.
		int t = 3600 * mTrainExp / 1000 - needTime;
		return t;
	}
	/// <summary>
	/// Acts only on the press event (backargs true) while ReText reports time still running, and
	/// needs a nonzero token balance.
	/// </summary>
	public void OnAccele(object obj, object args ,object backargs) {
		if (!(bool)backargs)
			return;
		if(!mAcceleEnable )
			return;
		if(LSingleton<MRole>.Instance.eEconomy.token == 0) {
			LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("PartnerTrain11"), true);
			return;
		}
		LSingleton<CPartner>.Instance.AccelerateTrainExp();
	}
	public void OnVip(object obj, object args ,object backargs) {
		UIVip.Instance.Show();
	}
	public void OnPreview(object obj, object args ,object backargs) {
		TipsSingleton<UIPartnerModelView>.Instance.CreateUI();
	}
	/// <summary>
	/// Experience grows linearly from 0 to mTrainExp over maxH hours. Elapsed time is capped at the
	/// full duration and floored to whole minutes. For example, 3659 s becomes 3600, and 8000 ×
	/// 3600 / 28800 gives 1000. Under one minute it returns 0.
	/// </summary>
	public int GetTrainExp() {
		int maxH = mTrainExp / 1000;
		int t = GetTimelapse();
		if(t > maxH*3600)
			t = maxH*3600;
		t = t / 60 * 60;
		if(t == 0) {
			return 0;
		}
		return (int)(((float)mTrainExp * (float)t / (maxH * 3600)));
	}
	public void OnFetchExp(object obj, object args ,object backargs) {
		if (!(bool)backargs)
			return;
		int exp = GetTrainExp();
		// Re-checks at press time, because the button was wired when the page was built and the
		// amount may have changed.
		if(exp <= 0) {
			LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("PartnerTrain13"), true);
			return;
		}
		
		int type = (int)args;
		// The gold fetch costs gold equal to the exp amount, so 1000 exp needs 1000 gold.
		if(type == 0) {
			if(!SCommon.MoneyCostEnough(SCommon.Money.gold, exp)) {
				return;
			}
			UIHintWindow.Instance.CreateHintWindow(string.Format(LSingleton<MCsv>.Instance.Str("PartnerTrain10"), exp, LSingleton<MCsv>.Instance.Str("gold"), exp), OnConfirmFetch, type);
		} else {
			// The double fetch first requires the VIP check against 3.
			if (!SCommon.MoneyCostEnough (SCommon.Money.vip, 3)) {
				return;
			}
			
			// Diamonds are exp / 100 rounded up: 1000 exp costs 10, and 1050 costs 11. The cost is
			// 0 while ePartner.trainCount is 0. The confirmation shows exp × 2.
			int needD = (int)Mathf.Ceil(((float)exp) / 100);
			if(LSingleton<MRole>.Instance.ePartner.trainCount == 0)
				needD = 0;
			if(!SCommon.MoneyCostEnough(SCommon.Money.diamond, needD)) {
				return;
			}
			UIHintWindow.Instance.CreateHintWindow(string.Format(LSingleton<MCsv>.Instance.Str("PartnerTrain10"), needD, LSingleton<MCsv>.Instance.Str("Shop_Diamond"), exp*2), OnConfirmFetch, type, null, "", "", "", NoMoreTipType.Train_Double);
		}
	}
	/// <summary>
	/// The hint window passes the fetch type in args. Only when backargs is false is FetchTrainExp
	/// sent with that type (0 gold, 1 diamond).
	/// </summary>
	public void OnConfirmFetch(object obj, object args ,object backargs) {
		if ((bool)backargs)
			return;
		LSingleton<CPartner>.Instance.FetchTrainExp((int)args);
	}
	
	/// <summary>
	/// Per-update handler for the time label. Arguments carries the MAX_TIME value it was
	/// registered with.
	/// </summary>
	public void OnTimeUpdate(object ReceiveObj, object Arguments,object backArg)
	{
		int tmpMax = (int)Arguments;
		var item = ((FUILabel)ReceiveObj);
		ReText(item, tmpMax, true);
	}
	/// <summary>
	/// Writes "elapsed/total" to the label. When the elapsed time equals the full duration, it
	/// calls FuncFlicker and turns off the accelerate button. The bar is resized on every call when
	/// flag is false, but only on whole-minute ticks when flag is true. Width = 625 ×
	/// minutes-floored fraction, so 3600 of 28800 gives 78.1 px; below 22 px the bar is hidden.
	/// </summary>
	private void ReText(FUILabel l, int value, bool flag = true) {
		int maxHour = value / 1000;
		int tmp = GetTimelapse();
		if(tmp == maxHour * 3600) {
			UIMain.Instance.FuncFlicker();
			mAcceleButton.Enable = false;
			mAcceleEnable = false;
		} else {
			mAcceleEnable = true;
		}
		string temp = "{0}/{1}";
		string ttHour = SCommon.FormatTime(tmp);
		l.text = string.Format(temp, ttHour, SCommon.FormatTime(maxHour*3600));
		if(!flag || (tmp)%60==0) {
			tmp = tmp / 60 * 60;
			float rate = mMaxRate * ((float)tmp / (maxHour*3600));
			if(rate < 22) {
				mExpSlot.Active = false;
			} else {
				mExpSlot.LocalScal = new Vector3(rate, 17f);
				if(!mExpSlot.Active)
					mExpSlot.Active = true;
			}
		}
	}
	
	
	
	
	
	
	
	
	GameObject mWeaponRoot = null;
	/// <summary>
	/// Despawns the old equipment effects before rebuilding, so the effect list only holds effects
	/// for the current buttons.
	/// </summary>
	public void WeaponShow() {
		AssetManager<FxManager>.Instance.ReqDespawnArray(mEquipmentFx.ToArray(), 0);
		mEquipmentFx.Clear();
		if(mWeaponRoot != null)
			GameObject.DestroyImmediate(mWeaponRoot);
		mWeaponRoot = FUITool.AddEmptyObject(mMainPanel.GameObj, "weapon");
		{//left
			FUIPanel left = new FUIPanel(mWeaponRoot, "left", 5004);
			left.LocalScal = new Vector3(560, 540);
			left.LocalPosition = new Vector3(-293, -36);
			FUISprite top = FUISprite.Create(left.GetAnchor(UIWidget.Pivot.TopRight), 5006);
			top.LocalScal = new Vector3(left.LocalScal.x - 20, 15);
			FUIPanel right = new FUIPanel(mWeaponRoot, "right", 5004);
			right.LocalScal = new Vector3(560, 540);
			right.LocalPosition = new Vector3(293, -36);
			FUISprite bottom = FUISprite.Create(right.GetAnchor(UIWidget.Pivot.TopRight), 5006);
			bottom.LocalScal = new Vector3(right.LocalScal.x - 20, 15);
			//伙伴信息左右
			
			if(!LSingleton<CPartner>.Instance.mInit) {
				LSingleton<CPartner>.Instance.ReqPartnerInfo();
				return;
			}
			
			//左
			{
				ECsvExpLvl skillItem = LSingleton<MCsv>.Instance.Get<ECsvExpLvl>(LSingleton<MRole>.Instance.ePartner.level);
				FUIPanel panel = new FUIPanel(left.GameObj, "name", 3059){LocalPosition = new Vector3(0, 236)};
				new FUILabel(panel.GameObj, skillItem.aide_name, 11101715, new FVector2(0, 0), UIWidget.Pivot.TopLeft);
				FUISprite.Create(left.GameObj, 1052, new FVector2(-46, -160), UIWidget.Pivot.TopLeft);
				UIFontSprite uifsp = new UIFontSprite (left.GameObj, LSingleton<MRole>.Instance.ePartner.combat.ToString(), EFontSpriteStyle.Hurt);
				uifsp.LocalPosition = new Vector3 (-2, -160);
				//经验
				{
					float expMax = skillItem.aide_exp;
					if(expMax != 0f) {
						// The bar scales to 242 px at full exp and is clamped at 242. Fills
						// narrower than 10 px are not drawn. For example, exp 500 of 1000 gives
						// 121 px.
						float w = (float)(242 * LSingleton<MRole>.Instance.ePartner.exp) / expMax;
						if(w >= 10) {
							if(w > 242) {
								w = 242;
								FUISprite temp = FUISprite.Create(left.GameObj, 2074, new FVector2(-93.4f, -173), UIWidget.Pivot.Center);
								temp.LocalScal = new Vector3(w, 15);
							} else {
								FUISprite temp = FUISprite.Create(left.GameObj, 2074, new FVector2(-93.4f, -173), UIWidget.Pivot.Center);
								temp.LocalScal = new Vector3(w, 15);
							}
						}
					}
				}
				{
					FUIButton btn = new FUIButton(left.GameObj, 3072, LSingleton<MCsv>.Instance.Str("PartnerWeapon9"), 11102315);
					btn.LocalPosition = new Vector3(0, -234);
					btn.AddEvent(FEventType.OnClick, OnAttr);
				}
				//形象
				{
					FUIPanel leftObj = new FUIPanel(left.GameObj, "stage", 9053);
					leftObj.AddCollider();
					leftObj.AddEvent(FEventType.OnDrag, OnDrag);
					// The previous actor is despawned before a new one replaces it, so repeated
					// rebuilds do not leave actors behind.
					if(mActor != null)
						AssetManager<ActorManager>.Instance.ReqDespawn(mActor);
					mActor = new EActor(LSingleton<MRole>.Instance.ePartner.actorId, false);
					AssetManager<ActorManager>.Instance.UISpawn(mActor, leftObj.transform, new UnityEngine.Vector2(0, -110));
				}
				
				//装备们
				Vector3 l = new Vector3(-207, 80);
				// The loop stops at the first empty weapon slot, so later slots are not drawn even
				// if they hold items. Positions go (-207,80), (207,80), then (-207,-100),
				// (207,-100).
				for(int i = 0; i < 4; i++) {
					EItem item = LSingleton<MRole>.Instance.ePartner.weapons[i];
					FUIButton b = null;
					if(item == null){
						//装备空位
						break;
					}
					ECsvItem sheet = LSingleton<MCsv>.Instance.Get<ECsvItem>((uint)item.typeId);
					// The item color is 1-based for EQUIPMENT_BOTTOM. Effects start at color 3, so
					// EQUIPMENT_FX is indexed by color − 3.
					FUISprite.Create(left.GameObj, UIBaseSystem.EQUIPMENT_BOTTOM[sheet.color - 1], new FVector2(l.x, l.y), UIWidget.Pivot.TopLeft);
					int icon = sheet.icon;
					int c = sheet.color;
					FUISprite.Create(left.GameObj, UIBaseSystem.EQUIPMENT_BOTTOM[c - 1], new FVector2(l.x, l.y), UIWidget.Pivot.TopLeft);
					b = new FUIButton(left.GameObj, icon, 14502, 14503, "", -1);
					b.AddEvent(FEventType.OnPress, OnWeaponClick, i);
					if(c >= 3) {
						if(item.IsShowFx()){
							var fx = AssetManager<FxManager>.Instance.ReqEasySpawn((uint)UIBaseSystem.EQUIPMENT_FX[c - 3], new Vector3(0, 0, -20), Vector3.zero, b.GameObj.transform);
							mEquipmentFx.Add(fx);
						}
					}
					b.MiddleSprite.Active = false;
					b.FrontSprite.Active = false;
					b.LocalPosition = l;
					if((i+1)%2 == 0) 
						l = new Vector3(-207, -100);
					else
						l += new Vector3(414, 0);
				}
			}
			//英灵信息右
			{
				new FUILabel(right.GameObj, LSingleton<MCsv>.Instance.Str("PartnerHerosoul7"), 11101715, new FVector2(0, 228), UIWidget.Pivot.TopLeft);
				new FUILabel(right.GameObj, LSingleton<MCsv>.Instance.Str("PartnerHerosoul8"), 11101715, new FVector2(0, -95), UIWidget.Pivot.TopLeft);
				
				string[] ttBtBack = new string[]{LSingleton<MCsv>.Instance.Str("PartnerHerosoul9"), 
					LSingleton<MCsv>.Instance.Str("PartnerHerosoul10"),
					LSingleton<MCsv>.Instance.Str("PartnerHerosoul10"),
					LSingleton<MCsv>.Instance.Str("PartnerHerosoul10")};
				string[] ttBtOpen = new string[]{LSingleton<MCsv>.Instance.Str("PartnerHerosoul9"), 
					string.Format(LSingleton<MCsv>.Instance.Str("PartnerHerosoul11"), 5),
					string.Format(LSingleton<MCsv>.Instance.Str("PartnerHerosoul11"), 15),
					string.Format(LSingleton<MCsv>.Instance.Str("PartnerHerosoul11"), 30)};
				
				Vector3 local = new Vector3(-185, 90);
				// Soul slot ids: -1 means locked (the label carries 5, 15 or 30), 0 means open but
				// empty, and any other value is a key into mSoulPackage. Slots step 125 px right,
				// starting from x = -185.
				for(int i = 0; i < 4; ++i) {
					FUIButton b = null;
					int id = LSingleton<MRole>.Instance.ePartner.souls[i];
					if(id == -1) {
						b = new FUIButton(right.GameObj, 9050, 9081, "", -1);
						b.BackSprite.Active = false;
						b.BackSprite.LocalScal = new Vector3(110, 135);
						new FUILabel(b.GameObj, ttBtOpen[i], 10102015, new FVector2(0, 90), UIWidget.Pivot.TopLeft);
						new FUIButton(b.GameObj, 12011, "", -1).LocalPosition = new Vector3(0, -270);
					} else if(id == 0) {
						b = new FUIButton(right.GameObj, 9050, 9085, 9052, "", -1);
						b.BackSprite.Active = false;
						b.FrontSprite.Active = false;
						b.BackSprite.LocalScal = new Vector3(110, 135);
						b.MiddleSprite.LocalScal = new Vector3(109, 109);
						new FUILabel(b.GameObj, ttBtBack[i], 10102315, new FVector2(0, 90), UIWidget.Pivot.TopLeft);
						FUISprite.Create(b.GameObj, 10026, new FVector2(0, 0), UIWidget.Pivot.TopLeft);
						new FUIButton(b.GameObj, 12015, "", -1).LocalPosition = new Vector3(0, -270);
					} else {
						Soul soul = LSingleton<MHerosoul>.Instance.mSoulPackage[id];
						b = new FUIButton(right.GameObj, 9050, soul.icon, 9052, "", -1);
						b.BackSprite.Active = false;
						b.FrontSprite.Active = false;
						b.BackSprite.LocalScal = new Vector3(110, 135);
						FUIButton starCache = new FUIButton(b.GameObj, 3100, soul.level.ToString(), 11181610);
						starCache.LocalPosition = new Vector3(37, -37);
						new FUILabel(b.GameObj, ttBtBack[i], 10102315, new FVector2(0, 90), UIWidget.Pivot.TopLeft);
						Dictionary<uint, ECsvBase> data = LSingleton<MCsv>.Instance.GetDict<ECsvSkill>();
						// Slot 0 shows the soul's skill and passes suffix 1. The other slots show
						// skillex with suffix 0. The skill row key is skillId / 100, and the tip
						// argument is skillId × 10 + suffix. For example, skillId 120305 with
						// suffix 1 uses row 1203 and argument 1203051.
						int skillId = 0, tempi = 1;
						if(i == 0)
							skillId = soul.skill;
						else {
							tempi = 0;
							skillId = soul.skillex;
						}
						if(skillId != 0) {
							ECsvSkill sheet = (ECsvSkill)data[(uint)skillId/100];
							FUIButton skillCache = new FUIButton(b.GameObj, 12015, sheet.ico, "", -1);
							skillCache.LocalPosition = new Vector3(0, -270);
							skillCache.AddEvent(FEventType.OnPress, OnSkillInfo, skillId * 10 + tempi);
						} else
							new FUIButton(b.GameObj, 12017, "", -1).LocalPosition = new Vector3(0, -270);
					}
					b.LocalPosition = local;
					if(i == 0)
						b.BackSprite.Active = true;
					// Locked slots (-1) get no click handler.
					if(id != -1)
						b.AddEvent(FEventType.OnClick, OnHerosoul, i);
					FUISprite.Create(b.GameObj, 9089, new FVector2(0, -125), UIWidget.Pivot.TopLeft).transform.localRotation = Quaternion.Euler(new Vector3(0,0,-90));
					local += new Vector3(125, 0);
				}
			}
		}
	}
	/// <summary>
	/// Rebuilds only while the partner page exists, which is the case only while mWeaponRoot is
	/// non-null.
	/// </summary>
	public void WeaponRefresh() {
		if(mWeaponRoot == null)
			return;
		WeaponShow();
	}
	public void OnWeaponClick(object obj, object args ,object backargs)
	{
		if (!(bool)backargs)
			return;
		// args is the slot index bound in WeaponShow. It reads the current weapons array at press
		// time.
		EItem item = LSingleton<MRole>.Instance.ePartner.weapons[(int)args];
		TipsSingleton<UIEquipmentTips>.Instance.mItem = item;
		TipsSingleton<UIEquipmentTips>.Instance.mOnlyShowBtnStarup = true;
		TipsSingleton<UIEquipmentTips>.Instance.CreateUI();
	}
	public void OnAttr(object obj, object args ,object backargs)
	{
		TipsSingleton<UIPartnerAttrTips>.Instance.CreateUI();
	}
	public void OnSkillInfo(object obj, object args ,object backargs) {
		if (!(bool)backargs)
			return;
		TipsSingleton<UIPartnerSkillTips>.Instance.Show((int)args);
	}
	/// <summary>
	/// With an empty soul package, a message box is shown whose confirm callback opens the herosoul
	/// window instead of the slot tips.
	/// </summary>
	public void OnHerosoul(object obj, object args ,object backargs) {
		if(LSingleton<MHerosoul>.Instance.mSoulPackage.Count == 0) {
			ErrorSingleton<UIMessageBox>.Instance.CreateMessageBox(LSingleton<MCsv>.Instance.Str("PartnerWeapon5"), OnGoUIHerosoul, null, "", LSingleton<MCsv>.Instance.Str("PartnerWeapon6"), 0);
			return;
		}
		
		int index = (int)args;
		TipsSingleton<UIPartnerHerosoulTips>.Instance.mIndex = index;
		TipsSingleton<UIPartnerHerosoulTips>.Instance.CreateUI();
	}
	public void OnGoUIHerosoul(object obj, object args ,object backargs) {
		UIHerosoulEx.Instance.Show(UIHerosoulEx.Page.REEL);
	}
	
	
	/// <summary>
	/// Turns the partner model about its up axis by the negative horizontal drag delta, so it
	/// rotates as the player drags across the stage panel.
	/// </summary>
	void OnDrag(object obj,object arg, object d)
	{
		Vector2 delta = (Vector2)d;
		if(mActor != null && mActor.xform != null)
		{
			mActor.xform.Rotate(Vector3.up,-delta.x);
		}
	}
}
