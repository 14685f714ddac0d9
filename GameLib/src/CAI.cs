/*
 * Runs the per-frame decision making for every AI-driven actor in the scene. Think visits each
 * actor and runs a fixed chain of checks: think interval, hit-count skills, stun or hit, forced
 * behaviours, casting, following, then health/distance skills and normal skill selection. A check
 * that returns true ends that actor's turn for the frame. State delegates stored on the actor
 * (forceAct, followAct, stateAct) carry a behaviour over several frames. The helpers share the
 * current actor, its AI table row, the scene snapshot and a per-frame distance cache through
 * fields, so they only work inside Think's loop after those fields are set.
 */
using UnityEngine;
using System.Collections.Generic;

public class CAI : LSingleton<CAI>
{
    /// <summary>
    /// Each Think iteration overwrites these with the actor being processed and its AI row, and the
    /// helper methods read them instead of taking parameters.
    /// </summary>
    private ECsvAI csvAI;
    private EActor eActor;
    /// <summary>
    /// Snapshot from MScene taken at the start of each Think. Distance and the target lookups
    /// resolve ids against it.
    /// </summary>
    private Dictionary<uint, EActor> eActors;

    #region 作弊相关
    /// <summary>
    /// Set only by CheckCheat and cleared nowhere in this class, so once set it stops Think for
    /// every actor from then on.
    /// </summary>
    private bool isCheat = false;
    #endregion

    /// <summary>
    /// 意识开始
    /// </summary>
    public void Start()
    {
        Fight.Instance.StartThink();//战斗机启动
    }

    /// <summary>
    /// 意识停止
    /// </summary>
    public void Stop()
    {
        Fight.Instance.StopThink();//战斗机停止
    }

    /// <summary>
    /// 意识暂停
    /// </summary>
    public bool isPause = false;//人工智能控制系统暂停
    /// <summary>
    /// The parameter shadows the field, which is why the assignment uses this.
    /// </summary>
    public void Pause(bool isPause)
    {
        this.isPause = isPause;//isPause就是战斗机的暂停
    
    }

    /// <summary>
    /// Pauses this AI and switches the player role's auto attack to the opposite state. Each side
    /// is skipped with an error log when its object is missing.
    /// </summary>
    public void PauseAll(bool isPause)
    {
        if (null != Fight.Instance)
        {
            Pause(isPause);
        }
        else
        {
            LUtil.LogError("PauseAll Fight.Instance is Null!!!");
        }

        if (null != LSingleton<MRole>.Instance 
            && null != LSingleton<MRole>.Instance.eRole
            && null != LSingleton<MRole>.Instance.eRole.ctrl)
        {
            LSingleton<MRole>.Instance.eRole.ctrl.IsAutoAttack = !isPause;
        }
        else
        {
            LUtil.LogError("PauseAll Role.ctrl is Null!!!");
        }
    }

    /// <summary>
    /// 意识思考 每一帧执行
    /// </summary>
    public void Think()
    {
        // Any of the three flags stops the whole frame for all actors, not just one.
        if (Main.Instance.IsPause || isPause || isCheat)//暂停
            return;
        // The distance cache is only valid for one frame because actors move, so it is emptied
        // before any distance is read.
        dists.Clear();

        //遍历所有Unit
        eActors = LSingleton<MScene>.Instance.GetAll();
        foreach (EActor temp in eActors.Values)
        {
            eActor = temp;
            // Skips actors that are disabled, inactive, uninitialised, have no AI row, are
            // player-controlled, have no controller or have zero hp. Only the rest reach the cheat
            // check and the AI steps.
            if (!eActor.aiEnable || !eActor.isActive || !eActor.isInit || eActor.aiId == 0 || eActor.isPlayerCtrl || eActor.ctrl == null || 0 == eActor.FinalAttr.hp)//aiEnable指ai是否打开，isPlayerCtrl指是否玩家在控制，不自动的话不就不走下面了
                continue;
            if (CheckCheat())
                return;
            // csvAI must be set before IsThinkGap and every later helper, because they all read
            // its ranges and skill lists.
            csvAI = LSingleton<MCsv>.Instance.Get<ECsvAI>(eActor.aiId);//找到对应的AI的表格数据

            if (IsThinkGap())//思考间隔,每一个人有自己的
                continue;
            if (IsSpecialEvent())//受击等特殊事件处理
                continue;
            if (IsUnctrlState())//死亡受击/眩晕
                continue;
            // A forced behaviour set on an earlier frame runs first. When it ends (returns false)
            // it has already cleared itself, so IsForceAction can re-check the buffs on the next
            // line.
            if (null != eActor.forceAct && eActor.forceAct())//强制行为 眩晕/嘲讽/逃跑
                continue;
            if (IsForceAction())
                continue;
            if (IsCastSkill())//施定技能中
                continue;
            if (null != eActor.followAct && eActor.followAct())//随从行为
                continue;
            // Must run before NeedFollow, GuardState and TargetSelect, which read the enemy and
            // friend lists it fills.
            RangeSelectTarget();//范围选择单位

            if (NeedFollow())//自动追踪
                continue;
            if (IsSpecialEvent2())//血量/距离等
                continue;
            if (SkillSelect())//技能选择
                continue;
            //行为选择
            if (null == eActor.stateAct)//守卫行为
                eActor.stateAct = GuardState;
            // A freshly tracked actor starts in GuardState. After that, the stored delegate
            // switches between guard, hold, patrol and track as each state hands over.
            eActor.stateAct();
        }
    }

