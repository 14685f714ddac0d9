/*
 * Drives the end-of-battle screen for both outcomes. Show tears down the battle HUD, records the
 * outcome and an optional reward id, then rebuilds this UI, and OnCreateUI branches on that
 * outcome. On success, a countdown or a press leads to OnDone, which moves the camera onto the
 * role, clears the other actors and builds the result panel in CreateReward. The panel's parts
 * then appear through a chain of animation callbacks that ends at a button, which pops the camera
 * shot and either opens the reward screen or quits the stage. On failure, an effect is spawned,
 * and its callback either quits at once or shows a hint window that quits on release or after a
 * fixed number of updates.
 */
using CYDATO;
using System;
using UnityEngine;
using SoulProtocol;
using System.Collections.Generic;

public class UIBattleDone:UISingleton<UIBattleDone> {
	
	public enum Type{
		Done,
		Fail,
	}
	
	/// <summary>
	/// Font ids passed to the labels built in CreateReward; targetFontId and passRewardFontId share
	/// one value.
	/// </summary>
	const int targetFontId = 10102315;
	const int passRewardTitleFontId = 11101715;
	const int passRewardFontId = 10102315;
	const int passTimeLabel = 10101815;
	const int buttonLabel = 11102315;

	/// <summary>
	/// Duration of the single position tween that slides the panel backdrop in and starts the
	/// animation chain.
	/// </summary>
	const float tweenDur = 0.2f;

	/// <summary>
	/// Start value of the success countdown, and also the number of update ticks OnFailUpdate waits
	/// before quitting.
	/// </summary>
	const int waitTime = 5;
	
	private Type mType = Type.Done;
	/// <summary>
	/// Item-effect row id used only on failure; zero skips the hint window and quits straight away.
	/// </summary>
	private uint mRewardId = 0;

	/// <summary>
	/// Right-side anchor holding the result panel's groups; it is built in CreateReward.
	/// </summary>
	private GameObject panBase;
	/// <summary>
	/// Anchor holding the countdown label and the first button; OnDone destroys it so its update
	/// handler stops firing.
	/// </summary>
	private GameObject bottomRight;
	
	/// <summary>
	/// Holds one slot per possible star; slots beyond the earned count stay null, and OnTweenDone
	/// uses the null to end the star sequence.
	/// </summary>
	FUISprite[] stars = null;
	GameObject panBack = null;
	GameObject targetBase = null;
	GameObject rewardBase = null;
	GameObject passTimeBase = null;
	GameObject buttonBase = null;
	
	FUISprite titleIcon = null;
	
	/// <summary>
	/// Starting local offset for each panel group; only panBack is tweened from here to `to` by
	/// this class.
	/// </summary>
	Vector3 from = new Vector3(1000, 0, 0);
	Vector3 to = Vector3.zero;
	
	/// <summary>
	/// Layout vector for the title icon sprite.
	/// </summary>
	FVector4 titleFromScal = new FVector4(300, 152, -165, 285);
	
	/// <summary>
	/// Countdown value read and decremented by OnSuccedFxDone and OnDoneUpdate.
	/// </summary>
	int time = waitTime;
	/// <summary>
	/// Count of update ticks seen since the fail hint window opened.
	/// </summary>
	int failTime = 0;
	
	/// <summary>
	/// Shared exit step for the result-panel buttons: it restores the guide finger, pops the camera
	/// shot pushed in MoveCamera with the given callback, and forces the role idle.
	/// </summary>
	void onDestoryToReset(UIMoviePlayer.MovieCallback call)
	{
		LSingleton<UINewbieGuide>.Instance.Do(UINewbieGuide.EGuideDo.RestoreFinger);
		ResetCamera(call);
		LSingleton<MRole>.Instance.eRole.ctrl.ForceIdle();
	}
	
	/// <summary>
	/// Drops every cached widget reference so a later CreateReward or animation callback cannot
	/// reach objects from a torn-down instance.
	/// </summary>
	override protected void OnDestoryUI()
	{
		bottomRight = null;
		panBase = null;
		stars = null;
		panBack = null;
		targetBase = null;
		rewardBase = null;
		passTimeBase = null;
		buttonBase = null;
		titleIcon = null;
	}
	
	/// <summary>
	/// Stops the role and removes the battle HUD first, so nothing else draws over the result. The
	/// outcome and reward id are stored before CreateUI so the creation code can read them.
	/// </summary>
	public void Show(Type type,uint rewardId = 0)
	{
		LSingleton<MRole>.Instance.eRole.ctrl.StopMove(true);
		
		UIBattle.Instance.DestoryUI();
		mType = type;
		mRewardId = rewardId;
		// A non-null Center means a previous instance is still built, so it is torn down before
		// rebuilding.
		if(Center != null)
			DestoryUI();
		if(UIHeroSoulRaidBattle.Instance.IsActive)
		{
			UIHeroSoulRaidBattle.Instance.DestoryUI();
		}
		CreateUI();
	}
	
