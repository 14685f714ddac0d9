/*
 * Runs the hunter boss screen. On creation it hides the main UI, sends the open request, draws the
 * fixed frame and shows a loading overlay. The boss cards are built by refresh once data arrives
 * through DoRefresh: one card per hunter from MHunter plus an optional continuing-hit card, three
 * per page, split over firstPage and twoPage, which the arrow buttons slide between. Panels of
 * hittable cards are cached so HunterStartRef, SetChangeHitFirst and ChangeHitNum can update their
 * labels in place. Boss models spawn asynchronously and attach in OnCreateRoleModel; teardown
 * despawns them, destroys the pages, sends the close request and restores the main UI.
 */
using System.Collections.Generic;
using UnityEngine;
using CYDATO;

public class UIHunter : UISingleton<UIHunter>
{
	/// <summary>
	/// Local scale given to every card's background sprite in doCreateBoss.
	/// </summary>
	private Vector3 backIconScal = new Vector3(310, 525, 1);
	/// <summary>
	/// X offsets of the three card slots on a page, left to right; doCreateBoss picks one from the
	/// card's running index.
	/// </summary>
	private Vector3[] oneHunterLocalPos = new Vector3[] { 	new Vector3(-377, 0, 0),
															new Vector3(0, 0, 0),
															new Vector3(377, 0, 0) };

	/// <summary>
	/// Set by DoRefresh when data arrives while the UI is not active, so the end of OnCreateUI
	/// knows to build the cards itself.
	/// </summary>
	private bool isNetBack = false;
	private GameObject firstPage = null;
	private GameObject twoPage = null;
	private FUILabel myHitLabel = null;
	private FUILabel myRankLabel = null;
	private FUIButton leftBtn = null;
	private FUIButton rightBtn = null;
	/// <summary>
	/// Spawned boss actors keyed by hunter id, including the continuing-hit card. A nonzero count
	/// tells refresh that an earlier build must be torn down, and OnRight uses the count to decide
	/// whether a second page exists.
	/// </summary>
	private Dictionary<uint, EActor>		hunter2Actor		= new Dictionary<uint, EActor>();
	/// <summary>
	/// Panels of the hittable cards only, keyed by hunter id; the continuing-hit card is never
	/// added, so in-place label updates skip it.
	/// </summary>
	private Dictionary<uint, cachePanel>	CanHitCachedPanel	= new Dictionary<uint, cachePanel>();
	/// <summary>
	/// Panel of the continuing-hit card; it is only stored and cleared here.
	/// </summary>
	private cachePanel						cntHitCachePanel	= null;

	/// <summary>
	/// Press-down plays the button animation; release marks the close as player-initiated and
	/// destroys the UI.
	/// </summary>
	private void OnClose(object obj, object arg, object isPress)
	{
		if ((bool)isPress)
		{
			FUIButton btn = obj as FUIButton;
			FUITool.UIAnimation(btn.transform, 7u, null, null);
		}
		else
		{
			mIsPlayerClose = true;
			DestoryUI();
		}
	}

	private void OnTips(object obj, object arg, object isPress)
	{
		if ((bool)isPress)
		{
			FUIButton btn = obj as FUIButton;
			FUITool.UIAnimation(btn.transform, 7u, null, null);
		}
		else
		{
			TipsSingleton<UIReadMe>.Instance.CreateReadMe(LSingleton<MCsv>.Instance.Str("hunter_tips_title"), LSingleton<MCsv>.Instance.Str("hunter_tips"), 0);
		}
	}

	private void OnRank(object obj, object arg, object isPress)
	{
		if (LSingleton<MHunter>.Instance.IsMyHunter(LSingleton<MHunter>.Instance.MyHit))
		{
			TipsSingleton<UIHunterRank>.Instance.lastChooseLine = LSingleton<MHunter>.Instance.MyHit;
			if (LSingleton<MHunter>.Instance.MyRank <= 10)
			{
				TipsSingleton<UIHunterRank>.Instance.lastChooseRank = LSingleton<MHunter>.Instance.MyRank;
			}
			else
			{
				TipsSingleton<UIHunterRank>.Instance.lastChooseRank = 0;
			}
		}
		else
		{
			TipsSingleton<UIHunterRank>.Instance.lastChooseLine = 0;
		}

		TipsSingleton<UIHunterRank>.Instance.CreateUI();
	}

