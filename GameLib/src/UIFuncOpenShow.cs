/*
 * Plays the reveal for a newly opened function: the screen darkens, the function icon scales in,
 * then a fly effect travels to the parent function's slot on the main UI, after which everything
 * is removed and OnDone receives the function. The dark fade and the first effect's load can
 * finish in either order, as can the icon animation and the second effect's load. Each pair
 * therefore shares a flag that the first arrival sets and the second acts on. OnTimeOut, driven by
 * an update event configured with deleteTime, ends the sequence early and sets isTimeOut so later
 * callbacks do nothing.
 */
using UnityEngine;
using CYDATO;

/// <summary>
/// 功能开启演示动画
/// </summary>
public class UIFuncOpenShow : LSingleton<UIFuncOpenShow>
{
	#region 公共成员
	
	public delegate void OnDone(EFunction func);
	
	public void Show(EFunction func, OnDone onDone)
	{
		// Guide movement is stopped and the main UI function state is turned off before anything
		// is built.
		LSingleton<UINewbieGuide>.Instance.Do(new UINewbieGuide.EGuideDo[] { UINewbieGuide.EGuideDo.StopMove });
		LUtil.Log("~~~~~~~~~~FunctionOpen: " + func);
		MainSingleton<UIMain>.Instance.FunctionState(false);
		mFunc		= func;
		mOnDone		= onDone;
		isTimeOut	= false;
		
		// The effects and window from an earlier run are released before the new window is made.
		if (WindowParent != null)
		{
			DestoryUI();
		}
		
		CreateUI();
		
		LSingleton<CAudio>.Instance.PlayVoice(VOICE_T.FUNCTION_OPEN);
	}
	
	#endregion
	
	#region 私有成员
	
	OnDone mOnDone = null;
	EFunction mFunc = EFunction.None;

	GameObject WindowParent = null;

	bool isTimeOut = false;	//播放是否超时
	
	FUIPanel icon = null;
	FUISprite darkIcon = null;
	bool isDarkAndFxShow = false;		//暗屏与背景特效是否已经展示
	AssetHandler fxHanlder = null;
	bool isCanIconFly = false;			//图标是否可以飞啦
	AssetHandler flyHanlder = null;		//飞翔特效

	const float deleteTime = 4;
	const float darkTime = 0.6f;
	const float flyTime = 0.8f;
	const float darkDepth = 0.8f;

	void OnTimeOut(object obj, object arg, object n)
	{
		OnTweenDone(null, null);
		isTimeOut = true;
	}
	
	void CreateUI()
	{
		LUtil.Log("~~~~~~~~~~UIFuncOpenShow.CreateUI: " + mFunc);
		WindowParent = FUITool.AddEmptyObject(FUITool.PanelBase, "guide panel");
		WindowParent.AddComponent<UIPanel>();
		((IFOnUpdate)FUITool.AddEvent(WindowParent, FEventType.OnUpdate, OnTimeOut)).Times = deleteTime;
		Transform window_xform = WindowParent.transform;
		window_xform.localPosition = new Vector3(0, 0, -1600);
		
		Vector3 screenScal = FUITool.GetScreenScal();

		ECsvFunction func = LSingleton<MTask>.Instance.GetFunction(mFunc);
		if (func != null)
		{
			// The dark sprite covers the screen scale plus 10 each way and fades from alpha 0 to
			// 0.8 over darkTime, ending in OnDark.
			darkIcon = FUI.SpriteWithId(WindowParent, 5010, UIWidget.Pivot.Center, new FVector4(screenScal.x + 10, screenScal.y + 10, 0, 0));
			darkIcon.Alpha = 0;
			icon = FUI.SpritePanelWidthId(WindowParent, func.icon);
			// The icon stays hidden at one tenth scale until DoShowIcon plays its animation.
			icon.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
			icon.Active = false;
			GameObject fx_panel = FUITool.AddEmptyObject(WindowParent, "fx base");
			fx_panel.transform.localPosition = new Vector3(0, 0, -100);
			isDarkAndFxShow = false;
			isCanIconFly = false;
			// Requires func.fx to have at least two entries: fx[0] pairs with the dark fade, and
			// fx[1] is the effect that later flies.
			fxHanlder = AssetManager<FxManager>.Instance.ReqEasySpawn(func.fx[0], Vector3.zero, Vector3.zero, fx_panel.transform, OnFxShow, null);
			darkIcon.TweenAlpha(0.8f, darkTime, 0, OnDark);
			flyHanlder = AssetManager<FxManager>.Instance.ReqEasySpawn(func.fx[1], Vector3.zero, Vector3.zero, fx_panel.transform, OnIconFlyShow, null);
		}
		else
		{
			// Without a function record, the window is removed before the collider is added and
			// OnDone is not called.
			LUtil.LogError("func is null " + mFunc);
			DestoryUI();
			return;
		}
		
		BoxCollider mask_collider = FUITool.AddCollider(WindowParent);
		mask_collider.size = screenScal;
	}

