/*
 * Drives the gated zones of a battle scene. InitSceneDoor collects gate objects from the scene,
 * keys them by object name in doorsMap and works out the starting zone id. ZoneInit then applies
 * that zone's road-line row: it opens the row's initial gates, arms its entry triggers and points
 * the navigation arrows at the row's position. EnterCloseDoorTigger closes gates and starts the
 * zone's fight, and FinishedOpenDoorTigger opens the finishing gates, plays their effects and
 * moves on through NextZone, which re-runs ZoneInit. currentZoneId, target and doorsMap are the
 * state these calls share, and Clear resets the map and the arrows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CYDATO;

public class UIBattleDoorCtrl : LSingleton<UIBattleDoorCtrl>
{
    /// <summary>
    /// Holds one gate. parent is the gate object itself, switched on and off as the gate is closed
    /// or opened. The two effect children are filled only for gate names containing "T" and stay
    /// null otherwise.
    /// </summary>
    public class  FXObject
    {
        public GameObject  parent;
        //开启大门对应的游戏物体
        public GameObject doorObj;
        //关上大门对应的游戏物体
        public GameObject  closeDoorObj;
    }

    /// <summary>
    /// Gates keyed by their scene object name. Road-line rows list gates by these same strings, so
    /// every lookup below skips a row id that has no matching object.
    /// </summary>
    Dictionary<string, FXObject> doorsMap = new Dictionary<string, FXObject>();

    /// <summary>
    /// Position from the current zone's road-line row, refreshed by each ZoneInit. The arrows point
    /// at it and OnGoClick runs the player to it.
    /// </summary>
    private Vector3 target = new Vector3();

    // Set while one finish-open pass has already moved the zone on, so further gates in the same
    // pass only play their effects.
    bool keepZone = false;

    /// <summary>
    /// Row key into the road-line table. It is zero until InitSceneDoor sets it, and afterwards
    /// only NextZone changes it.
    /// </summary>
    uint currentZoneId = 0;
    public uint CurrentZoneId
    {
        get { return currentZoneId; }
    }
    public Vector3 Target
    {
        get { return target; }
    }

    //进入下一区域 不是返回true，是的话返回false
    public bool NextZone()
    {
        // A next_zone of 0 marks the last zone, and the id is left as it is. Otherwise ZoneInit
        // fully sets up the new zone before the Enter_Zone action is reported, so the new target
        // and triggers are already in place at that point.
        ECsvRoadLine roadLineCsv = LSingleton<MCsv>.Instance.Get<ECsvRoadLine>(CurrentZoneId);
        if (roadLineCsv.next_zone == 0)
        {
            return false;
        }
        currentZoneId = roadLineCsv.next_zone;
        ZoneInit();
        LSingleton<CCommon>.Instance.CatchPlayerAction(CCommon.Player_Action.Enter_Zone, (int)CurrentZoneId);
        return true;
    }

    public void  Clear()
    {
        // Every gate and both of its effect children are switched back on before the map is
        // emptied, so the scene objects are left active whatever open or closed state the last
        // zone gave them.
        foreach (FXObject obj in doorsMap.Values)
        {
            obj.parent.SetActive(true);
            if(obj.closeDoorObj!=null)
            {
                obj.closeDoorObj.SetActive(true);
            }

            if(obj.doorObj!=null)
            {
                obj.doorObj.SetActive(true);
            }
          
        }
        doorsMap.Clear();
        // Dropping these references makes the next ShowArrows build a new arrow widget instead of
        // reactivating the old one.
        arrowsRoot = null;
        script = null;
    }

    public void InitSceneDoor()
    {
        if (LSingleton<MScene>.Instance.CurScene == null)
            return;
        LSingleton<MMovie>.Instance.ClearPlayMovie();
        if (LSingleton<MScene>.Instance.SceneType == ESceneType.PVE ||
			LSingleton<MScene>.Instance.SceneType == ESceneType.Hunter ||
            LSingleton<MScene>.Instance.SceneType == ESceneType.Story ||
            LSingleton<MScene>.Instance.SceneType == ESceneType.Team||
            LSingleton<MScene>.Instance.SceneType == ESceneType.Pata||
            LSingleton<MScene>.Instance.SceneType == ESceneType.GuildWar)
        {
            // Only the listed battle types use gates, and the map is rebuilt from scratch on each
            // call.
            doorsMap.Clear();
            List<GameObject> door_objs = new List<GameObject>();
            string scene_name = LSingleton<MScene>.Instance.CurScene.resource;
            // Two parents are searched. The first is the full resource name plus _TDoor. The
            // second is the name with its last four characters cut off, plus _Door. The resource
            // name must therefore be at least four characters long, or Substring throws.
            string door_path = scene_name.Substring(0,scene_name.Length-4)+"_Door";
            getDoorObjs(scene_name+"_TDoor", door_objs);
            getDoorObjs(door_path, door_objs);
            foreach (GameObject obj in door_objs)
            {
                FXObject fx = new FXObject();
                fx.parent = obj;
                // Name matching is case-sensitive. A gate whose name contains "T" must have both
                // effect children, since FindChild returning null would make .gameObject throw.
                if(obj.name.Contains("T"))
                {
                    fx.doorObj = obj.transform.FindChild("Par_Door_Cl001").gameObject;
                    fx.closeDoorObj = obj.transform.FindChild("Par_Door_Cl002").gameObject;
                }
                // Add throws on a repeated key, so child names must be unique across both parents.
                doorsMap.Add(obj.name, fx);
                // Gates named with "T" or "P" start inactive, and only show again when a zone
                // closes them or arms them as a trigger. Any other gate keeps the active state it
                // has in the scene.
                if (obj.name.Contains("T") || obj.name.Contains("P"))
                {
                    obj.SetActive(false);
                }
            }
            // The starting zone id is built from scene or stage ids. For example, a Team scene
            // with SceneId 12 starts in zone 1200, a Story scene with SceneId 3 starts in zone
            // 3001, and a PVE stage with StageId 45 starts in zone 4501.
            switch (LSingleton<MScene>.Instance.SceneType)
            {
                case ESceneType.Team:
                case ESceneType.Hunter:
                case ESceneType.RealTime:
                case ESceneType.GuildWar:
                    currentZoneId = LSingleton<MScene>.Instance.SceneId * 100;
                    break;
                case ESceneType.Pata:
                    currentZoneId = LSingleton<CPata>.Instance.MakeZoneID(LSingleton<MScene>.Instance.SceneId);
                    break;
                case ESceneType.Story:
                    currentZoneId = LSingleton<MScene>.Instance.SceneId * 1000 + 1;
                    break;
                default:
                  currentZoneId=  LSingleton<MScene>.Instance.StageId * 100 + 1;
                    break;
            }
            ZoneInit();
        }
    }

    /// <summary>
    /// Appends every direct child of the named object in hierarchy order. A missing parent adds
    /// nothing, so a scene may have either gate group, both or neither.
    /// </summary>
    static void getDoorObjs(string parentName, List<GameObject> tmpDoorObjs)
    {
        GameObject tDoorWs = GameObject.Find(parentName);
        if (tDoorWs != null)
        {
            for (int i = 0; i < tDoorWs.transform.childCount; i++)
            {
                tmpDoorObjs.Add(tDoorWs.transform.GetChild(i).gameObject);
            }
        }
    }
    public void ZoneInit()
    {
        // Gates in init_open_ids are marked open in CScene even without a gate object, and hidden
        // when they have one. Gates in tigger_enter_id that exist are shown and armed for this
        // zone. Then target takes the row's position, and the arrow and trigger events follow.
        ECsvRoadLine roadline = LSingleton<MCsv>.Instance.Get<ECsvRoadLine>(CurrentZoneId);
        if (roadline.init_open_ids != null)
        {
            for (int i = 0; i < roadline.init_open_ids.Length; i++)
            {
                string id = roadline.init_open_ids[i];
                LSingleton<CScene>.Instance.SetMark(id,true);
                FXObject fx = null;
                if (doorsMap.TryGetValue(id, out fx))
                {
                    fx.parent.SetActive(false);
                }
            }
        }
        if (roadline.tigger_enter_id!=null)
        {
            for (int i = 0; i < roadline.tigger_enter_id.Length; i++)
            {
                string id = roadline.tigger_enter_id[i];
                FXObject fx = null;
                if (doorsMap.TryGetValue(id, out fx))
                {
                    RegisterTigger(fx.parent);
                }
            }
        }
        target = roadline.pos;
        // Purgatory, RealTime, Team, Pata and GuildWar scenes get no arrows here. Every other type
        // shows the arrows pointing at the new target.
        if (LSingleton<MScene>.Instance.SceneType != ESceneType.Purgatory &&
            LSingleton<MScene>.Instance.SceneType != ESceneType.RealTime &&
            LSingleton<MScene>.Instance.SceneType != ESceneType.Team &&
            LSingleton<MScene>.Instance.SceneType != ESceneType.Pata && 
            LSingleton<MScene>.Instance.SceneType != ESceneType.GuildWar)
            ShowArrows();
        LSingleton<CTrigger>.Instance.Trigger(ETriggerType.ShowNextZoneArrow, (int)currentZoneId);
    }

    public Vector3 GetCurrentZoneInitPos()
    {
        // Reads the row afresh instead of returning target, so it matches target as it stands
        // right after ZoneInit.
        ECsvRoadLine roadline = LSingleton<MCsv>.Instance.Get<ECsvRoadLine>(CurrentZoneId);
        return roadline.pos;
    }

    public void RegisterTigger(GameObject tiggerObj)
    {
        // The object is activated and its UIDoorTrigger is reused if present, else added. Either
        // way it is stamped with the zone current at arming time, so re-arming the same object in
        // a later zone overwrites the earlier zone id.
        tiggerObj.SetActive(true);
        UIDoorTrigger trigger = tiggerObj.GetComponent<UIDoorTrigger>();
        if (trigger == null)
        {
            trigger = tiggerObj.AddComponent<UIDoorTrigger>();
        }
        trigger.zoneId = CurrentZoneId;
    }

    /// <summary>
    /// 进入关门tigger
    /// </summary>
    /// <param name="zoneId"></param>
    public void EnterCloseDoorTigger(uint zoneId)
    {
        // Uses the zoneId passed in, not CurrentZoneId. Each listed gate found in the map is
        // marked closed, shown, and has its door effect switched on.
        ECsvRoadLine roadline = LSingleton<MCsv>.Instance.Get<ECsvRoadLine>(zoneId);
        if (roadline.enter_close_ids != null)
        {
            for (int i = 0; i < roadline.enter_close_ids.Length; i++)
            {
                string id = roadline.enter_close_ids[i];
                FXObject fx = null;
                if (doorsMap.TryGetValue(id, out fx))
                {
                    LSingleton<CScene>.Instance.SetMark(id, false);
                    fx.parent.SetActive(true);
                    if (fx.doorObj != null)
                    {
                        fx.doorObj.SetActive(true);
                    }
                }
            }
        }
        HideArrows();

        if (roadline.movieTriger == 0 && (LSingleton<MScene>.Instance.CurScene.type == ESceneType.Purgatory || LSingleton<MScene>.Instance.CurScene.type == ESceneType.Team))
        {
            LSingleton<CFight>.Instance.ReqSpawnMonster(false);
        }
        else
        {
            List<ECsvTodo> todos = LSingleton<CTrigger>.Instance.Trigger(ETriggerType.EnterZone, (int)zoneId);
            if (todos.Count == 0)
                LSingleton<CFight>.Instance.ReqSpawnMonster(false);
        }
    }

    /// <summary>
    /// 开启大门tigger
    /// </summary>
    public void FinishedOpenDoorTigger()
    {
        // While a cut-boss sequence runs, no gate is opened; only the IsMoveCamera flag is set on
        // CCutBoss.
        if(LSingleton<CCutBoss>.Instance.IsCutBossState)
        {
            LSingleton<CCutBoss>.Instance.IsMoveCamera = true;
            return;
        }

        uint zoneId = CurrentZoneId;
		ECsvRoadLine roadline = LSingleton<MCsv>.Instance.Get<ECsvRoadLine>(zoneId);
        Vector3 hostPos = LSingleton<MBattle>.Instance.eActor.xform.position;
        if (roadline.finish_open_ids != null)
        {
            for (int i = 0; i < roadline.finish_open_ids.Length; i++)
            {
                string doorId = roadline.finish_open_ids[i];
                FXObject fx = null;
                // For each finishing gate that exists, a scene label is shown, the gate is marked
                // open and the gate is handed to OnMoveCameraCB.
                if (doorsMap.TryGetValue(doorId, out fx))
                {
                    LSingleton<UISceneLabel>.Instance.ShowByIntId(618);
                    LSingleton<CScene>.Instance.SetMark(doorId, true);
                    Vector3 forward = new Vector3(0, 0, 1);
                    forward=  LUtil.AxesTransfer(forward,-fx.parent.transform.eulerAngles.y);
                    Vector3 doorPos = fx.parent.transform.position;
                    Vector3 d = hostPos - doorPos;
                    d.y = 0;
                    float angle = Vector3.Angle(d, forward); 
                    if (angle > 90)
                    {
                        forward = -forward;
                    }
                        // Called once for every finish-open gate found, but only the first call
                        // advances the zone through NextZone.
                        OnMoveCameraCB(fx);
                        keepZone = true;
                }
            }
            // Reset after the loop so the next finish-open pass advances the zone again. If no
            // listed gate was found, NextZone is not reached in this pass.
            keepZone = false;
        }
    }

    /// <summary>
    /// Toggling the close effect off and then on restarts it. The effect children exist only for
    /// gates named with "T"; for other gates the effect steps are skipped.
    /// </summary>
    public void OnMoveCameraCB(FXObject doorObj)
    {
        if (doorObj.closeDoorObj != null)
        {
            doorObj.closeDoorObj.SetActive(false);
            doorObj.closeDoorObj.SetActive(true);
        }
        if (doorObj.doorObj != null)
            doorObj.doorObj.SetActive(false);
        // The duration in this effect row sets how long the close effect plays before
        // OndestoryCloseDoorFx hides the gate.
        ECsvFx fxCsv = LSingleton<MCsv>.Instance.Get<ECsvFx>(45);
        // NextZone runs before the delayed clean-up is scheduled, so the next zone's gates,
        // triggers and arrows are set up while this gate's effect is still playing.
        if (!keepZone)
            NextZone();
        AssetManager<FxManager>.Instance.DoAfterSeconds(doorObj, fxCsv.dura, OndestoryCloseDoorFx);
        // In PVE scenes, each opened gate sends every item key still in MBattle.itemInfos in one
        // pick-up request.
        if (LSingleton<MScene>.Instance.SceneType == ESceneType.PVE)
        {
            if (LSingleton<MBattle>.Instance.itemInfos.Count > 0)
            {
                LSingleton<CFight>.Instance.ReqPickItem(new List<uint>(LSingleton<MBattle>.Instance.itemInfos.Keys));
            }
        }
        
       
    }

    public void OndestoryCloseDoorFx(object arg)
    {
        // arg is the FXObject handed to DoAfterSeconds. Any other object makes the cast yield null
        // and the next line throw. Afterwards the gate and its close effect are both inactive.
        Main.Instance.SetFingerActive(true);
        FXObject curObj = arg as FXObject;
        curObj.parent.SetActive(false);
        if (curObj.closeDoorObj != null)
            curObj.closeDoorObj.SetActive(false);
    }

    UINavigationArrows script = null;
    public GameObject arrowsRoot = null;
    public void ShowArrows()
    {
        // The widget is built once. It has a root under the UI cache base, a background sprite
        // whose collider receives presses, the arrow sprite and a title sprite, all handed to
        // UINavigationArrows. Later calls only reactivate the root and retarget the script.
        if (arrowsRoot == null)
        {
            arrowsRoot = FUITool.AddEmptyObject(FUITool.CacheBase, "Arrows");
            arrowsRoot.transform.localPosition = new Vector3(140, 60, 0);
            GameObject  arrowsTitleRoot = FUITool.AddEmptyObject(arrowsRoot, "arrowsRoot");
            FUISprite arrowsBg = FUISprite.Create(arrowsRoot, 16011);
            BoxCollider bc = arrowsBg.AddCollider();
            bc.size = new Vector3(1.2f,1.2f,0);
            FUISprite arrows = FUISprite.Create(arrowsRoot, 16013);
            FUISprite.Create(arrowsTitleRoot, 16012, new FVector2(0, 60));
            script = arrowsRoot.AddComponent<UINavigationArrows>();
            script.Init(arrowsTitleRoot, arrows, target);
            arrowsBg.AddEvent(FEventType.OnPress, OnGoClick);
        }
        else
        {
            arrowsRoot.SetActive(true);
            script.Reset(target);
        }
    }
    public void OnGoClick(System.Object ReceiveObj, System.Object Arguments, System.Object backArg)
    {
        // backArg is the press state. True on press plays the button animation. False on release
        // stops the arrow flash and runs the player to target.
        if (!(bool)backArg)
        {
            script.SetActiveFlash(false);
           
            LSingleton<MRole>.Instance.eRole.ctrl.StartMoveTo(target, IMove.Run);
        }
        else
        {
            FUITool.UIAnimation(arrowsRoot.transform, 7u);
        }
    }
    public void HideArrows()
    {
        // Only deactivates the widget, so the next ShowArrows reuses it instead of building
        // another.
        if (arrowsRoot != null)
            arrowsRoot.SetActive(false);
    }
}
