/*
 * Keeps the state of one battle room: a copy of the player's actor built by Init from the role
 * singleton, the optional partner, the scene type, accumulated rewards and finish results, and the
 * death and battle timers. Init must run before InitEnter, because InitEnter, IsRole and IsPartner
 * compare incoming ids against the eActor and ePartner held here. InitEnter then places each actor
 * the server sends. It updates the role in place and creates, registers and spawns every other
 * actor. NeedSendMsg uses the scene type and these identities to decide which combat events go to
 * the server. The camera methods share two step counters that drive close-ups and screen
 * darkening.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SoulProtocol;

// 战斗房间
public class MBattle : LSingleton<MBattle>
{
    #region need not reset
    public const int ReliveUseDiamondNum = 10;
    public const string _prefix = ""; 
    public const int lockIcon = 4005;
    public const int commonIconDi = 4002;
    public const int hardIconDi = 4004;
    public const int eliteIconDi = 4003;
    #endregion
    #region data
    // 战斗到现在积累的物品
    public Dictionary<uint, AssetHandler> items;
    public Dictionary<uint, PItem> itemInfos;
    public Dictionary<uint, int> wards;
    public Dictionary<uint, int> vipWards;

    /// <summary>
    /// Clear replaces this with a new empty array, so it is never null after construction or Clear.
    /// </summary>
    public int[] FinishTargets = new int[] { };
    public int FinishGold = 0;
    public int FinishExp = 0;
    public int FinishWakan = 0;
    public int finishTime = 0;
    // 复活纪录
    public float dieCD = 0;
    // 战斗时间
    public float battleTime = 0;
    // 玩家复活次数
    public int reliveNum = 0;
    #endregion
    #region attribute
    // 副本关卡战斗特效渲染临时主角
    public EActor eActor;
    // 战斗协助者, null 表示没有
    public EActor ePartner;
    // 玩家攻击目标
    private uint mHitIndex = 0;

    #endregion
    #region static methods

    /// <summary>
    /// Loaded on the first MaterialHL read. If Resources.Load finds no material, the field stays
    /// null and the load is tried again on the next read.
    /// </summary>
    private static Material materialHL = null;
    public static Material MaterialHL 
    {
        get 
        {
            if (materialHL == null) 
            {
                materialHL = Resources.Load("HighLight", typeof(Material)) as Material;
            }
            return materialHL;
        }
    }

    #endregion
    #region public methods
    public int CurLevel = 0;
    public int LevelState = 0;
    public bool firstBorn = true;

    /// <summary>
    /// Replaces the reward dictionaries and the result array with new instances instead of clearing
    /// them, so references taken earlier keep the old contents. eActor and type are not touched
    /// here; Init sets them right after calling this.
    /// </summary>
    public void Clear() 
    {
        items = new Dictionary<uint, AssetHandler>();
        itemInfos = new Dictionary<uint, PItem>();
        wards = new Dictionary<uint, int>();
        vipWards = new Dictionary<uint, int>();
        mHitIndex = 0;
        ePartner = null;
        battleTime = 0;
        dieCD = 0;
        FinishTargets = new int[] { };
        FinishGold = 0;
        FinishExp = 0;
        FinishWakan = 0;
        finishTime = 0;
    }
    // 战斗初始化
    public void Init(ESceneType type)
    {
        Clear();
        this.type = type;
        EActor actor = LSingleton<MRole>.Instance.eActor;
        // 复制一个加载到战斗场景的角色
        eActor = new EActor(actor.actorId);
        eActor.id = actor.id;
        eActor.actorId = actor.actorId;
        eActor.camp = actor.camp;
        eActor.nick = actor.nick;
        eActor.curPos = actor.curPos;
        eActor.BaseAttr.speed = actor.BaseAttr.speed;
        eActor.combat = actor.combat;
        eActor.level = actor.level;
        eActor.avatar.Update(actor.avatar);
    }
    // 进入战斗时所有Actor的初始化
    public void InitEnter(PActorInfo pActor)
    {
        EActor eActor;
		// Server positions are two-dimensional; x and y are mapped onto the terrain to get a 3D
		// point.
		Vector3 pos = LSingleton<MScene>.Instance.GetTerrainPos(pActor.pos.x, pActor.pos.y);
        Vector3 dir = Vector3.zero;

        // The role is recognised by comparing ids with the actor built in Init. Without Init,
        // every actor, the player's included, falls into the creation branch.
        if (IsRole(pActor.id))
        {
            // 玩家主角
            eActor = LSingleton<MBattle>.Instance.eActor;
            eActor.camp = pActor.camp;

            eActor.curPos = pos;
            eActor.dir = dir;
            // ctrl may be null; then only curPos changes and no controller is moved.
            if (eActor.ctrl != null) eActor.ctrl.SetPos(pos);

            LSingleton<CActor>.Instance.Update(eActor, pActor.attr);
            LSingleton<CSkill>.Instance.UpdateSkillInfo(eActor, pActor.skills);
            ECsvActor ecsv = LSingleton<MCsv>.Instance.Get<ECsvActor>(pActor.actor_id);
            LSingleton<CActor>.Instance.CsvToEActorAttack(eActor, ecsv);

            // Buff 叠加属性
            LSingleton<CBuff>.Instance.Figure(eActor, true);

            // When the server's actor_id differs from the one copied in Init, the role model is
            // created again.
            if (eActor.actorId != pActor.actor_id) AssetManager<ActorManager>.Instance.CreateRole();

            eActor.mIndex = 0;

            CScene.PreLoadActorAssets(eActor);
            AssetManager<FxManager>.Instance.PreLoadFx();

            CYDATO.MainSingleton<UIBattle>.Instance.Refresh();
        }
        else
        {
            // 生怪生宠
			eActor= new EActor(pActor.actor_id, true);
            eActor.id = pActor.id;
            eActor.camp = pActor.camp;
            eActor.type = (ActorType)(int)pActor.actor_type;

            LSingleton<CActor>.Instance.Update(eActor, pActor.attr);
            LSingleton<CBuff>.Instance.Figure(eActor, true);

            // 关联关系
            if (pActor.parent_id >= 0) eActor.aiFollowId = pActor.parent_id;
            if (pActor.avatar != null) LSingleton<CActor>.Instance.UpdateAvatar(eActor, pActor.avatar);

            eActor.aiBorn = pos;
            // AI starts off here; the final value is chosen further down, after the type-specific
            // setup.
            eActor.aiEnable = false;

            // Actors without a server nickname show their title instead.
            if (string.IsNullOrEmpty(pActor.nick)) eActor.nick = eActor.title;
            else eActor.nick = pActor.nick;

            if (pActor.actor_type == (uint)ActorType.Monster)
            {
                // 怪物
                if (!LSingleton<CScene>.Instance.CanMove(pos))
                {
                    // 给的初始化点有问题, 打开第一个传送门
                    Vector3 bornPt = LSingleton<UIBattleDoorCtrl>.Instance.GetCurrentZoneInitPos();
                    pos = LSingleton<MScene>.Instance.GetTerrainPos(bornPt.x, bornPt.z);
                }
                // dir is the vector from the role's current position to the monster's position, so
                // it depends on where the role stands when this runs.
                dir = pos - LSingleton<MBattle>.Instance.eActor.curPos;
                if (eActor.rank == ActorRank.Boss)
                {
                    AssetManager<FxManager>.Instance.PreLoadCutBoss();
                    
                }
				LSingleton<UIMonsterArise>.Instance.Show(eActor.rank);

            }
            else if (pActor.actor_type == (uint)ActorType.Partner)
            {
                // 协助者宠物
                LSingleton<CSkill>.Instance.UpdateSkillInfo(eActor, pActor.skills);
                // The partner is recorded only when its parent is the player. Partners of other
                // players are spawned but never become ePartner, so IsPartner and NeedSendMsg do
                // not count them as the player's.
                if (LSingleton<MBattle>.Instance.IsRole(pActor.parent_id))
                {
                    LSingleton<MBattle>.Instance.ePartner = eActor;
                    CYDATO.MainSingleton<UIBattle>.Instance.Refresh();
                }
            }
            else if (pActor.actor_type == (uint)ActorType.SpecialPlayer)
            {
                // 组队怪物皮肤玩家
                LSingleton<CSkill>.Instance.UpdateSkillInfo(eActor, pActor.skills);
                // In guild war only team fighters in the player's own camp are announced; in other
                // scenes every SpecialPlayer is announced.
                if (LSingleton<MScene>.Instance.SceneType == ESceneType.GuildWar)
                {
                    if (pActor.camp == MRole.Instance.eRole.camp)
                        UIErrorTips.Instance.CreateMessageWindow(MCsv.Instance.Str("team_fighter_in", eActor.nick), false, 1.5f);
                }
                else
                {
                    UIErrorTips.Instance.CreateMessageWindow(MCsv.Instance.Str("team_fighter_in", eActor.nick), false, 1.5f);
                }
            }
			// In real-time battles SpecialPlayers get no AI, a Partner gets AI only if it is the
			// player's partner recorded just above, and every other actor gets AI. In all other
			// scene types every non-role actor gets AI.
			if (IsRealTime)
			{
                if (pActor.actor_type == (uint)ActorType.SpecialPlayer)
				{
					eActor.aiEnable = false;
				}
				else if (pActor.actor_type == (uint)ActorType.Partner)
				{
					eActor.aiEnable = IsPartner(pActor.id);

				}
				else
				{
					eActor.aiEnable = true;
				}
			}
			else
			{
				eActor.aiEnable = true;
			}

            eActor.curPos = pos;
            eActor.dir = dir;

			LSingleton<MScene>.Instance.Add(eActor);

            // The position is checked again after any correction. A spot that is still unwalkable
            // is only logged, and the actor spawns there anyway.
            if (!LSingleton<CScene>.Instance.CanMove(pos)) LUtil.LogWarning(eActor.title + " " + eActor.actorId + " in error position" + pos);
            AssetManager<ActorManager>.Instance.GeneralSpawn(eActor, null, null);
            CScene.PreLoadActorAssets(eActor);
        }
    }

    /// <summary>
    /// Only monsters get a birth effect; other types return at once. The actor is passed as the
    /// parameter of both callbacks, so they can read it back from the handler.
    /// </summary>
    public void PlayBornFx(EActor eActor) 
    {
        if (eActor.type == ActorType.Monster) 
        {
            AssetManager<FxManager>.Instance.ReqEasySpawn(50, eActor.curPos, Vector3.zero, null, OnCreatBornFx, eActor, OnDestroyBornFx, eActor);
        }
    }

    private void OnCreatBornFx(AssetHandler hanlder) 
    {
        EActor eActor = hanlder.CreateParam as EActor;
        // Spawns the monster one second after the birth effect is created, through OnSwapMonster.
        AssetManager<FxManager>.Instance.DoAfterSeconds(eActor, 1f, OnSwapMonster);
    }

    public void OnSwapMonster(object obj) 
    {
        EActor eActor = obj as EActor;
        AssetManager<ActorManager>.Instance.GeneralSpawn(eActor, null, null);
    }

    /// <summary>
    /// When the birth effect is destroyed, effect 51 is requested at the same position with no
    /// callbacks.
    /// </summary>
    public void OnDestroyBornFx(AssetHandler hanlder) 
    {
        EActor eActor = hanlder.CreateParam as EActor;
        AssetManager<FxManager>.Instance.ReqEasySpawn(51, eActor.curPos, Vector3.zero, null, null, null, null);
    }
    
    // 是否发送给Server战斗消息
    public bool NeedSendMsg(EActor attacker, EActor defender = null)
    {
        // result starts false, and each case can only set it to true. Unknown scene types log an
        // error and return false.
        bool result = false;
        switch (type)
        {
			// PVE, Story, Hunter, Qualifying, Pata and both HeroSoul types send every event
			// without looking at the actors.
			case ESceneType.PVE:
			case ESceneType.Story:
            case ESceneType.Hunter:
            case ESceneType.Qualifying:
                // PVE
            case ESceneType.Pata:
            case ESceneType.HeroSoulRaid:
            case ESceneType.HeroSoulStage:
                result = true;
                break;

            case ESceneType.GVE:
            case ESceneType.Team:
			case ESceneType.Purgatory:
                // Team, GVE and Purgatory send the player's and the partner's actions. A monster's
                // action is sent when there is no defender, or when the defender is the player,
                // the partner or another monster. Example: a monster hitting another member's
                // Player actor returns false.
                if (IsRole(attacker.id) || IsPartner(attacker.id))
                {
                    result = true;

                }
                else if (attacker.type == ActorType.Monster)
                {
                    if (defender != null)
                    {
                        if ((IsRole(defender.id) || IsPartner(defender.id)) || (defender.type == ActorType.Monster))
                        {
                            result = true;

                        }
                    }
                    else
                    {
                        result = true;
                    }
                }
				break;

            case ESceneType.RealTime:
                if (IsRole(attacker.id) || IsPartner(attacker.id))  result = true;
                break;
            // Same rules as Team, except that Player-type attackers in camp 2 are treated like
            // monsters.
            case ESceneType.GuildWar:
                if (IsRole(attacker.id) || IsPartner(attacker.id))
                {
                    result = true;
                }
                else if (attacker.type == ActorType.Monster || ((attacker.camp == 2) && attacker.type == ActorType.Player))
                {
                    if (defender != null)
                    {
                        if ((IsRole(defender.id) || IsPartner(defender.id)) || (defender.type == ActorType.Monster))
                        {
                            result = true;

                        }
                    }
                    else
                    {
                        result = true;
                    }
                }
                break;  

            default:
                LUtil.LogError("NeedSendMsg ESceneType " + type);
                break;
        }

        return result;

    }

    // 是否是角色或协助者(宠物)发起的攻击
    public bool IsRole(uint id)
    {
        // False whenever eActor is null, as it is before the first Init.
        if (eActor != null && eActor.id == id) return true;
        return false;
    }
    public bool IsPartner(uint id)
    {
        // ePartner is set only in InitEnter and cleared by Clear, so this stays false until the
        // player's own partner has entered.
        if (ePartner != null && ePartner.id == id) return true;
        return false;
    }
    public bool NeedRefreshUI(uint id)
    {
        return IsRole(id) || IsPartner(id);
    }

    // 是否是限时副本战斗
    public bool IsQualifying
    {
        get
        {
            return type == ESceneType.Qualifying;
        }
    }
	public bool IsPVE
	{
		get
		{
			return type == ESceneType.PVE;
		}
	}
    // 是否是爬塔战斗
    private ESceneType type;
    public bool IsPata
    {
        get
        {
            return type == ESceneType.Pata;
        }
    }
    public bool IsRealTime
    {
        get { 
            return type == ESceneType.RealTime;
        }
    }
    public bool IsNeedDieCD
    {
        get
        {
            // The respawn cooldown applies in every scene type except Team, RealTime and GuildWar.
            return type != ESceneType.Team && type != ESceneType.RealTime && type != ESceneType.GuildWar;
        }
    }
    public bool IsGuildwar
    {
        get
        {
            return type == ESceneType.GuildWar;
        }
    }
    public int DieCD
    {
        get
        {
            return (int)dieCD;
        }
    }
    public int ReliveNum
    {
        get
        {
            return reliveNum;
        }
    }
    public int BattleTime
    {
        get
        {
            return (int)battleTime;
        }
    }
    public uint HitIndex
    {
        get
        {
            return mHitIndex;
        }
        set
        {
            mHitIndex = value;
        }
    }

    // 镜头特写
    private int zoomStage = 0;
    /// <summary>
    /// Both counters are shared by the player and every boss, so a later SetCamera overwrites a
    /// stage that is still running.
    /// </summary>
    private int darkStage = 0;
    /// <summary>
    /// Camera id 0, or an actor that is neither the player nor a boss, does nothing. Otherwise the
    /// camera row's zoomStage and darkStage become the number of UpdateCameraStage calls before the
    /// zoom is restored and the darkness is lifted.
    /// </summary>
    public void SetCamera(EActor e, uint camera)
    {
        if (camera == 0 || (!IsRole(e.id) && e.rank != ActorRank.Boss)) return;

        ECsvCamera ecsv = LSingleton<MCsv>.Instance.Get<ECsvCamera>(camera);
        if (ecsv.zoom > 0)
        {
            zoomStage = ecsv.zoomStage;
            LSingleton<MRole>.Instance.camera.SetDistanceSmooth(ecsv.zoom, ecsv.blur);
        }
        if (ecsv.darkStage > 0)
        {
            darkStage = ecsv.darkStage;
            LSingleton<UIDarkScene>.Instance.Show(true);
        }
    }
    /// <summary>
    /// Each call counts both stages down by one. Example: zoomStage 2 restores the camera distance
    /// on the second call, and darkStage 3 brightens on each of three calls and hides the dark
    /// overlay on the third.
    /// </summary>
    public void UpdateCameraStage(EActor e)
    {
        if (!IsRole(e.id) && e.rank != ActorRank.Boss) return;
        if (zoomStage > 0)
        {
            zoomStage--;
            if (zoomStage <= 0)
            {
                LSingleton<MRole>.Instance.camera.RestoreDistance();
            }
        }
        if (darkStage > 0)
        {
            darkStage--;
            LSingleton<UIDarkScene>.Instance.Brighten();
            if (darkStage <= 0)
            {
                LSingleton<UIDarkScene>.Instance.Show(false);
            }
        }
    }
    /// <summary>
    /// Ends both stages at once. Distance is restored and the overlay hidden only for stages that
    /// are still running.
    /// </summary>
    public void CancalCameraStage(EActor e)
    {
        if (!IsRole(e.id) && e.rank != ActorRank.Boss) return;
        if (zoomStage > 0)
        {
            zoomStage = 0;
            LSingleton<MRole>.Instance.camera.RestoreDistance();
        }
        if (darkStage>0)
        {
            darkStage = 0;
            LSingleton<UIDarkScene>.Instance.Show(false);
        }
    }
    /// <summary>
    /// Scans every scene row for one whose next_scene equals sceneID and returns the id of the
    /// first match in the dictionary's enumeration order. Returns 0 when nothing matches; any
    /// exception during the scan is logged and also yields 0.
    /// </summary>
    public uint GetTheLastScene(uint sceneID)
    {
        try
        {
            Dictionary<uint, ECsvBase> dict = LSingleton<MCsv>.Instance.GetDict<ECsvScene>();
            ECsvScene ecsv;
            foreach (ECsvBase e in dict.Values)
            {
                ecsv = e as ECsvScene;
                if (ecsv.next_scene == sceneID) return ecsv.id;
            }
        }
        catch (Exception e)
        {
            LUtil.LogError(e.ToString());
        }
        return 0;
    }
    #endregion
}