    /// <summary>
    /// An actor that is alive but whose GameObject is inactive in the hierarchy triggers the
    /// warning box, whose confirm callback is OnSureExit. The true result makes Think return at
    /// once.
    /// </summary>
    private bool CheckCheat()
    {
        if (!eActor.obj.activeInHierarchy && !eActor.ctrl.IsDie)
        {
            isCheat = true;
            CYDATO.ErrorSingleton<UIMessageBox>.Instance.CreateMessageBox(
                LSingleton<MCsv>.Instance.Str("Cheat_Warning"),
                LSingleton<CCenterServer>.Instance.OnSureExit);
            return true;
        }
        return false;
    }

    /// <summary>
    /// 距离判断
    /// </summary>
    private Dictionary<uint, Dictionary<uint, float>> dists = new Dictionary<uint, Dictionary<uint, float>>();
    /// <summary>
    /// Results are cached under the smaller id, then the larger id, so (7,3) and (3,7) share one
    /// entry.
    /// </summary>
    private float Distance(uint id1, uint id2)
    {
        uint smallId, bigId;
        if (id1 > id2)
        {
            smallId = id2;
            bigId = id1;
        }
        else
        {
            smallId = id1;
            bigId = id2;
        }
        Dictionary<uint, float> dist = null;
        if (!dists.TryGetValue(smallId, out dist))
        {
            dists[smallId] = dist = new Dictionary<uint, float>();
        }
        float value = 0;
        if (!dist.TryGetValue(bigId, out value))
        {
            EActor e1 = null;
            EActor e2 = null;
            // If either actor is missing or has no transform, 0 is returned and nothing is cached.
            // A range test against 0 then counts as in range.
            if (eActors.TryGetValue(smallId,out e1)&& eActors.TryGetValue(bigId, out e2))
            {
                if (e1.xform != null && e2.xform != null)
                {
                    Vector3 a = eActors[smallId].xform.position;
                    Vector3 b = eActors[bigId].xform.position;
                    dists[smallId][bigId] = value = (a - b).magnitude;
                }
            }
        }
        return value;
    }
    private bool OutRange(uint id1, uint id2, float range)
    {
        return OutRange(Distance(id1, id2), range);
    }
    /// <summary>
    /// Strictly greater, so a distance equal to the range is still inside.
    /// </summary>
    private bool OutRange(float dist, float range)
    {
        if (dist > range)
            return true;

        return false;
    }

    /// <summary>
    /// 思考间隔判断
    /// </summary>
    public bool IsThinkGap()
    {
        // The time is recorded only when the actor is allowed to think. With thinkGap 0.5 and a
        // think at 1.0, the actor next thinks at 1.5 or later.
        if (Time.time - eActor.aiThinkTime < csvAI.thinkGap)
            return true;
        eActor.aiThinkTime = Time.time;
        return false;
    }

    /// <summary>
    /// 其他状态判断
    /// </summary>
    public bool IsUnctrlState()
    {
        if (eActor.ctrl.IsHit)
            return true;

        if (eActor.IsBuffState(CsvKey.Stun))
            return true;

        return false;
    }

