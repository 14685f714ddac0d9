/*
 * Drives the client side of scene changes. It asks the gate server for transfers and stage entry,
 * reacts to the server's replies, loads the new scene, and then sets up its UI, camera, input and
 * preloaded assets according to the scene type. A normal transfer runs TransferScene, then the
 * server reply OnTransferScene, then StartLoadScene, then the loader callback
 * LoadCallBackOnLoadOver. For ordinary scenes that callback hands back a coroutine that builds the
 * path finder, creates the role and NPCs, and ends in InitScene. Stage resets use their own
 * request/reply pair, and world-map presses walk the role to a building before entering its scene.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using SoulProtocol;
using ProtoBuf;
using CYDATO;

public partial class CScene : LSingleton<CScene>
{
    private WFRevealer mWFRevealer;
    private WFSystem mWFSystem;
    /// <summary>
    /// Cached lazily by OpenWorldFishEye on first use, so later opens and closes only toggle its
    /// enabled flag.
    /// </summary>
    private Fisheye mFishEyeEffect;
    /// <summary>
    /// Scene id of the last world-map building pressed. Zero means nothing has been pressed yet,
    /// which EnterSceneFromWorldUseLastPressID relies on. It is updated only inside CreateFx.
    /// </summary>
    private uint lastPressSceneId = 0;
    /// <summary>
    /// Handle to the press marker effect spawned by CreateFx. It is despawned when a different
    /// building is pressed and when the walk ends.
    /// </summary>
    private AssetHandler m_Fx = null;
    /// <summary>
    /// Walkability grid for the current scene. StartLoadScene sets it to null and the load
    /// coroutine rebuilds it, so the movement queries below report false or fall back while a scene
    /// is loading.
    /// </summary>
    private PathFinder pathFinder = null;

	public void Register()
	{
        // Hooks server replies to their handlers. RSP_SCENE_TRANSFER and RSP_RESET_STAGE close the
        // request/reply pairs started by TransferScene and ReqResetStage.
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_SCENE_TRANSFER,      OnTransferScene);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_SIGHT_ENTER,		    OnEnterSight);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_SIGHT_LEAVE,			OnOutSight);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_ROLE_MOVE,	        OnMove);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_ROLE_UPDATE,			NotifyUpdate);
        
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_NEARBY_LIST,			OnNearbyList);			
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_ROLE_INFO,			OnPlayerDetail);		
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_Fight_OnInitEnter,	OnInitEnter);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_Fight_OnPlayerExit, OnPlayerExit);

        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_RESET_STAGE, OnResetStage);

        // Removing the handler before adding it keeps exactly one subscription, even if Register
        // runs more than once.
        SConfig.OnChangeGraphicQuality -= OnChangeGraphicQuality;
        SConfig.OnChangeGraphicQuality += OnChangeGraphicQuality;
	}

	//切换场景
	public void TransferScene(uint id)
	{
        //相同场景进入
        if (LSingleton<MScene>.Instance.CurScene != null
            && LSingleton<MScene>.Instance.SceneId == id 
            && LSingleton<MScene>.Instance.SceneType != ESceneType.Login)
        {
            // Re-entering the current scene is refused unless it is a Login scene, which may be
            // reloaded.
            LUtil.LogError("can't transfer to the same scene");
            return;
        }
		
		ECsvScene scene = LSingleton<MCsv>.Instance.Get<ECsvScene>(id);
		// An id missing from the scene table stops here, before any request is sent.
		if (!LUtil.Verify(scene != null)) return;
		
        //是否有等级限制
        if (scene.type == ESceneType.Login)
        {
            // Login-type scenes load directly on the client, with no server round trip and no
            // level check.
            StartLoadScene(id,false);
        }
        else
        {
            // The level check is skipped while no actor exists yet.
            if (LSingleton<MRole>.Instance.eActor != null)
            {
                // The comparison is exclusive: a limit equal to the actor's level allows
                // entry, so level 10 may enter a scene whose limit is 10.
                if (scene.level_limit > LSingleton<MRole>.Instance.eActor.level)
                {
                    //玩家等级不够 不让进入
                    LUtil.LogWarning("Level limit");
                    return;
                }
            }

            //正常发送到服务器
            TransferSceneReq msg = new TransferSceneReq();
            msg.scene_id = id;
            // The server replies with RSP_SCENE_TRANSFER, and OnTransferScene then starts the
            // local load.
            LSingleton<CGateServer>.Instance.RequestT(msg, SMsgDefine.MSG_TRANSFERSCENE_ID);
        }
	}

	//退出副本
	public void QuitStage()
	{
		LSingleton<CGateServer>.Instance.Request(null, SMsgDefine.MSG_QUITSTAGE);
	}

    //通知服务器副本打完
    public void ReqStageOver()
    {
        LSingleton<CGateServer>.Instance.Request(null, SMsgDefine.MSG_STAGEOVER);      
    }

    //请求进入副作
    public void ReqEnterStage(uint stageId)
    {
        EnterStageReq req = new EnterStageReq();
        req.stageId = stageId;
        LSingleton<CGateServer>.Instance.RequestT(req, SMsgDefine.MSG_ENTER_STAGE);
        // The stage id is stored as soon as the request goes out, without waiting for a reply.
        // PreLoadStageAssets later reads it to walk that stage's road lines.
        LSingleton<MScene>.Instance.StageId = stageId;
    }

    //重置副本
    public void ReqResetStage()
    {
        // The reset runs in this order: unpause, drop the partner, stop and revive the role, clear
        // buffs, empty the scene and battle models, then put the role back so it is the only actor
        // left.
        Main.Instance.SetPause(false);
        if (LSingleton<MBattle>.Instance.ePartner != null)
        {
            AssetManager<ActorManager>.Instance.ReqDespawn(LSingleton<MBattle>.Instance.ePartner);
            LSingleton<MBattle>.Instance.ePartner = null;
        }
        LSingleton<MRole>.Instance.eRole.ctrl.StopMove();
        LSingleton<MRole>.Instance.eRole.ctrl.CancelSkill();
        LSingleton<MRole>.Instance.eRole.ctrl.SetRelive();
        LSingleton<MRole>.Instance.eRole.eBuff = new EBuff();
        LSingleton<CBuff>.Instance.Figure(LSingleton<MRole>.Instance.eRole, false);

        // Clearing the scene model also removes the player's own role, which is why the next line
        // adds it back.
        LSingleton<MScene>.Instance.Clear();
        LSingleton<MBattle>.Instance.Clear();
        LSingleton<MScene>.Instance.Add(LSingleton<MRole>.Instance.eRole);

        // Shows the loading screen at full progress to cover the gap until the server answers.
        // OnResetStage destroys it.
        UIDownLoad.Instance.Create(UIDownLoad.ProgressState.ChangingScene, LSingleton<MScene>.Instance.CurScene.loading_bg, DownLoadEx.Instance(), false);
        UIDownLoad.Instance.Update(1.0f);

        AssetManager<FxManager>.Instance.ClearDrop();
        LSingleton<MScene>.Instance.ClearDieMonster();

        LSingleton<CGateServer>.Instance.Request(null, SMsgDefine.MSG_RESET_STAGE);
	}

    /// <summary>
    /// Server reply to MSG_RESET_STAGE. It rebuilds the fight context, puts the battle actor back
    /// at the scene's Born position, resets the camera, doors and battle UI, and restarts music and
    /// the stage clock.
    /// </summary>
    public void OnResetStage(byte[] msgByte)
    {
        LSingleton<CFight>.Instance.InitContext();

        Vector3 born = LSingleton<MScene>.Instance.Born;
        // Cached actions are cleared before repositioning, so nothing queued before the reset
        // replays at the spawn point.
        LSingleton<MRole>.Instance.eRole.ctrl.ClearActionCache();

        LSingleton<MScene>.Instance.SetTerrainPos(LSingleton<MBattle>.Instance.eActor, born.x, born.z, 0f);
        LSingleton<MRole>.Instance.camera.SetRightPos();

        LSingleton<UIBattleDoorCtrl>.Instance.InitSceneDoor();
        CYDATO.MainSingleton<UIBattle>.Instance.CreateUI();
        UIDownLoad.Instance.Destory();

        LSingleton<CAudio>.Instance.RestartMusic();

        Fight.Instance.StartClockTick(300);
    }

	//切换场景回调
	public void OnTransferScene(byte[] msgByte)
	{
		// Server reply to a transfer request. The message carries the target scene id and the
		// role's spawn position.
		SoulProtocol.TransferSceneMsg msg = ProtobufNet.Deserialize<SoulProtocol.TransferSceneMsg>(msgByte);

        // Pending move callbacks are dropped first, so a walk ordered in the old scene cannot fire
        // its arrival callback after the switch.
        if(LSingleton<MRole>.Instance.eRole != null && (LSingleton<MRole>.Instance.eRole.ctrl != null))
            LSingleton<MRole>.Instance.eRole.ctrl.ClearMoveCall();

        // The message's pos.y is passed as SetPos's second coordinate.
        LSingleton<MRole>.Instance.SetPos(msg.pos.x, msg.pos.y);
        LSingleton<CFight>.Instance.InitContext();
        StartLoadScene(msg.scene_id, false);
        LSingleton<CCommon>.Instance.CatchPlayerAction(CCommon.Player_Action.Enter_Scene_End, (int)msg.scene_id);
        if (LSingleton<MScene>.Instance.IsBattleField)
        {
            // The battle action is tagged with ten times the scene id, so scene 7 is reported as
            // 70.
            LSingleton<CCommon>.Instance.CatchPlayerAction(CCommon.Player_Action.Battle_Enter, (int)msg.scene_id * 10);
        }
	}

	/// <summary>
	/// Walks the role to the world-map building whose GameObject name is the scene id, a name
	/// InitScene gives each building. When the walk ends, OnStopMoveWorldEnterScene enters that
	/// scene.
	/// </summary>
	public void OnPressWorldMap (uint sceneId, EActor.StopMoveCallBack onStop = null)
	{
		if(onStop == null)
		{
			// With no caller callback, only the scene-entry handler runs.
			onStop = OnStopMoveWorldEnterScene;
		}
		else
		{
			// A caller's callback is kept, and the entry handler is chained after it.
			onStop += OnStopMoveWorldEnterScene;
		}

		GameObject building = GameObject.Find(sceneId.ToString ());
		if(building == null)
		{
			LUtil.LogWarning ("not find building in world , id = " + sceneId);
			return;
		}
		Vector3 moveTo = building.transform.position;
		// The target is flattened to ground height before the marker is placed and the offset
		// added.
		moveTo.y = 0;
        CreateFx(sceneId, moveTo);

		// The destination is offset by GetRoundPos around the building rather than at its centre.
		// Only the X and Z of the offset are used.
		FVector3 roundPos = LSingleton<CFindPath>.Instance.GetRoundPos (0.75f, 1.5f);
		LSingleton<MRole>.Instance.StartMoveTo (new Vector3(moveTo.x + roundPos.X, moveTo.y, moveTo.z + roundPos.Z), 
            IMove.Run ,onStop);
	}

    /// <summary>
    /// Spawns the press marker and records the pressed scene. Pressing the same building again
    /// returns early, so the marker is not respawned and lastPressSceneId stays the same.
    /// </summary>
    void CreateFx(uint sceneID, Vector3 pos)
    {
        if (sceneID == lastPressSceneId)
            return;
        lastPressSceneId = sceneID;

        if (m_Fx != null)
        {
            AssetManager<FxManager>.Instance.ReqDespawn(m_Fx, 0);
        }

        //clickfx id 34
        m_Fx = AssetManager<FxManager>.Instance.ReqEasySpawn(34, pos, Vector3.zero, null, onCreateFx);
    }

    /// <summary>
    /// Spawn callback. It scales the stored marker handle's transform once the load succeeds.
    /// </summary>
    void onCreateFx(AssetHandler hanlder)
    {
        if (hanlder.IsSucc())
        {

            AssetManager<FxManager>.Instance.SetSize(m_Fx.Xform, 5.0f);

        }       
    }

    /// <summary>
    /// Called when the walk to a building ends. The marker is always removed, but the scene is
    /// entered only when isStop is true. It enters lastPressSceneId, not a value captured at press
    /// time.
    /// </summary>
    public void OnStopMoveWorldEnterScene (bool isStop,bool isFromFinger)
	{
        if (m_Fx != null)
        {
            AssetManager<FxManager>.Instance.ReqDespawn(m_Fx, 0);
        }
		if(isStop)
		{
			//进入场景
			EnterSceneFromWorld (lastPressSceneId);
		}
	}

	/// <summary>
	/// The param argument is ignored. The center server is reset before transferring to scene 2.
	/// </summary>
	public void EnterLoginScene (byte[] param = null)
	{
		//重置centerserver
		LSingleton<CCenterServer>.Instance.Init();
		// If scene 2's table entry has type Login, TransferScene loads it locally without a server
		// request.
		TransferScene(2);
	}

	public void EnterSceneFromWorldUseLastPressID ()
	{
		if(lastPressSceneId != 0)
			EnterSceneFromWorld (lastPressSceneId);
	}

	public void EnterSceneFromWorld (uint sceneId)
	{
		TransferScene(sceneId);
	}

	public void EnterWorld ()
	{
		TransferScene (1);
	}

    /// <summary>
    /// Move-stop callback for walking to the world scene. Task tracing is switched off whatever the
    /// outcome, and the transfer happens only when the walk truly stopped and no UIWarFameMainWait
    /// wait is active.
    /// </summary>
    public void OnStopMoveEnterWorld(bool isStop, bool isFromFinger)
    {
        LUtil.Log("OnStopMoveEnterWorld " + isStop);
        LSingleton<CTask>.Instance.SetTaskTraceStateFalse();
        if (isStop)
        {
            if (LSingleton<UIWarFameMainWait>.Instance.IsWaiting() == false)
            {
                EnterWorld();
            }
        }
    }

    //请求服务器进入场景
    public void ReqServerEnterScene(uint id)
    {
        EnterSceneReq msg = new EnterSceneReq();
        msg.scene_id = id;
        LSingleton<CGateServer>.Instance.RequestT(msg, SMsgDefine.MSG_ENTERSCENE_ID);

        //首次进入游戏场景，通知服务器 一次
        if (LSingleton<MRole>.Instance.isFirstEnter)
        {
            // The flag is cleared before sending, so the first-enter message goes out only once
            // even if this runs again.
            LSingleton<MRole>.Instance.isFirstEnter = false;
            LSingleton<CGateServer>.Instance.Request(null, SMsgDefine.MSG_FirstEnter_ID);
        }
    }

	//进入场景
    public void StartLoadScene(uint sceneId, bool firstSceneAfterLogin)
    {
        // Reached from a transfer reply or a local Login load. It swaps the scene model and starts
        // the asset load, and LoadCallBackOnLoadOver finishes the job.
        LSingleton<CCommon>.Instance.CatchPlayerAction(CCommon.Player_Action.Enter_Scene_Start, (int)sceneId);
        // If the scene is already loaded, nothing is reloaded. The server is told about the entry
        // again and the loading screen is closed.
        if (LSingleton<MScene>.Instance.CurScene != null && sceneId == LSingleton<MScene>.Instance.SceneId)
        {
            LSingleton<CScene>.Instance.ReqServerEnterScene(LSingleton<MScene>.Instance.SceneId);
            UIDownLoad.Instance.Destory();
            return;
        }
		Main.Instance.SetPause(false);
		// The old scene's grid is dropped, so CanMove returns false and CalcPath uses straight
		// lines until the load coroutine builds a new one.
		pathFinder = null;
		LSingleton<MScene>.Instance.UpdateScene(sceneId);
		LSingleton<MScene>.Instance.isEnter = false;

        if(LSingleton<MScene>.Instance.SceneType == ESceneType.Story)
        {
            LSingleton<MScene>.Instance.StageId = sceneId * 10;
        }

        LUtil.Log(LSingleton<MScene>.Instance.CurScene.resource);
        // The loader calls LoadCallBackOnLoadOver when the scene asset is ready.
        Main.Instance.SceneLoader.StartLoadScene(sceneId, LoadCallBackOnLoadOver);
		LSingleton<CAudio>.Instance.StopMusic();
		LSingleton<CAudio>.Instance.StopVoice();
	}

    #region world fog
    void OpenWorldFog(GameObject obj)
    {
    }

    void CloseWorldFog()
    {
    }
    #endregion

    #region Fishery Effect
    void OpenWorldFishEye()
    {
        // The component is looked up on Main only the first time, then reused.
        if (mFishEyeEffect == null)
            mFishEyeEffect = Main.Instance.GetComponent<Fisheye>();
        mFishEyeEffect.enabled = true;
    }

    void CloseWorldFishEye()
    {
        if (mFishEyeEffect != null)
            mFishEyeEffect.enabled = false;
    }
    #endregion

    /// <summary>
    /// Tap handler registered when a Guild scene is initialised. Taps are ignored outside Guild
    /// scenes, and taps that are not single taps fall out at the cast.
    /// </summary>
    void FingerGuildBuild(FingerEvent obj)
    {
        if (LSingleton<MScene>.Instance.SceneType != ESceneType.Guild)
            return;

        FingerSingleTap singleTap = obj as FingerSingleTap;
        if (singleTap.IsHit())
        {
            //暂时屏蔽点建筑  
            if (CYDATO.UISingleton<UIGuildBuild>.Instance.SelectGuildBuild(obj.hit.collider.gameObject.name))
            {
                return;
            }
            //打开建筑物菜单
            CYDATO.UISingleton<UIGuildFunction>.Instance.SelectGuildBuild(obj.hit.collider.gameObject);
        }
    }
    
    /// <summary>
    /// Places a skip button over the opening scene. It does this only in SCommon.OPEN_SCENE_ID and
    /// only once, because skipCount is set to 1 afterward and nothing shown resets it.
    /// </summary>
    public void SetSkipFirstMovie()
    {        
        if (LSingleton<MScene>.Instance.SceneId == SCommon.OPEN_SCENE_ID && skipCount == 0)
        {
            GameObject widget = FUITool.GetAPanel(FUITool.PanelBase, "pass button").gameObject;
            Vector3 pos = FUITool.GetAnchorPos(UIAnchor.Side.Top, FUITool.GetScreenScal());
            pos.z = -1600;
            widget.transform.localPosition = pos;
            FUIButton delButton = FUI.OneSpriteButtonWidthId(widget, 3072, new FVector4(0, 0, -120, -50));
            FUI.AddLabelToButton(delButton, LSingleton<MCsv>.Instance.Str("skip"), 12101612); 
            delButton.AddEvent(FEventType.OnPress, OnSkipNewbiScene);

            skipCount = 1;
        }
    }

    /// <summary>
    /// Guard for SetSkipFirstMovie, where 0 means the skip button has not been created yet.
    /// </summary>
    uint skipCount = 0;

    /// <summary>
    /// Press handler for the skip button. When backArg is false it resets the newbie guide,
    /// transfers to scene 1000 and turns off motion blur on Main. When backArg is true it only
    /// plays an animation on the button.
    /// </summary>
    void OnSkipNewbiScene(object ReceiveObj, object Arguments, object backArg)
    {
        if ((bool)backArg == false)
        {
            LSingleton<CNewbieGuide>.Instance.OnRelogin();
            LSingleton<CScene>.Instance.TransferScene(1000);
            if (Main.Instance != null)
            {
                MotionBlur mb = Main.Instance.GetComponent<MotionBlur>();
                if (mb != null)
                    mb.enabled = false;
            }
        }
        else
        {
            FUITool.UIAnimation(((FUIButton)ReceiveObj).transform, 7, null, null);
        }
    }

    // 进入战斗场景**********************************************************************
    /// <summary>
    /// UI初始化
    /// </summary>
    public void InitScene()
    {
        // Final setup after a scene and its role are loaded. It runs common steps, then
        // type-specific UI, input mode and camera distance, then notices or triggers. All paths of
        // LoadCallBackOnLoadOver end here, except a pending Purgatory transfer.
        LUtil.FixShader();                  // 修正ios的shader

        if (!FUITool.UICamera.enabled)
        {
            FUITool.UICamera.enabled = true;
        }
        //进入场景时初始化skill ui位置
        LSingleton<UINewbieGuide>.Instance.Do(UINewbieGuide.EGuideDo.EnableUISkill);
        ESceneType sceneType = LSingleton<MScene>.Instance.SceneType;
        LSingleton<MScene>.Instance.StageState = EStageState.None;
        // The skip button is offered only when the player has more than one role.
        if (LSingleton<MRole>.Instance.roleCount > 1)
            SetSkipFirstMovie();
        
        LSingleton<CNewbieGuide>.Instance.OnRelogin();
        
        LSingleton<CAudio>.Instance.PlayMusic(LSingleton<MScene>.Instance.CurScene.music);
        
        // Login, Guild and Purgatory skip this block. Guild and Purgatory send their server entry
        // request in the switch below instead.
        if (sceneType != ESceneType.Login && sceneType != ESceneType.Guild && sceneType != ESceneType.Purgatory)
        {
            // The level-up check runs only once the actor has a controller.
            if (LSingleton<MRole>.Instance.eActor.ctrl != null)
            {
                LSingleton<CRole>.Instance.ValidateLevelup();
            }
            LSingleton<CScene>.Instance.ReqServerEnterScene(LSingleton<MScene>.Instance.SceneId);
            if (sceneType == ESceneType.World)
            {                
                LSingleton<CPartner>.Instance.DespawnModel();
                LSingleton<MRole>.Instance.camera.SetWorldDistance();

                // Tags world-map buildings for scene ids 1000, 2000, 3000 and so on. The scan
                // stops at the first multiple of 1000 missing from the scene table, so a gap hides
                // every scene after it.
                for(uint i = 1; i < 10000; i++)
                {
                    ECsvScene data = null;
                    uint sceneID = i * 1000;
                    if (!LSingleton<MCsv>.Instance.TryGetValue(sceneID, out data))
                        break;

                    GameObject build = GameObject.Find(data.world_resources);
                    if (build != null)
                    {
                        UINpcShow npcShow = build.AddComponent<UINpcShow>();
                        npcShow.ObjName = data.name;
                        npcShow.type = ENpcType.WorldBuilding;
                        // Renaming the building to its scene id lets OnPressWorldMap find it with
                        // GameObject.Find(sceneId.ToString()).
                        build.name = data.id.ToString();
                        build.layer = 8;
                        npcShow.sceneID = sceneID;
                        BoxCollider bc = build.GetComponent<BoxCollider>();
                        // The collider becomes a trigger, and only scene 4000 gets its own centre
                        // and size.
                        bc.isTrigger = true;
                        if (sceneID == 4000)
                        {
                            bc.center = new Vector3(0f, 0f, 3f);
                            bc.size = new Vector3(10, 10, 1);
                        }
                    }
                    else
                    {
                        LUtil.Log("scene at world resources error in scene csv!!!!" + data.id + "  " + data.name);
                    }
                }

                LSingleton<CFinger>.Instance.SetSetting(FINGER_SETTING_TYPE.CITY);
                OpenWorldFishEye();
            }
            else
            {
                LSingleton<UIBattleDoorCtrl>.Instance.InitSceneDoor();
                CloseWorldFishEye();
                LSingleton<CTask>.Instance.ArriveCity(LSingleton<MScene>.Instance.SceneId);
                // Non-world scenes start the stage clock with 300, the same value OnResetStage
                // uses.
                Fight.Instance.StartClockTick(300);
            }
            LSingleton<CBuff>.Instance.Figure(LSingleton<MRole>.Instance.eActor, false);

        }

        switch (sceneType)
        {
            case ESceneType.City:

                foreach (var item in LSingleton<MIcon>.Instance.PreLoadCityAtlasNames())
                    Main.AssetLoader.LoadUI(item);

                CYDATO.MainSingleton<UIMain>.Instance.CreateUI();
                //进入主场景检测公会War阅兵
                if (LSingleton<MScene>.Instance.PreScene != null && LSingleton<MScene>.Instance.PreScene.type == ESceneType.Guild)
                {
                    if (LSingleton<MGuild>.Instance.IsInGuild())
                    {
                        CYDATO.UISingleton<UIGuildManage>.Instance.CreateUI();
                    }
                }
                LSingleton<CFinger>.Instance.SetSetting(FINGER_SETTING_TYPE.CITY);
                LSingleton<CScene>.Instance.InitPartner(LSingleton<MRole>.Instance.eRole);
                LSingleton<UISceneLabel>.Instance.ShowSceneName("");
                // When returning to a city, the UI of the previous scene's mode is reopened. Pata
                // shows its challenge level and GuildWar shows its own UI.
                if (LSingleton<MScene>.Instance.PreScene != null)
                {
                    if (LSingleton<MScene>.Instance.PreScene.type == ESceneType.Pata)
                            LSingleton<CPata>.Instance.ToShowUI(LSingleton<MPata>.Instance.ChallengeLevel);
                        
                }
                if (LSingleton<MScene>.Instance.PreScene != null && LSingleton<MScene>.Instance.PreScene.type == ESceneType.GuildWar)
                    LSingleton<CGuildWar>.Instance.ToShowUI();

                break;
            case ESceneType.Story:
                
                LSingleton<CFinger>.Instance.SetSetting(FINGER_SETTING_TYPE.BATTLE);
                LSingleton<MRole>.Instance.camera.SetBattleDistance();
                break;
            case ESceneType.PVE:
                
                foreach (var item in LSingleton<MIcon>.Instance.PreLoadBattleAtlasNames())
                    Main.AssetLoader.LoadUI(item);
                
                LSingleton<MScene>.Instance.playFx = true;              
                CYDATO.MainSingleton<UIBattle>.Instance.CreateUI();
                LSingleton<CFinger>.Instance.SetSetting(FINGER_SETTING_TYPE.BATTLE);
                LSingleton<MRole>.Instance.camera.SetBattleDistance();
                
                LSingleton<UISceneLabel>.Instance.ShowSceneName("");
                break;
            case ESceneType.Pata:
                
                foreach (var item in LSingleton<MIcon>.Instance.PreLoadBattleAtlasNames())
                    Main.AssetLoader.LoadUI(item);
                
                LSingleton<MScene>.Instance.playFx = true;
                CYDATO.MainSingleton<UIBattle>.Instance.CreateUI();
                LSingleton<CFinger>.Instance.SetSetting(FINGER_SETTING_TYPE.BATTLE);
                LSingleton<MRole>.Instance.camera.SetBattleDistance();
                
                LSingleton<UISceneLabel>.Instance.ShowByIntId(623,LSingleton<MPata>.Instance.ChallengeLevel + "");
                break;
            case ESceneType.GVE:
            case ESceneType.Team:
			case ESceneType.Hunter:
                CYDATO.MainSingleton<UIBattle>.Instance.CreateUI();
                LSingleton<CFinger>.Instance.SetSetting(FINGER_SETTING_TYPE.BATTLE);
                LSingleton<MRole>.Instance.camera.SetBattleDistance();
                break;
            case ESceneType.RealTime:
                LSingleton<CFinger>.Instance.SetSetting(FINGER_SETTING_TYPE.BATTLE);
                LSingleton<MRole>.Instance.camera.SetBattleDistance();
                // Touch input stays off for real-time scenes, and a 99-second countdown label is
                // shown.
                Main.Instance.SetFingerActive(false);
                StartWaitTime(99);
                break;
            case ESceneType.GuildWar:

				CYDATO.MainSingleton<UIBattle>.Instance.CreateUI();
				LSingleton<CFinger>.Instance.SetSetting(FINGER_SETTING_TYPE.BATTLE);
                LSingleton<MRole>.Instance.camera.SetBattleDistance();
                LSingleton<CGuildWar>.Instance.InitWhenEnterStage();               
                break;

            case ESceneType.Qualifying:
                
                LSingleton<CFinger>.Instance.SetSetting(FINGER_SETTING_TYPE.BATTLE);
                LSingleton<MRole>.Instance.camera.SetBattleDistance();
                LSingleton<CTask>.Instance.ChangeProgress(ETaskNumType.Qualifying_num, 24, 1);
                // Input stays disabled until the centre effect finishes, when
                // QualifyFxDestroyCallBack turns it back on, shows the battle UI and adds the
                // arena buffs.
                Main.Instance.SetFingerActive(false);
                CYDATOEx.ShowFxAtUiCenter(70, null, null, QualifyFxDestroyCallBack);
                LSingleton<CAudio>.Instance.PlayVoice(VOICE_T.BF_PK);
                break;

            case ESceneType.Guild:
                LSingleton<CScene>.Instance.ReqServerEnterScene(LSingleton<MScene>.Instance.SceneId);
                Finger.Instance.RegisteEvent(FINGER_EVENT.FingerSingleTap, FingerGuildBuild);
                LSingleton<CGuild>.Instance.InitGuildScene();
                
                break;
            case ESceneType.World:
                CYDATO.MainSingleton<UIMain>.Instance.CreateUI();
                break;

            case ESceneType.Purgatory:
                LSingleton<CScene>.Instance.ReqServerEnterScene(LSingleton<MScene>.Instance.SceneId);

                break;
            case ESceneType.HeroSoulRaid:
                LSingleton<CFinger>.Instance.SetSetting(FINGER_SETTING_TYPE.BATTLE);
                // Hero soul scenes remove the role's input component, make the role inactive and
                // move it to layer 31. HeroSoulRaidFxDestroyCallBack then opens their battle UI
                // when the intro effect ends.
                UnityEngine.Object.Destroy(LSingleton<MRole>.Instance.input);
                LSingleton<MRole>.Instance.camera.SetBattleDistance();
                CYDATOEx.ShowFxAtUiCenter(70, null, null, HeroSoulRaidFxDestroyCallBack);
                LSingleton<CAudio>.Instance.PlayVoice(VOICE_T.BF_PK);
                LSingleton<MRole>.Instance.eRole.isActive = false;
                LUtil.SetLayer(LSingleton<MRole>.Instance.eRole.obj.transform, 31);

                break;
            case ESceneType.HeroSoulStage:
                LSingleton<CFinger>.Instance.SetSetting(FINGER_SETTING_TYPE.BATTLE);
                UnityEngine.Object.Destroy(LSingleton<MRole>.Instance.input);
                LSingleton<MRole>.Instance.camera.SetBattleDistance();
                // The stage variant also pauses AI until the intro effect ends.
                LSingleton<CAI>.Instance.Pause(true);
                CYDATOEx.ShowFxAtUiCenter(70, null, null, HeroSoulRaidFxDestroyCallBack);
                LSingleton<CAudio>.Instance.PlayVoice(VOICE_T.BF_PK);
                LSingleton<MRole>.Instance.eRole.isActive = false;
                LUtil.SetLayer(LSingleton<MRole>.Instance.eRole.obj.transform, 31);
                break;
        }

        if (LSingleton<MRole>.Instance.eRole != null && (LSingleton<MRole>.Instance.eRole.ctrl != null))
            LSingleton<MRole>.Instance.eRole.ctrl.ClearMoveCall();

        // The loading screen is closed only after the type-specific UI is built.
        UIDownLoad.Instance.Destory();

        if (sceneType == ESceneType.City)
        {
            CYDATO.UISingleton<UINotice>.Instance.Show();
        }
        else
        {
            // Every scene type except City goes through the trigger and path-resume logic here,
            // while City shows the notice instead.
            OnEnterCityTrriger();
        }
        if(sceneType == ESceneType.Story || sceneType == ESceneType.World)
            LSingleton<CFindPath>.Instance.ContinueFindPath();
    }

    /// <summary>
    /// Shows a centre label that counts down to Time.time plus time. The deadline is passed as the
    /// update event's argument, and the label is filled once right away so it is not blank until
    /// the first update.
    /// </summary>
    private void StartWaitTime(float time)
    {
        LSingleton<UICenterLabel>.Instance.Create(" ");
        LSingleton<UICenterLabel>.Instance.mBackTexture.LocalScal = new Vector3(880, 80, 1);
        LSingleton<UICenterLabel>.Instance.mShowLabel.AddEvent(FEventType.OnUpdate, OnWaitUpdate, Time.time + time);
        OnWaitUpdate(null,Time.time + time, null);
    }

    public void StopWaitTime()
    { 
        LSingleton<UICenterLabel>.Instance.Destory();
    }

    /// <summary>
    /// Per-frame label update. Remaining seconds are truncated to an int. With a deadline of 100
    /// and Time.time at 1.3, the label shows 98. Once less than one second remains, the cast yields
    /// 0 and the label is destroyed.
    /// </summary>
    private void OnWaitUpdate(object ReceiveObj, object Arguments, object backArg)
    {
        float time = (float)Arguments;
        int timeRes = (int)(time - Time.time);
        if(timeRes <= 0)
        {              
            LSingleton<UICenterLabel>.Instance.Destory();
        }
        else
        {
            if (LSingleton<UICenterLabel>.Instance.mBaseObj != null && LSingleton<UICenterLabel>.Instance.mShowLabel != null)
                LSingleton<UICenterLabel>.Instance.mShowLabel.text = LSingleton<MCsv>.Instance.Str("team_fight_wait", timeRes.ToString());
        }
    }

    //进入主城之后触发进入场景，首次打开UI界面
    public void OnEnterCityTrriger ()
	{
		bool isContinue = false;
		List<ECsvTodo> todos = LSingleton<CTrigger>.Instance.Trigger (ETriggerType.EnterScene, (int) LSingleton<MScene>.Instance.SceneId);
		if (todos.Count > 0)
		{
			isContinue = true;
		}
		if (LSingleton<MScene>.Instance.SceneType == ESceneType.City)
		{
			todos = LSingleton<CTrigger>.Instance.Trigger (ETriggerType.OpenUi, 1);
            if (todos.Count > 1)
                isContinue = true;
            else if (todos.Count == 1)
            {
                ECsvTodo todo = todos[0];
                //灵魂独立系统
                if (todo.id != 200120)
                    isContinue = true;
            }

			//如果要继续寻路
			if (LSingleton<CFindPath>.Instance.ContinueFindPath ())
			{
				isContinue = true;
			}

			if (!isContinue)
			{
                // The item tips open here only if the activity jump does not take over.
                if (!CYDATO.UISingleton<UIActivity>.Instance.OnLoginToJump())
                    LSingleton<CItemTips>.Instance.Show();
			}
			else
			{
				LSingleton<CItemTips>.Instance.Show ();
			}
		}
		else if (LSingleton<MScene>.Instance.SceneType == ESceneType.PVE)
		{
			LSingleton<CTrigger>.Instance.Trigger (ETriggerType.OpenUi, 3);

			LSingleton<CFindPath>.Instance.ContinueFindPath ();
		}
		else
		{
			LSingleton<CFindPath>.Instance.ContinueFindPath ();
		}
	}

    /// <summary>
    /// End of the Qualifying intro effect. It reverses the input lock from InitScene, shows the
    /// battle UI, unpauses AI and requests the arena buff for every monster and player actor in the
    /// scene.
    /// </summary>
    public void QualifyFxDestroyCallBack(int instId)
    {
        Main.Instance.SetFingerActive(true);
        CYDATO.MainSingleton<UIBattle>.Instance.CreateUI();
		LSingleton<CAI>.Instance.Pause(false);
		
        var actors = LSingleton<MScene>.Instance.GetAll();
        foreach (var q in actors.Values)
        {
            if (q.type == ActorType.Monster || q.type == ActorType.Player)
            {
                LSingleton<CFight>.Instance.ReqAddArenaBuff(q);
            }
        }
    }
    /// <summary>
    /// The scene type is checked again because the effect can finish after the player has left the
    /// hero soul scene.
    /// </summary>
    public void HeroSoulRaidFxDestroyCallBack(int instId)
    {
        if(LSingleton<MScene>.Instance.SceneType == ESceneType.HeroSoulRaid
            || LSingleton<MScene>.Instance.SceneType == ESceneType.HeroSoulStage)
        {
            CYDATO.MainSingleton<UIHeroSoulRaidBattle>.Instance.CreateUI();
            LSingleton<CAI>.Instance.Pause(false);
        }
    }

    private void ScenePreLoadAssets()
    {
        // Battlefield scenes preload stage monsters, the player's skills and several tables. A
        // table that fails to load is logged and the load continues.
        if (LSingleton<MScene>.Instance.IsBattleField)
        {
			PreLoadStageAssets();
			BattleFieldPreLoadAssets();
			try
			{
				LSingleton<MCsv>.Instance.GetSIdDict<ECsvString>("String");
                LSingleton<MCsv>.Instance.GetDict<ECsvWord>();
				LSingleton<MCsv>.Instance.GetDict<ECsvAI>();
				LSingleton<MCsv>.Instance.GetDict<ECsvCamera>();
				LSingleton<MCsv>.Instance.GetDict<ECsvItemBuff>();
				LSingleton<MCsv>.Instance.GetDict<ECsvItem>();
				LSingleton<MCsv>.Instance.GetDict<ECsvItemEffect>();
			}
			catch(Exception e)
			{
				LUtil.LogError(e.ToString());
			}
        }
        if (LSingleton<MScene>.Instance.SceneType == ESceneType.Login)
        {
            // Login preloads three role choices. Each entry gives actor id entry plus 4 and array
            // index entry minus 1, so 1 becomes actor 5 at index 0, and 4 becomes actor 8 at index
            // 3.
            uint[] actors = { 1, 2, 4 };
            for (uint i = 0; i < actors.Length; i++)
            {
                EActor actor = new EActor(actors[i] + 4, true);
                AssetManager<ActorManager>.Instance.ReqPreLoad(actor);

                uint index = actors[i] - 1;
                AssetManager<FxManager>.Instance.PreLoad(UICreateRole.fxID[index]);
                LSingleton<CAudio>.Instance.InitAudio(UICreateRole.voiceID[index]);
                // Each role choice loads two consecutive voice ids, voiceID and voiceID plus 1.
                LSingleton<CAudio>.Instance.InitAudio(UICreateRole.voiceID[index] + 1);
                LSingleton<CAudio>.Instance.InitAudio(UICreateRole.actVoiceID[index]);
            }

            Main.AssetLoader.LoadUI("SkillAtlas");
            Main.AssetLoader.LoadUI("ActorAtlas");
        }
    }

    /// <summary>
    /// Collects every monster that can appear across the stage's chain of road lines and preloads
    /// its model, attack and skill audio and effects. It also sizes the damage-number and HP bar
    /// pools. A StageId of 0 skips all of this.
    /// </summary>
    private void PreLoadStageAssets ()
    {
		uint stageId = LSingleton<MScene>.Instance.StageId;
		if(stageId == 0)
		{
			return;
		}
		
		//当前关的id
		uint roadLineId = stageId * 100 + 1;

		//关卡的最大怪物数量
		int maxNum = 0;
		
		//以关卡为单位的怪物油水池
		Dictionary<uint, bool> monsterPool = new Dictionary<uint, bool>();
		
		//每一个关的临时单位池
		List<uint> spawnPool = new List<uint>();
		
		
		//遍历继续的所有怪物 装进油水池
		while(true)
		{
			//到基础配表里面找到当前关
			ECsvRoadLine csvRoadLine = LSingleton<MCsv>.Instance.Get<ECsvRoadLine>(roadLineId);
			spawnPool.Clear();
			//往spawn池里面装载普通的刷新点
			if(csvRoadLine.spawn_ids != null)
			{
				for(int i = 0; i < csvRoadLine.spawn_ids.Length; i++)
				{
					spawnPool.Add(csvRoadLine.spawn_ids[i]);
				}
			}

			//往spawn池里面装载武将的疯故事点
			if(csvRoadLine.story_spawn_ids != null)
			{
				for(int i = 0; i < csvRoadLine.story_spawn_ids.Length; i++)
				{
					spawnPool.Add(csvRoadLine.story_spawn_ids[i]);
				}
			}
			
			//遍历所有的刷怪点
			foreach(uint spawnId in spawnPool)
			{
				uint id = spawnId;
				ECsvSpawn csvSpawn = LSingleton<MCsv>.Instance.Get<ECsvSpawn>(id);
				if(csvSpawn == null)
				{
					continue;
				}
				
				//取出各个刷新点中最大的怪物数量
				maxNum = maxNum < csvSpawn.monster.Length ? csvSpawn.monster.Length : maxNum;
				
				//遍历每一个怪物 
				for(int i = 0; i < csvSpawn.monster.Length; i++)
				{
					uint monsterId = csvSpawn.monster[i];
					if(!monsterPool.ContainsKey(monsterId))
					{
						monsterPool.Add(monsterId, true);
					}
				}
			}
			
			//处理到最后一个zone就停止了
			if(csvRoadLine.next_zone == 0)
			{
				break;
			}
			
			
			//往下面一关进行遍历
			roadLineId = csvRoadLine.next_zone;
		}

		
		//加载当前关卡所有的怪物资源
		foreach(uint monster in monsterPool.Keys)
		{
			//预加载攻击所需要的各种音效 特效
			ECsvActor actorCsv = LSingleton<MCsv>.Instance.Get<ECsvActor>(monster);
			if(actorCsv.attack != null)
			{
				foreach(uint attack in actorCsv.attack)
				{
					// Only level 1 of each basic attack is preloaded.
					ECsvSkillStage skillStage = LSingleton<MCsv>.Instance.GetSkillStage(attack, 1, 1);
					PreLoadAudioAndFx(skillStage);
				}
			}
			
			//预加载怪物模型
			EActor actor = new EActor(monster, true);
			AssetManager<ActorManager>.Instance.ReqPreLoad (actor);
			
			if(actorCsv.skill != null)
			{
				//预加载主动技能所引用的各种音效 特效
				List<ECsvSkillStage> stages = LSingleton<MCsv>.Instance.IdAndLvToStages(actorCsv.skill );
				foreach(ECsvSkillStage state in stages)
				{
					PreLoadAudioAndFx(state);
				}
			}
		}
		
		
		//这边预加载战场上面所有的资源
		
		//分散伤害数字对象
		AssetManager<FxManager>.Instance.PreLoad(88);
		//分散暴击伤害数字对象
		AssetManager<FxManager>.Instance.PreLoad(90);
		//闪避对象
		AssetManager<FxManager>.Instance.PreLoad(91);
		//分散治疗伤害对象
		AssetManager<FxManager>.Instance.PreLoad(96);

        // 角色血条大对象
        AssetManager<FxManager>.Instance.PreLoad(97);

        // 角色buff
        AssetManager<FxManager>.Instance.PreLoad(54);
        AssetManager<FxManager>.Instance.PreLoad(55);
        AssetManager<FxManager>.Instance.PreLoad(56);
        AssetManager<FxManager>.Instance.PreLoad(57);
        AssetManager<FxManager>.Instance.PreLoad(58);
        AssetManager<FxManager>.Instance.PreLoad(59);

        // Pools are sized from maxNum: five normal damage numbers per monster slot, one IHurt, one
        // crit per slot, and one HP bar per slot. With maxNum 5 that gives 25, 1, 5 and 5.
        UIFlyFont.initFont(maxNum * 5, "1234567890", EFontSpriteStyle.Hurt,EFrontSprite.None);
        UIFlyFont.initFont(1, "1234567890", EFontSpriteStyle.IHurt,EFrontSprite.None);
        UIFlyFont.initFont(maxNum , "1234567890", EFontSpriteStyle.Hurt, EFrontSprite.Crit);
        UIHPBarUIStructure.ensurePool(maxNum);
    }
	
	/// <summary>
	/// Loads the three sounds and three effects a skill stage refers to, so the first cast does not
	/// stall on loading.
	/// </summary>
	private static void PreLoadAudioAndFx(ECsvSkillStage skillStage)
	{
		LSingleton<CAudio>.Instance.InitAudio(skillStage.atkCv);
		LSingleton<CAudio>.Instance.InitAudio(skillStage.atkSound);
		LSingleton<CAudio>.Instance.InitAudio(skillStage.hitSound);
		
		AssetManager<FxManager>.Instance.PreLoad(skillStage.atkFx);
		AssetManager<FxManager>.Instance.PreLoad(skillStage.ownFx);
		AssetManager<FxManager>.Instance.PreLoad(skillStage.hitFx);
	}

	// 战场预加载资源
	private void BattleFieldPreLoadAssets()
	{
		// The player's own actor skills are preloaded, along with the combo UI and the road line
		// table.
		PreLoadActorAssets(LSingleton<MRole>.Instance.eActor);

        CYDATO.MainSingleton<UIBattle>.Instance.CreateCombo(true);

		LSingleton<MCsv>.Instance.GetDict<ECsvRoadLine>();
	}

	/// <summary>
	/// Preloads an actor's hit and death voices and every stage of each active skill. Skills whose
	/// info lookup returns null are skipped.
	/// </summary>
	public static void PreLoadActorAssets(EActor eActor)
	{
        LSingleton<CAudio>.Instance.InitAudio((uint)eActor.hitcv);
        LSingleton<CAudio>.Instance.InitAudio((uint)eActor.diecv);

		foreach(var item in eActor.eSkill.active.Keys)
		{
			ESkill.SkillInfo info = LSingleton<MCsv>.Instance.GetState(eActor.eSkill, item);
			if(info == null)
			{
				continue;
			}
			foreach(var state in info.stages)
			{
				PreLoadAudioAndFx(state);
			}
		}
	}

    #region 进入普通无对象场景
    //进入普通无对象场景
    static void LoadCallBackOnLoadOver(out IEnumerator callbackCoroutine)
    {
        callbackCoroutine = null;
        FUITool.OnChangeScene();
        ECsvScene scene = LSingleton<MScene>.Instance.CurScene;

		//加载结束
		LSingleton<MScene>.Instance.Enter();
		LSingleton<CScene>.Instance.ScenePreLoadAssets();
		
        if (scene.type == ESceneType.Login)
        {
            LUtil.Log("====================LoadCallBackOnLoadOver========================");
            Change2SelectServerScene();
            LSingleton<CCenterServer>.Instance.CreateUI(NotifyType.LoadSceneEnd);
            LSingleton<CScene>.Instance.InitScene();
            
        }
		else if (scene.type == ESceneType.Purgatory)
        {
            // A Purgatory load with a queued transfer id acknowledges this scene, immediately
            // transfers on, and clears the queue. Because it returns early, it skips InitScene and
            // the DealCloseSingal call at the end.
            if(LSingleton<MScene>.Instance.iSceneWait2Transfer != 0)
            {
                LSingleton<CScene>.Instance.ReqServerEnterScene(LSingleton<MScene>.Instance.SceneId);                
                LSingleton<CScene>.Instance.TransferScene(LSingleton<MScene>.Instance.iSceneWait2Transfer);
                LSingleton<MScene>.Instance.iSceneWait2Transfer = 0;
                return;
            }
            LSingleton<CScene>.Instance.InitScene();

			var camera = Main.Instance.camera;
			camera.transform.localPosition = new Vector3(103f,117,-30f);
			camera.transform.localRotation = Quaternion.Euler(new Vector3(45f,356f,2.4f));
			camera.fieldOfView = 25f;

            LSingleton<CMakePurgatory>.Instance.ReqInit();
        }
        else if (scene.type == ESceneType.Guild)
        {
            var camera = Main.Instance.camera;
            camera.transform.localPosition = new Vector3(-39.7924f, 42.0126f, -46.78011f);
            camera.transform.localRotation = Quaternion.Euler(new Vector3(29.99621f, 44.0961f,  0.5008458f));
            camera.fieldOfView = 60f;
            camera.nearClipPlane = 0.3f;
            camera.farClipPlane = 500f;
            LSingleton<CScene>.Instance.InitScene();
            CYDATO.MainSingleton<UIGuildMain>.Instance.CreateUI();
        }
		else
		{
			callbackCoroutine = LSingleton<CScene>.Instance.LoadCallBackOnLoadOverCoroutine();
		}
		LSingleton<CGateServer>.Instance.DealCloseSingal();
	}
	
	/// <summary>
	/// The path finder is built first, one frame is yielded, and then the role is created. The
	/// coroutine polls every frame until the role, and then the NPCs, report loaded, and only then
	/// runs InitScene.
	/// </summary>
	private IEnumerator LoadCallBackOnLoadOverCoroutine()
	{
		ECsvScene scene = LSingleton<MScene>.Instance.CurScene;
		//预加载场景身上寻路需要的正东服里面
		LSingleton<CScene>.Instance.InitPathFinder();
		
		yield return 0;
		
		//创建角色
		AssetManager<ActorManager>.Instance.CreateRole();
		
		while(!LSingleton<MRole>.Instance.IsRoleLoaded)
		{
			yield return 0;
		}
        LSingleton<CNpc>.Instance.InstanceNpc(scene);
		
		while(!LSingleton<CNpc>.Instance.isNpcLoaded)
		{
			yield return 0;
		}

		LSingleton<CScene>.Instance.InitScene();

        //这里在每次进入新场景都会重新计算前后雾的距离，很消耗性能
        SConfig.CallOnChangeGraphicQuality(this);

		LSingleton<MRole>.Instance.IsAutoFight = false;
		yield return null;
	}
	#endregion

	#region 寻路相关
	
    /// <summary>
    /// Reads the walk grid stored beside the scene resource. The file name is the resource path
    /// with its last four characters swapped for .data. The file holds a 4-byte width, a 4-byte
    /// height in the platform's byte order, and then width times height bytes. For example, width 3
    /// and height 2 copy 6 bytes from offset 8.
    /// </summary>
    public bool GetPathData(out int width, out int height, out byte[] gridData)
    {
        string mapPath = LSingleton<MScene>.Instance.CurScene.resource;
        byte[] data = null;

		if(!FileList.QueryResourceAndReportError(SConfig.LocalMapAssetDir + mapPath.Substring(0, mapPath.Length - 4) + ".data", out data))
        {
            // When the grid file is missing, every out value is zeroed or nulled, so callers must
            // check the return value.
            width = height = 0;
            gridData = null;
            return false;
        }

        int i = 0;
        width = BitConverter.ToInt32(data, i);
        i += 4;
        height = BitConverter.ToInt32(data, i);
        i += 4;
        gridData = new byte[width * height];
        Array.Copy(data, i, gridData, 0, width * height);
        return true;
    }
    
    public void InitPathFinder()
    {
        int width = 0;
        int height = 0;
        byte[] gridData = null;
        // With no grid data, pathFinder stays null, and CanMove, CanMoveNext and FindPath return
        // false.
        if (GetPathData(out width, out height, out gridData))
            pathFinder = new PathFinder(gridData, width, height, 1);
    }

    public bool CanMove(Vector3 pos)
    {
        if (pathFinder != null)
        {
            return pathFinder.CanMove(pos); 
        }
        else
        {
			LUtil.LogWarning ("pathFinder isn't init");
            return false;
        }
    }

    /// <summary>
    /// Probes the point one forward step ahead, so the step's length sets how far ahead the test
    /// looks.
    /// </summary>
    public bool CanMoveNext(Vector3 pos,Vector3 forward)
    {
        if (pathFinder != null)
        {
            pos += forward;
            return pathFinder.CanMove(pos); 
        }
        else
        {
			LUtil.LogWarning ("pathFinder isn't init");
            return false;
        }
    }

    public void SetMark(string name,bool b)
    {
        // The first character of the name is dropped and the rest parsed as the mark number, so
        // "d12" gives 12. A tail that is not an integer makes Convert.ToInt32 throw before the
        // null check.
        int num = Convert.ToInt32(name.Substring(1,name.Length-1));
        if (pathFinder != null)
        {
            pathFinder.SetMark(num,b);
        }
    }
    
    /// <summary>
    /// Without a grid, the path becomes a straight line of start then end and the method still
    /// returns true, so movement works in scenes that have no path data.
    /// </summary>
    public bool CalcPath(Vector3 start, Vector3 end, ref Queue<Vector3> path)
    {
        if (pathFinder == null)
        {
            path.Clear();
            path.Enqueue(start);
            path.Enqueue(end);
            return true;
        }
        return pathFinder.FindPath(start, end, ref path);
    }

    /// <summary>
    /// Unlike CalcPath, this returns false and leaves path untouched when no grid is loaded.
    /// </summary>
    public bool FindPath(Vector3 start, Vector3 end, ref Queue<Vector3> path)
    {
        if (pathFinder != null)
            return pathFinder.FindPath(start, end, ref path);
        return false;
    }
	#endregion
}