	override protected void OnCreateUI()
	{
		switch(mType)
		{
		case Type.Done:
			UIMain.Instance.BattleFailReason = FailReason.Default;
			// The collider is turned off for the success path, where input goes through the
			// buttons built below.
			BoxCollider.enabled = false;
			OnSuccedFxDone();
			
			//pass - description
			string passMessege ="";
			// Builds the scene-type-specific message for the scene label; a message left empty
			// shows no label.
			switch(LSingleton<MScene>.Instance.CurScene.type)
			{
			case ESceneType.PVE:
				//Normal_instance_name (Elite level) nomoro clear!
				passMessege = "[ffffff]"+LSingleton<MScene>.Instance.CurScene.name;
				
				// A StageId of zero, like an unrecognised degree, falls back to the common
				// styling.
				if(LSingleton<MScene>.Instance.StageId != 0)
				{
					ECsvInstance instance = LSingleton<MCsv>.Instance.Get<ECsvInstance>(LSingleton<MScene>.Instance.StageId);
					switch( instance.degree)
					{
					case EStageDegree.Common:
						passMessege += "[-][52fe9c]("+LSingleton<MCsv>.Instance.Str("common")+")[-][ffffff]";
						break;
					case EStageDegree.Hard:
						passMessege += "[-][e368ff]("+LSingleton<MCsv>.Instance.Str("hard")+")[-][ffffff]";
						break;
					case EStageDegree.Elite:
						passMessege += "[-][fe1e1c]("+LSingleton<MCsv>.Instance.Str("elite")+")[-][ffffff]";
						break;
					default:
						passMessege += "[-][52fe9c]("+LSingleton<MCsv>.Instance.Str("common")+")[-][ffffff]";
						break;
					}
				}
				else
				{
					passMessege += "[-][52fe9c]("+LSingleton<MCsv>.Instance.Str("common")+")[-][ffffff]";
				}
				
				passMessege += LSingleton<MCsv>.Instance.Str("battlePass")+"[-]";
				break;
				
			case ESceneType.Hunter:
				// Only the last decimal digit of the scene id selects the hunter row; for example,
				// scene id 23 reads hunter row 3.
				uint HunterId = LSingleton<MScene>.Instance.CurScene.id%10;
				ECsvHunter hunter = LSingleton<MCsv>.Instance.Get<ECsvHunter>(HunterId);
				
				passMessege = LSingleton<MCsv>.Instance.Str("battle_done_hunter", hunter.name);
				break;
				
			case ESceneType.Team:
				
				// The team scene id is scaled by ten to find its instance row; for example, scene
				// 4 reads instance row 40.
				uint teamInstanceId = LSingleton<MScene>.Instance.CurScene.id * 10;
				ECsvInstance teamInstance = LSingleton<MCsv>.Instance.Get<ECsvInstance>(teamInstanceId);
				
				passMessege = LSingleton<MCsv>.Instance.Str("battle_done_hunter", teamInstance.boss);
				break;
				
			case ESceneType.Qualifying:
			case ESceneType.RealTime:
				// target nick
				Dictionary<uint,EActor> actorList = LSingleton<MScene>.Instance.GetAll();
				// The message names the first Player actor found; the break below leaves only the
				// foreach. If there is no player, the message stays empty.
				foreach(EActor actor in actorList.Values)
				{
					if(actor.type == ActorType.Player)
					{
						passMessege = LSingleton<MCsv>.Instance.Str("battle_done_qualifying",actor.nick);
						break;
					}
				}
				break;
			case ESceneType.Purgatory:
				passMessege = LSingleton<MCsv>.Instance.Str("battle_done_purgatory",LSingleton<MScene>.Instance.CurScene.name);
				break;
			case ESceneType.Pata:
				passMessege = LSingleton<MCsv>.Instance.Str("pata_3",LSingleton<MPata>.Instance.ChallengeLevel.ToString());
				break;
			
			case ESceneType.HeroSoulRaid:
				// Any exception here is logged and the message stays empty, so the success flow
				// carries on without a label.
				try
				{
					LSingleton<UINewbieGuide>.Instance.Do(UINewbieGuide.EGuideDo.RestoreFinger);
					HeroSoulRaidDoRaidStart doRaidStart = UIHeroSoulRaidConfirmation.Instance.RaidConfirmationMessage;
					if(doRaidStart!=null)
						passMessege = LSingleton<MCsv>.Instance.Str("herosoulraid_raid_success",doRaidStart.targetNick);
				}
				catch(Exception e)
				{
					LUtil.LogError(e.ToString());
				}
				break;
				
			default:
				passMessege = LSingleton<MCsv>.Instance.Str("battle_done_qualifying",LSingleton<MScene>.Instance.CurScene.name);
				break;
			}
			
			if(!string.IsNullOrEmpty(passMessege))
				LSingleton<UISceneLabel>.Instance.ShowSceneName(passMessege);
			
			LSingleton<CAudio>.Instance.PlayVoice(VOICE_T.WIN);
			break;
		case Type.Fail:
			// OnFailDestory is passed to this spawn request, and the fail flow continues from that
			// callback.
			AssetManager<FxManager>.Instance.ReqEasySpawn(18u
			                                            , transform
			                                            , null, null
			                                            , OnFailDestory, null
			                                            , true);
			
			LSingleton<CAudio>.Instance.PlayVoice(VOICE_T.LOSE);
			switch(LSingleton<MScene>.Instance.CurScene.type)
			{
			case ESceneType.Pata:
				// For tower scenes, the level label shows only when the entered level differs from
				// the challenge level.
				if(LSingleton<MPata>.Instance.EnterLevel!=LSingleton<MPata>.Instance.ChallengeLevel)
					LSingleton<UISceneLabel>.Instance.ShowSceneName(LSingleton<MCsv>.Instance.Str("pata_3",LSingleton<MPata>.Instance.ChallengeLevel.ToString()));
				break;
			case ESceneType.HeroSoulRaid:
				
				Main.Instance.SetFingerActive(true);
				HeroSoulRaidDoRaidStart doRaidStart = UIHeroSoulRaidConfirmation.Instance.RaidConfirmationMessage;
				if(doRaidStart!=null)
					LSingleton<UISceneLabel>.Instance.ShowSceneName(string.Format(LSingleton<MCsv>.Instance.Str("herosoulraid_raid_failed"),doRaidStart.targetNick));

				break;
			}
			break;
		}
	}
	