	void OnDark(UITweener tween, object arg)
	{
		LUtil.Log("~~~~~~~~~~UIFuncOpenShow:OnDark: " + mFunc);
		if (isTimeOut) return;
		// Second arrival: the effect loaded first and was hidden in OnFxShow, so it is shown now
		// and the icon starts.
		if (isDarkAndFxShow)
		{
			LUtil.Log("~~~~~~~~~~UIFuncOpenShow:OnDark.isDarkAndFxShow == true: " + mFunc);
			if (fxHanlder != null && fxHanlder.GO != null)
			{
				fxHanlder.GO.SetActive(true);
			}
			DoShowIcon();
		}
		isDarkAndFxShow = true;
	}

	void OnFxShow(AssetHandler hanlder)
	{
		LUtil.Log("~~~~~~~~~~UIFuncOpenShow:OnFxShow: " + mFunc);
		if (isTimeOut)
		{
			// After a timeout, an effect that loads late is released at once.
			AssetManager<FxManager>.Instance.ReqDespawn(hanlder);
			fxHanlder = null;
		}
		else if (isDarkAndFxShow)
		{
			LUtil.Log("~~~~~~~~~~UIFuncOpenShow:OnFxShow.isDarkAndFxShow == true: " + mFunc);
			DoShowIcon();
		}
		else
		{
			// First arrival: the effect stays hidden until OnDark shows it.
			if (hanlder.GO != null) hanlder.GO.SetActive(false);
			isDarkAndFxShow = true;
		}
	}

	void DoShowIcon()
	{
		LUtil.Log("~~~~~~~~~~UIFuncOpenShow:DoShowIcon: " + mFunc);
		icon.Active = true;
		// Plays UI animation 45 on the icon. Its end reaches OnIconTween, the partner of
		// OnIconFlyShow.
		FUITool.UIAnimation(icon.transform, 45, OnIconTween);
	}

	void OnIconFlyShow(AssetHandler hanlder)
	{
		LUtil.Log("~~~~~~~~~~UIFuncOpenShow:OnIconFlyShow: " + mFunc);
		if (isTimeOut)
		{
			AssetManager<FxManager>.Instance.ReqDespawn(hanlder);
			flyHanlder = null;
		}
		else if (isCanIconFly)
		{
			LUtil.Log("~~~~~~~~~~UIFuncOpenShow:OnIconFlyShow.isCanIconFly == true: " + mFunc);
			DoIconFly();
		}
		else
		{
			// First arrival: the fly effect stays hidden until the icon animation ends.
			if (hanlder.GO != null) hanlder.GO.SetActive(false);
			isCanIconFly = true;
		}
	}

	void OnIconTween(UITweener tween, object arg)
	{
		LUtil.Log("~~~~~~~~~~UIFuncOpenShow:OnIconTween: " + mFunc);
		if (isTimeOut)
		{
		}
		else if (isCanIconFly)
		{
			LUtil.Log("~~~~~~~~~~UIFuncOpenShow:OnIconTween.isCanIconFly == true: " + mFunc);
			// Second arrival: the fly effect loaded earlier, so it is revealed and the flight
			// starts.
			if (flyHanlder.GO != null)
			{
				flyHanlder.GO.SetActive(true);
			}
			DoIconFly();
		}
		else
		{
			isCanIconFly = true;
		}
	}

	/// <summary>
	/// 获得右下角功能面板拖拽位置坐标
	/// </summary>
	public Vector3 GetFlyToCenterPos()
	{
		// Example: an anchor of (640, -360, 0), a panel at (-200, 50) and a drag offset Z, W of
		// (-30, 20) give (410, -290, 0).
		Vector3 end = FUITool.GetAnchorPos(UIAnchor.Side.BottomRight, FUITool.GetScreenScal());
		Vector3 funcPanelPos = MainSingleton<UIMain>.Instance.GetFuncPanelPos(false);
		end.x += funcPanelPos.x;
		end.y += funcPanelPos.y;

		FVector4 pos = UIMain.funcDragPos;
		end.x += pos.Z;
		end.y += pos.W;
		return end;
	}