	private void OnLeft(object obj, object arg, object isPress)
	{
		// Firing on press and on release, the handler bails out before the page exists.
		if (firstPage == null) return;

		if ((bool)isPress)
		{
			FUIButton btn = obj as FUIButton;
			FUITool.UIAnimation(btn.transform, 7u, null, null);
		}
		else
		{
			// Already showing the first page.
			if (firstPage.activeSelf) return;

			// The second page slides out to the left over 0.2 seconds and is deactivated when
			// done. The first page starts 2000 to the right and slides in after a 0.2 second
			// delay, so the two moves do not overlap.
			UITweener.BeginTweenPosition(twoPage, Vector3.zero, new Vector3(-2000, 0, 0),
				false, OnTweenDoneUnActive, null, 0.2f, UITweener.Method.EaseInExpo, UITweener.Style.Once, 0);

			firstPage.transform.localPosition = new Vector3(2000, 0, 0);
			firstPage.SetActive(true);
			UITweener.BeginTweenPosition(firstPage, new Vector3(2000, 0, 0), Vector3.zero,
				false, null, null, 0.2f, UITweener.Method.EaseInExpo, UITweener.Style.Once, 0.2f);
		}
	}

	/// <summary>
	/// Completion callback of outgoing page tweens; hides the page that slid away.
	/// </summary>
	private void OnTweenDoneUnActive(UITweener tween, object arg)
	{
		tween.gameObject.SetActive(false);
	}

	private void OnRight(object obj, object arg, object isPress)
	{
		if (twoPage == null) return;

		if ((bool)isPress)
		{
			FUIButton btn = obj as FUIButton;
			FUITool.UIAnimation(btn.transform, 7u, null, null);
		}
		else
		{
			if (twoPage.activeSelf) return;
			// Three or fewer cards all fit on the first page, so there is nothing to show on the
			// second.
			if (hunter2Actor.Count <= 3)return;

			// Mirror of OnLeft: the first page leaves to the right, and the second page enters
			// from the left after the same 0.2 second delay.
			UITweener.BeginTweenPosition(firstPage, Vector3.zero, new Vector3(2000, 0, 0),
				false, OnTweenDoneUnActive, null, 0.2f, UITweener.Method.EaseInExpo, UITweener.Style.Once, 0);

			twoPage.transform.localPosition = new Vector3(-2000, 0, 0);
			twoPage.SetActive(true);
			UITweener.BeginTweenPosition(twoPage, new Vector3(-2000, 0, 0), Vector3.zero,
				false, null, null, 0.2f, UITweener.Method.EaseInExpo, UITweener.Style.Once, 0.2f);
		}
	}

	/// <summary>
	/// Writes the countdown label: a prefix chosen by the boss state, then NextTime seconds as
	/// zero-padded hh:mm:ss inside [FFFFFF]...[-] colour markup. For example, 3725 gives hour 1,
	/// min 125/60 = 2 and sec 5, shown as "01:02:05".
	/// </summary>
	private void doChangeTime(FUILabel timeLabel)
	{
		string timeStr = (LSingleton<MHunter>.Instance.State == HunterBossState.Progress) ? LSingleton<MCsv>.Instance.Str("hunter_has_time") : LSingleton<MCsv>.Instance.Str("hunter_next_time");
		uint hour = LSingleton<MHunter>.Instance.NextTime / 3600;
		uint min = ((LSingleton<MHunter>.Instance.NextTime % 3600) / 60);
		uint sec = LSingleton<MHunter>.Instance.NextTime % 60;

		timeStr += "[FFFFFF]";

		timeStr += (hour < 10) ? ("0" + hour.ToString()) : hour.ToString();
		timeStr += ":";
		timeStr += min < 10 ? "0" + min.ToString() : min.ToString();
		timeStr += ":";
		timeStr += sec < 10 ? "0" + sec.ToString() : sec.ToString();

		timeStr += "[-]";

		timeLabel.text = timeStr;
	}

	/// <summary>
	/// Driven by the time label's OnUpdate event. While NextTime is nonzero it asks MHunter to
	/// count down and redraws the label; at zero the label keeps its last text.
	/// </summary>
	private void OnUpdateTime(object obj, object arg, object isPress)
	{
		if (LSingleton<MHunter>.Instance.NextTime != 0)
		{
			LSingleton<MHunter>.Instance.DownTime();

			doChangeTime(obj as FUILabel);
		}
	}

	private void OnPressHunter(object obj, object arg, object isPress)
	{
		// The hunter id bound to this card's click event in doCreateBoss.
		uint hunterId = (uint)arg;

		LSingleton<CHunter>.Instance.PHunterHitReq(hunterId);
	} 