	/// <summary>
	/// Pata and HeroSoulRaid scenes get only a back-to-city button, so they never reach OnDone and
	/// never push a camera shot. Other scenes get a countdown label and a button that both lead to
	/// OnDone.
	/// </summary>
	void OnSuccedFxDone()
	{
		FUIButton btn;
		if(LSingleton<MScene>.Instance.CurScene.type == ESceneType.Pata || LSingleton<MScene>.Instance.CurScene.type == ESceneType.HeroSoulRaid)
		{
			bottomRight = FUITool.MakeAnchor(UIAnchor.Side.Center
			                                 ,Center
			                                 ,FUITool.GetScreenScal());
			
			//Back
			btn = new FUIButton(bottomRight,3072,LSingleton<MCsv>.Instance.Str("go_back_city")
			                    ,12101612);
			btn.LocalPosition = new Vector3(-183,45,0);
			LSingleton<UINewbieGuide>.Instance.Do(UINewbieGuide.EGuideDo.UICameraEnable);
			btn.AddEvent(FEventType.OnPress,OnBackCity);
			return;
		}
		
		// The label shows 5 before the decrement below leaves time at 4 for the first update tick.
		time = waitTime;
		
		bottomRight = FUITool.MakeAnchor(UIAnchor.Side.Center
		                                 ,Center
		                                 ,FUITool.GetScreenScal());

		FUILabel label = FUI.Label(bottomRight,time+LSingleton<MCsv>.Instance.Str("battle_done")
		          ,11101613,UIWidget.Pivot.TopLeft,new FVector2(-183,106));
		
		//enter limit
		btn = new FUIButton(bottomRight,3072,LSingleton<MCsv>.Instance.Str("Enterlimit")
		                    ,12101612);
		btn.LocalPosition = new Vector3(-183,45,0);
		btn.AddEvent(FEventType.OnPress,OnPressDone);

		// The countdown is driven by the button's update event, with the label passed as the
		// argument so it can be rewritten.
		btn.AddEvent(FEventType.OnUpdate,OnDoneUpdate,label);
		time--;
	}
	
	void OnDoneUpdate(object obj ,object arg,object isPress)
	{
		// Trace from 4: ticks show 4, 3, 2 and 1, then time reaches 0 and OnDone fires once. That
		// leaves time at -1, so later ticks return here.
		if(time < 0)
		{
			return;
		}
		else if(time < 1)
		{
			OnDone(0);
		}
		else
		{
			((FUILabel)arg).text = time + LSingleton<MCsv>.Instance.Str("battle_done");
		}

		time--;
	}
	
