/*
 * Shows a guild-war face-off panel with both sides' guild names and member rows, and can hide
 * itself after a delay. Show(true) builds the UI through CreateUI and fades Center in. A nonzero
 * delay schedules OnTimeToDestory, which calls Show(false) to fade out, and OnAnimFinish destroys
 * the UI once that fade ends. Each of these entry points returns early unless the current scene is
 * a guild-war scene, so a timer or tween that finishes after leaving that scene does nothing.
 */
using UnityEngine;
using CYDATO;
using SoulProtocol;
using LumenWorks.Framework.IO.Csv;
using FUIWidget = UIWidget;


public class UIGuildWar_VS : UISingleton<UIGuildWar_VS>
{
	/// <summary>
	/// 显示
	/// </summary>
	/// <param name="isShow"></param>
	public void Show(bool isShow, float delayToDestory = 0)
	{
		if (LSingleton<MScene>.Instance.SceneType != ESceneType.GuildWar) return;
		if (isShow)
		{
			CreateUI();
			UITweener.BeginTweenAlpha(Center, 0, 1, false, null, null);
			// A delay of 0 keeps the panel open until Show(false) is called elsewhere.
			if (delayToDestory != 0)
			{
				iTimer.Delay(delayToDestory, OnTimeToDestory);
			}
		}
		else
		{
			// The fade-out runs only while the UI is active, and destruction is left to
			// OnAnimFinish at the end of the tween.
			if(isActive)UITweener.BeginTweenAlpha(Center, 1, 0, false, OnAnimFinish, null);
		}
	}

	void OnAnimFinish(UITweener tween, object arg = null)
	{
		if (LSingleton<MScene>.Instance.SceneType != ESceneType.GuildWar) return;
		DestoryUI();
	}

	void OnTimeToDestory(object arg)
	{
		if (LSingleton<MScene>.Instance.SceneType != ESceneType.GuildWar) return;
		Show(false);
	}


	protected override void OnCreateUI()
	{

		FUISprite bg = FUI.SpriteWithId(WindowParent, 5010, FUIWidget.Pivot.Center, new FVector4(FUITool.GetScreenScal().x, FUITool.GetScreenScal().y, 0, 0));
		bg.Alpha = 0.5f;

		FUI.SpriteWithId(Center, 5004, FUIWidget.Pivot.Center, new FVector4(1028, 368, 0, 0));
		FUI.SpriteWithId(Center, 3059, FUIWidget.Pivot.Center, new FVector4(0, 0, 0, 151));
		FUI.Label(Center, MCsv.Instance.Str("gw_32"), 11101715, FUIWidget.Pivot.Center, new FVector2(0, 151));
		FUI.SpriteWithId(Center, 10082, FUIWidget.Pivot.Center);

		MGuildWarSideInfo side = null;
		// Pass 0 draws the player's own side at x -300; pass 1 draws the enemy side at x 300.
		for (int i = 0; i < 2; i++)
		{
			side = (i == 0)?(MGuild.Instance.WarSelfInfo):(MGuild.Instance.WarEnimyInfo);

			GameObject obj = FUITool.AddEmptyObject(Center, "side");
			obj.transform.localPosition = new UnityEngine.Vector3(i == 0 ? -300 : 300, 0, 0);
			FUI.Label(obj, side.GuildName, 11101115, FUIWidget.Pivot.Center, new FVector2(0, 92));
			FUI.SpriteWithId(obj, 5008, FUIWidget.Pivot.Center, new FVector4(350, 5, 0, 60));

			FUI.Label(obj, MCsv.Instance.Str("ItemName"), 11101715, FUIWidget.Pivot.Center, new FVector2(-95, 32));
			FUI.Label(obj, MCsv.Instance.Str("forge_level"), 11101715, FUIWidget.Pivot.Center, new FVector2(24, 32));
			FUI.Label(obj, MCsv.Instance.Str("Combat"), 11101715, FUIWidget.Pivot.Center, new FVector2(115, 32));

			// Rows step down 38 units each: member 0 sits at y -9, member 1 at -47 and member 2 at
			// -85.
			for (int j = 0; j < side.mems.Count; j++)
			{
				GWStageMemInfo mem = side.mems[j];
				FUI.Label(obj, mem.nick, 11102315, FUIWidget.Pivot.Center, new FVector2(-95, -9 + j * -38));
				FUI.Label(obj, mem.lv.ToString(), 11102315, FUIWidget.Pivot.Center, new FVector2(24, -9 + j * -38));
				FUI.Label(obj, mem.force.ToString(), 11102315, FUIWidget.Pivot.Center, new FVector2(115, -9 + j * -38));
			}
		}

		// The win-count line appears only when WarWinCnt is positive.
		if (MGuild.Instance.WarWinCnt > 0)
		{
			FUI.Label(Center, MCsv.Instance.Str("gw_33") + " : ", 12101815, FUIWidget.Pivot.Right, new FVector2(53, -120));
			FUI.Label(Center, MGuild.Instance.WarWinCnt.ToString(), 12101015, FUIWidget.Pivot.Left, new FVector2(53, -120));
		}
	}


}