	protected override void OnCreateUI()
	{
		MainSingleton<UIMain>.Instance.RealActive = false;

		// Cleared before the open request goes out, so a DoRefresh that arrives during creation
		// can be detected at the end of this method.
		isNetBack = false;
		LSingleton<CHunter>.Instance.PHunterBossOpenReq();

		FUI.SpriteWithId(Center, 5009, UIWidget.Pivot.Center, new FVector4(1280, 720, 0, 0));
		FUIButton closeBtn = FUI.OneSpriteButtonWidthId(Center, 3222, new FVector4(0, 0, 608, 319));
		closeBtn.BoxCollider.size = new Vector3(90, 90f, 0);
		closeBtn.AddEvent(FEventType.OnPress, new FEventHandle(OnClose));

		FUIButton tipsBtn = FUI.OneSpriteButtonWidthId(Center, 3224, new FVector4(0, 0, -605, 317));
		tipsBtn.BoxCollider.size = new Vector3(90, 90f, 0);
		tipsBtn.AddEvent(FEventType.OnPress, new FEventHandle(OnTips));

		FUI.Label(Center, LSingleton<MCsv>.Instance.Str("helper_hunter"), 12102315, UIWidget.Pivot.Center, new FVector2(0, 322));

		FUI.Label(Center, LSingleton<MCsv>.Instance.Str("hunter_tips_small"), 10101815, UIWidget.Pivot.Right, new FVector2(162, -308));


		FUIButton hitRank = FUI.TwoSpriteButtonWidthId(Center, 14505, 3085, new FVector4(0, 0, 408, -306));
		FUI.AddLabelToButton(hitRank, LSingleton<MCsv>.Instance.Str("hunter_hitRank"), 10102315, new FVector2(73, 0));
		// Stretches the button's middle sprite horizontally to the label's x scale.
		hitRank.MiddleSprite.LocalScal = new Vector3(hitRank.Label.LocalScal.x, 1, 1);
		hitRank.MiddleSprite.LocalPosition = new Vector3(73, -14);
		hitRank.AddCollider();
		hitRank.AddEvent(FEventType.OnClick, new FEventHandle(OnRank));

		FUILabel timeLab = FUI.Label(Center, " ", 10101815, UIWidget.Pivot.Center, new FVector2(370, 323));
		timeLab.AddEvent(FEventType.OnUpdate, new FEventHandle(this.OnUpdateTime));
		doChangeTime(timeLab);

		// The arrows sit on their own panel, moved to z -400 like each card's panel.
		GameObject arrowParent = FUITool.GetAPanel(Center, "arrowParent").gameObject;
		arrowParent.transform.localPosition = new Vector3(0, 0, -400);

		leftBtn = FUI.OneSpriteButtonWidthId(arrowParent, 3062, new FVector4(0, 0, -575, 0));
		leftBtn.BoxCollider.size += new Vector3(20, 20, 0);
		leftBtn.AddEvent(FEventType.OnPress, new FEventHandle(OnLeft));

		rightBtn = FUI.OneSpriteButtonWidthId(arrowParent, 3063, new FVector4(0, 0, 575, 0));
		rightBtn.BoxCollider.size += new Vector3(20, 20, 0);
		rightBtn.AddEvent(FEventType.OnPress, new FEventHandle(OnRight));

		myHitLabel = FUI.Label(Center, " ", 10101815, UIWidget.Pivot.Left, new FVector2(-527, 275));
		myRankLabel = FUI.Label(Center, " ", 10101815, UIWidget.Pivot.Left, new FVector2(-149, 275));

		// Loading overlay; refresh closes it once the cards are built.
		LSingleton<UIMomentLoad>.Instance.Create(5f);

		// Data already came back while the screen was being set up, so build now.
		if (isNetBack)
		{
			refresh();
		}
	}

	/// <summary>
	/// Entry point when hunter data arrives. It rebuilds at once if the UI is active, otherwise it
	/// defers through isNetBack.
	/// </summary>
	public void DoRefresh()
	{
		if (isActive)
		{
			refresh();
		} 
		else
		{
			isNetBack = true;
		}
	}

