using System;
using UnityEngine;
using CYDATO;

/// <summary>
/// 新手引导界面: the overlay of the guide CNewbieGuide is running (CurrentNewbieGuideId), with a
/// button that finishes it, plus the small switches other code asks of the guide through Do
/// (task arrow on UIMain, finger input, UI camera, guild-war pause).
/// </summary>
public class UINewbieGuide : LSingleton<UINewbieGuide>
{
	public enum EGuideDo
	{
		StopMove,				//停止角色移动
		FingerUnEnable,			//关闭手势
		RestoreFinger,			//恢复手势
		UICameraEnable,			//恢复界面点击
		EnableUISkill,			//技能按钮可用
		UIMainTaskAddChoose,	//主界面任务箭头
		UIMainTaskDelChoose,	//去掉主界面任务箭头
		GuildWarPauseStep1,		//公会战暂停: 引导
		GuildWarPauseStep2,		//公会战暂停: 手指指引
		GuildWarResumeStep1,	//公会战恢复: 引导
		GuildWarResumeStep2,	//公会战恢复: 手指指引
	}

	/// <summary>
	/// Set while the hero-soul merge (融合) and the guild-to-soul-reel guides run; the soul screens
	/// read them.
	/// </summary>
	public bool isHerosoulRonghe = false;
	public bool isGuildToSoulReel = false;

	GameObject WindowParent = null;

	public void CreateUI()
	{
		if (WindowParent != null)
		{
			DestoryUI();
		}
		int id = LSingleton<CNewbieGuide>.Instance.CurrentNewbieGuideId;
		LUtil.Log("~~~~~~~~~~UINewbieGuide.CreateUI: " + id);

		WindowParent = FUITool.AddEmptyObject(FUITool.PanelBase, "newbie guide");
		WindowParent.AddComponent<UIPanel>();
		WindowParent.transform.localPosition = new Vector3(0, 0, -1500);

		Vector3 screenScal = FUITool.GetScreenScal();
		FUISprite dark = FUI.SpriteWithId(WindowParent, 5010, UIWidget.Pivot.Center, new FVector4(screenScal.x, screenScal.y, 0, 0));
		dark.Alpha = 0.4f;
		// A full-screen collider keeps the touches for the guide while it is shown.
		BoxCollider mask_collider = FUITool.AddCollider(WindowParent);
		mask_collider.size = screenScal;

		FUILabel tips = FUI.Label(WindowParent, LSingleton<MCsv>.Instance.Str("newbie_guide_" + id), 11101610, UIWidget.Pivot.Center, new FVector2(0, 60));
		tips.MaxWidth = 600;

		FUIButton btnNext = new FUIButton(WindowParent, 3072, LSingleton<MCsv>.Instance.Str("sure"), 12101612);
		btnNext.LocalPosition = new Vector3(0, -60);
		btnNext.AddEvent(FEventType.OnClick, OnNext);
	}

	public void DestoryUI()
	{
		if (WindowParent != null)
		{
			GameObject.Destroy(WindowParent);
		}
		WindowParent = null;
	}

	void OnNext(object obj, object args, object backargs)
	{
		int id = LSingleton<CNewbieGuide>.Instance.CurrentNewbieGuideId;
		if (id != 0)
		{
			// DoneGuide closes this window through DoneRecycle / DestoryUI.
			LSingleton<CNewbieGuide>.Instance.DoneGuide(id);
		}
		else
		{
			DestoryUI();
		}
	}

	public void Do(EGuideDo[] dos)
	{
		if (dos == null)
			return;
		foreach (EGuideDo d in dos)
		{
			Do(d);
		}
	}

	public void Do(EGuideDo d)
	{
		switch (d)
		{
			case EGuideDo.StopMove:
				EActor role = LSingleton<MRole>.Instance.eActor;
				if (role != null && role.ctrl != null)
				{
					role.ctrl.StopMove();
				}
				break;
			case EGuideDo.FingerUnEnable:
				if (Finger.Instance != null) Finger.Instance.SetActive(false);
				break;
			case EGuideDo.RestoreFinger:
				if (Finger.Instance != null) Finger.Instance.SetActive(true);
				break;
			case EGuideDo.UICameraEnable:
				if (FUITool.UICamera != null) FUITool.UICamera.enabled = true;
				break;
			case EGuideDo.EnableUISkill:
				// The skill buttons are never locked by this guide, so there is nothing to undo.
				break;
			case EGuideDo.UIMainTaskAddChoose:
				MainSingleton<UIMain>.Instance.UIMainTaskCreateAddChoose();
				break;
			case EGuideDo.UIMainTaskDelChoose:
				MainSingleton<UIMain>.Instance.UIMainTaskCreateDelChoose();
				break;
			case EGuideDo.GuildWarPauseStep1:
			case EGuideDo.GuildWarPauseStep2:
				if (WindowParent != null) WindowParent.SetActive(false);
				break;
			case EGuideDo.GuildWarResumeStep1:
			case EGuideDo.GuildWarResumeStep2:
				if (WindowParent != null) WindowParent.SetActive(true);
				break;
		}
	}

	/// <summary>
	/// Undoes what a finished guide switched off.
	/// </summary>
	public void DoneRecycle()
	{
		Do(EGuideDo.RestoreFinger);
		Do(EGuideDo.UICameraEnable);
		isHerosoulRonghe = false;
		isGuildToSoulReel = false;
	}

	/// <summary>
	/// The player pinched the camera (isIn: closer). Only logged: no guide step here waits for it.
	/// </summary>
	public void DoPinch(bool isIn)
	{
		LUtil.Log("UINewbieGuide.DoPinch " + isIn);
	}

	/// <summary>
	/// The player swiped to dodge. Only logged: no guide step here waits for it.
	/// </summary>
	public void DoDirection()
	{
		LUtil.Log("UINewbieGuide.DoDirection");
	}

	/// <summary>
	/// Another window closed: the guide overlay comes back to the front.
	/// </summary>
	public void OnCloseAnyUi()
	{
		if (WindowParent != null && !WindowParent.activeSelf)
		{
			WindowParent.SetActive(true);
		}
	}

	/// <summary>
	/// True when the guide takes over from the task trace that just started (the caller then
	/// turns the UI camera off). The guides here never do.
	/// </summary>
	public bool OnTraceTaskBreak()
	{
		return false;
	}
}
