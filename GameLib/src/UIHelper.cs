/*
 * Builds a tabbed helper window. UIHelper_base is the base for each tab: its constructor creates
 * the tab button and, when LineCount is above zero, a scrolling list. Each list line takes its
 * text from the key ObjName plus its index, and its button text and enabled state from the
 * subclass's StrButton and IsFunctionOpen. UIHelper creates four subclass pages, shows the
 * requested one and tracks the current tab. Clicking a hidden tab shows it and calls OnChangeTab,
 * which hides the previous tab and records the new one.
 */
using CYDATO;
using UnityEngine;
using LumenWorks.Framework.IO.Csv;
using System.Security.Cryptography;
using FUIWidget = UIWidget;
public abstract class UIHelper_base
{
	public UIHelper_base(GameObject obj, FEventHandle OnTab)
	{
		// The virtual properties are read inside this base constructor, so overrides must not
		// depend on fields that a subclass constructor sets.
		mObjBase = FUITool.AddEmptyObject(obj, ObjName);
		mBtnTab = new FUIButton(obj, 3218, MCsv.Instance.Str(TabIcon), 11102315);
		// Tabs stack 101 units apart: TabIndex 0 is at y 119 and TabIndex 1 at y 18.
		mBtnTab.LocalPosition = new Vector2(-430, 119 - 101 * TabIndex);
		mBtnTab.BackSprite.LocalScal = new Vector2(135, 66);
		mBtnTab.AddEvent(FEventType.OnClick, OnClickTab, OnTab);
		if (LineCount == 0)
		{
			return;
		}
		FUIScrollGroup sg = new FUIScrollGroup(mObjBase, new Vector2(0, 0), new Vector4(68, -45, 854, 428), new Vector2(1,1), FUIScrollGroup.STYLE.VERTICLE, true);
		GameObject line = null;

		string[] btns = StrButton();
		bool[] funcs = IsFunctionOpen();

		// Both arrays must hold exactly LineCount entries; otherwise a warning is logged and the
		// list stays empty.
		if (btns == null || funcs == null || btns.Length != LineCount || funcs.Length != LineCount)
		{
			LUtil.LogWarning("helper error, line count = " + LineCount + "," + ObjName);
			return;
		}
		for (int i = 0; i < LineCount; i++)
		{
			line = FUITool.AddEmptyObject(sg.GameObj, "line" + i);
			// Lines sit 89 units apart starting at y 135.5, and the divider is left off the last
			// line.
			line.transform.localPosition = new Vector3(0, 135.5f - i * 89);
			if (i != LineCount - 1) FUI.SpriteWithId(line, 5008, FUIWidget.Pivot.Center, new FVector4(740, 4, 31, -43.5f));
			new FUILabel(line, MCsv.Instance.Str(ObjName + i), 10101610, new FVector2(-335, 0), FUIWidget.Pivot.Left);

			FUIButton btn = new FUIButton(line, 3072, MCsv.Instance.Str(btns[i]), 12101612);
			btn.LocalPosition = new Vector2(363, -2.5f);
			// The line index is passed as the click argument so OnClickItem can tell which line
			// was pressed.
			btn.AddEvent(FEventType.OnClick, OnClickItem, i);
			if (!funcs[i]) btn.Enable = false;

			sg.AddObject(line);
		}

	}
	protected GameObject mObjBase;
	protected FUIButton mBtnTab;

	protected virtual string TabIcon { get { return ""; } }
	protected virtual int TabIndex { get { return 0; } }
	protected virtual int LineCount { get { return 0; } }
	protected virtual string ObjName { get { return "tab"; } }

	protected FEventHandle mOnTab;
	protected abstract bool[] IsFunctionOpen();
	protected abstract string[] StrButton();
	protected abstract void OnClickItem(object ReceiveObj, object Arguments, object backArg);

	public virtual void Show(bool isShow)
	{
		mObjBase.SetActive(isShow);
		if(isShow)mBtnTab.BackSprite.IconId = 3217;
		else mBtnTab.BackSprite.IconId = 3218;
	}
	protected virtual void OnClickTab(object ReceiveObj, object Arguments, object backArg)
	{
		// Clicking a tab that is already visible does nothing. Otherwise the tab passes itself as
		// Arguments to the handler, which OnChangeTab reads as the new current tab.
		if (!mObjBase.activeSelf)
		{
			Show(true);
			FEventHandle input = Arguments as FEventHandle;
			if (input != null) input.Invoke(null, this, null);
		}
		
	}
}
public class UIHelper : UISingleton<UIHelper>
{
	private UIHelper_base[] pages_ = new UIHelper_base[(int)EN_PAGE.SIZE];

	public enum EN_PAGE
	{
		STRONG = 0,
		EXP,
		GOLD,
		RES,
		SIZE,
	}
	private EN_PAGE mToShowPage = EN_PAGE.STRONG;
	private UIHelper_base mLastTab;
	protected override void OnCreateUI()
	{
		FUI.SpriteWithId(WindowParent, 5009, FUIWidget.Pivot.Center, new FVector4(1057, 560, -11, -10));

		FUI.SpriteWithId(WindowParent, 5004, FUIWidget.Pivot.Center, new FVector4(847, 467, 56, -43));
		FUI.Label(WindowParent, MCsv.Instance.Str("helper_title"), 12101612, FUIWidget.Pivot.Center, new FVector2(-9, 230));


		UIHelper_strong strongpage = new UIHelper_strong(WindowParent, OnChangeTab);
		pages_[0] = strongpage;
		UIHelper_exp exppage = new UIHelper_exp(WindowParent, OnChangeTab);
		pages_[1] = exppage;
		UIHelper_gold goldpage = new UIHelper_gold(WindowParent, OnChangeTab);
		pages_[2] = goldpage;
		UIHelper_res respage = new UIHelper_res(WindowParent, OnChangeTab);
		pages_[3] = respage;

		for (int i = 0; i < (int)EN_PAGE.SIZE; i++)
		{
			// mToShowPage comes from ToShow. Resetting it to STRONG afterwards makes the next
			// plain creation open the first page.
			if (i == (int)mToShowPage)
			{
				pages_[i].Show(true);
				mLastTab = pages_[i];
			}
			else pages_[i].Show(false);
		}

		mToShowPage = EN_PAGE.STRONG;
		

		FUIButton btnClose = new FUIButton(WindowParent, 3222, "", -1);
		btnClose.BoxCollider.size = new Vector3(80, 80, 0);
		btnClose.LocalPosition = new Vector3(484.8f, 229);

		btnClose.AddEvent(FEventType.OnClick, OnClose);
	}

	protected override void OnDestoryUI()
	{
		base.OnDestoryUI();
	}

	private void OnChangeTab(object ReceiveObj, object Arguments, object backArg)
	{
		// The new tab is already shown by OnClickTab at this point, so only the previous tab is
		// hidden here.
		if(mLastTab != null) mLastTab.Show(false);
		mLastTab = Arguments as UIHelper_base;
	}


	public void ToShow(EN_PAGE enPage)
	{
		mToShowPage = enPage;
		CreateUI();
	}

	public override void DoJumpUi(object arg)
	{
		// arg must be a boxed EN_PAGE value (or something that casts to it) to select the page.
		ToShow((EN_PAGE)arg);
	}

	private void OnClose(object ReceiveObj, object Arguments, object backArg)
	{
		DestoryUI();
	}
}