	/// <summary>
	/// Rebuilds every card from MHunter. An earlier build is torn down first, but only when actors
	/// exist.
	/// </summary>
	private void refresh()
	{
		if (hunter2Actor.Count > 0)
		{
			BeforeDestoryUI();
		}
		CanHitCachedPanel.Clear();

		firstPage = FUITool.AddEmptyObject(Center, "firstPage");
		twoPage = FUITool.AddEmptyObject(Center, "twoPage");

		RefMyHunter();

		ICollection<uint> hunterIds = LSingleton<MHunter>.Instance.MyHunters();
		// A running 1-based card count. Cards 1-3 go on firstPage and later ones on twoPage. For
		// example, four hittable hunters plus a continuing-hit hunter give index 5, so the arrows
		// are shown.
		int index = 0;
		foreach(uint hunterId in hunterIds)
		{
			++index;
			doCreateBoss(index, true, hunterId);
		}

		uint uCntHitId = LSingleton<MHunter>.Instance.ContHitHunter();
		if (uCntHitId != 0)
		{
			++index;
			doCreateBoss(index, false, uCntHitId);
		}

		if (index <= 3)
		{
			leftBtn.Active = false;
			rightBtn.Active = false;
		}
		else
		{
			leftBtn.Active = true;
			rightBtn.Active = true;
		}

		// Starts on the first page; OnRight activates the second page when needed.
		twoPage.SetActive(false);

		LSingleton<UIMomentLoad>.Instance.DestoryUI();
	}

	private void RefMyHunter()
	{
		// MyHit 0 means the player has no hit target, and a fixed "not hit" text is shown instead
		// of a name and level.
		if (LSingleton<MHunter>.Instance.MyHit != 0)
		{
			ECsvHunter myHunter = LSingleton<MCsv>.Instance.Get<ECsvHunter>(LSingleton<MHunter>.Instance.MyHit);
			myHitLabel.text = LSingleton<MCsv>.Instance.Str("hunter_myHit") + "[FFFFFF]" + myHunter.name + "(" + myHunter.lv + ")[-]";
		}
		else
		{
			myHitLabel.text = LSingleton<MCsv>.Instance.Str("hunter_myHit") + "[FFFFFF]" + LSingleton<MCsv>.Instance.Str("hunter_my_notHit") + "[-]";
		}

		myRankLabel.text = LSingleton<MCsv>.Instance.Str("hunter_myRank") + "[FFFFFF]" + LSingleton<MHunter>.Instance.MyRank + "[-]";
	}

	/// <summary>
	/// Per-card UI handles. The first-hit and hit-count parts are created lazily by
	/// SetChangeHitFirst and ChangeHitNum, and their non-null labels mean they already exist.
	/// </summary>
	private class cachePanel
	{
		public GameObject		panel				= null;
		public GameObject		firstHitParent		= null;
		public FUILabel			firtHitLabel		= null;
		public GameObject		hitNumParent		= null;
		public FUILabel			hitNumLabel			= null;
		public GameObject		rewardParent		= null;
	}

