/*
 * Builds and runs a paged screen that shows three cards at a time over 24 slots (eight pages of
 * three). OnCreateUI asks CMakeHuntdevil to initialise, hides the main UI and builds the
 * background, close and tip buttons, the loot counter, a countdown label, three hidden cards, the
 * team button, the arrows and eight page buttons with a marker sprite. ChangePage or
 * SetWholeActive later enable the cards, and RefreshCard redraws only slots on the current page.
 * On destroy, card actors are released, CMakeHuntdevil is told to close, the main UI returns and
 * references are cleared, which makes the refresh methods return early.
 */
using System;
using CYDATO;
using UnityEngine;

public class UIHuntdevil : UISingleton<UIHuntdevil>
{
    FUILabel mLbRemainTime;
    FUILabel mLbLootCnt;

    UIHuntdevil_card[] mCards;
    uint mCurPage = 0;
    uint mMaxPage = 0;
    FUIButton[] mBtnPages;
    FUISprite mSprCurPage;
    FUIButton mBtnCheckTeam;
    FUIButton mBtnLeft;
    FUIButton mBtnRight;

	/// <summary>
	/// Releases each card's actor; does nothing if the cards were never created.
	/// </summary>
	protected override void BeforeDestoryUI ()
    {
		if (this.mCards != null) {
			UIHuntdevil_card[] array = this.mCards;
			for (int i = 0; i < array.Length; i++) {
				UIHuntdevil_card uIHuntdevil_card = array [i];
				uIHuntdevil_card.DespActor ();
			}
		}
	}
    /// <summary>
    /// Clearing these references makes RefreshLoot, RefreshCard, ChangePage and SetWholeActive
    /// return early once the screen is gone.
    /// </summary>
    protected override void OnDestoryUI()
    {
        CMakeHuntdevil.Instance.ReqClose();

        UIMain.Instance.RealActive = true;

		this.mLbRemainTime = null;
        mLbLootCnt = null;
		this.mCards = null;
        mBtnPages = null;
        mSprCurPage = null;
        mBtnCheckTeam = null;
        mBtnLeft = null;
        mBtnRight = null;
    }


    // 跳转到这里来的
    public override void DoJumpUi(object arg)
    {
        // 这里来执行跳转
        CreateUI();
    }

