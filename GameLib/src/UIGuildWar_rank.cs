/*
 * Builds a paged ranking table for one guild-war page type and draws its rows. UIGuildWar_rank
 * lays out column dividers, headers chosen by the PAGE value, and previous/next buttons.
 * Show(true) makes an instance the static mActiveUI and requests page 0 through CGuildWar, and the
 * static ToRefresh hands the returned list to whichever instance is active. RefreshList replaces
 * the previous row container with one UIGuildWar_rank_line per entry. While a table is shown
 * during the WAR state, a 5-second timer keeps requesting its current page again.
 */
using UnityEngine;
using System.Collections.Generic;
using CYDATO;
using SoulProtocol;
using FUIWidget = UIWidget;

public class UIGuildWar_rank
{
	/// <summary>
	/// Only this instance receives ranking data. The constructor and Show(true) set it and
	/// Show(false) clears it, so a response that arrives while no table is shown is dropped.
	/// </summary>
	private static UIGuildWar_rank mActiveUI = null;
	public static void ToRefresh(List<GWRankInfoRsp.GWRankInfo> list) 
	{
		if (mActiveUI == null) return;
		mActiveUI.RefreshList(list);
	}

	public FUIButton BtnTab;
	public UIGuildWar.PAGE Page;
	private FUIButton mBtnL;
	private FUIButton mBtnR;
	private FUILabel mLbPage;
	private GameObject mObj;

	private GameObject mLines;

	private bool mIsShow;

	/// <summary>
	/// Row width handed to each line's background sprites, 690 unless the caller passes another
	/// value.
	/// </summary>
	private int mDefaultW = 0;
	public UIGuildWar_rank(UIGuildWar.PAGE _page, GameObject obj, int w = 690)
	{
		mActiveUI = this;
		mDefaultW = w;
		Page = _page;
		mObj = FUITool.AddEmptyObject(obj, Page.ToString());
		FUI.SpriteWithId(mObj, 14010, FUIWidget.Pivot.Center, new FVector4(2, 539 , -75, -12));
		FUI.SpriteWithId(mObj, 14010, FUIWidget.Pivot.Center, new FVector4(2, 539 , 89, -12));
		FUI.SpriteWithId(mObj, 14010, FUIWidget.Pivot.Center, new FVector4(2, 539 , 190, -12));
		FUI.SpriteWithId(mObj, 14010, FUIWidget.Pivot.Center, new FVector4(2, 539 , 357, -12));
		string[] strs = null;
		// Only these three pages define header keys; for any other value strs stays null.
		switch (Page)
		{
			case UIGuildWar.PAGE.GUILD: strs = new string[] { "Guild_Rank", "gw_7", "gw_8", "gw_9", "hunter_reward" }; break;
			case UIGuildWar.PAGE.PERSONAL_OUTSIDE: strs = new string[] { "Guild_Rank", "hunter_name", "gw_11", "gw_12", "force" }; break;
			case UIGuildWar.PAGE.PERSONAL_INSIDE: strs = new string[] { "Guild_Rank", "hunter_name", "gw_11", "gw_12", "force" }; break;
		}
		FUI.Label(mObj, MCsv.Instance.Str(strs[0]), 11101815, FUIWidget.Pivot.Center, new FVector2(-122, 229));
		FUI.Label(mObj, MCsv.Instance.Str(strs[1]), 11101815, FUIWidget.Pivot.Center, new FVector2(8, 229));
		FUI.Label(mObj, MCsv.Instance.Str(strs[2]), 11101815, FUIWidget.Pivot.Center, new FVector2(140, 229));
		FUI.Label(mObj, MCsv.Instance.Str(strs[3]), 11101815, FUIWidget.Pivot.Center, new FVector2(268, 229));
		FUI.Label(mObj, MCsv.Instance.Str(strs[4]), 11101815, FUIWidget.Pivot.Center, new FVector2(440, 229));
		mBtnL = FUI.OneSpriteButtonWidthId(mObj, 3062, new FVector4(0, 0, 79, -261));
		mBtnL.AddEvent(FEventType.OnClick, _OnLeft);
		mBtnR = FUI.OneSpriteButtonWidthId(mObj, 3063, new FVector4(0, 0, 248, -261));
		mBtnR.AddEvent(FEventType.OnClick, _OnRight);
		mLbPage = FUI.Label(mObj, "0", 10102315, FUIWidget.Pivot.Center, new FVector2(163, -261));
	}

	public GameObject GetObj()
	{
		return mObj;
	}
	public void RefreshList(List<GWRankInfoRsp.GWRankInfo> list)
	{
		if (mObj == null || mObj.transform == null) return;
		// DestroyImmediate removes the old rows at once, so the rows of the previous page never
		// stay beside the new ones.
		if (mLines != null) GameObject.DestroyImmediate(mLines);
		mLines = FUITool.AddEmptyObject(mObj, "line");
		for (int i = 0; i < list.Count; i++) new UIGuildWar_rank_line(Page, mLines, i, list[i], mDefaultW);

		// A page with fewer than 8 entries counts as the last page and disables "next". A last
		// page holding exactly 8 entries still leaves "next" enabled.
		if (list.Count < 8) mBtnR.Enable = false;
		else mBtnR.Enable = true;

		// "Previous" is enabled only after page 0.
		if (CurPage > 0) mBtnL.Enable = true;
		else mBtnL.Enable = false;

	}
	public int CurPage = 0;
	/// <summary>
	/// Shows the page number 1-based, requests that page from the server and starts the 5-second
	/// polling timer.
	/// </summary>
	public void SetPage(int page)
	{
		CurPage = page;

		mLbPage.text = (CurPage + 1).ToString();
		LSingleton<CGuildWar>.Instance.ToGetRankList((int)Page,CurPage);
		iTimer.Delay(5, _OnTimer);
	}
	public void Show(bool isShow)
	{
		if (isShow) mActiveUI = this;
		else mActiveUI = null;

		mIsShow = isShow;
		if (BtnTab != null)
		{
			BtnTab.BackSprite.IconId = isShow ? 3021 : 6027;
		}
		mObj.SetActive(isShow);
		if (isShow) SetPage(0);
	}

