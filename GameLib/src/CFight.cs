/*
 * Runs the client side of a server-driven fight. Register binds each fight message id to a handler
 * that applies the server's reply to scene actors. Paired Req methods send moves, blinks, skills,
 * buffs, summons, pauses, relives, pickups and spawns through the gate server. DamageCalcula
 * resolves a skill hit locally: it rolls hit and crit, computes a damage number, lowers hp
 * provisionally and plays reactions, effects and on-hit buffs. HurtInfos then overwrites hp, mp
 * and sp with the server's values and handles deaths. Full-screen results (relive, boss cut-scene,
 * victory, failure) go through ExtraEventQueue so that one runs at a time, and InitContext resets
 * the per-battle flags the handlers share.
 */
using UnityEngine;
using SoulProtocol;
using ProtoBuf;
using Utility;
using System.Collections;
using System.Collections.Generic;
using System;
using CYDATO;

/// <summary>
/// Reached as LSingleton&lt;CFight&gt;.Instance. OnCallMonsterIds and OnFightRoad also call back
/// through that accessor, so every call acts on the same shared instance and its flags.
/// </summary>
public class CFight : LSingleton<CFight>
{
    /// <summary>
    /// Handlers receive the raw message bytes and deserialize them with protobuf themselves. Call
    /// this once before battle traffic starts, because a message that arrives earlier has no
    /// handler here.
    /// </summary>
    public void Register()
    {
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_Fight_LEVELINFO, OnFightLevelInfo);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_Fight_OnHurt, OnHurtInfos);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_Fight_OnCallMonsterEnter, OnCallMonsterEnter);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_Fight_OnCallMonsterIds, OnCallMonsterIds);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_Fight_OnUseSkill, OnUseSkill);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_Fight_OnUseSkillDeform, OnUseSkillDeform);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_Fight_Move, OnMove);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_Fight_Blink, OnBlink);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_Fight_OnPause, OnPause);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_Fight_OnNextZone, OnFightRoad);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_Fight_OnRelive, OnRelive);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_Fight_OnDropItem, OnDropItem);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_Fight_OnPickItem, OnPickItem);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_Fight_OnResult, OnResult);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_Fight_OnRoundOver, OnRoundOver);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_Fight_OnFightStart, OnFightStart);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_Fight_OnNotify, OnNotify);
    }

    /// <summary>
    /// These are static scratch values that every DamageCalcula call overwrites. One call must
    /// finish before another starts, and after it returns they describe only the last hit.
    /// </summary>
    private static uint crit;
    private static uint hurt;
    private static long damage;
    private static long atk;
    private static long def;
    private static long hurtEx;
    /// <summary>
    /// OnResult sets it and InitContext clears it. While it is true, DamageCalcula stops lowering
    /// hp locally and ReqRelive sends nothing.
    /// </summary>
    public static bool fightIsOver = false;

    /// <summary>
    /// Returns false only when the stage targets no camp, the defender is already dying
    /// (isDieSpatter) or the defender's current stage grants Impunity. Every other exit returns
    /// true, including a miss, a dispelled hit and a boss cut. The local hp drop is provisional,
    /// since HurtInfos later writes the server's hp.
    /// </summary>
    public static bool DamageCalcula(EActor attacker, EActor defender, ECsvSkillStage skillStage, UISkillTrigger trigger)
    {
        // hurt adds up the physical and magic parts below, so it must start at zero on each call.
        hurt = 0;
        damage = 0;
        if (skillStage.targetCamp == 0 || defender.ctrl.isDieSpatter)
        {
            return false;
        }
        if (defender.eSkill.TheSkillStage != null)
        {
            if (defender.eSkill.TheSkillStage.ActSet(SkillActSet.Impunity))
            {
                return false;
            }
        }        
        // Seeds the attacker's rolls from the defender id and stage id before any RandomProb call,
        // so both the dodge roll and the crit roll follow from that pair.
        attacker.SetRealSeed(defender.id, skillStage.id);

        #region 闪避判断
        if (skillStage.HitSet(SkillHitSet.Dodge))
        {
            // Hit chance is probMax plus attacker hit minus defender dodge, all unsigned; if dodge
            // reaches probMax + hit the chance is 0. The roll fails (a miss)
            // only when RandomProb rejects this value.
            uint hitBase = LUtil.probMax + attacker.FinalAttr.hit;
            uint dodge = hitBase > defender.FinalAttr.dodge ? hitBase - defender.FinalAttr.dodge : 0;
            if (!attacker.RandomProb(dodge))
            {
                // A miss shows the Miss sprite with empty text and returns true, with no damage,
                // reaction, buffs or hp change.
                UIFlyFont.PlayFlyFontOneShot(defender.xform.position, "", EFontSpriteStyle.Common, EFrontSprite.Miss, 2.0f, -1.0f, "BattleAtlas");
                return true;
            }
        }
        #endregion

        #region 伤害计算
        // isPve selects the PVE formulas and later enables the level and recommended-force
        // scaling. Any scene type not listed uses the PVP formulas.
        bool isPve = false;
        //PVE伤害计算公式
        if (LSingleton<MScene>.Instance.SceneType == ESceneType.PVE 
            || LSingleton<MScene>.Instance.SceneType == ESceneType.Story
            || LSingleton<MScene>.Instance.SceneType == ESceneType.Hunter
            || LSingleton<MScene>.Instance.SceneType == ESceneType.Team
            || LSingleton<MScene>.Instance.SceneType == ESceneType.Pata
            || LSingleton<MScene>.Instance.SceneType == ESceneType.HeroSoulStage)
        {
            isPve = true;
        }

        //pAtkPer !=0 pAtkBase!=0 物攻
        if (skillStage.pAtkPer != 0 || skillStage.pAtkBase != 0f)
        {
            // In PVE, patk is reduced by (weakatk/patk)^0.7133 and pdef by (weakdef/pdef)^0.6,
            // each floored at a tenth of its base. Example: patk 1000 and pdef 500 with both weak
            // values at 0 give atk 1000 and def 500. Since atk > def, damage = ((1000*1.2 -
            // 500)/1.2)^0.95 = 583.3^0.95, about 424.
            if (isPve)
            {
                atk = (long)((float)(attacker.FinalAttr.patk) * (1 - Mathf.Pow(((float)defender.FinalAttr.weakatk / attacker.FinalAttr.patk), 0.7133f)));
                def = (long)((float)(defender.FinalAttr.pdef) * (1 - Mathf.Pow(((float)attacker.FinalAttr.weakdef / defender.FinalAttr.pdef), 0.6f)));
                // The floor keeps the reduced value at no less than a tenth of its base. With patk
                // 1000, atk stays at least 100 even when the power term exceeds 1 and the product
                // turns negative.
                atk = atk > attacker.FinalAttr.patk / 10 ? atk : attacker.FinalAttr.patk / 10;
                def = def > defender.FinalAttr.pdef / 10 ? def : defender.FinalAttr.pdef / 10;
                // Above def, damage grows with the margin. At or below def it shrinks with the
                // square of atk/def: atk 250 against def 500 gives 0.25 * (500/6)^0.95, about 0.25
                // * 66.8, which truncates to 16.
                if (atk > def)
                    damage = (long)Mathf.Pow(((atk) * 1.2f - def) / 1.2f, 0.95f);
                else
                    damage = (long)(Mathf.Pow(((float)atk / def), 2.0f) * Mathf.Pow(def / 6f, 0.95f));
            }
            else
            {
                // In PVP, each weak value is divided by the sum of base and weak value, so the
                // ratio stays below 1, and both reductions use 0.7133. Damage is atk^2 / (atk +
                // def^1.3) * 1.1. Example: atk 1000 and def 500 give 1000000 / (1000 + 3226) *
                // 1.1, about 260.
                atk = (long)((float)(attacker.FinalAttr.patk) * (1 - Mathf.Pow(((float)defender.FinalAttr.weakatk / (attacker.FinalAttr.patk + defender.FinalAttr.weakatk)), 0.7133f)));
                def = (long)((float)(defender.FinalAttr.pdef) * (1 - Mathf.Pow(((float)attacker.FinalAttr.weakdef / (defender.FinalAttr.pdef + attacker.FinalAttr.weakdef)), 0.7133f)));
                atk = atk > attacker.FinalAttr.patk / 10 ? atk : attacker.FinalAttr.patk / 10;
                def = def > defender.FinalAttr.pdef / 10 ? def : defender.FinalAttr.pdef / 10;
                if (atk > def)
                    damage = (long)((Mathf.Pow(((float)atk), 2) / (atk + Mathf.Pow(((float)def), 1.3f)) * 1.1f));
                else
                    damage = (long)((Mathf.Pow(((float)atk), 2) / (atk + Mathf.Pow(((float)def), 1.3f)) * 1.1f));
            }

            // The stage scales the formula result by pAtkPer and adds pAtkBase. The long cast
            // truncates toward zero, and a zero or negative result adds nothing to hurt.
            damage = (long)(damage * skillStage.pAtkPer + skillStage.pAtkBase);
            if (damage > 0)
                hurt += (uint)damage;
        }

        //mAtkPer !=0 mAtkBase !=0 魔攻
        if (skillStage.mAtkPer != 0 || skillStage.mAtkBase != 0f)
        {
            // PVE magic has the same shape as PVE physical but uses matk and mdef and multiplies
            // by 1.2. With 1000 against 500 that is about 424 * 1.2 = 509.
            if (isPve)
            {
                atk = (long)((float)(attacker.FinalAttr.matk) * (1 - Mathf.Pow(((float)defender.FinalAttr.weakatk / attacker.FinalAttr.matk), 0.7133f)));
                def = (long)((float)(defender.FinalAttr.mdef) * (1 - Mathf.Pow(((float)attacker.FinalAttr.weakdef / defender.FinalAttr.mdef), 0.6f)));
                atk = atk > attacker.FinalAttr.matk / 10 ? atk : attacker.FinalAttr.matk / 10;
                def = def > defender.FinalAttr.mdef / 10 ? def : defender.FinalAttr.mdef / 10;

                if (atk > def)
                    damage = (long)(Mathf.Pow(((atk) * 1.2f - def) / 1.2f, 0.95f) * 1.2);
                else
                    damage = (long)(Mathf.Pow(((float)atk / def), 2.0f) * Mathf.Pow(def / 6f, 0.95f) * 1.2);

            }
            else
            {             
                // PVP magic uses the same reductions as PVP physical, but damage = atk^1.8 /
                // (atk^0.85 + def^1.3) * 3.8. For 1000 against 500 that is 251189 / (355 + 3226) *
                // 3.8, about 266.
                atk = (long)((float)(attacker.FinalAttr.matk) * (1 - Mathf.Pow(((float)defender.FinalAttr.weakatk / (attacker.FinalAttr.matk + defender.FinalAttr.weakatk)), 0.7133f)));
                def = (long)((float)(defender.FinalAttr.mdef) * (1 - Mathf.Pow(((float)attacker.FinalAttr.weakdef / (defender.FinalAttr.mdef + attacker.FinalAttr.weakdef)), 0.7133f)));
                atk = atk > attacker.FinalAttr.matk / 10 ? atk : attacker.FinalAttr.matk / 10;
                def = def > defender.FinalAttr.mdef / 10 ? def : defender.FinalAttr.mdef / 10;

                if (atk > def)
                    damage = (long)((Mathf.Pow(((float)atk), 1.8f) / (Mathf.Pow(((float)atk), 0.85f) + Mathf.Pow(((float)def), 1.3f))) * 3.8f);
                else
                    damage = (long)((Mathf.Pow(((float)atk), 1.8f) / (Mathf.Pow(((float)atk), 0.85f) + Mathf.Pow(((float)def), 1.3f))) * 3.8f);
            }

            // A stage with both physical and magic settings adds both parts into hurt.
            damage = (long)(damage * skillStage.mAtkPer + skillStage.mAtkBase);
            if (damage > 0)
                hurt += (uint)damage;
        }
        #endregion

        #region 会心判断
        bool isCrit = false;
        if (skillStage.HitSet(SkillHitSet.Crit))
        {
            //两位小数精确到0.01%
            if (attacker.FinalAttr.crit > defender.FinalAttr.parry)
            {
                // When crit exceeds parry, each point of difference counts 0.01. A difference of
                // 100 gives (1 + 1)^0.7 * 1000, about 1624.
                crit = (uint)((Mathf.Pow(((attacker.FinalAttr.crit - defender.FinalAttr.parry) * 0.01f) + 1, 0.7f)) * 1000);
            }
            else
            {
                // Otherwise the difference is scaled by 0.001 instead of 0.01.
                crit = (uint)((Mathf.Pow(((attacker.FinalAttr.crit - defender.FinalAttr.parry) * 0.001f) + 1, 0.7f)) * 1000);
            }

            // The chance passed to RandomProb is held to 500..5000, so a computed 1624 passes
            // unchanged, 6000 becomes 5000 and 300 becomes 500.
            if (crit > 5000)
            {
                crit = 5000;
            }
            else if (crit < 500)
            {
                crit = 500;
            }
            if (attacker.RandomProb(crit))
            {
                isCrit = true;
                // A crit multiplies the combined physical and magic hurt by 1.5 and truncates, so
                // 933 becomes 1399.
                hurt = (uint)(hurt * 1.5f);
            }
        }
        #endregion

        #region 伤害加成
        //伤害加上各种加成
        if (isPve && LSingleton<MScene>.Instance.SceneType != ESceneType.Pata)
        {
            // In PVE scenes other than Pata, a monster hitting a higher-level target loses 5% per
            // level of gap, never below half. A gap of 4 gives 0.8; a gap of 12 gives 0.4, which
            // is raised to 0.5.
            if (attacker.type == ActorType.Monster)
            {
                if (defender.level > attacker.level)
                {
                    float t = 1.0f - (float)(defender.level - attacker.level) * 0.05f;
                    t = t > 0.5f ? t : 0.5f;
                    hurt = (uint)(hurt * t);
                    // When the current stage's recommended force exceeds the monster's combat
                    // value, hurt is also scaled by the Cost_Attack value divided by 1000. A value
                    // of 800 would scale hurt by 0.8.
                    ECsvInstance csvInstance = LSingleton<MCsv>.Instance.Get<ECsvInstance>(LSingleton<MBattleChoose>.Instance.CurrentStageId);
                    if (csvInstance != null && csvInstance.recommand_force > attacker.combat)
                    {
                        hurt = (uint)(hurt * LSingleton<MCsv>.Instance.Cost(MCsv.Cost_Attack) * 0.001f);
                    }
                }
            }
            // A Role-type defender gets the same stage check against its own combat value, using
            // Cost_Defend. This applies whatever type the attacker is.
            if (defender.type == ActorType.Role)
            {
                ECsvInstance csvInstance = LSingleton<MCsv>.Instance.Get<ECsvInstance>(LSingleton<MBattleChoose>.Instance.CurrentStageId);
                if (csvInstance != null)
                {
                    if (csvInstance.recommand_force > defender.combat)
                    {
                        hurt = (uint)(hurt * LSingleton<MCsv>.Instance.Cost(MCsv.Cost_Defend) * 0.001f);
                    }
                }
            }
        }
        #endregion

        #region 触发器
        // hurtEx starts from the scaled hurt and adds each trigger's hurtEx. All four checks
        // receive the pre-trigger hurt, not the running total. For the two Hit checks the defender
        // is passed first and the attacker second.
        hurtEx = hurt;
        var buffResult = LSingleton<CBuff>.Instance.TriggerCheck(BuffCheckSet.PreAttack, attacker, defender, skillStage, hurt);
        hurtEx += buffResult.hurtEx;
        buffResult = LSingleton<CBuff>.Instance.TriggerCheck(BuffCheckSet.PreHit, defender, attacker, skillStage, hurt);
        hurtEx += buffResult.hurtEx;
        // A PreHit result of DispelSkill ends the hit here and returns true. The Post checks,
        // floating number, hp change, reaction and hit buffs are all skipped.
        if(buffResult.effect == BuffEffect.DispelSkill)
        {
            return true;
        }
        buffResult = LSingleton<CBuff>.Instance.TriggerCheck(BuffCheckSet.PostAttack, attacker, defender, skillStage, hurt);
        hurtEx += buffResult.hurtEx;
        buffResult = LSingleton<CBuff>.Instance.TriggerCheck(BuffCheckSet.PostHit, defender, attacker, skillStage, hurt);
        hurtEx += buffResult.hurtEx;

        // A hurtEx above 1 becomes the final hurt. Otherwise, including exactly 1 or a negative
        // total, same-camp hits deal 0 and other hits deal 1.
        if (hurtEx > 1)
        {
            hurt = (uint)hurtEx;
        }
        else
        {
            if (attacker.camp == defender.camp)
            {
                hurt = 0;
            }
            else
            {
                hurt = 1;
            }
        }
        #endregion

        #region 飘字       

        // The text uses the IHurt style when the defender shares the local role's camp and Hurt
        // otherwise, with the Crit sprite on a crit. Zero hurt or a missing transform shows
        // nothing.
        EFrontSprite crtSprite = EFrontSprite.None;
        if (isCrit) crtSprite = EFrontSprite.Crit;
        EFontSpriteStyle fontStyle = EFontSpriteStyle.Hurt;
        if (defender.camp == LSingleton<MRole>.Instance.eRole.camp) fontStyle = EFontSpriteStyle.IHurt;
        if (defender.xform != null && hurt != 0)
        {
            UIFlyFont.PlayFlyFontOneShot(defender.xform.position, hurt.ToString(), fontStyle, crtSprite, 2.0f, -1.0f, "BattleAtlas");
        }
        #endregion

        #region 受击动画

        var hitAnim = skillStage.hitAnim;
        bool isCut = false;

        var hitFx = skillStage.hitFx;
        
        // Local hp drops only when MBattle says this pair needs a message and the fight is not
        // over, and it never goes below 1 here. Hp 300 hit for 500 is left at 1; the kill comes
        // from HurtInfos when the server sends hp 0.
        if (LSingleton<MBattle>.Instance.NeedSendMsg(attacker, defender) && !fightIsOver)
        {
            if (defender.FinalAttr.hp > hurt)
            {
                defender.FinalAttr.hp -= hurt;
            }            
            else
            {
                defender.FinalAttr.hp = 1;
            }
        }

        // Only hits whose attacker MBattle reports as the role add to combo. Past 9999 each hit
        // logs an error, but the count keeps rising and is still shown.
        if (LSingleton<MBattle>.Instance.IsRole(attacker.id))
        {
            attacker.combo += 1;
            if (attacker.combo > 9999)
            {
                LUtil.LogError(attacker.id + " combo out range:" + attacker.combo);
            }
            UIBattle.Instance.showCombo(attacker.combo);
        }

        // During a boss cut, once the cut boss is flagged, the hit stops after damage and combo.
        // Reaction, shake, AI delay, effects, sounds and hit buffs are skipped.
        if (LSingleton<CCutBoss>.Instance.IsCutBossState && LSingleton<CCutBoss>.Instance.IsCutBoss)
        {
            return true;
        }

        // p supplies the skill priority. It is compared with the defender's running skill and
        // stored as the defender's hit priority.
        ECsvSkill p = LSingleton<MCsv>.Instance.Get<ECsvSkill>(skillStage.fid);
        bool isHit = true;
        // Qualifying, real-time and guild-war battles get no hit reaction. Elsewhere a reaction is
        // blocked by GodArmor, by SuperArmor without the attacker's BreakArmor, by remaining
        // invincibility, or by an UnBreak stage.
        if (LSingleton<MBattle>.Instance.IsQualifying || LSingleton<MBattle>.Instance.IsRealTime || LSingleton<MBattle>.Instance.IsGuildwar)
        {
            isHit = false;
        }
        else if (defender.IsBuffState(CsvKey.GodArmor) || (defender.IsBuffState(CsvKey.SuperArmor) && !attacker.IsBuffState(CsvKey.BreakArmor)))
        {
            isHit = false;
        }
        else if (defender.invincibility > 0.0f)
        {
            isHit = false;
        }
        else if (defender.eSkill.TheSkillStage != null)
        {
            if (defender.eSkill.TheSkillStage.ActSet(SkillActSet.UnBreak))
            {
                isHit = false;
            }
            else
            {
                // A defender running a skill of equal or higher priority keeps casting: priority 3
                // against 3 gives no reaction, while 4 against 3 interrupts. Without skill info
                // hitP stays 0, so any positive priority interrupts.
                uint hitP = 0;
                if (defender.eSkill.TheSkillInfo != null)
                {
                    hitP = defender.eSkill.TheSkillInfo.skill.priority;
                }
                if (p.priority <= hitP)
                {
                    isHit = false;
                }
            }
        }
        if (isHit || isCut)
        {
            // dist is the knock-back passed to SetHit. A Stand buff skips the per-kind handling
            // below but keeps dist.
            float dist = skillStage.hitDist;
            if(!defender.IsBuffState(CsvKey.Stand))
            {
                // Push keeps the stage's hitAnim and hitDist as they are.
                if (skillStage.hitKind == SkillHitKind.Push){}
                else if (skillStage.hitKind == SkillHitKind.Drag)
                {
                    // Drag pulls the defender toward the trigger for the time left in the stage's
                    // hit duration. It stops 1.5 units short and moves at most castVel times that
                    // time. Example: 6 units away, castVel 10 and 0.2 s left give min(4.5, 2) = 2
                    // units.
                    float time = skillStage.hitDura - (Time.time - trigger.startTime);
                    Vector3 vec = trigger.xform.position - defender.xform.position;
                    float d = vec.magnitude - 1.5f;
                    d = d > 0 ? d : 0;
                    float dd = skillStage.castVel * time;
                    d = dd > d ? d : dd;
                    Vector3 go = defender.xform.position + vec.normalized * d;
                    defender.ctrl.ForceMove(go, skillStage.castVel, time);
                    // The drag has already moved the defender, so SetHit adds no knock-back.
                    dist = 0;
                }
                else
                {
                    // For other kinds, a defender that is not the attacker's last target gets a
                    // random variant. Integer Random.Range excludes its maximum, so 1..3 becomes 1
                    // or 2, and any value above 3 becomes 4.
                    if (hitAnim > 0 && attacker.ctrl.lastTarget != defender)
                    {
                        if (hitAnim <= 3)
                        {
                            hitAnim = UnityEngine.Random.Range(1, 3);
                        }
                        else
                        {
                            hitAnim = UnityEngine.Random.Range(4, 5);
                        }
                    }
                }
            }
            // A cut hit maps 5 to 4 and 0 to 1, the same mapping HurtInfos uses for deaths. A
            // defender marked needCut then gets no SetHit at all.
            if (isCut)
            {
                if (hitAnim == 5)
                {
                    hitAnim = 4;
                }
                else if (hitAnim == 0)
                {
                    hitAnim = 1;
                }
                if (defender.needCut)
                {
                    return true;
                }
            }
            // Reactions above 1 first turn the defender toward the trigger's position.
            if (hitAnim > 1)
            {
                defender.ctrl.SetLookAt(trigger.xform.position);
            }
            defender.ctrl.SetHit(hitAnim, dist, isCut);
            // hitPriority only rises here, so it keeps the highest priority that has hit the
            // defender.
            if (defender.ctrl.hitPriority < p.priority)
            {
                defender.ctrl.hitPriority = p.priority;
            }
        }

        // The camera shakes only when the role is the attacker or the defender.
        if (LSingleton<MBattle>.Instance.IsRole(attacker.id) || LSingleton<MBattle>.Instance.IsRole(defender.id))
        {
            LSingleton<MRole>.Instance.camera.StartShake(skillStage.hitCamera);
        }

        // Each hit adds to the defender's AI hit count and pushes back its think and skill timers
        // by the values in its AI table row.
        ECsvAI ca = LSingleton<MCsv>.Instance.Get<ECsvAI>(defender.aiId);
        defender.aiHit++;
        defender.aiThinkTime += ca.thinkHit;
        defender.aiSkillTime += ca.skillHit;

        //高亮受击
        if (!isCut && hurt != 0)
        {
            defender.ctrl.StartHighLight();
        }

        //hitFx高亮截取效果
        if (hitFx != 0)
        {
            if (SConfig.IsFightFx)
            AssetManager<FxManager>.Instance.BeHit(hitFx, trigger.xform.position, defender);
        }

        //hitSound 受击音效
        if (skillStage.hitSound != 0 && hurt != 0)
        {
            LSingleton<CAudio>.Instance.PlayVoice(skillStage.hitSound);
        }

        if (defender.hitcv != 0 && hurt != 0)
        {
            LSingleton<CAudio>.Instance.PlayVoice((uint)defender.hitcv);
        }

        // Every on-hit buff of the stage is added to the defender with the attacker as source and
        // the final hurt, even when hurt is 0.
        for (int i = 0; i < skillStage.hitBuffs.Count; i++)
        {
            LSingleton<CBuff>.Instance.Add(skillStage.hitBuffs[i], defender, attacker, skillStage, hurt); 
        }
        return true;
        #endregion
    }

    #region 瞬时打击
    /// <summary>
    /// Asks the server to resolve a hit. The caster and each target carry the index chosen by the
    /// caller, and targets carry their ground position, with PVector2.y holding world z. The reply
    /// arrives as a HurtInfosMsg in OnHurtInfos.
    /// </summary>
    public void ReqCalcHurt(EActor eActor, ECsvSkillStage skillStage, uint timeSeed, uint index, Dictionary<uint, UISkillTrigger.HitInfo> Id2Info)
    {
        CalcHurtReq req = new CalcHurtReq();
        req.skill_id = skillStage.fid;
        req.skill_stage_id = skillStage.id;
        req.seed = timeSeed;       

        #region caster
        PHurtInfo info = new PHurtInfo();
        info.id = eActor.id;
        info.index = index;        

        req.caster = info;
        #endregion

        #region hurt_infos
        // Keys of Id2Info are the target actor ids, so each target is sent at most once.
        foreach (var pair in Id2Info)
        {
            info = new PHurtInfo();
            info.id = pair.Key;
            info.index = pair.Value.index;

            PVector2 vec2 = new PVector2();
            vec2.x = pair.Value.pos.x;
            vec2.y = pair.Value.pos.z;
            info.pos = vec2;

            req.hurt_infos.Add(info);
        }
        #endregion
        LSingleton<CGateServer>.Instance.RequestT<CalcHurtReq>(req, SMsgDefine.REQ_Fight_CalcHurt);
    }

    /// <summary>
    /// Applies the caster's own entry first when its id is nonzero, then each target entry. Each
    /// goes through HurtInfos with the whole message for context.
    /// </summary>
    public void OnHurtInfos(byte[] msgByte)
    {
        HurtInfosMsg msg = ProtobufNet.Deserialize<HurtInfosMsg>(msgByte);
        if (msg.caster.id != 0)
        {
            HurtInfos(msg.caster, msg);
        }
        foreach (PHurtInfo info in msg.hurt_infos)
        {
            HurtInfos(info, msg);
        }
    }
    /// <summary>
    /// Makes only the first needCut death in a battle queue the cut-scene. InitContext clears it.
    /// </summary>
    private bool bossIsDie = false;
    /// <summary>
    /// Copies the server's hp, mp and sp onto the actor and reacts to a death or a hurt. Ids not in
    /// the scene are logged and skipped.
    /// </summary>
    public void HurtInfos(PHurtInfo info, HurtInfosMsg msg)
    {
        EActor eActor = LSingleton<MScene>.Instance.Get(info.id);
        if (eActor == null)
        {
            LUtil.LogWarning(Time.time + " OnHurtInfos error! Id:" + info.id + " hasn't exist! from" + msg.caster.id);
            return;
        }
        // When there is a caster, an entry with a nonzero index and nonzero hp is dropped if its
        // index is older than the actor's mIndex, so a late reply cannot overwrite newer state.
        // Death entries (hp 0) are not filtered this way.
        if (msg.caster.id != 0 && info.index != 0 && info.hp != 0)
        {
            if (info.index < eActor.mIndex)
            {
                return;
            }
        }        
        // Hp 0 is a death. Buffs and extra skill effects are cleared and the running skill is
        // cancelled. A final hit reaction plays if the actor is not yet dead, then SetDie runs.
        if (info.hp == 0)
        {
            eActor.eBuff.Clear();
            eActor.avatar.ClearExSkillFx();
            if (eActor.ctrl != null)
            {
                eActor.ctrl.CancelSkill();
                if (!eActor.ctrl.IsDie)
                {
                    ECsvSkillStage skillStage = LSingleton<MCsv>.Instance.Get<ECsvSkillStage>(msg.skill_stage_id);
                    // Reaction 4 is the default when the stage id is unknown. As in DamageCalcula,
                    // 5 becomes 4 and 0 becomes 1, and the cut flag is passed as true.
                    int hitanim = 4;
                    if (skillStage != null)
                    {
                        hitanim = skillStage.hitAnim;
                    }
                    if (hitanim == 5)
                    {
                        hitanim = 4;
                    }
                    else if (hitanim == 0)
                    {
                        hitanim = 1;
                    }
                    eActor.ctrl.SetHit(hitanim, 0, true);
                }
                eActor.ctrl.SetDie();
            }
            // The first needCut actor to die queues the boss cut-scene and returns at once. Its
            // hp, mp and sp are not copied and no NpcDie trigger fires.
            if (eActor.needCut && !bossIsDie)
            {
                exEventQueue.EnQueue(ExtraEventQueue.EEType.CutBoss, eActor);
                LSingleton<CCommon>.Instance.CatchPlayerAction(CCommon.Player_Action.Kill_Boss, (int)eActor.id, -1);
                bossIsDie = true;
                return;
            }
            ESceneType stageType = LSingleton<MScene>.Instance.SceneType;
            if (eActor.type == ActorType.Role)
            {
                // A role death outside qualifying and Pata darkens the screen and, where the mode
                // uses one, starts a 30 s die countdown. It queues the relive screen once per
                // death, except in guild war, and pauses PVE AI. OnRelive or InitContext clears
                // roleIsDie.
                if (!LSingleton<MBattle>.Instance.IsQualifying
                    && !LSingleton<MBattle>.Instance.IsPata)
                {
                    UIDarkScene.Instance.Show(false);
                    if (LSingleton<MBattle>.Instance.IsNeedDieCD) LSingleton<MBattle>.Instance.dieCD = 30f;
                    if (!roleIsDie)
                    {
                        if(LSingleton<MScene>.Instance.SceneType != ESceneType.GuildWar) exEventQueue.EnQueue(ExtraEventQueue.EEType.Relive, null);
                        roleIsDie = true;
                    }                    
                    if (LSingleton<MBattle>.Instance.IsPVE)
                    {
                        LSingleton<CAI>.Instance.Pause(true);
                    }
                }
            }
            else if (eActor.type == ActorType.Player)
            {
                // A Player or Hero death records partner relive info when the mode uses a die
                // countdown, then refreshes the battle UI.
                if (LSingleton<MBattle>.Instance.IsNeedDieCD) LSingleton<MPartnerReliveInfo>.Instance.SetReliveInfo();
                UIBattle.Instance.Refresh();
            }
            else if (eActor.type == ActorType.Hero)
            {
                if (LSingleton<MBattle>.Instance.IsNeedDieCD) LSingleton<MPartnerReliveInfo>.Instance.SetReliveInfo();
                UIBattle.Instance.Refresh();
            }
            else if (eActor.type == ActorType.Monster)
            {
                // A monster death advances monster-kill task progress and starts the delayed
                // disappearance unless the monster is a cut boss. Call and MovieNpc actors also
                // disappear after a delay.
                LSingleton<CTask>.Instance.ChangeProgress(ETaskNumType.Monster, (int)eActor.actorId);
                if (eActor.ctrl != null && !eActor.needCut)
                {
                    eActor.ctrl.StartCoroutine("DelayDisappear");
                }
            }
            else if (eActor.type == ActorType.Call)
            {
                if (eActor.ctrl != null)
                {
                    eActor.ctrl.StartCoroutine("DelayDisappear");
                }
            }
            else if (eActor.type == ActorType.MovieNpc)
            {
                if (eActor.ctrl != null)
                {
                    eActor.ctrl.StartCoroutine("DelayDisappear");
                }
            }
            
            // Fires for every death except the first cut boss, which returned above.
            LSingleton<CTrigger>.Instance.Trigger(ETriggerType.NpcDie, (int)eActor.actorId);
        }
        else
        {
            //受击
            //UI
            if (eActor.type == ActorType.Role)
            {
                // Hurt triggers get hp as a whole percentage of hpmax: 250 of 1000 gives 25. Role
                // hurt is keyed by the current zone, other actors by actorId.
                int hp = (int)((((float)info.hp / eActor.FinalAttr.hpmax)) * 100);
                LSingleton<CTrigger>.Instance.Trigger(ETriggerType.RoleHurt, (int)UIBattleDoorCtrl.Instance.CurrentZoneId, hp);
            }
            else
            {
                LSingleton<CTrigger>.Instance.Trigger(ETriggerType.NpcHurt, (int)eActor.actorId);
                int hp = (int)((((float)info.hp / eActor.FinalAttr.hpmax)) * 100);
                LSingleton<CTrigger>.Instance.Trigger(ETriggerType.NpcHpLT, (int)eActor.actorId, hp);
            }


            // Local hp of 0 while the server reports hp above 0 means the actor is back. Its
            // relive animation plays and its hp bar is shown again.
            if (eActor.FinalAttr.hp == 0)
            {
                if (eActor.ctrl != null)
                {
                    eActor.ctrl.PlayRelive();
                }
                if (eActor.hpBar != null)
                {
                    eActor.hpBar.enabled = true;
                }
            }
        }
        // The server's values replace the local ones, which corrects the provisional drop made in
        // DamageCalcula.
        eActor.FinalAttr.hp = info.hp;

        eActor.FinalAttr.mp = info.mp;

        eActor.FinalAttr.sp = info.sp;

        #region  可选UI
        // Actors that need UI refresh update the battle UI. Other actors, if they are Boss or
        // Elite monsters, fire blood triggers with hp as a 0..1 fraction.
        if (LSingleton<MBattle>.Instance.NeedRefreshUI(info.id))
        {
            UIBattle.Instance.Refresh();
        }
        else if (eActor.type == ActorType.Monster)
        {
            if (eActor.rank == ActorRank.Boss)
            {
                LSingleton<CTrigger>.Instance.Trigger(ETriggerType.BossBlood, (int)eActor.actorId, (float)eActor.FinalAttr.hp / eActor.FinalAttr.hpmax);
            }
            if(eActor.rank == ActorRank.Elite)
            {
                LSingleton<CTrigger>.Instance.Trigger(ETriggerType.EliteMonsterBlood, (int)eActor.actorId, (float)eActor.FinalAttr.hp / eActor.FinalAttr.hpmax);
            }
        }
        #endregion
    }
    #endregion

    #region 移动
    /// <summary>
    /// Sends start and destination on the ground plane (world x and z). OnMove rebuilds the height
    /// from the terrain.
    /// </summary>
    public void ReqMove(EActor eActor, Vector3 dest)
    {
        PVector2 start = new PVector2();
        start.x = eActor.xform.position.x;
        start.y = eActor.xform.position.z;

        PVector2 end = new PVector2();
        end.x = dest.x;
        end.y = dest.z;

        MoveReq req = new MoveReq();
        req.id = eActor.id;
        req.startPos = start;
        req.endPos = end;

        LSingleton<CGateServer>.Instance.RequestT<MoveReq>(req, SMsgDefine.REQ_Fight_Move);
    }

    /// <summary>
    /// Heights come from the terrain under each point. An actor without a controller only records
    /// the destination.
    /// </summary>
    public void OnMove(byte[] msgByte)
    {
        MoveMsg msg = ProtobufNet.Deserialize<MoveMsg>(msgByte);

        EActor eActor = LSingleton<MScene>.Instance.Get(msg.id);
        if (eActor == null)
            return;

        Vector3 start = new Vector3(msg.startPos.x, 0, msg.startPos.y);
        start.y = LSingleton<MScene>.Instance.GetTerrainHeight(start, 0);

        Vector3 end = new Vector3(msg.endPos.x, 0, msg.endPos.y);
        end.y = LSingleton<MScene>.Instance.GetTerrainHeight(end, 0);

        if (eActor.ctrl == null)
        {
            eActor.desPos = end;
        }
        else
        {
            // Other actors are snapped to the server start when more than 2.5 units away, then run
            // to the end. Actors with NeedRefreshUI true only get a correction beyond 5 units and
            // no movement.
            if (!LSingleton<MBattle>.Instance.NeedRefreshUI(eActor.id))
            {
                if ((eActor.xform.position - start).magnitude > 2.5f)
                {
                    eActor.xform.position = start;
                }

                
                
                eActor.ctrl.StartMoveTo(end, IMove.Run, null,false);
            }
            else
            {
                if ((eActor.xform.position - start).magnitude > 5.0f)
                {
                    eActor.xform.position = start;
                }

            }
        }
    }
    #endregion

    #region 瞬移

    /// <summary>
    /// Uses the same ground-plane packing as ReqMove, with a single target position.
    /// </summary>
    public void ReqBlink(EActor eActor, Vector3 dest)
    {
        PVector2 vec2 = new PVector2();
        vec2.x = dest.x;
        vec2.y = dest.z;

        BlinkReq req = new BlinkReq();
        req.id = eActor.id;
        req.pos = vec2;

        LSingleton<CGateServer>.Instance.RequestT<BlinkReq>(req, SMsgDefine.REQ_Fight_Move);
    }

    /// <summary>
    /// Places the actor on the terrain at the given point. Actors with NeedRefreshUI true are left
    /// where they are.
    /// </summary>
    public void OnBlink(byte[] msgByte)
    {
        BlinkMsg msg = ProtobufNet.Deserialize<BlinkMsg>(msgByte);

        EActor eActor = LSingleton<MScene>.Instance.Get(msg.id);
        if (eActor == null)
            return;

        //可选UI
        if (LSingleton<MBattle>.Instance.NeedRefreshUI(eActor.id))
        {
            return;
        }

        Vector3 start = new Vector3(msg.pos.x, 0, msg.pos.y);
        start.y = LSingleton<MScene>.Instance.GetTerrainHeight(start, 0);
        eActor.xform.position = start;
    }
    #endregion

    #region 技人击模型
    /// <summary>
    /// Sends the actor's current mIndex, the value HurtInfos compares later replies against.
    /// </summary>
    public void ReqCalcBuff(EActor eActor, uint buffId)
    {
        CalcBuffReq req = new CalcBuffReq();
        req.objId = eActor.id;
        req.buffId = buffId;
        req.index = eActor.mIndex;

        LSingleton<CGateServer>.Instance.RequestT<CalcBuffReq>(req, SMsgDefine.REQ_Fight_CalcBuff);
    }

    /// <summary>
    /// Requests a fixed list of four buff ids through ReqAddBuff.
    /// </summary>
    public void ReqAddArenaBuff(EActor eActor)
    {
        List<uint> ids = new List<uint> { 40009, 40010, 40011, 40012 };
        ReqAddBuff(eActor, ids);
    }
    /// <summary>
    /// Requests a single fixed buff id through ReqAddBuff.
    /// </summary>
    public void ReqAddSoulstageBuff(EActor eActor)
    {
        List<uint> ids = new List<uint> { 560100 };
        ReqAddBuff(eActor, ids);
    }
    /// <summary>
    /// An empty list sends nothing. Otherwise the request goes out, and each buff is also added
    /// locally at once, with the actor as both target and source, without waiting for a reply.
    /// </summary>
    public void ReqAddBuff(EActor eActor, List<uint> buffIds)
    {
        if (buffIds.Count <= 0)
            return;

        AddBuffReq req = new AddBuffReq();
        req.id = eActor.id;
        req.buff_ids.AddRange(buffIds);

        LSingleton<CGateServer>.Instance.RequestT<AddBuffReq>(req, SMsgDefine.REQ_Fight_AddBuff);
        foreach (uint id2 in buffIds)
        {
            LSingleton<CBuff>.Instance.Add(id2, eActor, eActor);
        }
    }

    public void ReqDelBuff(EActor eActor, uint buffId)
    {
        DelBuffReq req = new DelBuffReq();
        req.objId = eActor.id;
        req.buffId = buffId;

        LSingleton<CGateServer>.Instance.RequestT<DelBuffReq>(req, SMsgDefine.REQ_Fight_DelBuff);
    }
    #endregion

    #region 释放技能
    /// <summary>
    /// Position and direction are flattened to x and z. Real-time battles also send the caster's
    /// current location.
    /// </summary>
    public void ReqUseSkill(uint skillId, EActor eActor, Vector3 pos, Vector3 dir)
    {
        UseSkillReq req = new UseSkillReq();
        req.skill_id = skillId;
        req.id = eActor.id;

        PVector2 vec2 = new PVector2();
        vec2.x = pos.x;
        vec2.y = pos.z;
        req.pos = vec2;

        vec2 = new PVector2();
        vec2.x = dir.x;
        vec2.y = dir.z;
        req.dir = vec2;

        //快速赛上行兼容
        if (LSingleton<MBattle>.Instance.IsRealTime)
        {
            vec2 = new PVector2();
            vec2.x = eActor.xform.position.x;
            vec2.y = eActor.xform.position.z;
            req.loc = vec2;
        }

        LSingleton<CGateServer>.Instance.RequestT<UseSkillReq>(req, SMsgDefine.REQ_Fight_UseSkill);
    }

    /// <summary>
    /// Replays a cast reported by the server. Actors with NeedRefreshUI true are skipped. A missing
    /// position or direction falls back to the actor's current position and facing, and a given
    /// position has y set to 0.
    /// </summary>
    public void OnUseSkill(byte[] msgByte)
    {
        UseSkillMsg msg = ProtobufNet.Deserialize<UseSkillMsg>(msgByte);
        if (LSingleton<MBattle>.Instance.NeedRefreshUI(msg.id))
            return;

        EActor eActor = LSingleton<MScene>.Instance.Get(msg.id);
        if (eActor == null || eActor.ctrl == null)
        {
            LUtil.Log("error! id:" + msg.id + " hasn't exist!");
            return;
        }
        Vector3 position = eActor.xform.position;
        if (msg.pos != null)
        {
            position = new Vector3(msg.pos.x, 0, msg.pos.y);
        }
        Vector3 dir = eActor.xform.forward;
        if (msg.dir != null)
        {
            dir = new Vector3(msg.dir.x, 0, msg.dir.y);
        }
        eActor.ctrl.Fire(msg.skill_id, position, dir, false);
    }
    #endregion

    #region 召唤
    /// <summary>
    /// Replaces the owner's pending summon ids. If a summon position is already recorded, the ids
    /// are activated on the server and spawned there, then both are reset. Otherwise they wait for
    /// callPos, since exactly Vector3.zero counts as unset.
    /// </summary>
    public void OnCallMonsterIds(byte[] msgByte)
    {
        CallMonsterIdsMsg msg = ProtobufNet.Deserialize<CallMonsterIdsMsg>(msgByte);
        EActor eActor = LSingleton<MScene>.Instance.Get(msg.owner_id);
        if (eActor == null)
        {
            LUtil.Log("OnOutSight error!objId:" + msg.owner_id + " hasn't exist!");
            return;
        }
        eActor.ctrl.callIds.Clear();
        eActor.ctrl.callIds.AddRange(msg.ids);
        if (eActor.ctrl.callPos != Vector3.zero)
        {
            LSingleton<CFight>.Instance.ReqCallMonsterEnter(eActor.id, eActor.ctrl.callIds);
            LSingleton<CScene>.Instance.InitCallMonster(msg.actor_id, eActor.ctrl.callIds, eActor.ctrl.callPos, eActor);
            eActor.ctrl.callPos = Vector3.zero;
            eActor.ctrl.callIds.Clear();
        }
    }
    /// <summary>
    /// The server's answer comes back through OnCallMonsterEnter.
    /// </summary>
    public void ReqCallMonsterEnter(uint ownerId, List<uint> objIds)
    {
        CallMonsterEnterReq req = new CallMonsterEnterReq();
        req.owner_id = ownerId;
        req.ids.AddRange(objIds);
        LSingleton<CGateServer>.Instance.RequestT<CallMonsterEnterReq>(req, SMsgDefine.REQ_Fight_CallEnter);
    }
    /// <summary>
    /// Marks each listed summon active. Ids not in the scene are logged and skipped.
    /// </summary>
    public void OnCallMonsterEnter(byte[] msgByte)
    {
        CallMonsterEnterMsg msg = ProtobufNet.Deserialize<CallMonsterEnterMsg>(msgByte);
        foreach (uint objId in msg.ids)
        {
            EActor eActor = LSingleton<MScene>.Instance.Get(objId);
            if (eActor == null)
            {
                LUtil.Log("error!objId:" + objId + " hasn't exist!");
                continue;
            }
            eActor.isActive = true;
        }
    }
    #endregion

    #region 变身
    public void ReqUseSkillDeform(uint id)
    {
        UseSkillDeformReq req = new UseSkillDeformReq();
        req.id = id;

        LSingleton<CGateServer>.Instance.RequestT<UseSkillDeformReq>(req, SMsgDefine.REQ_Fight_UseSkillDeform);
    }

    /// <summary>
    /// Turns the actor into the actor table row sent by the server. Attributes, avatar, attack and
    /// skills are reloaded from that row before the model is rebuilt, so the rebuild sees the new
    /// data.
    /// </summary>
    public void OnUseSkillDeform(byte[] msgByte)
    {
        UseSkillDeformMsg msg = ProtobufNet.Deserialize<UseSkillDeformMsg>(msgByte);
        EActor eActor = LSingleton<MScene>.Instance.Get(msg.actor.id);
        if (eActor == null)
        {
            LUtil.Log("error!objId:" + msg.actor.id + " hasn't exist!");
            return;
        }


        ECsvActor ec = LSingleton<MCsv>.Instance.Get<ECsvActor>(msg.actor.actor_id);

        LSingleton<CActor>.Instance.CsvToEActorAttr(eActor, ec);
        LSingleton<CActor>.Instance.CsvToEActorAvatar(eActor, ec);
        LSingleton<CActor>.Instance.CsvToEActorAttack(eActor, ec);
        LSingleton<CActor>.Instance.CsvToEActorSkill(eActor, ec);

        AssetManager<ActorManager>.Instance.UpdateAvatar(eActor);
    }
    #endregion

    /// <summary>
    /// Only battlefield scenes notify the server; the local game pauses or resumes in every case.
    /// </summary>
    public void ReqPause(bool state)
    {
        if (LSingleton<MScene>.Instance.IsBattleField)
        {
            PauseReq req = new PauseReq();
            req.state = state ? 1 : 0;

            LSingleton<CGateServer>.Instance.RequestT<PauseReq>(req, SMsgDefine.MSG_PAUSE_ID);
        }
        Main.Instance.SetPause(state);
    }

    /// <summary>
    /// The server's remaining battle time replaces the local one, and partner relive timers are
    /// paused.
    /// </summary>
    public void OnPause(byte[] msgByte)
    {
        PauseMsg msg = ProtobufNet.Deserialize<PauseMsg>(msgByte);
        LSingleton<MBattle>.Instance.battleTime = msg.timeRemain;
        UIBattle.Instance.RefreshTime();
        LSingleton<MPartnerReliveInfo>.Instance.pause();
    }

    /// <summary>
    /// Marks the stage running before parsing. Real-time battles take their time from the message
    /// and show effect 70, whose destroy callback finishes the start. Guild war starts its own
    /// flow.
    /// </summary>
    public void OnFightStart(byte[] msgByte)
    {
        LSingleton<MScene>.Instance.StageState = EStageState.Running;
        FightStartMsg msg = ProtobufNet.Deserialize<FightStartMsg>(msgByte);
        switch(LSingleton<MScene>.Instance.SceneType)
        {
            case ESceneType.RealTime:                
                LSingleton<MBattle>.Instance.battleTime = msg.time;
                CYDATOEx.ShowFxAtUiCenter(70, null, null, QualifyFxDestroyCallBack);
                LSingleton<CScene>.Instance.StopWaitTime();
                break;
            case ESceneType.GuildWar:
                LSingleton<CGuildWar>.Instance.BattleStart();
                break;
        }        
    }

    /// <summary>
    /// Runs when the start effect is destroyed: it enables input, unpauses AI, builds the battle UI
    /// and shows the time.
    /// </summary>
    public void QualifyFxDestroyCallBack(int instId)
    {
        Main.Instance.SetFingerActive(true);
        LSingleton<CAI>.Instance.Pause(false);
        UIBattle.Instance.CreateUI();
        UIBattle.Instance.RefreshTime();
    }

    /// <summary>
    /// Ends the fight. Local damage and relive requests stop, the battle UI is torn down, and pause
    /// and auto-fight are cleared. The battle is cleared with status 1 when ret is 1 and 2
    /// otherwise.
    /// </summary>
    public void OnResult(byte[] msgByte)
    {
        fightIsOver = true;
        UIBattle.Instance.DestoryUI();
        Main.Instance.SetPause(false);
        LSingleton<MRole>.Instance.IsAutoFight = false;
        LSingleton<MRole>.Instance.eRole.ctrl.StopMove();
        ResultMsg msg = ProtobufNet.Deserialize<ResultMsg>(msgByte);

        uint battleStatus = (uint)(msg.ret == 1 ? 1 : 2);
        LSingleton<MScene>.Instance.ClearBattle(battleStatus);

        // Success and the Exit, Dead and TimeOut failures each record a player action. Losses
        // carry codes 0, 1 and 2 in that order.
        FailReason reason = (FailReason)msg.ret;
        if (reason == FailReason.Success)
        {
            LSingleton<CCommon>.Instance.CatchPlayerAction(CCommon.Player_Action.Battle_Win, (int)LSingleton<MScene>.Instance.StageId);
        }
        else if (reason == FailReason.Exit)
        {
            LSingleton<CCommon>.Instance.CatchPlayerAction(CCommon.Player_Action.Battle_Lost, LSingleton<CStory>.Instance.StoryId, 0);
        }
        else if (reason == FailReason.Dead)
        {
            LSingleton<CCommon>.Instance.CatchPlayerAction(CCommon.Player_Action.Battle_Lost, LSingleton<CStory>.Instance.StoryId, 1);
        }
        else if (reason == FailReason.TimeOut)
        {
            LSingleton<CCommon>.Instance.CatchPlayerAction(CCommon.Player_Action.Battle_Lost, LSingleton<CStory>.Instance.StoryId, 2);
        }
        if (reason == FailReason.Success)
        {
            if (LSingleton<MScene>.Instance.SceneType == ESceneType.PVE)
            {
                // A PVE win raises the clear count of the current stage.
                MBattleChoose.StageInfo info = LSingleton<MBattleChoose>.Instance.GetStageInfo(LSingleton<MBattleChoose>.Instance.CurrentStageId);
                info.count += 1;
            }

            // Targets are copied into a new int array for MBattle.FinishTargets.
            int[] tar = new int[msg.target.Count];
            for (int i = 0; i < msg.target.Count; i++)
            {
                tar[i] = msg.target[i];
            }

            LSingleton<MBattle>.Instance.FinishTargets = tar;
            LSingleton<MBattle>.Instance.FinishExp = msg.exp;
            LSingleton<MBattle>.Instance.FinishGold = 0;
            LSingleton<MBattle>.Instance.FinishWakan = 0;
            // Qualifying stores the message's gold as FinishWakan; every other mode stores it as
            // FinishGold.
            if (LSingleton<MBattle>.Instance.IsQualifying)
                LSingleton<MBattle>.Instance.FinishWakan = msg.gold;
            else
                LSingleton<MBattle>.Instance.FinishGold = msg.gold;

            LSingleton<MBattle>.Instance.finishTime = msg.passTime;

            // Both reward maps are rebuilt from scratch. Duplicate ids are summed, so items (7, 2)
            // and (7, 3) give 5 for id 7.
            LSingleton<MBattle>.Instance.wards.Clear();
            LSingleton<MBattle>.Instance.vipWards.Clear();
            foreach (ResultMsg.Item item in msg.items)
            {
                if (LSingleton<MBattle>.Instance.wards.ContainsKey(item.id))
                {
                    LSingleton<MBattle>.Instance.wards[item.id] += (int)item.num;
                }
                else
                {
                    LSingleton<MBattle>.Instance.wards[item.id] = (int)item.num;
                }
            }
            foreach (ResultMsg.Item item in msg.vipitems)
            {
                if (LSingleton<MBattle>.Instance.vipWards.ContainsKey(item.id))
                {
                    LSingleton<MBattle>.Instance.vipWards[item.id] += (int)item.num;
                }
                else
                {
                    LSingleton<MBattle>.Instance.vipWards[item.id] = (int)item.num;
                }
            }

            // The result screen waits behind any relive screen or cut-scene already queued.
            exEventQueue.EnQueue(ExtraEventQueue.EEType.Result, null);

        }
        else if (reason == FailReason.Join)
        {
            // Join shows only a reward tip, with the item effect's description replacing {1}, and
            // queues no screen.
            if (msg.rewardId != 0)
            {
                ECsvItemEffect ec = LSingleton<MCsv>.Instance.Get<ECsvItemEffect>(msg.rewardId);
                if (ec != null)
                {
                    LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("reward_tips", null).Replace("{1}", ec.des), false);
                }
            }
        }
        else
        {
            // Any other reason is stored for the main UI, and the failure screen is queued with
            // the reward id.
            UIMain.Instance.BattleFailReason = reason;
            exEventQueue.EnQueue(ExtraEventQueue.EEType.Failed, msg.rewardId);
        }
    }

    /// <summary>
    /// Each dropped item appears 0.2 above the terrain with its item's drop effect. Unknown items
    /// are skipped, and items without a drop effect are logged and skipped.
    /// </summary>
    public void OnDropItem(byte[] msgByte)
    {
        DropItemMsg msg = ProtobufNet.Deserialize<DropItemMsg>(msgByte);

        foreach (PItem pItem in msg.items)
        {
            Vector3 pos = new Vector3(pItem.pos.x, 0, pItem.pos.y);
            pos.y = LSingleton<MScene>.Instance.GetTerrainHeight(pos, 0) + 0.2f;
            ECsvItem item = LSingleton<MCsv>.Instance.Get<ECsvItem>(pItem.item_id);
            if (item == null)
                continue;

            //掉落特效
            uint fx = item.dropFx;

            if (fx == 0)
            {
                LUtil.LogError("item.Id:" + pItem.item_id);
                continue;
            }
            else
                AssetManager<FxManager>.Instance.Drop(fx, pos, pItem);
        }
    }

    public void ReqPickItem(List<uint> ids)
    {
        PickItemReq req = new PickItemReq();
        req.ids.AddRange(ids);

        LSingleton<CGateServer>.Instance.RequestT<PickItemReq>(req, SMsgDefine.MSG_PICKITEM_ID);
    }

    /// <summary>
    /// Looks up each picked id in MBattle.itemInfos. Ids not found are logged and skipped, and
    /// their drops stay in place.
    /// </summary>
    public void OnPickItem(byte[] msgByte)
    {
        PickItemMsg msg = ProtobufNet.Deserialize<PickItemMsg>(msgByte);

        foreach (PItem info in msg.items)
        {
            PItem item = null;
            if (!LSingleton<MBattle>.Instance.itemInfos.TryGetValue(info.id, out item))
            {
                LUtil.Log("itemInfos Can't find " + info.id);
                continue;
            }
            LSingleton<CTask>.Instance.ChangeProgress(ETaskNumType.GetItem, (int)item.id, item.num);
            ECsvItem ec = LSingleton<MCsv>.Instance.Get<ECsvItem>(item.item_id);
            if (ec != null && LSingleton<MRole>.Instance.eRole.xform != null)
            {
                Vector3 pos = LSingleton<MRole>.Instance.eRole.xform.position;
                // The thousands digit of item_id selects the buff branch, and (item_id / 100000) %
                // 100 then chooses the hp, mp or sp sprite. For 2102001 these give 2 and 21, so
                // affectVal1 floats with the hp sprite.
                if (item.item_id / 1000 % 10 == 2)
                {
                    LSingleton<CAudio>.Instance.PlayVoice(VOICE_T.BUFF);
                    ECsvItemBuff buff = LSingleton<MCsv>.Instance.Get<ECsvItemBuff>(item.item_id);
                    if (buff != null)
                    {
                        int val = buff.affectVal1;
                        switch (item.item_id / 100000 % 100)
                        {
                            case 21:
                            case 22:
                                UIFlyFont.PlayFlyFontOneShot(pos, val.ToString(),
                                    EFontSpriteStyle.HPGood, EFrontSprite.hp, 2f, -1f, "BattleAtlas");
                                break;
                            case 23:
                            case 24:
                                UIFlyFont.PlayFlyFontOneShot(pos, val.ToString(),
                                    EFontSpriteStyle.HPGood, EFrontSprite.mp, 2f, -1f, "BattleAtlas");
                                break;
                            case 25:
                            case 26:
                                UIFlyFont.PlayFlyFontOneShot(pos, val.ToString(),
                                    EFontSpriteStyle.HPGood, EFrontSprite.sp, 2f, -1f, "BattleAtlas");
                                break;
                        }
                    }
                }
                else if (item.item_id / 100000000 == 13 && item.item_id / 10000 % 100 == 6)
                {
                    // Reached when item_id / 100000000 is 13 and (item_id / 10000) % 100 is 6. The
                    // first gold value of the item effect floats when the effect row and its gold
                    // list exist.
                    ECsvItemEffect ie = LSingleton<MCsv>.Instance.Get<ECsvItemEffect>(item.item_id);
                    if (ie != null)
                    {
                        if (ie.gold != null)
                            UIFlyFont.PlayFlyFontOneShot(pos, ie.gold[0].ToString(),
                                    EFontSpriteStyle.HPGood, EFrontSprite.gd, 2f, -1f, "BattleAtlas");
                    }
                }
                else
                {
                    //拾取音效
                    uint soundId = ec.dropVoice;
                    // Other items play their pickup sound when one is set and report their name to
                    // the battle progress.
                    if (soundId != 0)
                    {
                        LSingleton<CAudio>.Instance.PlayVoice(soundId);
                    }

                    CYDATO.MainSingleton<UIBattle>.Instance.ChangeProgress(UIBattle.ProgressType.GetItem, ec.name);
                }
            }

            // The drop visual is cleared for every id found in itemInfos, even when the table row
            // or the role transform is missing.
            AssetManager<FxManager>.Instance.ClearDrop(item.id);
        }
    }

    #region 读取关卡信息
    /// <summary>
    /// While true, ReqFightLevelInfo returns without sending. It is set after each request is sent.
    /// </summary>
    public bool IsWaitingLevelInfo = false;
    public void ReqFightLevelInfo(uint id, uint npcId)
    {
        if (IsWaitingLevelInfo) return;

        StageInfoReq msg = new StageInfoReq();
        msg.enterId = npcId;

        LSingleton<CGateServer>.Instance.RequestT<StageInfoReq>(msg, SMsgDefine.MSG_LEVELINFO_ID);
        IsWaitingLevelInfo = true;
    }
    /// <summary>
    /// Passes the current stage, the stage list and the practise counts to MBattleChoose.
    /// </summary>
    public void OnFightLevelInfo(byte[] msgByte)
    {
        StageInfoMsg msg = ProtobufNet.Deserialize<StageInfoMsg>(msgByte);

        LSingleton<MBattleChoose>.Instance.OnNetBack(msg.curStageId, msg.stages, msg.practise_num, msg.practise_max);
    }
    #endregion

    public void ReqRelive(uint id)
    {
        // No relive is requested once OnResult has ended the fight.
        if (fightIsOver) return;
        ReliveReq msg = new ReliveReq();
        msg.id = id;

        LSingleton<CGateServer>.Instance.RequestT<ReliveReq>(msg, SMsgDefine.MSG_RELIVE_ID);
    }

    /// <summary>
    /// Revives an actor with full hp and mp and zero sp. Ids not in the scene are ignored.
    /// </summary>
    public void OnRelive(byte[] msgByte)
    {
        ReliveMsg msg = ProtobufNet.Deserialize<ReliveMsg>(msgByte);
        EActor eActor = LSingleton<MScene>.Instance.Get(msg.id);
        if (eActor == null)
            return;
        eActor.FinalAttr.hp = eActor.FinalAttr.hpmax;
        eActor.FinalAttr.mp = eActor.FinalAttr.mpmax;
        eActor.FinalAttr.sp = 0;

        if (eActor.ctrl != null)
        {
            eActor.ctrl.SetRelive();
        }

        if (LSingleton<MBattle>.Instance.IsRole(msg.id))
        {
            // Clearing roleIsDie lets the next role death queue a relive screen again.
            roleIsDie = false;
            LSingleton<MBattle>.Instance.dieCD = 0;
            UIBattleDie.Instance.DestoryUI();
            // The relive screen was the head of the event queue (not queued in guild war); the
            // event behind it starts now.
            if (LSingleton<MScene>.Instance.SceneType != ESceneType.GuildWar) exEventQueue.DeQueue();
            UIBattle.Instance.Refresh();
            if (LSingleton<MBattle>.Instance.IsPVE)
            {
                LSingleton<CAI>.Instance.Pause(false);
            }
            // In guild war the revived role runs back to its AI birth point.
            if (LSingleton<MScene>.Instance.SceneType == ESceneType.GuildWar) eActor.ctrl.StartMoveTo(eActor.aiBorn, IMove.Run, null, false);
        }
        else if(LSingleton<MBattle>.Instance.IsPartner(msg.id))
        {
            // A partner reappears 1.5 units along x and z from the actor it follows, or from
            // MBattle's actor if that one is gone. If neither exists, the offset is added to
            // curPos as it was. Guild war uses the AI birth point instead.
            EActor eFollow = LSingleton<MScene>.Instance.Get(eActor.aiFollowId);
            if (eFollow != null)
            {
                eActor.curPos = eFollow.xform.position;
            }
            else
            {
                if (LSingleton<MBattle>.Instance.eActor != null && LSingleton<MBattle>.Instance.eActor.xform != null)
                {
                    eActor.curPos = LSingleton<MBattle>.Instance.eActor.xform.position;
                }
            }

            eActor.curPos.x += 1.5f;
            eActor.curPos.z += 1.5f;
            if (eActor.ctrl != null)
            {
                if(LSingleton<MScene>.Instance.SceneType != ESceneType.GuildWar) eActor.ctrl.SetPos(eActor.curPos);
                else eActor.ctrl.SetPos(eActor.aiBorn);
            }

            LSingleton<MPartnerReliveInfo>.Instance.ClearReliveInfo();

            UIBattle.Instance.Refresh();
        }
        LSingleton<CAudio>.Instance.PlayVoice(VOICE_T.RELIVE);

    }

    /// <summary>
    /// roundCount counts spawn requests in the battle. curRound holds the server's round from
    /// OnRoundOver and restarts at 0 with each spawn request.
    /// </summary>
    public int roundCount = 0;
    public int curRound = 0;
    public void InitRoundInfo()
    {
        roundCount = 0;
        curRound = 0;
    }
    /// <summary>
    /// A story spawn sends spawnType 1; otherwise spawnType keeps the message default.
    /// </summary>
    public void ReqSpawnMonster(bool isStorySpawn = false)
    {
        curRound = 0;
        roundCount++;

        SpawnMonsterReq req = new SpawnMonsterReq();
        if (isStorySpawn)
        {
            req.spawnType = 1;
        }
        LSingleton<CGateServer>.Instance.RequestT<SpawnMonsterReq>(req, SMsgDefine.MSG_REQ_SPAWN_MONSTER);
    }    

    /// <summary>
    /// Outside Pata, the door trigger finishes and an auto-fighting role runs to the door target.
    /// In Pata, label 626 shows ChallengeLevel minus one and the next spawn is requested at once.
    /// </summary>
    public void OnFightRoad(byte[] msgByte)
    {
        if (LSingleton<MScene>.Instance.CurScene.type != ESceneType.Pata)
        {
            LSingleton<UIBattleDoorCtrl>.Instance.FinishedOpenDoorTigger();
            if (LSingleton<MRole>.Instance.IsAutoFight)
            {
                LSingleton<MRole>.Instance.StartMoveTo(LSingleton<UIBattleDoorCtrl>.Instance.Target, IMove.Run, null);
            }
        }
        else
        {
            LSingleton<UISceneLabel>.Instance.ShowByIntId(626, new string[] { (LSingleton<MPata>.Instance.ChallengeLevel - 1).ToString() });
            LSingleton<CFight>.Instance.ReqSpawnMonster(false);
        }
    }

    public void OnRoundOver(byte[] msgByte)
    {
        RoundOverMsg msg = ProtobufNet.Deserialize<RoundOverMsg>(msgByte);
        // Stores the server's round, then fires the round-over trigger for the current zone.
        curRound = msg.curRound;
        LSingleton<CTrigger>.Instance.Trigger(ETriggerType.BattleRoundOver, (int)LSingleton<UIBattleDoorCtrl>.Instance.CurrentZoneId);
    }

    /// <summary>
    /// The notice text is shown only in guild war; in other scenes the message is parsed and
    /// dropped.
    /// </summary>
    public void OnNotify(byte[] msgByte)
    {
        NotifyMsg msg = ProtobufNet.Deserialize<NotifyMsg>(msgByte);
        if (LSingleton<MScene>.Instance.CurScene.type == ESceneType.GuildWar)
        {          
            LSingleton<UISceneLabel>.Instance.ShowByIntId(624, new string[] { msg.msg});
        }
    }

    /// <summary>
    /// Set on the role's first death so that one relive screen is queued. OnRelive and InitContext
    /// clear it.
    /// </summary>
    private bool roleIsDie = false;
    public ExtraEventQueue exEventQueue = new ExtraEventQueue();
    /// <summary>
    /// Runs full-screen battle events one at a time. The head of the queue is the event on screen,
    /// and whatever finishes it calls DeQueue to start the next. Example: the role dies and Relive
    /// shows; when the result arrives, Result waits until OnRelive dequeues.
    /// </summary>
    public class ExtraEventQueue
    {
        public enum EEType
        {
            Relive = 0,
            CutBoss,
            Result,
            Failed,
            END
        }
        private class ExtraEvent
        {
            public EEType type;
            public object startParam;

            public ExtraEvent(EEType t, object o)
            {
                type = t;
                startParam = o;
            }
        }
        private Queue<ExtraEvent> eeQueue = new Queue<ExtraEvent>();
        /// <summary>
        /// enqueueCall is true when EnQueue starts the event on an empty queue and false when
        /// DeQueue promotes it.
        /// </summary>
        private delegate void EventStart(object param, bool enqueueCall);
        /// <summary>
        /// A static table of start handlers indexed by EEType. END only sizes it and has no
        /// handler.
        /// </summary>
        private static EventStart[] startFuns = new EventStart[(int)EEType.END];
        private static bool inited = false;
        /// <summary>
        /// Fills the shared table with handlers bound to this instance.
        /// </summary>
        public ExtraEventQueue()
        {
            if(!inited)
            {
                startFuns[(int)EEType.Relive] = ReliveStart;
                startFuns[(int)EEType.CutBoss] = CutBossStart;
                startFuns[(int)EEType.Result] = ResultStart;
                startFuns[(int)EEType.Failed] = FailedStart;
            }
        }
        #region launch event call back
        /// <summary>
        /// Shows the death UI. The event stays at the head until OnRelive dequeues it.
        /// </summary>
        private void ReliveStart(object param, bool enqueueCall)
        {
            UIBattleDie.Instance.CreateUI();                       
        }
        /// <summary>
        /// A cut-scene starts only when it was queued onto an empty queue. When promoted from
        /// behind another event it is dropped at once, and the event after it starts.
        /// </summary>
        private void CutBossStart(object param, bool enqueueCall)
        {
            if (enqueueCall)
                LSingleton<CCutBoss>.Instance.BeginCutBoss(param as EActor);
            else DeQueue();
        }
        /// <summary>
        /// Runs the BattleOver triggers for the current zone first. The done screen shows only when
        /// no trigger returns work; Hero Soul stages show the reward screen instead, closing the
        /// raid panel if it is open.
        /// </summary>
        private void ResultStart(object param, bool enqueueCall)
        {            
            var todos = LSingleton<CTrigger>.Instance.Trigger(ETriggerType.BattleOver, (int)LSingleton<UIBattleDoorCtrl>.Instance.CurrentZoneId);
            if (todos.Count == 0)
            {
                if (LSingleton<MScene>.Instance.SceneType == ESceneType.HeroSoulStage)
                {
                    if (UIHeroSoulRaidBattle.Instance.IsActive) UIHeroSoulRaidBattle.Instance.DestoryUI();
                    UIBattleFinishReward.Instance.CreateUI();
                }
                else UIBattleDone.Instance.Show(UIBattleDone.Type.Done, 0);
            }
        }
        /// <summary>
        /// param is the reward id queued by OnResult and is unboxed as uint.
        /// </summary>
        private void FailedStart(object param, bool enqueueCall)
        {
            uint rewards = (uint)param;
            UIBattleDone.Instance.Show(UIBattleDone.Type.Fail, rewards > 0 ? rewards : 0);
        }
        #endregion
        /// <summary>
        /// Starts the event at once only when nothing is queued. It is enqueued either way, so it
        /// becomes the head that a later DeQueue removes.
        /// </summary>
        public void EnQueue(EEType type, object param)
        {
            Debug.Log("++++++++++++++++++++++++++ enqueue, type: " + type + " queue count: " + eeQueue.Count);
            if (eeQueue.Count == 0)
                startFuns[(int)type](param, true);
            eeQueue.Enqueue(new ExtraEvent(type, param));
        }
        /// <summary>
        /// Removes the finished head event and starts the new head, if any, with enqueueCall false.
        /// Call it only on a non-empty queue, since Queue.Dequeue throws InvalidOperationException
        /// when empty.
        /// </summary>
        public void DeQueue()
        {
            Debug.Log("=========================== dequeue, queue count: " + eeQueue.Count);
            eeQueue.Dequeue();
            if (eeQueue.Count != 0)
            {
                ExtraEvent call = eeQueue.Peek();
                startFuns[(int)call.type](call.startParam, false);
            }
        }
        /// <summary>
        /// Drops all pending events without starting or finishing any of them.
        /// </summary>
        public void Clear()
        {
            Debug.Log("00000000000000000000000000000 clear, queue count: " + eeQueue.Count);
            eeQueue.Clear();
        }
    }
    /// <summary>
    /// Resets per-battle state: pending screens and the fight-over, role-death and boss-death
    /// flags. Call it before a new fight so stale flags from the last one don't block damage,
    /// relive screens or the cut-scene.
    /// </summary>
    public void InitContext()
    {
        exEventQueue.Clear();
        fightIsOver = false;
        roleIsDie = false;
        bossIsDie = false;
    }
}