    protected override void OnCreateUI()
    {
        CMakeHuntdevil.Instance.ReqInit();

        // The main UI stays hidden while this screen is open and is restored in OnDestoryUI.
        UIMain.Instance.RealActive = false;

		FUI.SpriteWithId (this.Center, 5009, UIWidget.Pivot.TopLeft, new FVector4 (1280f, 720f, 0f, 0f));
		FUIButton fUIButton = FUI.OneSpriteButtonWidthId (this.Center, 3222, new FVector4 (0f, 0f, 608f, 319f));
		fUIButton.BoxCollider.size = new Vector3 (90f, 90f, 0f);
		// Bound to OnPress, so OnClose runs on both press and release and tells them apart by
		// isPress.
		fUIButton.AddEvent (FEventType.OnPress, new FEventHandle (this.OnClose), null);
        FUIButton fUIButton2 = FUI.OneSpriteButtonWidthId(this.Center, 3224, new FVector4(0,0,-605,317 ));
        fUIButton2.BoxCollider.size = new Vector3(90, 90);
        fUIButton2.AddEvent(FEventType.OnPress, OnClickTip);
        FUI.Label(Center, LSingleton<MCsv>.Instance.Str("helper_wanmo"), 12102315, UIWidget.Pivot.TopLeft, new FVector2(0f, 322f));

        FUI.SpriteWithId(Center, 5003, UIWidget.Pivot.TopLeft, new FVector4(1204, 600, 0, -46));   // 纯粹的底图
        FUI.Label(Center, LSingleton<MCsv>.Instance.Str("loot_count") + ":", 10131510, UIWidget.Pivot.Center, new FVector2(-497, 268));
        // Written as LootCount/GetRefreshCount; RefreshLoot rewrites the label in the same format.
        mLbLootCnt = FUI.Label(Center, MMakeHuntdevil.Instance.LootCount + "/" + MMakeHuntdevil.Instance.GetRefreshCount(), 10131810, UIWidget.Pivot.Center, new FVector2(-379, 268));
        FUI.Label(Center, LSingleton<MCsv>.Instance.Str("loot_next_time") + ":", 10131510, UIWidget.Pivot.Center, new FVector2(215, 268));
        // The placeholder text is replaced on the first update by OnUpdateTime.
        FUILabel lb_remain_time = FUI.Label(Center, "01:00:00", 10131810, UIWidget.Pivot.Center, new FVector2(374, 268));
        lb_remain_time.AddEvent(FEventType.OnUpdate, OnUpdateTime);        


        // 创建3张卡片
        mCards = new UIHuntdevil_card[3];
        for (int i = 0; i < 3; ++i)
        {
            var newCard = new UIHuntdevil_card(Center, i);
            mCards[i] = newCard;
            
            // 默认状态先隐藏起来
            newCard.Enable = false;
        }

        mBtnCheckTeam = new FUIButton(Center, 3072, LSingleton<MCsv>.Instance.Str("chakanDuiwu"), 12101612);
        mBtnCheckTeam.LocalPosition = new Vector3(500, -310);
        mBtnCheckTeam.AddEvent(FEventType.OnClick, OnClickCheckTeam);

        mBtnLeft = FUI.OneSpriteButtonWidthId(Center, 3062, new FVector4(0, 0, -575, 0));
        mBtnLeft.AddEvent(FEventType.OnClick, OnClickLeft);
        mBtnLeft.BoxCollider.size = new Vector3(80, 200);
        mBtnRight = FUI.OneSpriteButtonWidthId(Center, 3063, new FVector4(0, 0, 575, 0));
        mBtnRight.AddEvent(FEventType.OnClick, OnClickRight);
        mBtnRight.BoxCollider.size = new Vector3(80, 200);
        // Eight pages of three cards give the 24 slots that RefreshCard accepts; OnClickRight also
        // stops at page 7.
        uint count = 8;
        if (count > 0)
        {
            mBtnPages = new FUIButton[count];
            // count/2 is integer division, so with 8 pages this is -(4)*40 = -160, and the buttons
            // sit at x = -160, -120, … 120.
            float base_pos     = -(count / 2) * 40;
            for (uint i=0; i<count;++i)
            {
                mBtnPages[i] = FUI.OneSpriteButtonWidthId(Center, 2080, new FVector4(0, 0, base_pos+ i * 40, -300));
                // The page index goes in as a boxed uint, which OnPressPage unboxes.
                mBtnPages[i].AddEvent(FEventType.OnClick, OnPressPage, i);
            }
            // The marker starts under the first page button; ChangePage moves it.
            mSprCurPage = FUI.SpriteWithId(mBtnPages[0].GameObj, 2081, UIWidget.Pivot.TopLeft, null);
        }
        mCurPage = 0;
    }

    void OnPressPage(object obj, object arg, object n)
    {
		// The cast must be to uint, the exact type boxed when the page buttons were created.
		this.mCurPage = (uint)arg;
		this.ChangePage (this.mCurPage);
    }
    public void RefreshLoot()
    {
		if (this.WindowParent != null) {
			if (this.mLbLootCnt != null && this.mLbLootCnt.transform != null) {
				this.mLbLootCnt.text = MMakeHuntdevil.Instance.LootCount + "/" + MMakeHuntdevil.Instance.GetRefreshCount ();
			}
		}
    }
    public void RefreshCard(uint index, bool isShowFX = false)
    {
		if (this.WindowParent == null || this.mCards == null) {
			return;
		}
		if (index < 0u || index >= 24u) {
			return;
		}
		// Only slots on the current page are drawn. On page 2 (slots 6–8), index 7 updates card 7
		// % 3 = 1, and index 4 is ignored.
		if (index < this.mCurPage * 3u || index >= (this.mCurPage + 1u) * 3u) {
			return;
		}
		this.mCards [index % 3u].Update (index, isShowFX);
    }

