/*
 * Spawns a scene's table-defined NPCs, tracks when they have finished loading, keeps their task
 * icons current, and turns a press on an NPC into pathing, a battle request or a story.
 * InstanceNpc issues one spawn request per NPC: effect spawns for GoWord and GoLevel, actor spawns
 * for Npc. Every successful callback ends in doNpcShow, which places the object, registers it in
 * npc2Obj_ and counts npcCount down until isNpcLoaded is set. OnPressNpc records currentChooseNpc
 * and starts a move whose stop callback can lead to OnMoveToNpc. MoveCameraToNpc and
 * RestoreCameraFromNpc are used as a pair and share npcTalkCallback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CNpc:LSingleton<CNpc>
{
    public delegate void NpcTalkCallback();

    /// <summary>
    /// Distance in front of an NPC where the player stops when walking up to talk. OnPressNpc
    /// applies it along the NPC's forward axis.
    /// </summary>
    private const float nearVec = 2f;
    /// <summary>
    /// Shared parent for every spawned NPC. It is created once and reused across scenes; doNpcShow
    /// copies its layer to each child.
    /// </summary>
    private GameObject npcBase_;
    public void InstanceNpc(ECsvScene scene)
    {
        // Resetting both values first means each scene load counts its own requests from zero.
        isNpcLoaded = false;
        npcCount = 0;

        // A destroyed base also compares equal to null under Unity's equality, so it is rebuilt
        // here.
        if (npcBase_ == null)
        {
            npcBase_ = new GameObject("npcBase");
            npcBase_.layer = 8;
            npcBase_.tag = "NPC";
        }

        // Set as soon as any spawn request is issued. If none is issued, no callback will ever
        // mark loading done, so the check after the loop does it.
        bool reqSucc = false;
        Dictionary<ENpcType, List<uint>> npcs = LSingleton<MCsv>.Instance.GetNpc_BySence(scene.id);
        if (npcs != null && npcs.Count > 0)
        {
            foreach (var pair in npcs)
            {
                switch (pair.Key)
                {
                    case ENpcType.GoWord:
                    case ENpcType.GoLevel:
                        {
                            foreach (uint npcId in pair.Value)
                            {
                                reqSucc = true;
                                npcCount += 1;

                                ECsvNpc npc = LSingleton<MCsv>.Instance.Get<ECsvNpc>(npcId);
                                // The table row travels as the create parameter and comes back
                                // through handler.CreateParam in OnNPCFxCallBack.
                                AssetManager<FxManager>.Instance.ReqEasySpawn(npc.asset, npcBase_.transform, OnNPCFxCallBack, npc);
                            }
                        }
                        break;
                    case ENpcType.Npc:
                        {
                            foreach (uint npcId in pair.Value)
                            {
                                reqSucc = true;
                                npcCount += 1;

                                ECsvNpc npc = LSingleton<MCsv>.Instance.Get<ECsvNpc>(npcId);

                                // The actor is stored in npc2Actor_ at request time, but its
                                // npc2Obj_ entry only appears once its model is shown.
                                EActor actor = new EActor(npc.asset, true);
                                actor.type = ActorType.Npc;

                                AssetManager<ActorManager>.Instance.ReqSpawn(actor, OnCreateRoleModel, npc);

                                npc2Actor_[npc.id] = actor;
                            }
                        }
                        break;
                }
            }
        }

        if (reqSucc == false)
        {
            isNpcLoaded = true;
        }
    }

    private Dictionary<uint, GameObject> npc2Obj_ = new Dictionary<uint, GameObject>();
    private Dictionary<uint, EActor> npc2Actor_ = new Dictionary<uint, EActor>();

    public bool isNpcLoaded = false;
    private int npcCount = 0;

    /// <summary>
    /// Picks the despawn path from the table type. Effect NPCs go back to FxManager by transform,
    /// and actor NPCs go to ActorManager. GetNpc reactivates a hidden NPC before it is despawned.
    /// Only ids present in npc2Obj_ are visited.
    /// </summary>
    public void Clear()
    {
        foreach (uint npcId in npc2Obj_.Keys)
        {
            GameObject npcObj = GetNpc(npcId);
            if (npcObj != null)
            {
                ECsvNpc npc = LSingleton<MCsv>.Instance.Get<ECsvNpc>(npcId);
                switch (npc.type)
                {
                    case ENpcType.GoWord:
                    case ENpcType.GoLevel:
                        AssetManager<FxManager>.Instance.Despawn(npcObj.transform);
                        break;
                    case ENpcType.Npc:
                        AssetManager<ActorManager>.Instance.ReqDespawn(GetNpcActor(npcId));
                        break;
                }
            }
        }
        npc2Obj_.Clear();
        npc2Actor_.Clear();
    }

    /// <summary>
    /// Actor spawn callback. It doubles any capsule radius (0.5 becomes 1.0), attaches a
    /// UActorCtrl, places the NPC through doNpcShow, then adds a shadow if the actor has none.
    /// </summary>
    private void OnCreateRoleModel(EActor eActor, object param)
    {
        CapsuleCollider selfCollider = eActor.obj.GetComponent<CapsuleCollider>();
        if (selfCollider != null)
            selfCollider.radius *= 2f;

        ECsvNpc npc = (ECsvNpc)param;
        eActor.ctrl = eActor.obj.AddComponent<UActorCtrl>();
        eActor.ctrl.Init(eActor, false, 0.0f);

        doNpcShow(eActor.xform, npc);

        if (eActor.shadow == null)
        {
            // The shadow is a child at the actor's origin, rotated 270 degrees on X and scaled 2
            // by 2. Setting the colour on sharedMaterial changes that material for every renderer
            // that uses it.
            eActor.shadow = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Shadow/OtherShadow")) as GameObject;
            if (eActor.shadow != null)
            {
                LUtil.SetLayer(eActor.shadow.transform, eActor.obj.layer);
                eActor.shadow.transform.parent = eActor.xform;
                eActor.shadow.transform.localPosition = Vector3.zero;
                eActor.shadow.transform.localRotation = Quaternion.Euler(270.0f, 0.0f, 0.0f);
                eActor.shadow.transform.localScale = new Vector3(2, 2, 1);
                MeshRenderer shadowRender = eActor.shadow.GetComponent<MeshRenderer>();
                shadowRender.sharedMaterial.SetColor("_Color", new Color(0f, 0f, 0f, 0.7f));
            }
        }
    }
    /// <summary>
    /// A failed effect load never reaches doNpcShow, so it is counted down here instead.
    /// </summary>
    private void OnNPCFxCallBack(AssetHandler handler)
    {
        if (handler.IsSucc())
        {
            ECsvNpc npc = (ECsvNpc)handler.CreateParam;
            doNpcShow(handler.Xform, npc);
        }
        else
        {
            npcCount -= 1;
            if (npcCount <= 0)
                isNpcLoaded = true;
        }
    }
    /// <summary>
    /// Parents the instance under npcBase_, copies its layer and tag, and names it with the NPC id.
    /// It applies the table's born rotation and position, then builds the label.
    /// </summary>
    private void doNpcShow(Transform inst, ECsvNpc npc)
    {
        inst.parent = npcBase_.transform;
        LUtil.SetLayer(inst, npcBase_.layer);
        inst.tag = "NPC";
        inst.localRotation = Quaternion.Euler(npc.bornRot);
        inst.localPosition = npc.bornPos;
        inst.name = npc.id.ToString();
        UINpcShow ui = inst.gameObject.AddComponent<UINpcShow>();

        // A level-gated entry gets a coloured second line. Name "Gate" with limit 20 becomes
        // "Gate\n[FF7725](20" + the battleEnterLimit string + ")[-]".
        if (npc.type == ENpcType.GoLevel && npc.level_limit > 0)
        {
            ui.ObjName = npc.name + "\n[FF7725](" + npc.level_limit.ToString() + LSingleton<MCsv>.Instance.Str("battleEnterLimit") + ")[-]";
        }
        else
        {
            ui.ObjName = npc.name;
        }

        ui.type = npc.type;
        npc2Obj_[npc.id] = inst.gameObject;

        // A zero bound means no bound. With showAfterTask 1005 and main task 1003, the NPC is
        // hidden; with showBeforeTask 1005 and main task 1010, it is hidden too. With no main
        // task, the task rule never hides it.
        bool taskShow = true;
        if (LSingleton<MTask>.Instance.GetMainTask() != null
            && ((npc.showAfterTask != 0 && LSingleton<MTask>.Instance.GetMainTask().task_id < npc.showAfterTask)
                || (npc.showBeforeTask != 0 && LSingleton<MTask>.Instance.GetMainTask().task_id > npc.showBeforeTask)))
            taskShow = false;

        // Hidden NPCs are still registered, and GetNpc activates them later.
        if (npc.start_load == false || taskShow == false)
            inst.gameObject.SetActive(false);

        // doRefNpcState returns early for inactive objects, so a hidden NPC keeps its UINpcShow
        // defaults.
        doRefNpcState(npc.id);

        // Each spawn callback counts one NPC down; loading is done only when every requested NPC
        // has been placed. An effect NPC that fails to load (effect handler not successful) is
        // counted down in its callback instead.
        npcCount -= 1;
        if (npcCount <= 0)
            isNpcLoaded = true;
    }

    /// <summary>
    /// Returns the live dictionary itself, so any changes a caller makes affect this class's
    /// registry.
    /// </summary>
    public Dictionary<uint, GameObject> GetAllNpc()
    {
        return npc2Obj_;
    }

    /// <summary>
    /// Lookup with a side effect: an inactive NPC is activated before it is returned. Unknown ids
    /// and destroyed objects give null.
    /// </summary>
    public GameObject GetNpc(uint npc_id)
    {
        if (npc2Obj_.ContainsKey(npc_id) == true && npc2Obj_[npc_id] != null)
        {
            if (npc2Obj_[npc_id].activeSelf == false)
            {
                npc2Obj_[npc_id].SetActive(true);
            }
            return npc2Obj_[npc_id];
        }
        return null;
    }

    public EActor GetNpcActor(uint npc_id)
    {
        // Existence is checked in npc2Actor_ and npc2Obj_. An actor whose model is still loading
        // has no npc2Obj_ entry, so null is returned for it.
        if (npc2Actor_.ContainsKey(npc_id) == true && npc2Obj_.ContainsKey(npc_id) == true && npc2Obj_[npc_id] != null)
        {
            if (npc2Obj_[npc_id].activeSelf == false)
            {
                npc2Obj_[npc_id].SetActive(true);
            }
            return npc2Actor_[npc_id];
        }
        return null;
    }

    /// <summary>
    /// Set before any type-specific checks, so it changes even when the GoLevel branch returns
    /// early.
    /// </summary>
    public ECsvNpc currentChooseNpc = null;

    /// <summary>
    /// Moves the player to the NPC with a stop callback chosen by NPC type. For GoWord and GoLevel,
    /// the extra callback is combined with any caller callback. For Npc, the default is used only
    /// when the caller passes none.
    /// </summary>
    public void OnPressNpc(uint npc_id, EActor.StopMoveCallBack onStop = null)
    {
        ECsvNpc npc = LSingleton<MCsv>.Instance.Get<ECsvNpc>(npc_id);
        // Only a missing table row leads to this return.
        if (npc == null)
        {
            LUtil.LogError("npc has hided...");
            return;
        }
        currentChooseNpc = npc;

        if (npc.type == ENpcType.GoWord)
        {
            if (onStop == null)
            {
                onStop = LSingleton<CScene>.Instance.OnStopMoveEnterWorld;
            }
            else
            {
                onStop += LSingleton<CScene>.Instance.OnStopMoveEnterWorld;
            }
            // 寻路
            LSingleton<MRole>.Instance.StartMoveTo(new Vector3(npc.bornPos.x, npc.bornPos.y, npc.bornPos.z), IMove.Run, onStop);
        }
        else if (npc.type == ENpcType.GoLevel)
        {
            // The press is ignored while an earlier level-info request is still pending.
            if (LSingleton<CFight>.Instance.IsWaitingLevelInfo == true)
            {
                return;
            }

            if (LSingleton<MRole>.Instance.eRole.level < npc.level_limit)
            {
                // The caller's callback is told the move did not stop, because no move is started.
                if (onStop != null) onStop(false, false);

                CYDATO.ErrorSingleton<UIMessageBox>.Instance.CreateMessageBox(LSingleton<MCsv>.Instance.Str("battleEnterTips"));
            }
            else
            {
                if (onStop == null)
                {
                    onStop = CYDATO.UISingleton<UIBattleChoose>.Instance.OnStopMoveCallBack;
                }
                else
                {
                    onStop += CYDATO.UISingleton<UIBattleChoose>.Instance.OnStopMoveCallBack;
                }

                // The NPC id and a cleared IsNetBack flag are stored before the level-info request
                // is sent, so the reply can be matched.
                MBattleChoose.NPC_ID = npc.id;
                LSingleton<MBattleChoose>.Instance.IsNetBack = false;
                LSingleton<CFight>.Instance.ReqFightLevelInfo(LSingleton<MScene>.Instance.SceneId, npc.id);

                // 寻路
                LSingleton<MRole>.Instance.StartMoveTo(new Vector3(npc.bornPos.x, npc.bornPos.y, npc.bornPos.z), IMove.Run, onStop);
            }
        }
        else if (npc.type == ENpcType.Npc)
        {
            if (onStop == null)
            {
                onStop = OnStopMoveOpenNpc;
            }

            // The camera anchor is used as a scratch transform: it copies the NPC's pose, and its
            // forward axis gives the approach point.
            GameObject camera_anchor = LSingleton<MRole>.Instance.camera.GetCameraAnchor();

            GameObject inst_npc = GetNpc(npc_id);
            if (inst_npc != null)
            {
                camera_anchor.transform.localPosition = inst_npc.transform.localPosition;
                camera_anchor.transform.localRotation = inst_npc.transform.localRotation;
                camera_anchor.transform.localScale = inst_npc.transform.localScale;
                talkOver = false;
                // An NPC at local (10,0,5) facing +Z, with the anchor's parent at the origin and
                // unrotated, gives a target of (10,0,7).
                Vector3 dest_pos = camera_anchor.transform.position + camera_anchor.transform.forward * nearVec;
                LSingleton<MRole>.Instance.StartMoveTo(dest_pos, IMove.Run, onStop);
            }
            else
            {
                // With no live instance, the pose comes from the table, and the scale is reset to
                // one.
                LUtil.Log("Moving to npc: " + npc_id + ", fetching by table not instance");

                ECsvNpc npcCsv = LSingleton<MCsv>.Instance.Get<ECsvNpc>(npc_id);
                camera_anchor.transform.localPosition = npcCsv.bornPos;
                camera_anchor.transform.localRotation = Quaternion.Euler(npcCsv.bornRot);
                camera_anchor.transform.localScale = Vector3.one;
                talkOver = false;
                Vector3 dest_pos = camera_anchor.transform.position + camera_anchor.transform.forward * nearVec;
                LSingleton<MRole>.Instance.StartMoveTo(dest_pos, IMove.Run, onStop);
            }

        }
    }

    /// <summary>
    /// isStop false means the move ended some other way, so task tracing is turned off instead of
    /// opening a talk.
    /// </summary>
    public void OnStopMoveOpenNpc(bool isStop, bool isFromFinger)
    {
        if (isStop)
        {
            OnMoveToNpc();
        }
        else
        {
            LSingleton<CTask>.Instance.SetTaskTraceStateFalse();
        }
    }
    /// <summary>
    /// Cleared when the walk toward an Npc begins, and set once the close-up camera move finishes.
    /// </summary>
    public bool talkOver = false;

    /// <summary>
    /// An NPC with a task icon first offers its task story. Only if CStory.TaskStory returns false
    /// does it fall back to a random entry from the NPC's story list. If there is no story at all,
    /// task tracing is turned off.
    /// </summary>
    public void OnMoveToNpc()
    {
        if (currentChooseNpc != null)
        {
            GameObject npcObj = GetNpc(currentChooseNpc.id);
            if (npcObj == null)
                return;

            UINpcShow ui = npcObj.GetComponent<UINpcShow>();
            if (ui.taskId > 0)
            {
                if (LSingleton<CStory>.Instance.TaskStory(ui.taskId, ui.state) == false)
                {
                    if (currentChooseNpc.story == null || currentChooseNpc.story.Length <= 0)
                    {
                        LSingleton<CTask>.Instance.SetTaskTraceStateFalse();
                    }
                    else
                        LSingleton<CStory>.Instance.StartStory(CStory.StoryType.Story, currentChooseNpc.story[GetNpcStory(currentChooseNpc.story)], null, null, currentChooseNpc.id);
                }    
            }
            else
            {
                if (currentChooseNpc.story == null || currentChooseNpc.story.Length <= 0)
                {
                    LSingleton<CTask>.Instance.SetTaskTraceStateFalse();
                }
                else
                    LSingleton<CStory>.Instance.StartStory(CStory.StoryType.Story, currentChooseNpc.story[GetNpcStory(currentChooseNpc.story)], null, null, currentChooseNpc.id);
            }
        }
        else
        {
            LSingleton<CTask>.Instance.SetTaskTraceStateFalse();
        }
    }

    /// <summary>
    /// Chooses one icon state by priority, with the first matching task in list order winning in
    /// each pass. Finish or story progress for this NPC comes first, then tasks it gives that are
    /// past Accept and not level-limited, then tasks waiting to be accepted. Otherwise the state is
    /// None. The id must already be in npc2Obj_, or the indexer throws.
    /// </summary>
    private void doRefNpcState(uint npcId)
    {
        GameObject npcObj = npc2Obj_[npcId];
        if (npcObj.activeSelf == false)
        {
            return;
        }

        UINpcShow showIcon = npcObj.GetComponent<UINpcShow>();
        List<TaskProgress> current_list = LSingleton<MTask>.Instance.GetCurrentTask(false);

        foreach (TaskProgress item in current_list)
        {
            ECsvTask task = LSingleton<MTask>.Instance.GetTask(item.task_id);
            if (item.state == ETaskState.Finish && task.done_npc == (int)npcId)
            {
                showIcon.state = ETaskState.Finish;
                showIcon.taskId = item.task_id;
                return;
            }
            else if (item.state == ETaskState.Progress && task.kinds == ETaskKinds.Story && task.c_info.ContainsKey((int)npcId))
            {
                showIcon.state = ETaskState.Story;
                showIcon.taskId = item.task_id;
                return;
            }
        }

        foreach (TaskProgress item in current_list)
        {
            ECsvTask task = LSingleton<MTask>.Instance.GetTask(item.task_id);
            if (task.accept_npc == (int)npcId && item.state != ETaskState.Accept && item.state != ETaskState.Level_limit)
            {
                showIcon.state = ETaskState.Progress;
                showIcon.taskId = item.task_id;
                return;
            }
        }

        foreach (TaskProgress item in current_list)
        {
            ECsvTask task = LSingleton<MTask>.Instance.GetTask(item.task_id);
            if (task.accept_npc == (int)npcId && item.state == ETaskState.Accept)
            {
                showIcon.state = ETaskState.Accept;
                showIcon.taskId = item.task_id;
                return;
            }
        }

        showIcon.state = ETaskState.None;
        showIcon.taskId = 0;
    }

    /// <summary>
    /// Null values are skipped, so destroyed NPCs are not passed on.
    /// </summary>
    public void RefNpcTaskIcon()
    {
        foreach (KeyValuePair<uint, GameObject> pair in npc2Obj_)
        {
            if (pair.Value != null)
            {
                doRefNpcState(pair.Key);
            }
        }
    }

    /// <summary>
    /// Range(0,100) gives 0 to 99. With rnd 57 and three stories, the index is 57 % 3 = 0. Callers
    /// check that the array is not empty, because a zero length would divide by zero.
    /// </summary>
    public int GetNpcStory(int[] storys)
    {
        int rnd = UnityEngine.Random.Range(0, 100);
        return rnd % storys.Length;
    }

    private NpcTalkCallback npcTalkCallback = null;
    /// <summary>
    /// Stops the player, disables UI input, and hides the main UI and the actors. It turns the
    /// player and the NPC to face each other, then plays one camera shot to a close-up position.
    /// OnMoveCameraToNpc runs when the shot ends.
    /// </summary>
    public void MoveCameraToNpc(GameObject npc, NpcTalkCallback callback = null)
    {
        if (npc == null) return;
        LSingleton<MRole>.Instance.eRole.ctrl.StopMove();
        LUtil.Log("@@@MoveCameraToNpc Start And Stop Move");
        CYDATO.FUITool.UICamera.enabled = false;

        // Stored for the completion handler. A later call to either camera method replaces it.
        npcTalkCallback = callback;
        CYDATO.MainSingleton<UIMain>.Instance.RealActive = false;
        AssetManager<ActorManager>.Instance.SetActive(false);

        Transform npcTransform = npc.transform;
        LSingleton<MRole>.Instance.eRole.xform.LookAt(npcTransform.position);
        npc.transform.LookAt(LSingleton<MRole>.Instance.eRole.xform.position);

        Vector3 local_pos = Vector3.zero;
        Vector3 camera_pos = Vector3.zero;

        LSingleton<MRole>.Instance.camera.GetCameraCloseUpPos(npcTransform, out camera_pos, out local_pos);

        UIMoviePlayer.MovieShot shot = UIMovieShot.MakeCameraMoveShot(camera_pos, local_pos, 0.28f, UIRoleCamera.CameraState.MANUAL);

        LSingleton<CMovie>.Instance.GetPlayer().StartPushShot();
        LSingleton<CMovie>.Instance.GetPlayer().PushShot(shot);
        LSingleton<CMovie>.Instance.GetPlayer().EndPushShot(OnMoveCameraToNpc);
    }

    /// <summary>
    /// Restores UI input, runs the stored callback, then marks the talk approach finished.
    /// </summary>
    public void OnMoveCameraToNpc(object arg = null)
    {
        CYDATO.FUITool.UICamera.enabled = true;
        if (npcTalkCallback != null) npcTalkCallback();
        talkOver = true;
    }

    /// <summary>
    /// Pops the shot pushed by MoveCameraToNpc, so it belongs after that call. Actors hidden there
    /// are shown again only in OnRestoreCamera.
    /// </summary>
    public void RestoreCameraFromNpc(NpcTalkCallback callback = null)
    {
        CYDATO.FUITool.UICamera.enabled = false;

        npcTalkCallback = callback;
        LSingleton<CMovie>.Instance.GetPlayer().PopShot(OnRestoreCamera);
    }

    public void OnRestoreCamera(object arg = null)
    {
        CYDATO.FUITool.UICamera.enabled = true;
        if (npcTalkCallback != null) npcTalkCallback();
        AssetManager<ActorManager>.Instance.SetActive(true);
    }
}