	/// <summary>
	/// Polling stops once the war state leaves WAR or the table is hidden or destroyed; otherwise
	/// the current page is requested again and the timer rescheduled.
	/// </summary>
	private void _OnTimer(object arg)
	{
		if (LSingleton<MGuild>.Instance.WarState != SoulProtocol.GUILD_WAR_STATE.WAR) return;

		if (mIsShow && mObj != null && mObj.transform != null)
		{
			LSingleton<CGuildWar>.Instance.ToGetRankList((int)Page, CurPage);
			iTimer.Delay(5, _OnTimer);
		}
	}
	void _OnLeft(object ReceiveObj, object Arguments, object backArg)
	{
		// The clicked button is disabled at once to block repeated clicks; RefreshList sets its
		// state again when the new list arrives.
		FUIButton btn = ReceiveObj as FUIButton;
		btn.Enable = false;
		if (CurPage <= 0) return;
		SetPage(CurPage - 1);
	}

	void _OnRight(object ReceiveObj, object Arguments, object backArg)
	{
		FUIButton btn = ReceiveObj as FUIButton;
		btn.Enable = false;
		SetPage(CurPage + 1);
	}

}

/// <summary>
/// One ranking row. Its fields are declared but the constructor only creates widgets and never
/// assigns them.
/// </summary>
public class UIGuildWar_rank_line
{
	
	public FUILabel LbRank;
	public FUILabel LbName;
	public FUILabel LbWincnt;
	public FUILabel LbPoint;
	public FUILabel LbArg;
	public FUISprite SprBG;
	public FUISprite Spr123;
	public UIGuildWar_rank_line(UIGuildWar.PAGE page,GameObject obj, int index, GWRankInfoRsp.GWRankInfo info, int w)
	{
		// Even indexes get the striped background 10053; odd indexes get none.
		int bgid = index % 2 == 0? 10053:0;
		int num_id = 0;
		int color = info.is_self ? 10101015 : 10102315;
		// Rows step down 51 units: index 0 is at y 171 and index 3 at y 18.
		int Yposition = 171 + index * -51;
		// Every row creates this title background hidden at a fixed position, and only ranks 1 to
		// 3 make it visible.
		FUISprite titlebg = FUI.SpriteWithId(obj, 5002, FUIWidget.Pivot.Center, new FVector4(w, 153, 173, 119));
		titlebg.Active = false; 
		// Ranks 1 to 3 drop the stripe and use a medal icon and their own text colour instead.
		if (info.rank == 1)
		{
			bgid = 0;
			num_id = 10076;
			color = 10101415;
			if (!titlebg.Active)
				titlebg.Active = true;
		}
		else if (info.rank == 2)
		{
			bgid = 0;
			num_id = 10077;
			color = 10102415;
			if (!titlebg.Active)
				titlebg.Active = true;
		}
		else if (info.rank == 3)
		{
			bgid = 0;
			num_id = 10078;
			color = 10101815;
			if (!titlebg.Active)
				titlebg.Active = true;
		}

		if (bgid != 0)
		{
			FUI.SpriteWithId(obj, bgid, FUIWidget.Pivot.Center, new FVector4(w, 51, 173, Yposition));
		}
		if (num_id != 0)
		{
			FUISprite icon = FUI.SpriteWithId(obj, num_id, FUIWidget.Pivot.Center, new FVector4(0, 0, -164, Yposition));
			// The medal icon is turned 45 degrees.
			icon.transform.localRotation = Quaternion.Euler(0, 0, 45);
		}

		FUI.Label(obj, info.rank.ToString(), color, FUIWidget.Pivot.Center, new FVector2(-122, Yposition));
		FUI.Label(obj, info.name.ToString(), color, FUIWidget.Pivot.Center, new FVector2(8, Yposition));
		FUI.Label(obj, info.win_cnt.ToString(), color, FUIWidget.Pivot.Center, new FVector2(140, Yposition));
		FUI.Label(obj, info.point.ToString(), color, FUIWidget.Pivot.Center, new FVector2(268, Yposition));
		// The fifth column shows arg with an icon at x 384 on the guild page, and force on both
		// personal pages.
		switch (page)
		{
			case UIGuildWar.PAGE.GUILD:
				FUI.Label(obj, info.arg.ToString(), color, FUIWidget.Pivot.Center, new FVector2(440, Yposition));
				FUI.SpriteWithId(obj, 3024, FUIWidget.Pivot.Center, new FVector4(48, 48, 384, Yposition - 3));
				break;
			case UIGuildWar.PAGE.PERSONAL_INSIDE:
			case UIGuildWar.PAGE.PERSONAL_OUTSIDE:
				FUI.Label(obj, info.force.ToString(), color, FUIWidget.Pivot.Center, new FVector2(440, Yposition));
				break;
		}

       
	}
}