	/// <summary>
	/// 获得右下角坐标
	/// </summary>
	public Vector3 GetFlyToRightIconPos(int pos)
	{
		Vector3 end = FUITool.GetAnchorPos(UIAnchor.Side.BottomRight, FUITool.GetScreenScal());
		FVector4 mainpos = MainSingleton<UIMain>.Instance.GetFuncPos(pos);
		// Only the panel's x is added, so y comes from the bottom-right anchor plus the slot
		// offset W.
		end.x += MainSingleton<UIMain>.Instance.GetFuncPanelPos(false).x;
		end.x += mainpos.Z;
		end.y += mainpos.W;
		return end;
	}

	/// <summary>
	/// 获得右上角坐标
	/// </summary>
	public Vector3 GetFlyToTopRightIconPos(int pos)
	{
		// Top-right anchor plus the slot's Z, W offset; the function panel position is not used.
		Vector3 end = FUITool.GetAnchorPos(UIAnchor.Side.TopRight, FUITool.GetScreenScal());
		FVector4 mainpos = MainSingleton<UIMain>.Instance.GetFuncPos(pos);
		end.x += mainpos.Z;
		end.y += mainpos.W;
		return end;
	}

	void DoIconFly()
	{
		LUtil.Log("~~~~~~~~~~UIFuncOpenShow:DoIconFly: " + mFunc);
		darkIcon.TweenAlpha(0, darkTime, 0);
		icon.Destroy();
		if (flyHanlder.GO != null) flyHanlder.Xform.localPosition = new Vector3(0, 0, -1550);
		// Both this function and its parent must have records, because their fields are read
		// without checks.
		ECsvFunction efuction = LSingleton<MTask>.Instance.GetFunction(mFunc);
		ECsvFunction eparentfunction = LSingleton<MTask>.Instance.GetFunction((EFunction)efuction.parent);
		// Positions up to 6 fly to a top-right slot with the function state off; higher positions
		// fly to a bottom-right slot with it on. Without an effect object, OnTweenDone runs at
		// once.
		if (eparentfunction.main_pos <= 6)
		{
			MainSingleton<UIMain>.Instance.FunctionState(false);
			
			if (flyHanlder.GO != null) 
			{
				UITweener.BeginTweenPosition(flyHanlder.GO, flyHanlder.Xform.localPosition, 
				                             GetFlyToTopRightIconPos(eparentfunction.main_pos),
				                             false, OnTweenDone, null, flyTime);
			}
			else OnTweenDone(null, null);
		}
		else
		{
			MainSingleton<UIMain>.Instance.FunctionState(true);
			
			if (flyHanlder.GO != null) 
			{
				UITweener.BeginTweenPosition(flyHanlder.GO, flyHanlder.Xform.localPosition, 
				                             GetFlyToRightIconPos(eparentfunction.main_pos),
				                             false, OnTweenDone, null, flyTime);
			}
			else OnTweenDone(null, null);
		}

		// A function that is its own parent has its slot switched off during the flight, and
		// OnTweenDone switches it back on.
		if (efuction.parent == (long)efuction.id)
		{
			MainSingleton<UIMain>.Instance.SetOneFuncState((EFunction)efuction.parent, efuction.main_pos, false);
		}
	}

	void OnTweenDone(UITweener tween, object arg)
	{
		LUtil.Log("~~~~~~~~~~UIFuncOpenShow:OnTweenDone: " + mFunc);
		// OnTimeOut calls this before setting isTimeOut, so the timeout path still removes the UI
		// and calls OnDone. After that, later calls do nothing.
		if (isTimeOut) {}
		else
		{
			ECsvFunction efuction = LSingleton<MTask>.Instance.GetFunction(mFunc);
			if (efuction.parent == (long)efuction.id)
			{
				MainSingleton<UIMain>.Instance.SetOneFuncState((EFunction)efuction.parent, efuction.main_pos, true);
			}
			DestoryUI();
			if (mOnDone != null)
			{
				mOnDone(mFunc);
			}
		}
	}
	
	void DestoryUI()
	{
		LUtil.Log("~~~~~~~~~~UIFuncOpenShow:DestoryUI: " + mFunc);
		if (fxHanlder != null)
		{
			AssetManager<FxManager>.Instance.ReqDespawn(fxHanlder);
			fxHanlder = null;
		}
		if (flyHanlder != null)
		{
			AssetManager<FxManager>.Instance.ReqDespawn(flyHanlder);
			flyHanlder = null;
		}
		if (WindowParent != null)
		{
			GameObject.Destroy(WindowParent);
		}
	}
	#endregion
}
