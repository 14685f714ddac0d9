/*
 * Defines Unity layer numbers and actor tag strings, plus helpers that pick an actor's tag, put
 * its transform on a layer by camp, and decide from camp bits whether damage applies. Both lookup
 * tables are static, built on first use and then kept.
 */
using UnityEngine;
using System.Collections.Generic;

// 游戏标签参照
// Layer = Setting, Tag = 标识

public class STag
{
    public const int LayerDefault = 0;
    public const int LayerFx = 1;           // 提前渲染层
    public const int LayerIR = 2;           // 提前渲染层
    public const int LayerWater = 4;        // 水面
    public const int LayerNpc = 8;          // 逻辑NPC层
    public const int LayerBig = 9;
    public const int LayerMiddle = 10;
    public const int LayerSmall = 11;
    public const int LayerTerrain = 12;
    public const int LayerSound = 13;
    public const int LayerOptimize = 14;
    public const int Cover = 15;            // 为了艺术效果，防止墙壁挡住主角而透明化墙壁的挡板
    public const int LayerDoor = 16;        // 物体的有的时候不能点击地。
    public const int LayerRole = 19;        // 逻辑人物层
    public const int LayerMate = 20;            // 逻辑boss层
    public const int LayerEnemy = 21;           // 2012-05-08 添加，区分敌我阵营碰撞盒
    public const int LayerDamage = 22;
    public const int LayerUI = 31;          // UI层
    public const string TagPlayer = "Player";
    public const string TagSelf = "Self";
    public const string TagMonster = "Monster";
    public const string TagHero = "Hero";
    public const string TagNPC = "NPC";
    public const string TagItem = "Item";
    public const string TagCall = "Call";
    public const string TagPet = "Pet";
    public const string TagBoss = "Boss";

    /// <summary>
    /// Marks campEffive as built so that DamageEffive fills it once.
    /// </summary>
    private static bool initDamage = false;
    private static Dictionary<ActorType, string> actorTypeToTag;
    /// <summary>
    /// Types outside the six mapped ones fall back to TagMonster, so the Boss, NPC and Item tags
    /// are never returned here.
    /// </summary>
    public static string ActorTypeToTag(ActorType type)
    {
        if (actorTypeToTag == null)
        {
            actorTypeToTag = new Dictionary<ActorType, string>();
            actorTypeToTag[ActorType.Role] = TagSelf;
            actorTypeToTag[ActorType.Player] = TagPlayer;
            actorTypeToTag[ActorType.Pet] = TagPet;
            actorTypeToTag[ActorType.Hero] = TagHero;
            actorTypeToTag[ActorType.Monster] = TagMonster;
            actorTypeToTag[ActorType.Call] = TagCall;
        }
        if (actorTypeToTag.ContainsKey(type))
        {
            return actorTypeToTag[type];
        }
        else
        {
            return TagMonster;
        }
    }

    private static Dictionary<bool, Dictionary<int, bool>> campEffive;
    /// <summary>
    /// The local role always goes to LayerRole. On a battlefield, an actor whose camp differs from
    /// MBattle's current actor goes to LayerEnemy; with no current actor, or off the battlefield,
    /// it goes to LayerMate.
    /// </summary>
    public static void SetLayer(Transform xform, ActorType type, uint camp)
    {
        if (type == ActorType.Role)
            LUtil.SetLayer(xform, LayerRole);
        else
        {
            if (LSingleton<MScene>.Instance.IsBattleField)
            {
                if (LSingleton<MBattle>.Instance.eActor != null
                    && camp != LSingleton<MBattle>.Instance.eActor.camp)
                    LUtil.SetLayer(xform, LayerEnemy);
                else
                    LUtil.SetLayer(xform, LayerMate);
            }
            else
            {
                LUtil.SetLayer(xform, LayerMate);
            }
        }
    }

    /// <summary>
    /// targetCamp is read as bit flags: bit 0 allows damage between same-camp actors and bit 1
    /// between different camps, so 1 hits only allies, 2 only enemies and 3 both. Keys 0 to 8 exist
    /// because length is 8 and the loops are inclusive; any other value throws
    /// KeyNotFoundException.
    /// </summary>
    public static bool DamageEffive(EActor attacker, EActor defender, int targetCamp)
    {
        if (!initDamage)
        {
            campEffive = new Dictionary<bool, Dictionary<int, bool>>();
            campEffive[true] = new Dictionary<int, bool>();
            campEffive[false] = new Dictionary<int, bool>();
            int length = (int)Mathf.Pow(2, 3);
            for (int i = 0; i <= length; i++)
            {
                if ((1 & i) > 0)
                    campEffive[true][i] = true;
                else
                    campEffive[true][i] = false;
            }
            for (int i = 0; i <= length; i++)
            {
                if ((2 & i) > 0)
                    campEffive[false][i] = true;
                else
                    campEffive[false][i] = false;
            }
            initDamage = true;
        }
        return campEffive[attacker.camp == defender.camp][targetCamp];
    }

}