	/// <summary>
	/// A release runs OnDone and a press only plays a button animation; the update countdown stops
	/// once OnDone destroys the anchor.
	/// </summary>
	void OnPressDone(object obj,object arg,object isPress)
	{
		if((bool)isPress == false)
		{
			OnDone(0);
		}
		else
		{
			FUIButton btn = ((FUIButton)obj);
			FUITool.UIAnimation(btn.transform
			                    ,7
			                    ,null
			                    ,null);
		}
	}
	
	void OnDone(int instanceID)
	{
		if(bottomRight != null)
		{
			// The anchor is destroyed immediately so its button and label, with their handlers,
			// are gone before the camera move starts.
			GameObject.DestroyImmediate(bottomRight);
		}
		MoveCamera();
	}
	
	/// <summary>
	/// The camera shot moves from a point 4.7 units in front of the role to a point beside it, then
	/// calls OnMoveCamera.
	/// </summary>
	void MoveCamera()
	{
		// In PVE scenes the role is first placed at the current zone's start position, snapped to
		// terrain height, and the camera is updated before the shot is built.
		if(LSingleton<MScene>.Instance.SceneType == ESceneType.PVE)
		{
			Vector3 targetPos = LSingleton<UIBattleDoorCtrl>.Instance.GetCurrentZoneInitPos();
			targetPos.y = LSingleton<MScene>.Instance.GetTerrainHeight(targetPos,0);
			LSingleton<MRole>.Instance.eRole.ctrl.ForceIdle();
			LSingleton<MRole>.Instance.eRole.xform.position = targetPos;
			LSingleton<MRole>.Instance.camera.UpdateCamera();
		}
		
		EActor actor = LSingleton<MRole>.Instance.eRole;
		
		// Target point: 0.6 units to the role's left and 1 forward, lifted by 0.6 of the avatar
		// height; with a height of 2, that lift is 1.2.
		Vector3 target = actor.xform.position + actor.xform.right*-0.6f + actor.xform.forward *1;
		float height = actor.avatar.height;
		target.y = target.y + height*0.6f;
		
		GameObject anchor = LSingleton<MRole>.Instance.camera.GetCameraAnchor();
		anchor.transform.position = actor.xform.position;
		anchor.transform.localScale = actor.xform.localScale;
		anchor.transform.localEulerAngles = actor.xform.localEulerAngles;
		
		// This local `from` shadows the panel-offset field; with a height of 2 it is raised by 1.7
		// above the anchor.
		Vector3 from = anchor.transform.position + anchor.transform.forward*4.7f;
		from.y = from.y + height*0.85f;
		
		// The anchor only supplies the role's orientation for the forward offset above, so it is
		// switched off afterwards.
		anchor.SetActive(false);
		
		UIMoviePlayer.MovieShot shot = UIMovieShot.MakeCameraMoveShot(
			from
			,target
			,0.7f
			,UIRoleCamera.CameraState.MANUAL
			);
		// The shot is pushed between StartPushShot and EndPushShot, which registers OnMoveCamera
		// as the completion callback.
		LSingleton<CMovie>.Instance.GetPlayer().StartPushShot();
		
		LSingleton<CMovie>.Instance.GetPlayer().PushShot(shot);
		
		LSingleton<CMovie>.Instance.GetPlayer().EndPushShot(OnMoveCamera);
	}

	void OnMoveCamera(object arg = null)
	{
		LSingleton<UINewbieGuide>.Instance.Do(UINewbieGuide.EGuideDo.FingerUnEnable);
		// The AI is paused before enemies are despawned, so nothing acts during the victory pose.
		LSingleton<CAI>.Instance.Pause(true);
		//remove actor
		Dictionary<uint,EActor> actorList = LSingleton<MScene>.Instance.GetAll();
		foreach(EActor actor in actorList.Values)
		{
			// Players and actors without a transform are kept; every other actor is despawned.
			if(actor.type == ActorType.Player || actor.xform == null)
			{
				
			}
			else
			{
				AssetManager<ActorManager>.Instance.ReqDespawn(actor);
			}
		}
		LSingleton<MRole>.Instance.eRole.ctrl.PlayShow(UShow.Appear);
		// These defaults apply to any career other than the two matched below.
		uint FxId = 1060;
		uint VoiceId = 210060;
		switch(LSingleton<MRole>.Instance.eRole.career)
		{
		case CareerType.Warrior:
			FxId = 1030;
			VoiceId = 210000;
			break;
		case CareerType.Runner:
			FxId = 1090;
			VoiceId = 210030;
			break;
		}
		
		AssetManager<FxManager>.Instance.ReqSpawnArray(FxId
		                                             ,LSingleton<MRole>.Instance.eRole.avatar
		                                             ,true);
		
		LSingleton<CAudio>.Instance.PlayVoice(VoiceId);
		
		CreateReward();
	}
	
