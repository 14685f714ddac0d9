/*
 * Shows the best guild's members as spawned actor models at up to five fixed slots, each with a
 * name button and a title label. OnCreateUI builds only the frame and the close button.
 * RefreshInfo fills in the content later: it first despawns the actors from the previous call
 * through _ClearActor, then spawns new ones. mActors keeps the spawned actors so they can be
 * released on the next refresh.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CYDATO;
using SoulProtocol;
using LumenWorks.Framework.IO.Csv;
using FUIWidget = UIWidget;


public class UIGuildWar_best : UISingleton<UIGuildWar_best>
{
	/// <summary>
	/// The loop in RefreshInfo walks POS.Length, so MAX_POS and the POS table must have the same
	/// number of slots.
	/// </summary>
	private const int MAX_POS = 5;	
	private Vector2[] POS = new Vector2[] { new Vector2(15,-222),new Vector2(-148,-123), new Vector2(195,-119),new Vector2(-388,-136), new Vector2(419,-136) };
	private EActor[] mActors = new EActor[MAX_POS];

	protected override void OnCreateUI()
	{

		FUI.SpriteWithId(WindowParent, 5015, FUIWidget.Pivot.Center, new FVector4(1160, 718, 0, 0));
		FUI.SpriteWithId(WindowParent, 3230, FUIWidget.Pivot.Center, new FVector4(1100, 629, 0, -13));
		FUIButton btn = FUI.OneSpriteButtonWidthId(WindowParent, 3222, new FVector4(0, 0, 547, 318));
		btn.AddEvent(FEventType.OnClick, _OnClose);

	}


	void _ClearActor()
	{
		for (int i = 0; i < MAX_POS; i++)
		{
			// Only actors whose xform still exists are despawned, but every slot is cleared to
			// null either way.
			if (mActors[i] != null && mActors[i].xform != null)AssetManager<ActorManager>.Instance.ReqDespawn(mActors[i]);
			mActors[i] = null;
		}
	}
	public void RefreshInfo(string guildName, List<GWBestGuildInfoRsp.MemInfo> memList)
	{
		if (!IsActive) return;
		if (memList == null) return;

		_ClearActor();

		FUI.SpriteWithId(WindowParent, 1056, FUIWidget.Pivot.Center, new FVector4(0, 0, 0, 246));
		FUI.Label(WindowParent, guildName, 12111014, FUIWidget.Pivot.Center, new FVector2(0, 246));


		// Members past the fifth are logged here and never drawn, because the loop below stops at
		// the slot count.
		if (memList.Count > MAX_POS)
		{
			LUtil.LogWarning("guild war mem count more than pos count, mem count = " + memList.Count);
		}

		GWBestGuildInfoRsp.MemInfo info = null;
		for (int i = 0, max = POS.Length; i < max; i++)
		{
			if (i >= memList.Count)
			{

				continue;
			}
			info = memList[i];

			if (info == null) continue;

			mActors[i] = new EActor((uint)info.career, false);

			EActor actor = mActors[i];
			LSingleton<CActor>.Instance.UpdateAvatar(actor, info.avatar);

			Vector2 lvpos = new Vector2(428, -206);

			string msg = "";
			// Job 0 shows its job name and a model scaled 1.25x. Other jobs show the "gw_38" text
			// filled with the "num_" string for the member's index.
			if (info.job == 0)
			{
				msg = MGuild.Instance.ConvertJobsString((GUILD_JOB_TYPE)info.job);
				actor.avatar.scale *= 1.25f;
			}
			else msg = MCsv.Instance.Str("gw_38", MCsv.Instance.Str("num_" + info.index));

			AssetManager<ActorManager>.Instance.UISpawn(actor, WindowParent.transform, POS[i]);

			GameObject coverP = FUITool.GetAPanel(WindowParent, "cover").gameObject;
			coverP.transform.localPosition = new Vector3(0, 0, -400);
			FUIButton btn = new FUIButton(coverP, 3229,info.nick, 11102315);
			// The name button sits 23 units below the slot and the title 58 below it; for slot 0
			// at (15,-222), that puts the button at y -245 and the label at y -280.
			btn.SetVector2Pos(POS[i].x, POS[i].y - 23);



			FUI.Label(coverP, msg, 11101715, FUIWidget.Pivot.Center, new FVector2(POS[i].x, POS[i].y - 58));
		}


	}


	void _OnClose(object ReceiveObj, object Arguments, object backArg)
	{
		mIsPlayerClose = true;
		DestoryUI();
	}
	

}