    /// <summary>
    /// 强制行为判断
    /// </summary>
    public bool IsForceAction()
    {
        // Taunt clears the follow and track baselines, forces tracking of the buff's source actor
        // with the first normal attack, and installs TauntState so later frames continue via
        // forceAct.
        if (eActor.IsBuffState(CsvKey.Taunt))
        {
            eActor.aiFollowDist = 0;
            eActor.aiTrackDist = 0;
            eActor.forceAct = TauntState;
            List<uint> ids = eActor.eBuff.state[CsvKey.Taunt];
            // The most recently added Taunt buff id in the state list decides which buff info, and
            // so which source actor, is used.
            ECsvBuffLv csvBuffLv = LSingleton<MCsv>.Instance.Get<ECsvBuffLv>(ids[ids.Count - 1]);
            EBuff.BuffInfo info = eActor.eBuff.buffs[csvBuffLv.checkSet][csvBuffLv.kind];
            eActor.aiTrackId = info.eFrom.id;
            uint skillId = eActor.eSkill.normal[0];
            eActor.aiSkillLv = LSingleton<MCsv>.Instance.GetSkillLv(skillId, eActor.eSkill.active[skillId][skillId]);
            TauntState();
            return true;
        }
        else if (eActor.IsBuffState(CsvKey.Escape))
        {
            eActor.aiFollowDist = 0;
            eActor.aiTrackDist = 0;
            eActor.forceAct = EscapeState;
            // Escape runs toward a point from LUtil.RandPos around the current position.
            // EscapeState then holds the actor until that movement stops.
            Vector3 target = LUtil.RandPos(eActor.xform.position, 10);
            eActor.ctrl.StartMoveTo(target, IMove.Run);
            EscapeState();
            return true;
        }
        return false;
    }

    /// <summary>
    /// 技能行为
    /// </summary>
    public bool IsCastSkill()
    {
        if (eActor.ctrl.IsSkilling)
            return true;
        return false;
    }