	void ResetCamera(UIMoviePlayer.MovieCallback call)
	{
		LSingleton<CMovie>.Instance.GetPlayer().PopShot(call);
	}
	
	/// <summary>
	/// Builds the top-left status box and the right-side result panel. Its groups start hidden at
	/// the `from` offset and are revealed by the tween chain started at the end.
	/// </summary>
	void CreateReward()
	{
		EActor actor = LSingleton<MBattle>.Instance.eActor;
		GameObject go = FUITool.AddEmptyObject(WindowParent,"TopLeft");
		go.transform.localPosition = FUITool.GetAnchorPos(UIAnchor.Side.Left
		                                                  , FUITool.GetScreenScal());
		FUI.SpriteWithId(go,2012,UIWidget.Pivot.Top, new FVector4(335,88,0,0));
		// The status box uses the battle actor from MBattle, while the star rating below reads the
		// role from MRole.
		FUI.OneSpriteButtonWidthId(go, UIMain.Instance.GetActorCsvIcon(actor.actorId), new FVector4(0,0,44,-43.6f));
		FUISprite sp2 = FUI.SpriteWithId(go,2013,UIWidget.Pivot.Center, new FVector4(0 , 0, 82, -25));
		sp2.Type = UISprite.Type.Filled;
		sp2.FillDirection = UISprite.FillDirection.Horizontal;
		// The cast to float avoids integer division; for example, 700 hp of 1000 gives a fill of
		// 0.7.
		sp2.FillAmount = actor.FinalAttr.hp/(float)actor.FinalAttr.hpmax;
		FUISprite sp3 = FUI.SpriteWithId(go,2014,UIWidget.Pivot.Center, new FVector4(0 , 0, 89, -44));
		sp3.Type = UISprite.Type.Filled;
		sp3.FillDirection = UISprite.FillDirection.Horizontal;
		sp3.FillAmount = actor.FinalAttr.mp/(float)actor.FinalAttr.mpmax;
		
		// The UI camera is re-enabled here, since the Pata/HeroSoulRaid branch of OnSuccedFxDone
		// turns it on through the guide instead.
		if(!FUITool.UICamera.enabled)
			FUITool.UICamera.enabled = true;

		panBase = FUITool.MakeAnchor(UIAnchor.Side.Right
		                             ,Center
		                             ,FUITool.GetScreenScal());


		
		panBack = FUITool.AddEmptyObject(panBase,"pan back");
		panBack.transform.localPosition = from;
		
		targetBase = FUITool.AddEmptyObject(panBase,"target base");
		targetBase.transform.localPosition = from;
		
		// The star base is not moved to the `from` offset, so the stars and title icon are placed
		// in view and only hidden by their Active flag.
		GameObject StarBase = FUITool.AddEmptyObject(panBase,"star base");
		
		rewardBase = FUITool.AddEmptyObject(panBase,"reward base");
		rewardBase.transform.localPosition = from;
		
		passTimeBase = FUITool.AddEmptyObject(panBase,"time base");
		passTimeBase.transform.localPosition = from;
		
		buttonBase = FUITool.AddEmptyObject(panBase,"button base");
		buttonBase.transform.localPosition = from;
		
		// pan back
		FUI.SpriteWithId(panBack,3070,UIWidget.Pivot.TopLeft, new FVector4(680,720,0,0));
		
		// target Base
		FUI.SpriteWithId(targetBase,5008,UIWidget.Pivot.TopLeft, new FVector4(300,7,-160,190));
		FUI.SpriteWithId(targetBase,5008,UIWidget.Pivot.TopLeft, new FVector4(300,7,-160,20));
		
		stars = new FUISprite[3];
		
		int instanceTarget = 3;
		bool[] targets = new bool[3]{false , false ,false};
		string[] targetDesStrings = new string[3]{"","",""};
		if(LSingleton<MScene>.Instance.SceneType == ESceneType.PVE)
		{
			// In PVE, each value in FinishTargets is used as an index into the three-slot array,
			// so values must lie from 0 to 2. The star count equals the number of finished
			// targets.
			instanceTarget = LSingleton<MBattle>.Instance.FinishTargets.Length;
			foreach(int i in LSingleton<MBattle>.Instance.FinishTargets)
				targets[i] = true;
			
			ECsvInstance instance = LSingleton<MCsv>.Instance.Get<ECsvInstance>(LSingleton<MBattleChoose>.Instance.CurrentStageId);
			if(instance.target != null)
			{
				// The loop below reads three entries from this array, so a configured target list
				// needs at least three.
				targetDesStrings = instance.target;
			}
		}
		else
		{
			// Outside PVE, stars come from remaining HP: one always, two at half HP or more, three
			// at 80% or more. For example, 700 of 1000 hp gives 2 stars.
			targets[0] = true;
			instanceTarget = 1;
			if((float)LSingleton<MRole>.Instance.eRole.FinalAttr.hp/LSingleton<MRole>.Instance.eRole.FinalAttr.hpmax >= 0.5f)
			{
				targets[1] = true;
				instanceTarget = 2;
			}
			if((float)LSingleton<MRole>.Instance.eRole.FinalAttr.hp/LSingleton<MRole>.Instance.eRole.FinalAttr.hpmax >= 0.8f)
			{
				targets[2] = true;
				instanceTarget = 3;
			}
			
			targetDesStrings[0] = LSingleton<MCsv>.Instance.Str("battle_done_targe1");
			targetDesStrings[1] = LSingleton<MCsv>.Instance.Str("battle_done_targe2");
			targetDesStrings[2] = LSingleton<MCsv>.Instance.Str("battle_done_targe3");
		}
		
		Vector3 posFrom = new Vector3(-290,160);
		
		// Three rows start at y 160 and step down by 50 (160, 110, 60); only achieved targets get
		// the mark sprite.
		for(int i = 0 ; i < 3 ; i++)
		{
			GameObject tObject = FUITool.AddEmptyObject(targetBase,"one target");
			
			tObject.transform.localPosition = posFrom;

			if(targets[i])
			{
				FUI.SpriteWithId(tObject,3158,UIWidget.Pivot.TopLeft,new FVector4(40,40,0,0));
			}
			
			FUI.Label(tObject,targetDesStrings[i],targetFontId,UIWidget.Pivot.Center
			          ,new FVector2(25,-5)).MaxWidth = 270;
			
			posFrom.y -=50;
		}
		
		// Only earned stars get a sprite, each created inactive so OnTweenDone can reveal them in
		// order.
		if(instanceTarget > 0)
		{
			stars[0] = FUI.SpriteWithId(StarBase,3182,UIWidget.Pivot.TopLeft,new FVector4(0,0,-230,230));
			stars[0].Active = false;
		}
		if(instanceTarget > 1)
		{
			stars[1] = FUI.SpriteWithId(StarBase,3182,UIWidget.Pivot.TopLeft,new FVector4(0,0,-165,230));
			stars[1].Active = false;
		}
		if(instanceTarget > 2)
		{
			stars[2] = FUI.SpriteWithId(StarBase,3182,UIWidget.Pivot.TopLeft,new FVector4(0,0,-100,230));
			stars[2].Active = false;
		}
		
		//title icon
		int titleSpWidgetId = 2033;
		// The title sprite depends on the star count: three, two, or one or fewer each pick a
		// different id.
		if( instanceTarget > 2)
		{
			titleSpWidgetId = 2034;
		}else if( instanceTarget > 1)
		{
			titleSpWidgetId = 2035;
		}
		titleIcon = FUI.SpriteWithId(StarBase,titleSpWidgetId,UIWidget.Pivot.TopLeft,titleFromScal);
		titleIcon.Active = false;
		
		
		FUI.Label(rewardBase,LSingleton<MCsv>.Instance.Str("battleFinishReward"),passRewardTitleFontId
		          ,UIWidget.Pivot.TopLeft,new FVector2(-165,-13));
		
		//One Reward
		if(LSingleton<MBattle>.Instance.FinishGold > 0)
		{
			//image
			FUI.SpriteWithId(rewardBase,3022,UIWidget.Pivot.TopLeft,new FVector4(40,40,-266,-60));

			bool isVipRate = LSingleton<CVip>.Instance.Validate(MVip.VIP_PRIVILEGE.STAGE_GOLD_RATE);
			if(isVipRate)
			{
				float rate = LSingleton<CVip>.Instance.GetRate(MVip.VIP_PRIVILEGE.STAGE_GOLD_RATE);
				// The VIP share is the total minus its ceiling divided by the rate. For example,
				// 150 gold at rate 1.5 gives 150 - 100 = 50, shown as "100 (VIP +50)".
				int vip = LSingleton<MBattle>.Instance.FinishGold - Mathf.CeilToInt(LSingleton<MBattle>.Instance.FinishGold/rate);
				new FUILabel(rewardBase
				             ,(LSingleton<MBattle>.Instance.FinishGold-vip) +"[10101015] (VIP +"+vip +")[-]"
				             ,passRewardFontId,UIWidget.Pivot.Center,new FVector2(-226,-60));
			}
			else
			{
				new FUILabel(rewardBase
				             ,LSingleton<MBattle>.Instance.FinishGold.ToString()
				             ,passRewardFontId,UIWidget.Pivot.Center,new FVector2(-226,-60));
			}
		}
		
		if(LSingleton<MBattle>.Instance.FinishExp > 0)
		{
			//image
			FUI.SpriteWithId(rewardBase,3140,UIWidget.Pivot.TopLeft,new FVector4(50,30,-266,-100));
			
			bool isVipRate = LSingleton<CVip>.Instance.Validate(MVip.VIP_PRIVILEGE.STATE_EXP_RATE);
			if(isVipRate)
			{
				float rate = LSingleton<CVip>.Instance.GetRate(MVip.VIP_PRIVILEGE.STATE_EXP_RATE);
				int vip = LSingleton<MBattle>.Instance.FinishExp - Mathf.CeilToInt(LSingleton<MBattle>.Instance.FinishExp/rate);
				new FUILabel(rewardBase
				             ,(LSingleton<MBattle>.Instance.FinishExp-vip)+"[10101015] (VIP +"+vip+")[-]"
				             ,passRewardFontId,UIWidget.Pivot.Center,new FVector2(-226,-100));
			}
			else
			{
				new FUILabel(rewardBase
				             ,LSingleton<MBattle>.Instance.FinishExp.ToString()
				             ,passRewardFontId,UIWidget.Pivot.Center,new FVector2(-226,-100));
			}
		}
		
		// Wakan is shown as a single amount with no VIP split.
		if(LSingleton<MBattle>.Instance.FinishWakan > 0)
		{
			//image
			FUI.SpriteWithId(rewardBase,16003,UIWidget.Pivot.TopLeft,new FVector4(50,50,-266,-145));
			new FUILabel(rewardBase
			             ,LSingleton<MBattle>.Instance.FinishWakan.ToString()
			             ,passRewardFontId,UIWidget.Pivot.Center,new FVector2(-226,-145));
		}
		
		FUIButton btn = null;
		// Qualifying, RealTime and GuildWar get a back button with no time row; other scenes show
		// the finish time and a continue button.
		if(LSingleton<MScene>.Instance.SceneType == ESceneType.Qualifying || LSingleton<MScene>.Instance.SceneType == ESceneType.RealTime || LSingleton<MScene>.Instance.SceneType == ESceneType.GuildWar )
		{
			//Back
			btn = new FUIButton(buttonBase,3072,2072,LSingleton<MCsv>.Instance.Str("go_back_city")
			                    ,buttonLabel);
			btn.TopSprite.LocalPosition = new Vector3(66,0,0);
			btn.Label.LocalPosition = new Vector3(-14,0,0);
			btn.AddEvent(FEventType.OnClick,OnBackScene);
		}
		else
		{
			FUI.SpriteWithId(passTimeBase,3059,UIWidget.Pivot.TopLeft,new FVector4(300,56,-165,-210));
			int finishTime = LSingleton<MBattle>.Instance.finishTime;
			int min,second;
			// Time is shown as zero-padded minutes and seconds; for example, 125 seconds gives
			// "02:05".
			min = finishTime/60;
			second = finishTime%60;
			
			string timeStr = LSingleton<MCsv>.Instance.Str("battleFinishtime") +"  [10102315]"
					+ (min > 9 ? min.ToString():"0"+min.ToString()) +":"
					+ (second > 9 ? second.ToString():"0"+second.ToString()) + "[-]";
			
			FUI.Label(passTimeBase,timeStr,passTimeLabel,UIWidget.Pivot.TopLeft,new FVector2(-165,-210));
			
			//Continue
			btn = new FUIButton(buttonBase,3072,2072,LSingleton<MCsv>.Instance.Str("task_pass")
			                    ,buttonLabel);
			btn.TopSprite.LocalPosition = new Vector3(66,0,0);
			btn.Label.LocalPosition = new Vector3(-14,0,0);
			btn.AddEvent(FEventType.OnClick,OnContinue);
		}
		// The position is applied once here, because both branches assign a button.
		btn.LocalPosition = new Vector3(-165,-300,0);
		
		// This starts the reveal chain: backdrop, targets, stars one by one, title, rewards, time
		// row, then buttons.
		UITweener.BeginTweenPosition(panBack , from , to ,false,OnBackTween, null, tweenDur);
	}
	