	private void doCreateBoss(int index, bool isCanHit, uint hunterId)
	{
		ECsvHunter hunter = LSingleton<MCsv>.Instance.Get<ECsvHunter>(hunterId);
		GameObject parent = FUITool.AddEmptyObject((index <= 3) ? firstPage : twoPage, hunterId.ToString());

		// Maps the running index to a slot 1-3: 4 % 3 = 1 gives the left slot, and 3 % 3 = 0 is
		// turned into 3, the right slot.
		int trueIndex = index % 3;
		if (trueIndex == 0) trueIndex = 3;

		parent.transform.localPosition = oneHunterLocalPos[trueIndex - 1];

		{
			// create boss
			EActor bossAct = new EActor(hunter.boss_model);
			bossAct.avatar.scale = hunter.boss_scal;

			hunter2Actor[hunterId] = bossAct;
			parentAndTran p = new parentAndTran();
			p.parent = parent;
			p.pos = hunter.boss_pos;
			p.rot = hunter.boss_rot;
			AssetManager<ActorManager>.Instance.ReqSpawn(bossAct, OnCreateRoleModel, p);
		}

		FUISprite backIcon = FUI.SpriteWithId(parent, 13003, UIWidget.Pivot.Center, null);
		backIcon.LocalScal = backIconScal;

		cachePanel nowCachePanel = new cachePanel();
		nowCachePanel.panel = FUITool.GetAPanel(parent, "panel").gameObject;
		nowCachePanel.panel.transform.localPosition = new Vector3(0, 0, -400);
		
		// Hittable cards are cached and clickable, sending the hit request with their id. The
		// continuing-hit card instead gets an extra sprite over its panel and no click handler.
		if (isCanHit)
		{
			CanHitCachedPanel[hunterId] = nowCachePanel;

			backIcon.AddCollider();
			backIcon.AddEvent(FEventType.OnClick, new FEventHandle(OnPressHunter), hunterId);

			SetChangeHitFirst(hunterId);
			ChangeHitNum(hunterId);
		}
		else
		{
			cntHitCachePanel = nowCachePanel;
			LUtil.UseVariable(cntHitCachePanel);
			
			FUI.SpriteWithId(nowCachePanel.panel, 9081, UIWidget.Pivot.Center, new FVector4(0, 0, 0, 0));
		}

		nowCachePanel.rewardParent = FUITool.AddEmptyObject(nowCachePanel.panel, "rewardParent");
		nowCachePanel.rewardParent.transform.localPosition = new Vector3(0, -185, 0);
		FUI.SpriteWithId(nowCachePanel.rewardParent, 5004, UIWidget.Pivot.Center, new FVector4(304, 150, 0, 0)).AddCollider();
		FUI.Label(nowCachePanel.rewardParent, hunter.name + "(" + hunter.lv + ")", LSingleton<MHunter>.Instance.GetBossNameFontID(hunter.boss_type), UIWidget.Pivot.Center, new FVector2(0, 50));
		FUI.Label(nowCachePanel.rewardParent, LSingleton<MCsv>.Instance.Str("hunter_first_reward"), 10101815, UIWidget.Pivot.Center, new FVector2(-72, 15));

		// Reward items are laid out horizontally in a scroll group, starting at x -109 and
		// stepping 80 per item.
		Dictionary<uint, int> award = LSingleton<MActivity>.Instance.GetRewardList(hunter.reward1);
		FUIScrollGroup scroll = new FUIScrollGroup(nowCachePanel.rewardParent, new Vector2(0, 0), new Vector4(0, -32, 290, 80), new Vector2(10, 0), FUIScrollGroup.STYLE.HORIZONTAL);
		Vector2 itemPos = new Vector3(-109, -34);
		float deltaX = 80;

		foreach (KeyValuePair<uint, int> pair in award)
		{
			FUIButton btn = CYDATOEx.ButtonItem(pair.Key, scroll.GameObj, itemPos, 0.6f, pair.Value, true, 11102315);
			itemPos.x += deltaX;
			scroll.AddObject(btn.GameObj);
		}
	}

	/// <summary>
	/// Carries the spawn target and local position and rotation from doCreateBoss to
	/// OnCreateRoleModel.
	/// </summary>
	private class parentAndTran
	{
		public GameObject parent;
		public Vector3 pos;
		public Vector3 rot;
	}

	/// <summary>
	/// Spawn callback. It disables the model's capsule collider if present, then parents the model
	/// under its card.
	/// </summary>
	private void OnCreateRoleModel(EActor eActor, object param)
	{
		{
			CapsuleCollider collider = eActor.obj.GetComponent<CapsuleCollider>();
			if (collider != null) collider.enabled = false;
		}

		parentAndTran p = (parentAndTran)param;
		// The card may have been destroyed by a rebuild or close before the model loaded (Unity's
		// null check is true for destroyed objects); the actor is then returned instead of
		// attached.
		if (p.parent == null || eActor.xform == null)
		{
			AssetManager<ActorManager>.Instance.ReqDespawn(eActor);
			return;
		}

		Transform modelTransform = eActor.xform;
		modelTransform.parent = p.parent.transform;
		// Puts the model on the same layer as the card it sits in.
		LUtil.SetLayer(modelTransform, p.parent.layer);
		modelTransform.tag = "NPC";

		modelTransform.localRotation = Quaternion.Euler(p.rot);
		modelTransform.localPosition = p.pos;
	}

	/// <summary>
	/// Updates the player's line and every hittable card's labels in place, without rebuilding
	/// cards or models.
	/// </summary>
	public void HunterStartRef()
	{
		RefMyHunter();
		foreach(uint hunterId in CanHitCachedPanel.Keys)
		{
			SetChangeHitFirst(hunterId);
			ChangeHitNum(hunterId);
		}
	}