    void OnUpdateTime(object obj, object arg, object isPress)
    {
        FUILabel lb = obj as FUILabel;
        // Remaining seconds are truncated to an int and formatted by TimeSpan, e.g. 3725 s gives
        // "01:02:05".
        if (MMakeHuntdevil.Instance.NextTime > LUtil.GetLocalTimestamp())
        {
            float time = MMakeHuntdevil.Instance.NextTime - LUtil.GetLocalTimestamp();
            if (time < 0)
                time = 0;

            TimeSpan dt = new TimeSpan(0, 0, (int)time);
            lb.text = dt.ToString();
        }
        else
        {
            lb.text = "00:00:00";
        }
    }

    void OnClickTip(object obj, object arg, object isPress)
    {
        TipsSingleton<UIReadMe>.Instance.CreateReadMe(LSingleton<MCsv>.Instance.Str("team_tip_title"), LSingleton<MCsv>.Instance.Str("team_rule"));
    }
    void OnClickCheckTeam(object obj, object arg, object isPress)
    {
		// This screen closes first, then the team request is sent with this screen as the caller
		// and the Purgatory team type.
		this.DestoryUI ();
		CMakeTeam.Instance.ReqInit (this, null, EMakeTeam.TeamType.Purgatory, 0);
    }
    void OnClickLeft(object obj, object arg, object isPress)
    {
        // Pages stay within 0–7, matching the eight page buttons.
        if (mCurPage > 0)
        {
            mCurPage--;
            ChangePage(mCurPage);
        }
    }
    void OnClickRight(object obj, object arg, object isPress)
    {
        if (mCurPage < 7)
        {
            mCurPage++;
            ChangePage(mCurPage);
        }
    }
    void OnClose(object obj, object arg, object isPress)
    {
        // The press plays the close animation; the release marks the close as the player's and
        // destroys the screen.
        if ((bool)isPress)
        {
            FUIButton bt = (FUIButton)obj;
            FUITool.UIAnimation(bt.transform, UIAniResult.Close);
        }
        else
        {
            mIsPlayerClose = true;
            DestoryUI();
        }
    }

    // 切换页面
    public void ChangePage(uint page)
    {
        if (WindowParent == null || mCards == null)
            return;

        // Stored so that RefreshCard filters incoming slots against the page shown.
        mCurPage = page;

        if (mCards != null && mCards.Length == 3)
        {
            UIHuntdevil_card card = null;
            for (uint i = 0; i < 3; ++i)
            {
                card = mCards[i];
                if(card == null)
                    continue;

                // Cards are created hidden, so the first page change is what makes them visible.
                if (card.Enable == false)
                    card.Enable = true;
                // Card i shows slot page*3+i, e.g. page 5 shows slots 15, 16 and 17.
                card.Update(page * 3 + i);
            }
        }

        // Moves the marker sprite under the selected page's button.
        if (mBtnPages != null && page >= 0 && page < mBtnPages.Length)
        {
            if (mSprCurPage != null && mBtnPages[page] != null)            
                mSprCurPage.Parent = mBtnPages[page].GameObj;
            
        }
    }

    public void SetWholeActive(bool isEnable)
    {
        // Returns early once the screen or its team button is gone; otherwise toggles the team
        // button, both arrows and all three cards together.
        if (WindowParent == null || mCards == null || mBtnCheckTeam == null || mBtnCheckTeam.transform == null)
            return;

        mBtnCheckTeam.Enable = isEnable;
        mBtnLeft.Enable = mBtnRight.Enable = isEnable;
        foreach (var card in mCards)
            card.Enable = isEnable;
    }  
}
