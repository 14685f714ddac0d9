/*
 * Places one or two bars made from a single icon sprite along chosen screen edges on a fresh
 * panel, plays a show animation on them, and later removes them with or without a hide animation.
 * Show records the side, animation id and callback, replaces any earlier panel, turns off the main
 * UI, and lets OnShow build the sprites into widgets keyed by side. Hide animates those sprites
 * out. Destory removes the panel and turns the main UI back on.
 */
using System.Collections.Generic;
using UnityEngine;
using CYDATO;

public class UIBlackEdge : LSingleton<UIBlackEdge>
{
	#region 公共成员
	
	public enum BlackEdgeSide
	{
		Top,
		TopBottom,
		
		Left,
		LeftRight,
		
		Right,
		Bottom,
	}
	
	public enum EdgeColor
	{
		Black,
		White
	}

	/// <summary>
	/// 改变颜色
	/// </summary>
	public EdgeColor Color
	{
		get
		{
			return mColor;
		}
		set
		{
			mColor = value;
		}
	}
	public void Show(BlackEdgeSide side, uint AniCsvId, UITweener.OnFinished onFinish = null, object arg = null)
	{
		mSide = side;
		mAniCsvId = AniCsvId;
		mOnFinish = onFinish;
		mArg = arg;
		

		
		// Hide animates whatever widgets holds, so entries from an earlier call are dropped before
		// rebuilding.
		widgets.Clear();

		if (baseObj != null)
			GameObject.Destroy(baseObj, 0);

		// The main UI stays inactive until Destory runs, either from Hide with id 0 or after the
		// hide animation.
		MainSingleton<UIMain>.Instance.RealActive = false;
		
		baseObj = FUITool.MakeAnchor(UIAnchor.Side.Center, FUITool.PanelBase, FUITool.GetScreenScal());
		baseObj.AddComponent<UIPanel>();
		baseObj.transform.localPosition = new Vector3(0, 0, 0);
		
		OnShow();
	}

	public void Hide(uint AniCsvId = 0, UITweener.OnFinished onFinish = null, object arg = null)
	{
		if (baseObj != null)
		{
			// Id 0 removes the panel at once and does not invoke onFinish.
			if (AniCsvId == 0)
			{
				Destory();
			}
			else
			{
				bool first = true;
				foreach (FUISprite item in widgets.Values)
				{
					// Only the first sprite's animation carries OnHide, so the panel is destroyed
					// and onFinish runs once. If widgets is empty, nothing is animated and the
					// panel stays.
					if (first)
					{

						OnHideArg arg1 = new OnHideArg();
						arg1.onFinish = onFinish;
						arg1.arg = arg;

						FUITool.UIAnimation(item.transform, AniCsvId, OnHide, arg1);
						first = false;
					}
					else
					{
						FUITool.UIAnimation(item.transform, AniCsvId, null, null);
					}
				}
			}
		}
	}

	#endregion
	
	#region 私有成员
	const int BlackIconId = 5010;
	const int WhiteIconId = 5013;

	uint mAniCsvId = 0;
	BlackEdgeSide mSide = BlackEdgeSide.TopBottom;

	const float InitScal = 1.0f;

	GameObject baseObj;

	Dictionary<BlackEdgeSide, FUISprite> widgets = new Dictionary<BlackEdgeSide, FUISprite>();

	
	/// <summary>
	/// Static, so a colour set once applies to every later Show until it is changed.
	/// </summary>
	static EdgeColor mColor = EdgeColor.Black;


	UITweener.OnFinished mOnFinish;
	object mArg;


	void OnHide(UITweener tween, object arg)
	{
		Destory();

		// The cast relies on Hide passing an OnHideArg as the animation argument.
		OnHideArg a = (OnHideArg)arg;

		if (a.onFinish != null)
		{
			a.onFinish(tween, a.arg);
		}
	}

	void Destory()
	{
		if (baseObj != null)
		{
			GameObject.Destroy(baseObj, 0);
		}

		MainSingleton<UIMain>.Instance.RealActive = true;
	}

	class OnHideArg
	{
		public UITweener.OnFinished onFinish = null;
		public object arg = null;
	}


	/// <summary>
	/// 创建一个黑边
	/// </summary>
	FUISprite CreateOne(UIAnchor.Side side, int IconId, UIWidget.Pivot pivot, FVector4 posScal, UITweener.OnFinished onFinish, object arg)
	{
		GameObject go = FUITool.MakeAnchor(side, baseObj, FUITool.GetScreenScal());

		FUISprite sprite = FUI.SpriteWithId(go, IconId, pivot, posScal);

		// Uses the animation id stored by Show. onFinish is null for the first sprite of a pair.
		FUITool.UIAnimation(sprite.transform, mAniCsvId, onFinish, arg);

		return sprite;
	}

	void OnShow()
	{
		int icon = BlackIconId;
		switch (mColor)
		{
			case EdgeColor.Black:	icon = BlackIconId;		break;
			case EdgeColor.White:	icon = WhiteIconId;		break;
		}

		Vector3 scal = FUITool.GetScreenScal();

		// With a screen scale of (1280, 720), Top gets (1290, 1, 0, 10) and Bottom gets (1290, 1,
		// 0, -10): screen width plus 10, offset 10 outward from its edge.
		switch (mSide)
		{
			case BlackEdgeSide.Left:		widgets[BlackEdgeSide.Left] = CreateOne(UIAnchor.Side.BottomLeft, icon, UIWidget.Pivot.BottomLeft, new FVector4(1, scal.y + 10, -10, 0), mOnFinish, mArg);					break;
			case BlackEdgeSide.Right:		widgets[BlackEdgeSide.Right] = CreateOne(UIAnchor.Side.BottomRight, icon, UIWidget.Pivot.BottomRight, new FVector4(1, scal.x + 10, 10, 0), mOnFinish, mArg);					break;
			case BlackEdgeSide.LeftRight:	
				// For pairs, only the second sprite passes mOnFinish, so the caller's callback
				// fires once per Show.
				widgets[BlackEdgeSide.Left] = CreateOne(UIAnchor.Side.BottomLeft, icon, UIWidget.Pivot.BottomLeft, new FVector4(1, scal.y + 10, -10, 0), null, null);	
				widgets[BlackEdgeSide.Right] = CreateOne(UIAnchor.Side.BottomRight, icon, UIWidget.Pivot.BottomRight, new FVector4(1, scal.x + 10, 10, 0), mOnFinish, mArg);
				break;
			case BlackEdgeSide.Top:			widgets[BlackEdgeSide.Top] = CreateOne(UIAnchor.Side.Top, icon, UIWidget.Pivot.Top, new FVector4(scal.x + 10, 1, 0, 10), mOnFinish, mArg);							break;
			case BlackEdgeSide.Bottom:		widgets[BlackEdgeSide.Bottom] = CreateOne(UIAnchor.Side.Bottom, icon, UIWidget.Pivot.Bottom, new FVector4(scal.x + 10, 1, 0, -10), mOnFinish, mArg);				break;
			case BlackEdgeSide.TopBottom:	
				widgets[BlackEdgeSide.Top] = CreateOne(UIAnchor.Side.Top, icon, UIWidget.Pivot.Top, new FVector4(scal.x + 10, 1, 0, 10), null, null); 				
				widgets[BlackEdgeSide.Bottom] = CreateOne(UIAnchor.Side.Bottom, icon, UIWidget.Pivot.Bottom, new FVector4(scal.x + 10, 1, 0, -10), mOnFinish, mArg);				
				break;
		}
	}
	#endregion
}
