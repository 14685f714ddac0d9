/*
 * Tracks the client's current scene and every actor present in it. UpdateScene loads the new row
 * from the CSV table and remembers the previous scene and the last City left. Enter then resets
 * the actor table and sets layer collisions, actor visibility and the battle and fight systems,
 * depending on whether the scene counts as a battle field. Because Enter starts with Clear, any
 * actor added before it is dropped from the table. Add and Del maintain the table and a count of
 * players in sight outside battle fields, which CheckSightPlayerMax compares with a cap of 20.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MScene : LSingleton<MScene>
{
    public static int QualifyScene = 60000;

    public const float WorldMapScale = 1.5f; //大地图放大倍数
    public const float CityOrBattleScale = 1f;  //城镇和野外的放大倍数
    public const float DragDist = 1.5f;  //拖拽的距离
    /// <summary>
    /// Only readable through StageId, which hides it outside PVE and Story scenes.
    /// </summary>
    private uint mStageId = 0;

    /// <summary>
    /// Keyed by actor id; Add refuses a duplicate id and Del despawns on removal, while Clear
    /// empties it without despawning anything.
    /// </summary>
    private Dictionary<uint, EActor> eActors = new Dictionary<uint, EActor>();
    public Dictionary<uint, EPlayer> allPlayers = new Dictionary<uint, EPlayer>();
    public Dictionary<int, List<EPlayer>> allNearby = new Dictionary<int, List<EPlayer>>();
    private ECsvScene curScene;

    /// <summary>
    /// Set by UpdateScene to the scene being left, whatever its type.
    /// </summary>
    private ECsvScene preScene;

    /// <summary>
    /// Changes only when a City scene is left, so it keeps the last city across any number of
    /// battle scenes.
    /// </summary>
    private ECsvScene preSafeScene;

    public bool isEnter = false;

    public uint iSceneWait2Transfer = 0;

    /// <summary>
    /// Cap on mSightPlayerNum checked by CheckSightPlayerMax.
    /// </summary>
    private static int SightPlayerMax = 20;

    public uint AttackerPlayerSize = 0;
    public uint defenderPlayerSize = 0;
    public uint AttackerPartnerSize = 0;
    public uint defenderPartnerSize = 0;

    public uint SceneId
    {
        // Unlike SceneType this reads curScene directly, so UpdateScene must have run first.
        get { return curScene.id; }
    }

    public ESceneType SceneType
    {
        get
        {
            // This null check lets SceneType, IsBattleField and GetIdleFight be used before the
            // first UpdateScene.
            if (curScene != null)
            {
                return curScene.type;
            }
            else
            {
                return ESceneType.None;
            }
        }
    }

    public ECsvScene CurScene
    {
        get { return curScene; }
    }

    public ECsvScene PreScene
    {
        get { return preScene; }
    }

    public ECsvScene PreSafeScene
    {
        get { return preSafeScene; }
    }

    public uint StageId
    {
        get
        {
            // Example: after StageId = 5, reading it in a City scene gives 0; in PVE or Story it
            // gives 5.
            return (SceneType == ESceneType.PVE || SceneType == ESceneType.Story) ? mStageId : 0;
        }
        set
        { mStageId = value; }
    }

    /// <summary>
    /// True if any actor of actorType has hp above 0 and an active game object; when a scene type
    /// is given that differs from the current one, it returns false without scanning.
    /// </summary>
    public bool IsExitActorType(ActorType actorType, ESceneType type = ESceneType.None)
    {
        if (SceneType != type && type != ESceneType.None)
            return false;
        foreach (EActor eActor in eActors.Values)
        {
            if (eActor.type == actorType && eActor.FinalAttr.hp > 0 && eActor.obj != null
                && eActor.obj.activeSelf)
            {
                return true;
            }
        }

        return false;
    }

    public void ShowActor(bool isShow, System.Collections.Generic.List<uint> idsEx = null)
    {
        // Remembered so the one-argument SetShowActor can apply the last global choice to actors
        // spawned later.
        isShowOther = isShow;
        foreach (KeyValuePair<uint, EActor> item in eActors)
        {
            // Excluded ids keep whatever visibility they had.
            if (idsEx != null && idsEx.Contains(item.Key)) continue;
            SetShowActor(item.Value);
        }
    }

    public void SetShowActor(EActor eActor)
    {
        SetShowActor(eActor, isShowOther);
    }

    public void SetShowActor(EActor eActor, bool isShow)
    {
        // Actors whose game object is gone are skipped entirely, including their avatar.isShow
        // flag.
        if (eActor.obj == null)
            return;

        eActor.avatar.isShow = isShow;
        // Disabling the collider with the renderers stops hidden actors from taking physics hits
        // or raycasts.
        eActor.obj.collider.enabled = isShow;

        foreach (Renderer item in eActor.avatar.renders)
        {
            if (item != null)
            {
                item.enabled = isShow;
            }
        }

        // Visits the avatar part types 1 through 6 only; values 0 and 7 and above are not touched.
        for (uint j = 1; j < 7; j++)
        {
            var typee = (EAvatar.Type)j;
            var part = eActor.avatar.Get(typee);

            foreach (var i in part.fxs)
            {
                foreach (var item in i.Value)
                {
                    if (item.GO != null)
                    {
                        item.GO.SetActive(isShow);
                    }
                }
            }
        }

        if (eActor.avatar.bornFx != null)
        {
            foreach (var i in eActor.avatar.bornFx)
            {
                foreach (var item in i)
                {
                    if (item.GO != null)
                    {
                        item.GO.SetActive(isShow);
                    }
                }
            }
        }

        if (eActor.shadow != null)
        {
            eActor.shadow.SetActive(isShow);
        }

        if (eActor.hpBar != null)
        {
            eActor.hpBar.enabled = isShow;
        }

        // The city partner follows its owner's visibility through the same method.
        if (eActor.ePartnerInCity != null)
        {
            SetShowActor(eActor.ePartnerInCity, isShow);
        }
    }

    /// <summary>
    /// Applies isShow to every actor except the given one; passing null applies it to all.
    /// </summary>
    public void ShowOtherAcotor(bool isShow, EActor eActor)
    {
        var str = new List<uint>();
        if (eActor != null)
        {
            str.Add(eActor.id);
        }
        ShowActor(isShow, str);
    }

    public void UpdateScene(uint sceneId)
    {
        ECsvScene newitem = LSingleton<MCsv>.Instance.Get<ECsvScene>(sceneId, true);

        // On the first call curScene is null, so preScene and preSafeScene stay unset.
        if (curScene != null)
        {
            preScene = curScene;

            if (curScene.type == ESceneType.City)
                preSafeScene = curScene;
        }

        curScene = newitem;
    }

    /// <summary>
    /// Resets the sight counter and both camps' sizes together with the table, so the counter
    /// starts from zero again.
    /// </summary>
    public void Clear()
    {
        mSightPlayerNum = 0;
        eActors.Clear();
        ClearPlayerSize();
    }

    public void Enter()
    {
        Clear();

        if (IsBattleField)
        {
            // Both branches set the same rules: no collisions between layers 19 and 20 or within
            // layer 20, and collisions between layers 19 and 8 turned back on.
            Physics.IgnoreLayerCollision(19, 20, true);
            Physics.IgnoreLayerCollision(20, 20, true);
            Physics.IgnoreLayerCollision(19, 8, false);

            // Since Clear has just emptied the table, this mainly stores isShowOther for actors
            // added later.
            ShowActor(true);

            LSingleton<MBattle>.Instance.Init(SceneType);

            Fight.Instance.enabled = true;

            // Qualifying, HeroSoulRaid, RealTime and GuildWar pause the AI; every other battle
            // scene resumes it.
            if (curScene.type == ESceneType.Qualifying || curScene.type == ESceneType.HeroSoulRaid || curScene.type == ESceneType.RealTime || curScene.type == ESceneType.GuildWar)
            {
                LSingleton<CAI>.Instance.Pause(true);
            }
            else
            {
                LSingleton<CAI>.Instance.Pause(false);
            }
        }
        else
        {
            Physics.IgnoreLayerCollision(19, 20, true);
            Physics.IgnoreLayerCollision(20, 20, true);
            Physics.IgnoreLayerCollision(19, 8, false);

            // A stored "view" of 0 hides other actors; the role stays visible because its avatar
            // flag is set and it is excluded from the change.
            if (PlayerPrefs.HasKey("view"))
            {
                var view = PlayerPrefs.GetInt("view");
                if (LSingleton<MRole>.Instance.eActor != null)
                {
                    LSingleton<MRole>.Instance.eActor.avatar.isShow = true;
                }
                ShowOtherAcotor(view == 0 ? false : true, LSingleton<MRole>.Instance.eActor);
            }
            else
            {
                ShowActor(true);
            }

            // Scenes that are not battle fields clear the battle state and turn fighting off.
            LSingleton<MBattle>.Instance.Clear();
            Fight.Instance.enabled = false;
        }
    }

    /// <summary>
    /// Every scene type except None, City, World, Login, Guild and Purgatory counts as a battle
    /// field.
    /// </summary>
    public bool IsBattleField
    {
        get
        {
            if (curScene == null)
                return false;

            if (SceneType == ESceneType.None || SceneType == ESceneType.City || SceneType == ESceneType.World ||
                SceneType == ESceneType.Login || SceneType == ESceneType.Guild ||
                SceneType == ESceneType.Purgatory)
                return false;
            return true;
        }
    }

    /// <summary>
    /// Differs from IsBattleField in that City and Login give true; only None, World, Guild and
    /// Purgatory give false.
    /// </summary>
    public bool GetIdleFight
    {
        get
        {
            if (curScene == null)
                return false;

            if (SceneType == ESceneType.None || SceneType == ESceneType.World ||
                SceneType == ESceneType.Guild || SceneType == ESceneType.Purgatory)
                return false;

            return true;
        }
    }

    public Vector3 Born
    {
        // Needs curScene set and at least one entry in its born list.
        get { return curScene.born[0]; }
    }

    /// <summary>
    /// Re-grounds the actor at its current x and z through the other overload.
    /// </summary>
    public void SetTerrainPos(EActor eActor, float y = 0.0f)
    {
        SetTerrainPos(eActor, eActor.curPos.x, eActor.curPos.z);
    }

    public void SetTerrainPos(EActor eActor, float x, float z, float y = 0.0f)
    {
        eActor.curPos = GetTerrainPos(x, z, y);

        // An unwalkable position is still applied; it is only logged, and only for the player's
        // Role outside Login scenes.
        if (!LSingleton<CScene>.Instance.CanMove(eActor.curPos))
        {
            if (eActor.type == ActorType.Role && curScene != null && curScene.type != ESceneType.Login)
                LUtil.LogError(string.Format("[MScene:SetTerrainPos]err pos, x: {0} z: {1} scene: {2}", x, z, curScene.id));
        }

        // The controller is moved only when one exists; otherwise only curPos changes.
        if (eActor.ctrl != null)
            eActor.ctrl.SetPos(eActor.curPos);
    }

    public Vector3 GetTerrainPos(float x, float z, float y = 0.0f)
    {
        return new Vector3(x, GetTerrainHeight(x, z) + y, z);
    }

    public float GetTerrainHeight(Vector3 pos, float y = 0f)
    {
        return GetTerrainHeight(pos.x, pos.z) + y;
    }

    public float GetTerrainHeight(float x, float z)
    {
        RaycastHit hit;
        // Casts from y 66 down to -66 against layer 12 alone and returns the hit height; ground
        // outside that span, or no hit, gives 1.
        var start = new Vector3(x, 66, z);
        var end = new Vector3(x, -66, z);
        if (Physics.Linecast(start, end, out hit, 1 << 12))
            return hit.point.y;

        return 1;
    }

    public void ResetPos(ref Vector3 pos)
    {
        pos.y = GetTerrainHeight(pos.x, pos.z);
    }

    /// <summary>
    /// Scans square rings in a fixed order rather than at random. With accuracy 1 only max 0.5
    /// runs, testing 9 points at offsets -0.5, 0 and 0.5. With accuracy 2, max 1.5 adds a 7 by 7
    /// grid that rechecks the inner points. The first walkable point is grounded and returned. With
    /// accuracy 0.5 or less no ring runs, and the grounded input is returned.
    /// </summary>
    public Vector3 RandPos(Vector3 pos, float accuracy = 1f)
    {
        Vector3 randPos = Vector3.zero;
        bool isMoveable = false;

        for (float max = 0.5f; max < accuracy; max = max + 1.0f)
        {
            for (float i = -max; i <= max; i += 0.5f)
            {
                for (float j = -max; j <= max; j += 0.5f)
                {
                    randPos.x = pos.x + i;
                    randPos.z = pos.z + j;

                    isMoveable = LSingleton<CScene>.Instance.CanMove(randPos);

                    if (isMoveable)
                    {
                        ResetPos(ref randPos);
                        return randPos;
                    }
                }
            }
        }
        ResetPos(ref pos);
        return pos;
    }

    /// <summary>
    /// 检查场景内是否存在对象
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public bool ContainsKey(uint id)
    {
        return eActors.ContainsKey(id);
    }

    /// <summary>
    /// Only Hero actors are updated; null entries are skipped.
    /// </summary>
    public void SetPartnerPosForGuildwar()
    {
        foreach (KeyValuePair<uint, EActor> item in eActors)
        {
            var eActor = item.Value;
            if (eActor == null) continue;

            if (eActor.type != ActorType.Hero) continue;

            eActor.UpdateBornPosForGuildwar();
        }
    }

    /// <summary>
    /// 获取对象
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public EActor Get(uint id)
    {
        EActor ret = null;
        eActors.TryGetValue(id, out ret);
        return ret;
    }

    /// <summary>
    /// Linear scan that returns the first actor following id, in dictionary order, or null.
    /// </summary>
    public EActor GetPartner(uint id)
    {
        foreach (var eActor in eActors.Values)
        {
            if (eActor.aiFollowId == id) return eActor;
        }
        return null;
    }
    /// <summary>
    /// 获取当前场景所有对象
    /// </summary>
    /// <returns></returns>
    public Dictionary<uint, EActor> GetAll()
    {
        return eActors;
    }

    /// <summary>
    /// 根据actorId获取场景目标
    /// </summary>
    /// <param name="actorId"></param>
    /// <returns></returns>
    public EActor GetByActorId(uint actorId)
    {
        // Unlike Get, which looks up the table key, this scans for the first actor whose actorId
        // matches.
        foreach (EActor e in eActors.Values)
        {
            if (e.actorId == actorId)
            {
                return e;
            }
        }
        return null;
    }

    public bool CheckSightPlayerMax()
    {
        // True once 20 or more players are counted.
        return mSightPlayerNum >= SightPlayerMax;
    }

    /// <summary>
    /// 添加对象
    /// </summary>
    /// <param name="eActor"></param>
    public bool Add(EActor eActor)
    {
        if (!ContainsKey(eActor.id))
        {
            eActors[eActor.id] = eActor;

            // Counts players only outside battle fields; Del applies the same test at removal
            // time.
            if (!IsBattleField && eActor.type == ActorType.Player)
            {
                mSightPlayerNum += 1;
            }

            return true;
        }
        else
        {
            // The existing actor is kept and the caller gets false.
            LUtil.LogError(SceneId + " " + CurScene.name + " Add eActor Mult Times!! " + eActor.id);
            return false;
        }
    }

    /// <summary>
    /// 移除对象
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public bool Del(uint id)
    {
        EActor eActor = null;
        if (eActors.TryGetValue(id, out eActor))
        {
            eActors.Remove(id);
            // Removal from the table comes before the despawn request, and the counter is adjusted
            // afterwards.
            AssetManager<ActorManager>.Instance.ReqDespawn(eActor);
            if (!IsBattleField && eActor.type == ActorType.Player)
            {
                mSightPlayerNum -= 1;
            }
            return true;
        }
        else
        {
            LUtil.LogError("Sence Can't Del eActor " + id);
            return false;
        }
    }

    /// <summary>
    /// 清除死掉的对象
    /// </summary>
    public void ClearDieMonster()
    {
        // Keys are collected first because Del removes entries, and that cannot happen while the
        // dictionary is being enumerated.
        var delAry = new List<uint>();
        foreach (var item in eActors)
        {
            var t = item.Value;
            // Inactive actors are removed unless they are the Role, a Player or a Hero.
            if (t.isActive == false && (t.type != ActorType.Role && t.type != ActorType.Player && t.type != ActorType.Hero))
            {
                delAry.Add(item.Key);
            }
        }

        foreach (var item in delAry)
        {
            Del(item);
        }
    }

    /// <summary>
    /// 清理敌人
    /// </summary>
    public void ClearEnimy(bool isNeedCheckDead = false)
    {
        var delAry = new List<uint>();
        foreach (var item in eActors)
        {
            var t = item.Value;
            // Actors in the role's own camp are never cleared here.
            if (t.camp == LSingleton<MRole>.Instance.eRole.camp)
                continue;

            // With isNeedCheckDead set, only inactive enemies are removed.
            if (isNeedCheckDead && t.isActive == true)
                continue;

            if (t.ctrl != null)
                t.ctrl.CancelSkill();
            t.eBuff.Clear();
            AssetManager<ActorManager>.Instance.ReqDespawn(t);
            delAry.Add(item.Key);
        }

        foreach (var item in delAry)
            Del(item);
    }

    /// <summary>
    /// 清理全部
    /// </summary>
    public void ClearAll(bool isNeedCheckDead = false)
    {
        // Removes every actor, the player's own role included; ClearAllWithoutRole keeps it.
        var delAry = new List<uint>();
        foreach (var item in eActors)
        {
            var t = item.Value;

            Debug.Log("!! " + t.nick);
            t.ctrl.CancelSkill();
            t.eBuff.Clear();
            AssetManager<ActorManager>.Instance.ReqDespawn(t);
            delAry.Add(item.Key);
        }

        foreach (var item in delAry)
            Del(item);
    }

    /// <summary>
    /// 不清理自己
    /// </summary>
    public void ClearAllWithoutRole(bool isNeedCheckDead = false)
    {
        var delAry = new List<uint>();
        foreach (var item in eActors)
        {
            var t = item.Value;

            if (t.type == ActorType.Role)
                continue;

            Debug.Log("!! " + t.nick);
            t.ctrl.CancelSkill();
            t.eBuff.Clear();
            AssetManager<ActorManager>.Instance.ReqDespawn(t);
            delAry.Add(item.Key);
        }

        foreach (var item in delAry)
            Del(item);
    }

    public void ClearBattle(uint winCamp)
    {
        // Actors outside winCamp get hp 0 and are sent to die; winners only stop their skills.
        foreach (KeyValuePair<uint, EActor> item in eActors)
        {
            EActor eActor = item.Value;
            if (eActor.camp != winCamp)
            {
                eActor.FinalAttr.hp = 0;
                if (eActor.ctrl != null)
                {
                    eActor.ctrl.CancelSkill();
                    eActor.ctrl.SetDie();
                    // If SetDie did not leave the controller dead, a SetHit(1, 0, true) call
                    // follows.
                    if (!eActor.ctrl.IsDie)
                    {
                        eActor.ctrl.SetHit(1, 0.0f, true);
                    }
                }
            }
            else
            {
                if (eActor.ctrl != null)
                {
                    eActor.ctrl.CancelSkill();
                }
            }

            // Buffs and extra skill effects are cleared for actors of both sides.
            eActor.eBuff.Clear();
            eActor.avatar.ClearExSkillFx();
        }

        // Skill objects are despawned once, after every actor has been handled.
        LSingleton<SkillManager>.Instance.DespawnAll();
    }

    /// <summary>
    /// The NEUTRAL default moves every camp; otherwise camps are compared as ints.
    /// </summary>
    public void PlayerMoveToBorn(SCommon.CAMP camp = SCommon.CAMP.NEUTRAL, EActor.StopMoveCallBack cb = null)
    {
        foreach (KeyValuePair<uint, EActor> item in eActors)
        {
            EActor eActor = item.Value;
            // Null actors, actors without a controller and inactive actors stay where they are.
            if (eActor == null || eActor.ctrl == null || !eActor.isActive) continue;

            if (camp == SCommon.CAMP.NEUTRAL || (int)eActor.camp == (int)camp)
                eActor.Move2BornPos(cb);
        }
    }

    public bool IsDie(uint id)
    {
        // An unknown id is treated as dead and logged as a warning.
        if (!ContainsKey(id))
        {
            LUtil.LogWarning("MBattle eActors cannot find " + id);
            return true;
        }

        if (eActors[id].FinalAttr.hp == 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Called by Clear, so entering a scene zeroes both camps' counts.
    /// </summary>
    public void ClearPlayerSize()
    {
        ClearDefenderSize();
        ClearAttackerSize();
    }

    public void ClearDefenderSize()
    {
        defenderPlayerSize = 0;
        defenderPartnerSize = 0;
    }

    public void ClearAttackerSize()
    {
        AttackerPlayerSize = 0;
        AttackerPartnerSize = 0;
    }

    public EStageState StageState = EStageState.None;

    public bool playFx = false;

    /// <summary>
    /// Starts true, so actors are shown until ShowActor says otherwise.
    /// </summary>
    bool isShowOther = true;

    /// <summary>
    /// Raised by Add and lowered by Del for players outside battle fields.
    /// </summary>
    int mSightPlayerNum = 0;

}