	/// <summary>
	/// The UI is destroyed before the camera reset, and the reward screen is created from the
	/// PopShot callback.
	/// </summary>
	void OnContinue(object obj,object arg,object isPress)
	{
		DestoryUI();
		onDestoryToReset(OnContinueMoveResetCall);
	}
	
	
	void OnContinueMoveResetCall(object arg)
	{
		UIBattleFinishReward.Instance.CreateUI();
	}
	
	void OnBackSceneMoveResetCall(object arg)
	{
		LSingleton<CScene>.Instance.QuitStage();
	}
	
	/// <summary>
	/// Unlike OnContinue, the camera reset starts before the UI is destroyed, and the callback
	/// quits the stage.
	/// </summary>
	void OnBackScene(object obj,object arg,object isPress)
	{
		onDestoryToReset(OnBackSceneMoveResetCall);
		DestoryUI();
	}
	
	/// <summary>
	/// Used only in Pata/HeroSoulRaid scenes, where no camera shot was pushed, so on release it
	/// quits directly without popping one.
	/// </summary>
	void OnBackCity(object obj,object arg,object isPress)
	{
		if((bool)isPress == false)
		{
			LUtil.Log("Back City");
			DestoryUI();
			LSingleton<CScene>.Instance.QuitStage();
		}
	}
	