    /// <summary>
    /// 特殊事件
    /// </summary>
    public bool IsSpecialEvent()
    {
        // byHit maps a hit count to an equipped-skill slot. An entry is tried once aiHit has
        // reached its key; for example, key 3 is tried when aiHit is 3 or more. TrackState sets
        // aiHit back to 0 after firing.
        if (null != csvAI.byHit)
        {
            foreach (KeyValuePair<uint, uint> kv in csvAI.byHit)
            {
                if (kv.Key > eActor.aiHit)
                    continue;
                if (!eActor.eSkill.equipActive.ContainsKey(kv.Value))
                    continue;
                if (CastSkill(eActor.eSkill.equipActive[kv.Value]))
                    return true;
            }
        }
        return false;
    }
    public bool IsSpecialEvent2()
    {
        if (null != csvAI.byHp)
        {
            foreach (KeyValuePair<float, uint> tp in csvAI.byHp)
            {
                // A negative key fires at or below that fraction of max hp, and a positive key at
                // or above it. With hpmax 1000, key -0.3 fires when hp is 300 or less. A key of 0
                // never fires.
                float hp = tp.Key * eActor.FinalAttr.hpmax;
                if (hp < 0)
                {
                    if (-hp >= eActor.FinalAttr.hp)
                    {
                        uint skill;
                        if (!eActor.eSkill.equipActive.TryGetValue(tp.Value, out skill))
                            continue;
                        if (CastSkill(skill))
                            return true;
                    }
                }
                else if (hp > 0)
                {
                    if (hp <= eActor.FinalAttr.hp)
                    {
                        uint skill;
                        if (!eActor.eSkill.equipActive.TryGetValue(tp.Value, out skill))
                            continue;
                        if (CastSkill(skill))
                            return true;
                    }
                }
            }
        }
        if (null != csvAI.byDist)
        {
            // Same sign convention on distance to the tracked actor. A negative key means within
            // that distance and a positive key means at least that far. With no tracked actor,
            // Distance gives 0.
            float dist = Distance(eActor.id, eActor.aiTrackId);
            foreach (KeyValuePair<float, uint> tp in csvAI.byDist)
            {
                if (tp.Key < 0)
                {
                    if (-tp.Key >= dist)
                    {
                        uint skill;
                        if (!eActor.eSkill.equipActive.TryGetValue(tp.Value, out skill))
                            continue;
                        if (CastSkill(skill))
                            return true;
                    }
                }
                else if (tp.Key > 0)
                {
                    if (tp.Key <= dist)
                    {                    
                        uint skill;                   
                        if (!eActor.eSkill.equipActive.TryGetValue(tp.Value, out skill))
                            continue;
                        if (CastSkill(skill))
                            return true;
                    }                  
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 技能选择
    /// </summary>
    public bool IsSkillGap()
    {
        // aiSkillTime is only read here, so the gap depends on whoever sets it.
        if (Time.time - eActor.aiSkillTime < csvAI.skillGap)
            return true;
        return false;
    }

    #region 技能选择 中间隔离
    public class SelectGap
    {
        public const int ProMax = 10000;
        public int mPro = 0;
        public int mTimes = 0;
        public float mCheckTime = 0.0f;
    }

    private Dictionary<uint, SelectGap> mSkillSelectGap = new Dictionary<uint, SelectGap>();

    private bool IsSkillSelectGap(ECsvSkillLv skillLv)
    {
        return false;
    }
    #endregion
    private bool CastSkill(uint id)
    {
        if (eActor.type != ActorType.Role)
        {
            List<ECsvTodo> todos = LSingleton<CTrigger>.Instance.Trigger(ETriggerType.MonsterSkill, (int)eActor.actorId, id);
            if (todos.Count > 0)
                return false;
        }

        uint lv = 0;
        Dictionary<uint, uint> tempDict = null;
        // The skill level is read from active[id][id]; an id missing at either level is logged and
        // the cast refused.
        if (!eActor.eSkill.active.TryGetValue(id, out tempDict))
        {
            LUtil.LogError(eActor.id + " CastSkill " + id + " error id:" + LUtil.Dict2Str(eActor.eSkill.active));
            return false;
        }
        if (!tempDict.TryGetValue(id, out lv))
        {
            LUtil.LogError(eActor.id + " CastSkill " + id + " error lv:" + LUtil.Dict2Str(eActor.eSkill.active));
            return false;
        }
        // Stored in the shared field because TargetSelect reads its aiCastType without a
        // parameter.
        skillLv = LSingleton<MCsv>.Instance.GetSkillLv(id, lv);
        if (!LSingleton<CSkill>.Instance.PayNeed(skillLv, eActor, true))
        {
            return false;
        }

        // A cast only succeeds if a target exists. It then switches to TrackState and runs it at
        // once, so an in-range target is fired at this frame.
        if (TargetSelect())
        {
            eActor.aiTrackDist = 0;
            eActor.aiSkillLv = skillLv;

            eActor.stateAct = TrackState;
            TrackState();
            return true;
        }
        return false;
    }

    private ECsvSkillLv skillLv;
    public bool SkillSelect()
    {
        if (IsSkillGap())
            return false;

        uint a, b;
        if (null != csvAI.usual)
        {
            foreach (uint id in csvAI.usual)
            {
                a = id;
                b = 0;
                if (eActor.eSkill.equipActive.TryGetValue(a, out b))
                {
                    if (CastSkill(b))
                        return true;
                }
            }
        }
        // iAtkNext is treated as 1-based, so the combo step it names is normal[iAtkNext - 1]. A
        // zero entry means no normal skill there.
        if (eActor.eSkill.normal.Length > 0 && eActor.eSkill.normal[eActor.ctrl.iAtkNext - 1] != 0)
        {
            b = eActor.eSkill.normal[eActor.ctrl.iAtkNext - 1];
            if (CastSkill(b))
                return true;
        }
        return false;
    }

    /// <summary>
    /// 范围选择单位
    /// </summary>
    private List<uint> enemys = new List<uint>();
    private List<uint> friends = new List<uint>();
    public void RangeSelectTarget()
    {
        // Rebuilt for the current actor on every iteration, since the lists are relative to its
        // position and camp.
        enemys.Clear();
        friends.Clear();
        foreach (EActor temp in eActors.Values)
        {
            if (!temp.isActive || temp.xform == null || 0 == temp.FinalAttr.hp)
                continue;
            target = temp;
            // An axis-aligned box test on x and y only, not a radial distance.
            if (Mathf.Abs(eActor.xform.position.x - target.xform.position.x) <= csvAI.guardRange
                && Mathf.Abs(eActor.xform.position.y - target.xform.position.y) <= csvAI.guardRange)
            {
                // The actor itself passes the box test and shares its own camp, so it is always
                // added to friends.
                if (target.camp != eActor.camp)//非相同阵营
                {
                    enemys.Add(target.id);
                }
                //是当前玩家的阵营（这里面都是相同的阵营）
                else
                {
                    friends.Add(target.id);
                }
                continue;
            }
        }
    }

    private EActor target;
    private bool TargetSelect()
    {
        uint target = 0;

        // Cast types other than these three leave target 0, so the cast fails.
        switch (skillLv.aiCastType)
        {
            case SkillAiCastType.Enemy:
                target = TargetSelect(enemys, csvAI.enemyWeight);
                break;
            case SkillAiCastType.Friend:
                target = TargetSelect(friends, csvAI.friendWeight);
                break;
            case SkillAiCastType.Heal:
                target = TargetSelect(friends, csvAI.friendWeight, true);
                break;
        }
        if (target != 0)
        {
            eActor.aiTrackId = target;
            return true;
        }
        return false;
    }
    private Dictionary<uint, float> weightDict = new Dictionary<uint, float>();
    private uint TargetSelect(List<uint> list, Dictionary<CsvKey, float> weight, bool mustLostHp = false)
    {        
        if (list.Count == 0)
        {
            return 0;
        }
        // A lone candidate is returned before any weight or lost-hp filtering.
        if (list.Count == 1)
        {
            return list[0];
        }
        if (null != weight)
        {
            uint uid = 0;
            float score = 0;
            weightDict.Clear();
            EActor temp;
            // Each candidate's score is the sum of field value times weight. For Heal, actors at
            // full hp get no score. The last scored id seeds the maximum search.
            foreach (uint id in list)
            {
                if (!eActors.TryGetValue(id, out temp))
                    continue;
                if (mustLostHp && temp.FinalAttr.hp == temp.FinalAttr.hpmax)//mustLostHp为真并且单位血量不变，跳出
                    continue;
                weightDict[id] = 0;
                foreach (KeyValuePair<CsvKey, float> kv in weight)
                {
                    weightDict[id] += FieldValue(kv.Key, temp) * kv.Value;
                }
                uid = id;
                score = weightDict[id];
            }
            // Only a strictly higher score replaces the seed. If every candidate was filtered out,
            // uid stays 0 and no target is chosen.
            foreach (KeyValuePair<uint, float> kv in weightDict)
            {
                if (kv.Value > score)
                {
                    uid = kv.Key;
                    score = kv.Value;
                }
            }
            return uid;
        }
        return list[0];
    }
    /// <summary>
    /// The d-prefixed keys give the amount missing from the maximum. dist gives the distance to the
    /// current actor, scaled by LUtil.Float2Int to fit the integer result. Other keys read the
    /// attribute directly.
    /// </summary>
    private uint FieldValue(CsvKey key, EActor e)
    {
        switch (key)
        {
            case CsvKey.dhp:
                return e.FinalAttr.hpmax - e.FinalAttr.hp;
            case CsvKey.dmp:
                return e.FinalAttr.mpmax - e.FinalAttr.mp;
            case CsvKey.dsp:
                return e.FinalAttr.spmax - e.FinalAttr.sp;
            case CsvKey.dist:
                return (uint)(Distance(eActor.id, e.id) * LUtil.Float2Int);
            default:
                return e.FinalAttr.Get(key);
        }
    }

    /// <summary>
    /// 守卫行为
    /// </summary>
    public bool GuardState()
    {

        // Only runs when RangeSelectTarget found enemies. An existing track id is kept even if it
        // is not in the current enemy list.
        if (enemys.Count > 0)
        {
            if (eActor.aiTrackId == 0)
            {
                eActor.aiTrackId = enemys[0];
            }
            if (!eActors.TryGetValue(eActor.aiTrackId, out target) || null == target.xform)
                return false;
            eActor.ctrl.lastTarget = target;
            // A walkRange of 0 means the actor only aims at the target and never moves in guard.
            if (csvAI.walkRange.Equals(0))//每个个体unit设置时的一次寻找范围
                return true;
            // Too close: move holdRange further away along the line from the target, then wait in
            // HoldState. Between holdRange and walkRange nothing moves. For example, with hold 2,
            // walk 6 and the target 10 away, the next branch moves the actor to 6 units from the
            // target.
            if (!OutRange(eActor.id, eActor.aiTrackId, csvAI.holdRange))
            {
                Vector3 delta = eActor.xform.position - target.xform.position;
                Vector3 pos = eActor.xform.position + csvAI.holdRange * delta.normalized;
                eActor.ctrl.StartMoveTo(pos, IMove.Run);
                eActor.stateAct = HoldState;
            }
            else if (OutRange(eActor.id, eActor.aiTrackId, csvAI.walkRange))
            {
                // Faces the target and moves to a point walkRange from it on the actor's own side.
                // Monsters walk there and other actor types run.
                eActor.ctrl.SetLookAt(target.xform.position);
                Vector3 delta = eActor.xform.position - target.xform.position;
                Vector3 pos = target.xform.position + csvAI.walkRange * delta.normalized;
                if (eActor.type == ActorType.Monster)
                    eActor.ctrl.StartMoveTo(pos, IMove.Walk);
                else
                    eActor.ctrl.StartMoveTo(pos, IMove.Run);
                eActor.stateAct = PatrolState;
            }
        }
        else
        {
            // With no enemies, an idle role heads for the battle door target while its arrow
            // indicator is shown.
            if (eActor.type == ActorType.Role)
            {
                if (eActor.ctrl.IsMoving == false)
                {
                    if (LSingleton<UIBattleDoorCtrl>.Instance.arrowsRoot != null &&
                        LSingleton<UIBattleDoorCtrl>.Instance.arrowsRoot.activeInHierarchy == true)
                    {
                        eActor.ctrl.StartMoveTo(LSingleton<UIBattleDoorCtrl>.Instance.Target, IMove.Run);
                    }
                }                
            }
        }
        return true;
    }
    public bool PatrolState()
    {
        // HoldState below is identical: it stays until the move finishes, then hands back to
        // GuardState on the next frame.
        if (!eActor.ctrl.IsMoving)//不在move状态的话，将下一步行为的赋值到guard状态
        {
            eActor.stateAct = GuardState;
            return false;
        }
        return true;
    }
    public bool HoldState()
    {
        if (!eActor.ctrl.IsMoving)
        {
            eActor.stateAct = GuardState;
            return false;
        }
        return true;
    }

    /// <summary>
    /// 追踪行为
    /// </summary>
    public bool TrackState()
    {
        // Losing the target or passing escapeRange drops back to GuardState and runs it
        // immediately, so the actor can pick a new enemy this frame.
        if (!eActors.TryGetValue(eActor.aiTrackId, out target)
            || null == target.xform
            || OutRange(eActor.id, eActor.aiTrackId, csvAI.escapeRange))
        {
            eActor.ctrl.StopMove();
            eActor.stateAct = GuardState;
            GuardState();
            return false;
        }

        // Within the skill's cast distance the actor fires toward the target. Returning to
        // GuardState lets the next think choose a new skill.
        if (!OutRange(eActor.id, eActor.aiTrackId, eActor.aiSkillLv.aiCastDist))
        {
            eActor.ctrl.SetLookAt(target.xform.position);
            if (!IsSkillSelectGap(eActor.aiSkillLv))
            {
                eActor.stateAct = GuardState;
                eActor.ctrl.Fire(eActor.aiSkillLv.fid, target.xform.position, (target.xform.position - eActor.xform.position).normalized);
                eActor.aiHit = 0;
            }
        }
        else
        {
            // Out of range, a new move is issued only when walkRange is not 0 and TrackCheck
            // reports the target has drifted. aiTrackDist records the distance at the time of that
            // order.
            if (!csvAI.walkRange.Equals(0) && TrackCheck())
            //在范围外追踪并且criteria的距离读出来不是0
            {
                TrackSelect();
                eActor.aiTrackDist = Distance(eActor.id, eActor.aiTrackId);
            }
        }
        return true;
    }
    public bool TrackCheck()
    {
        // Re-paths when the distance has grown by more than half the cast distance since the last
        // order. With cast distance 4, a previous order at 10 and a target now at 12.5, the growth
        // of 2.5 is more than 2, so the actor re-paths. Closing in never triggers it.
        float delta = Distance(eActor.id, eActor.aiTrackId) - eActor.aiTrackDist;
        if (OutRange(delta, 0.5f * eActor.aiSkillLv.aiCastDist))
        {
            return true;
        }
        return false;
    }
    public void TrackSelect()
    {
        // Relies on target having been set by TrackState. Moves to half the cast distance from the
        // target on the actor's side.
        Vector3 delta = eActor.xform.position - target.xform.position;
        Vector3 pos = target.xform.position + 0.5f * eActor.aiSkillLv.aiCastDist * delta.normalized;
        eActor.ctrl.StartMoveTo(pos, IMove.Run);
    }

    /// <summary>
    /// 自动追踪
    /// </summary>
    public bool NeedFollow()
    {
        // target is reused here for the leader. The follow threshold is followRange while enemies
        // are near and 3 when none are.
        if (eActor.aiFollowId != 0 && !csvAI.walkRange.Equals(0) && eActors.TryGetValue(eActor.aiFollowId, out target))
        {
            float dist = Distance(eActor.id, eActor.aiFollowId);
            if ((enemys.Count > 0 && OutRange(dist, csvAI.followRange))
                || (enemys.Count == 0 && OutRange(dist, 3)))
            {
                eActor.followAct = FollowState;
                eActor.aiFollowDist = 0;
                FollowSelect();
                return true;
            }
        }
        return false;
    }
    public bool FollowState()
    {
        // Following ends when the leader vanishes or the move completes. Otherwise FollowCheck may
        // re-issue the move and record the new baseline.
        if (eActors.TryGetValue(eActor.aiFollowId, out target))
        {
            if (!eActor.ctrl.IsMoving)
            {
                eActor.followAct = null;
                return false;
            }

            if (FollowCheck())
            {
                FollowSelect();
                eActor.aiFollowDist = Distance(eActor.id, eActor.aiFollowId);
            }
            return true;
        }
        eActor.followAct = null;
        return false;
    }
    public bool FollowCheck()
    {
        float dist = Distance(eActor.id, eActor.aiFollowId);
        // Beyond 15, the actor is placed 2 units from the leader on its own side. In real-time
        // battles this is sent to the server as a blink.
        if (OutRange(dist, 15))
        {
            Vector3 delta = eActor.xform.position - target.xform.position;
            eActor.curPos = target.xform.position + 2 * delta.normalized;
            eActor.ctrl.SetPos(eActor.curPos);
            if (LSingleton<MBattle>.Instance.IsRealTime)
                LSingleton<CFight>.Instance.ReqBlink(eActor, eActor.curPos);
            return true;

        }
        // Relative to the last baseline, drifting more than half followRange further away or more
        // than followRange closer re-issues the move. With followRange 4, a baseline of 10 and a
        // distance now 12.5 gives 2.5, which is more than 2.
        dist -= eActor.aiFollowDist;
        if (dist > 0)
        {
            if (OutRange(dist, 0.5f * csvAI.followRange))
            {
                return true;
            }
        }
        else
        {
            if (OutRange(-dist, csvAI.followRange))
            {
                return true;
            }
        }
        return false;
    }
    public void FollowSelect()
    {
        Vector3 delta = eActor.xform.position - target.xform.position;
        // Stops a quarter of followRange short of the leader, along the line from the leader to
        // the actor.
        Vector3 pos = target.xform.position + 0.25f * csvAI.followRange * delta.normalized;
        eActor.ctrl.StartMoveTo(pos, IMove.Run);
    }

    /// <summary>
    /// Escape行为
    /// </summary>
    public bool EscapeState()
    {
        // Clearing forceAct hands control back to the normal chain once the escape move ends.
        if (!eActor.ctrl.IsMoving)
        {
            eActor.forceAct = null;
            return false;
        }
        return true;
    }

    /// <summary>
    /// Taunt行为
    /// </summary>
    public bool TauntState()
    {
        // The forced behaviour lasts as long as the Taunt buff. Each frame, tracking and attacking
        // the taunter happens only if the skill cost can be paid, but the actor's turn is consumed
        // either way.
        if (!eActor.IsBuffState(CsvKey.Taunt))
        {
            eActor.forceAct = null;
            return false;
        }
        else
        {
            if (LSingleton<CSkill>.Instance.PayNeed(eActor.aiSkillLv, eActor, true))
            {
                TrackState();//追踪
            }
            return true;
        }
    }

    /// <summary>
    /// 说话
    /// </summary>
    public bool SpeakEvent()
    {
        return false;
    }
}