	/// <summary>
	/// Sets the first-hitter line of a cached card. The text is the first hitter's name, or a
	/// battle or waiting text by boss state. If the label already exists only its text changes;
	/// otherwise the strip is built at y 216. Unknown ids do nothing.
	/// </summary>
	public void SetChangeHitFirst(uint hunterId)
	{
		cachePanel changeCachedPanel = null;
		if (CanHitCachedPanel.TryGetValue(hunterId, out changeCachedPanel))
		{
			MHunter.ActorInfo actorInfo = LSingleton<MHunter>.Instance.FirstHunterActor(hunterId);
			if (changeCachedPanel.firtHitLabel != null && changeCachedPanel.firtHitLabel.transform != null)
			{
				if (actorInfo != null)
				{
					changeCachedPanel.firtHitLabel.text = LSingleton<MCsv>.Instance.Str("hunter_hit_first", actorInfo.mName);
				}
				else
				{
					changeCachedPanel.firtHitLabel.text = (LSingleton<MHunter>.Instance.State == HunterBossState.Progress)
						? LSingleton<MCsv>.Instance.Str("hunter_battle") : LSingleton<MCsv>.Instance.Str("hunter_wait");
				}

				return;
			}

			{
				// create first hit
				changeCachedPanel.firstHitParent = FUITool.AddEmptyObject(changeCachedPanel.panel, "firstHitParent");
				changeCachedPanel.firstHitParent.transform.localPosition = new Vector3(0, 216);

				FUI.SpriteWithId(changeCachedPanel.firstHitParent, 3059, UIWidget.Pivot.Center, new FVector4(310, 56, 0, 0));
				if (actorInfo != null)
				{
					changeCachedPanel.firtHitLabel = FUI.Label(changeCachedPanel.firstHitParent, LSingleton<MCsv>.Instance.Str("hunter_hit_first", actorInfo.mName), 11102315, UIWidget.Pivot.Center, null);
				}
				else
				{
					changeCachedPanel.firtHitLabel = FUI.Label(changeCachedPanel.firstHitParent, (LSingleton<MHunter>.Instance.State == HunterBossState.Progress)
						? LSingleton<MCsv>.Instance.Str("hunter_battle") : LSingleton<MCsv>.Instance.Str("hunter_wait"), 11102315, UIWidget.Pivot.Center, null);
				}
			}
		}
	}

	/// <summary>
	/// Shows the remaining hit count as "X" plus the count, for example "X3". When the count
	/// reaches 0 an existing badge is destroyed, and when there is no badge and the count is 0
	/// nothing is created.
	/// </summary>
	public void ChangeHitNum(uint hunterId)
	{
		cachePanel changeCachedPanel = null;
		if (CanHitCachedPanel.TryGetValue(hunterId, out changeCachedPanel))
		{
			uint hunterNum = LSingleton<MHunter>.Instance.HunterNum(hunterId);
			if (changeCachedPanel.hitNumLabel != null && changeCachedPanel.hitNumLabel.transform != null)
			{
				if (hunterNum != 0)
				{
					changeCachedPanel.hitNumLabel.text = "X" + hunterNum;
				}
				else
				{
					GameObject.Destroy(changeCachedPanel.hitNumParent);
				}
			}
			else
			{
				if (hunterNum != 0)
				{
					changeCachedPanel.hitNumParent = FUITool.AddEmptyObject(changeCachedPanel.panel, "hitNumParent");
					FUI.SpriteWithId(changeCachedPanel.hitNumParent, 14504, UIWidget.Pivot.Center, new FVector4(0, 0, -40, -54));
					changeCachedPanel.hitNumLabel = FUI.Label(changeCachedPanel.hitNumParent, "X" + hunterNum, 11102315, UIWidget.Pivot.Center, new FVector2(-18, -62));
				}
			}
		}
	}

	/// <summary>
	/// Shared by close and by refresh for a rebuild: every boss actor goes back to ActorManager,
	/// then both pages and the cards under them are destroyed.
	/// </summary>
	protected override void BeforeDestoryUI()
	{
		foreach (EActor actor in hunter2Actor.Values)
		{
			AssetManager<ActorManager>.Instance.ReqDespawn(actor);
		}

		hunter2Actor.Clear();

		if (firstPage != null)	GameObject.Destroy(firstPage);
		if (twoPage != null)	GameObject.Destroy(twoPage);
	}

	/// <summary>
	/// Final teardown: tells the server the screen closed, drops all cached references so a new
	/// open starts clean, and hands control back to the main UI.
	/// </summary>
	protected override void OnDestoryUI()
	{
		LSingleton<CHunter>.Instance.PHunterBossCloseReq();

		isNetBack = false;
		firstPage = null;
		twoPage = null;
		myHitLabel = null;
		myRankLabel = null;

		hunter2Actor.Clear();
		CanHitCachedPanel.Clear();
		cntHitCachePanel = null;
		
		MainSingleton<UIMain>.Instance.RealActive = true;

		leftBtn = null;
		rightBtn = null;
	}
}