	void OnBackTween(UITweener tween ,object arg)
	{
		FUITool.UIAnimation(targetBase.transform,28,OnTweenDone,0);
	}
	
	/// <summary>
	/// The star index travels in the animation argument. Each star triggers the next, index 2 ends
	/// at OnStarDone, and a null slot ends the sequence early. For example, with two stars, index 2
	/// is null.
	/// </summary>
	void OnTweenDone(UITweener tween ,object arg)
	{
		int index = (int)arg;
		if(stars[index] != null)
		{
			stars[index].Active = true;
			if( index >= 2)
			{
				FUITool.UIAnimation(stars[index].transform,31,OnStarDone);
			}
			else
			{
				FUITool.UIAnimation(stars[index].transform,31,OnTweenDone,index+1);
			}
			LSingleton<CAudio>.Instance.PlayVoice(VOICE_T.STAR);

		}
		else
		{
			OnStarDone(null,null);
		}
	}
	
	/// <summary>
	/// The title icon may be null if the UI was torn down; the chain then moves on to rewards, time
	/// and buttons in that fixed order.
	/// </summary>
	void OnStarDone(UITweener tween , object arg)
	{
		if(titleIcon != null)
		{
			titleIcon.Active = true;
			FUITool.UIAnimation(titleIcon.transform,29);
		}
		
		FUITool.UIAnimation(rewardBase.transform,28,OnRewardDone);
	}
	
	void OnRewardDone(UITweener tween , object arg)
	{
		// The time row is animated even when empty, so the button step still follows it.
		FUITool.UIAnimation(passTimeBase.transform,28,OnTimeDone);
	}
	
	void OnTimeDone(UITweener tween, object arg)
	{
		FUITool.UIAnimation(buttonBase.transform,28);
	}
	
	/// <summary>
	/// A reward id with a matching effect row shows a hint window and stays open. Any other case
	/// destroys the UI and quits the stage at once.
	/// </summary>
	void OnFailDestory(AssetHandler hanlder)
	{
		if(mRewardId != 0)
		{
			//hint 
			ECsvItemEffect effect = LSingleton<MCsv>.Instance.Get<ECsvItemEffect>(mRewardId);
			if(effect != null)
			{
				failTime = 0;
				// The effect description replaces the {1} placeholder in the localised fail text.
				string str = LSingleton<MCsv>.Instance.Str("hunter_boss_fail").Replace("{1}",effect.des);
				ErrorSingleton<UIHintWindow>.Instance.CreateHintWindow(
					str
					,OnFailUpdate
					,null
					,OnFailUpdate
					);
				
				// OnFailUpdate is also hooked to Center's update event, and those calls arrive
				// with a null press value and count toward the timeout.
				FUITool.AddEvent(Center,FEventType.OnUpdate,OnFailUpdate);
				return;
			}
		}
		
		DestoryUI();
		LSingleton<CScene>.Instance.QuitStage();
	}
	
	/// <summary>
	/// A null press value marks an update tick: on the fifth tick (failTime equals waitTime), it
	/// quits. The equality check fires the quit only once.
	/// </summary>
	void OnFailUpdate(object obj , object arg, object isPress)
	{
		if(isPress == null)
		{
			failTime++;
			if(failTime == waitTime)
			{
				DestoryUI();
				LSingleton<CScene>.Instance.QuitStage();
			}
			return;
		}
		
		// Any non-null press value is treated as a bool, and a release quits the stage.
		if((bool)isPress == false)
		{
			DestoryUI();
			LSingleton<CScene>.Instance.QuitStage();
		}
	}
}
