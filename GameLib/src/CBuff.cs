/*
 * Applies, times, triggers and removes buffs on battle actors, and rebuilds their final attributes
 * from base values plus buff bonuses. Add stores one BuffInfo per target in eBuff.buffs, keyed by
 * check set and then by kind, and handles the stacking and covering rules. TriggerCheck tests each
 * buff of one check set through CheckTerm, and Activate then dispatches on the affect kind.
 * TimeOutCheck gathers expired buffs. Expired, dispelled and exhausted buffs collect in outTimes
 * until Refresh deletes them. Every public entry point first loads the shared fields (target,
 * source, time, skill stage, result, needFigure) that the private helpers read.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CBuff : LSingleton<CBuff>
{
    /// <summary>
    /// Set by BuffChangeCheck, and by Activate's Buff branch, when a bonus or state changes. Add,
    /// TimeOutCheck and TriggerCheck clear it on entry, and Add and Refresh call Figure only when
    /// it is set.
    /// </summary>
    bool needFigure = false;
    /// <summary>
    /// Queue of buffs waiting for removal. TimeOutCheck, Activate and ActivateDispel fill it, and
    /// Refresh removes each entry from the actor and empties the list.
    /// </summary>
    public List<EBuff.BuffInfo> outTimes = new List<EBuff.BuffInfo>();

    /// <summary>
    /// Returned by TriggerCheck. ActivateDispel sets effect to DispelSkill, which also stops the
    /// trigger loop, and ActivateField adds extra hurt into hurtEx for the caller.
    /// </summary>
    public class BuffResult
    {
        public BuffEffect effect = BuffEffect.None;
        public long hurtEx = 0;
    }
    /// <summary>
    /// Time.time captured on entry. It serves as the new start time on add, the expiry reference
    /// and the end point of interval ticks.
    /// </summary>
    float mTime;

    /// <summary>
    /// Source may be null. ActivateField and AffectFieldValue then fall back to the buff's stored
    /// eFrom.
    /// </summary>
    EActor mTargetActor;
    EActor mSoureActor;

    /// <summary>
    /// Read by the skill condition in CheckTerm and the skill dispel in ActivateDispel.
    /// </summary>
    ECsvSkillStage csvSkillStage;
    /// <summary>
    /// Number of interval ticks that CheckTerm counted for the current buff. Activate repeats the
    /// effect this many times, and it is 1 for every non-interval condition.
    /// </summary>
    int mCheckTimes = 1;

    /// <summary>
    /// Replaced with a new instance at the start of each TriggerCheck.
    /// </summary>
    BuffResult result;

    //添加Buff
    //source允许不存在
    public void Add(uint id, EActor target, EActor source, ECsvSkillStage skillStage = null, uint hurt = 0)
    {
        // An id with no buff-level row is ignored. Because entries are keyed by checkSet and then
        // kind, a target holds at most one buff of a kind per check set, and the stackSet of the
        // incoming row decides what happens to an occupant.
        var buff = LSingleton<MCsv>.Instance.Get<ECsvBuffLv>(id);
        if (buff == null) {
            return;
        }

        // Cleared so that only bonus changes made during this call cause a Figure.
        needFigure = false;

        // These shared fields must be set before BuffChangeCheck and DelayAffectFx run, because
        // both read mTargetActor.
        mTime = Time.time;
        mTargetActor = target;
        mSoureActor = source;
        csvSkillStage = skillStage;

        EBuff.BuffInfo buffInfo;
        Dictionary<uint, EBuff.BuffInfo> dict;
        if (mTargetActor.eBuff.buffs.TryGetValue(buff.checkSet, out dict))
        {
            if (dict.TryGetValue(buff.kind, out buffInfo))
            {
                // None keeps the existing buff and drops the new one entirely, so eFrom, the icon
                // and the trigger are untouched as well.
                switch (buff.stackSet)
                {
                case BuffStackSet.None:
                    return;
                case BuffStackSet.Stack:
                    // Stack only applies to the same level id. It restarts the duration and raises
                    // stackTimes up to stackMax: with stackMax 3, repeated adds give 1, 2, 3, 3.
                    // BuffChangeCheck then rewrites the bonus, which ActivateBuff multiplies by
                    // stackTimes.
                    if (buffInfo.buff.id != buff.id)
                    {
                        return;
                    }
                    buffInfo.time = mTime;
                    buffInfo.buff = buff; // because skill not check buffLimit, so we should reset the level and overwrite all
                    if (buffInfo.stackTimes < buff.stackMax)
                        buffInfo.stackTimes += 1;
                    BuffChangeCheck(buffInfo);
                    break;
                case BuffStackSet.Cover:
                    // Cover despawns the old lasting fx and undoes the old row's bonuses and
                    // states while buffInfo.buff still holds the old row. The deactivation reads
                    // that row's aTo, so it must come before the assignment below.
                    if (buffInfo.fxs != null)
                    {
                        AssetManager<FxManager>.Instance.ReqDespawnArray(buffInfo.fxs);
                        buffInfo.fxs = null;
                    }
                    BuffChangeCheck(buffInfo, true);

                    buffInfo.time = mTime;
                    buffInfo.buff = buff;
                    BuffChangeCheck(buffInfo);

                    // The coroutine needs a controller to run on. Without one, no affect or
                    // lasting fx is spawned.
                    if(mTargetActor.ctrl != null)
                        mTargetActor.ctrl.StartCoroutine(DelayAffectFx(buff));
                    break;
                }
            }
            else
            {
                // A new entry starts at mTime with the incoming hurt as its stored hurt.
                buffInfo = new EBuff.BuffInfo(mTime, buff, hurt);
                mTargetActor.eBuff.buffs[buff.checkSet][buff.kind] = buffInfo;
                if (mTargetActor.ctrl != null)
                    mTargetActor.ctrl.StartCoroutine(DelayAffectFx(buff));
            }
        }
        else
        {
            // This is the first buff of this check set on the target, so the inner dictionary is
            // created first.
            mTargetActor.eBuff.buffs[buff.checkSet] = new Dictionary<uint, EBuff.BuffInfo>();
            buffInfo = new EBuff.BuffInfo(mTime, buff, hurt);
            mTargetActor.eBuff.buffs[buff.checkSet][buff.kind] = buffInfo;
            if (mTargetActor.ctrl != null)
                mTargetActor.ctrl.StartCoroutine(DelayAffectFx(buff));
        }
        // Whatever occupies the slot now records this source, null included. This applies to a
        // refreshed stack and a covered buff as well as to a new entry.
        mTargetActor.eBuff.buffs[buff.checkSet][buff.kind].eFrom = source;

        if (needFigure)
            Figure(mTargetActor);

        // The buff icon is shown only when the target is the player's role.
        if (LSingleton<MBattle>.Instance.IsRole(mTargetActor.id))
        {
            CYDATO.MainSingleton<UIBattle>.Instance.ShowBuffIcon(id);
        }

        // Buffs in the None check set fire immediately. The nested TriggerCheck evaluates every
        // None-set buff on the target with this skill stage and hurt, and its result is discarded.
        if (buff.checkSet == BuffCheckSet.None)
            TriggerCheck(buff.checkSet, mTargetActor, mSoureActor, csvSkillStage, hurt);
    }
    IEnumerator DelayAffectFx(ECsvBuffLv buff)
    {
        // StartCoroutine runs this body up to the first yield at once, so the target is captured
        // before the shared field can change.
        EActor target = mTargetActor;
        if (buff.affectFx != 0)
        {
            var fx = LSingleton<MCsv>.Instance.Get<ECsvFx>(buff.affectFx);
            AssetManager<FxManager>.Instance.ReqSpawnArray(buff.affectFx, target.avatar); // Instantinate super fx

            // The lasting fx waits until the affect fx has played for its configured duration. A
            // non-positive duration is logged and replaced by a 0.1 second wait.
            if (fx.dura > 0)
                yield return new WaitForSeconds(fx.dura);
            else {
                LUtil.LogError("Buff error affectFx:" + buff.affectFx + "dura:" + fx.dura);
                yield return new WaitForSeconds(0.1f);
            }
        }

        // last fx - after affect
        if (buff.lastFx != 0)
        {
            // The lookup happens after the wait. If the buff was removed in the meantime no
            // lasting fx is spawned, and any fx already on the slot is replaced rather than
            // leaked.
            EBuff.BuffInfo buffInfo;
            Dictionary<uint, EBuff.BuffInfo> dict;
            if (target.eBuff.buffs.TryGetValue(buff.checkSet, out dict)) {
                if (dict.TryGetValue(buff.kind, out buffInfo)) {
                    if (buffInfo.fxs != null) {
                        AssetManager<FxManager>.Instance.ReqDespawnArray(buffInfo.fxs);
                        buffInfo.fxs = null;
                    }

                    buffInfo.fxs = AssetManager<FxManager>.Instance.ReqSpawnArray(buff.lastFx, target.avatar, false);
                }
            }
        }
    }

    void BuffChangeCheck(EBuff.BuffInfo buffInfo, bool isDel = false)
    {
        // Applies or undoes a row's effects when a buff is added, replaced or removed. Only Buff
        // and State affects are handled, and both set needFigure. For State, only removal happens
        // here, because ActivateState adds states during Activate.
        ECsvBuffLv buff = buffInfo.buff;

        if (buff.affect == BuffAffect.Buff)
        {
            needFigure = true;
            if (isDel)
            {
                DeactivateBuff(buffInfo);
            }
            else
            {
                ActivateBuff(buffInfo);
            }
        }
        else if (buff.affect == BuffAffect.State)
        {
            needFigure = true;
            if (isDel)
            {
                List<uint> buffList;
                for (int i = 0; i < buff.aTo.Length; i++)
                {
                    CsvKey state = buff.aTo[i];
                    if (mTargetActor.eBuff.state.TryGetValue(state, out buffList))
                    {
                        // Each state keeps a list of the buff kinds that cause it. The state ends
                        // only when the last kind is gone: with two stun kinds, removing one keeps
                        // Stun, and removing the second also returns the actor to idle.
                        buffList.Remove(buff.kind);
                        if (buffList.Count <= 0)
                        {
                            mTargetActor.eBuff.state.Remove(state);
                            if (state == CsvKey.Stun)
                                mTargetActor.ctrl.PlayIdle();
                        }
                    }
                }
            }
        }
    }

    public void TimeOutCheck(EActor target)
    {
        // Called per actor. An actor with no buffs returns before any shared field or outTimes is
        // touched.
        if (target.eBuff.buffs.Count <= 0)
            return;

        needFigure = false;

        mTime = Time.time;
        mTargetActor = target;
        mSoureActor = null;

        // Refresh empties outTimes, so entries left over here come from an earlier call. They are
        // logged and dropped without being removed.
        if (outTimes.Count != 0)
        {
            foreach (var one in outTimes)
            {
                LUtil.LogError("error outTimes buff id:" + one.buff.id);
            }
        }
        outTimes.Clear();

        // The loops only collect entries. Refresh removes them afterwards, so the dictionaries are
        // never changed while being enumerated.
        foreach (var one in mTargetActor.eBuff.buffs)
        {
            foreach (var buffInfoPair in one.Value)
            {
                EBuff.BuffInfo buffInfo = buffInfoPair.Value;
                ECsvBuffLv buff = buffInfo.buff;
                // Only timed buffs expire here. With time 10 and dura 5, the buff goes at mTime 15
                // or later. A dura of 0 means one-shot, and Activate queues such a buff after it
                // fires.
                if (buff.dura > 0.0 && (buffInfo.time + buff.dura) <= mTime)
                {
                    if (!outTimes.Contains(buffInfoPair.Value))
                        outTimes.Add(buffInfoPair.Value);
                }
            }
        }
        CYDATO.MainSingleton<UIBattle>.Instance.BuffIconTimeOut();

        Refresh();
    }

    bool NeedSendMsg(ECsvBuffLv buff)
    {
        if (buff.affect == BuffAffect.Buff)
        {
            foreach (var cv in buff.aTo)
            {
                if (cv == CsvKey.hpmax || cv == CsvKey.mpmax || cv == CsvKey.spmax)
                    return true;
            }
        }

        return false;
    }

    void Refresh()
    {
        // For each queued buff, Refresh reports it if needed, plays the over fx, despawns the
        // lasting fx and undoes bonuses or states. It then deletes whatever sits in the row's
        // checkSet/kind slot and drops an emptied check set.
        foreach (var buffInfo in outTimes)
        {
            ECsvBuffLv buff = buffInfo.buff;

            if (buff.dura > 0.0 && NeedSendMsg(buff))
            {
                // Reporting also requires MBattle.NeedSendMsg to accept this source and target
                // pair.
                if (LSingleton<MBattle>.Instance.NeedSendMsg(buffInfo.eFrom, mTargetActor))
                {
                    LSingleton<CFight>.Instance.ReqDelBuff(mTargetActor, buff.id);
                }
            }

            if (buff.overFx != 0)
                AssetManager<FxManager>.Instance.ReqSpawnArray(buff.overFx, mTargetActor.avatar);

            if (buffInfo.fxs != null)
            {
                AssetManager<FxManager>.Instance.ReqDespawnArray(buffInfo.fxs);
                buffInfo.fxs = null;
            }
            BuffChangeCheck(buffInfo, true);

            Dictionary<uint, EBuff.BuffInfo> dict;
            if (mTargetActor.eBuff.buffs.TryGetValue(buff.checkSet, out dict))
            {
                dict.Remove(buff.kind);
                if (dict.Count == 0)
                    mTargetActor.eBuff.buffs.Remove(buff.checkSet);
            }
        }
        // Clearing here leaves outTimes empty for the next entry point.
        outTimes.Clear();

        if (needFigure)
            Figure(mTargetActor);
    }
    public BuffResult TriggerCheck(BuffCheckSet checkSet, EActor target, EActor source = null, ECsvSkillStage skillStage = null, uint hurt = 0)
    {
        // Evaluates every buff in one check set on the target and returns what they did to the
        // current action. A missing set returns an empty result, before outTimes is cleared or the
        // shared fields are set.
        needFigure = false;

        result = new BuffResult();

        Dictionary<uint, EBuff.BuffInfo> dict;
        if (!target.eBuff.buffs.TryGetValue(checkSet, out dict))
            return result;

        // Anything still queued is dropped without removal, so this call's Refresh handles only
        // this call's buffs.
        outTimes.Clear();

        mTime = Time.time;
        mTargetActor = target;
        mSoureActor = source;
        csvSkillStage = skillStage;

        // The kinds are copied and sorted so that buffs fire in ascending kind order, and so that
        // Add, reached through ActivateIncur, can add entries without disturbing the loop. Kinds
        // added that way are not visited in this pass.
        List<uint> ids = new List<uint>(dict.Keys);
        ids.Sort();
        foreach (var id in ids) {
            // Evaluation stops once the target's hp is 0 or a buff has set an effect. If kind 3
            // dispels the skill, kind 7 is not checked in this call.
            if (mTargetActor.FinalAttr.hp == 0 || result.effect != BuffEffect.None)
                break;

            var buffInfo = dict[id];
            ECsvBuffLv buff = buffInfo.buff;
            if (CheckTerm(buffInfo, skillStage, hurt)) {
                // Time-set firings are also reported through ReqCalcBuff when MBattle allows it.
                // Activate still applies the effect locally.
                if (checkSet == BuffCheckSet.Time) {
                    if (LSingleton<MBattle>.Instance.NeedSendMsg(buffInfo.eFrom, mTargetActor))
                        LSingleton<CFight>.Instance.ReqCalcBuff(mTargetActor, buff.id);
                }

                // ActivateIncur may call Add, which rewrites mTime, the source, the skill stage
                // and needFigure. For a None-set buff, the nested TriggerCheck also replaces
                // result.
                Activate(buffInfo);
            }
        }

        Refresh();

        return result;
    }

    bool CheckTerm(EBuff.BuffInfo buffInfo, ECsvSkillStage skillStage, uint hurt)
    {
        // Decides whether the buff fires now and sets mCheckTimes. When the row accumulates, or no
        // hurt is stored yet, the incoming hurt is added. Otherwise the stored value is kept until
        // Activate resets it to 0.
        mCheckTimes = 1;

        ECsvBuffLv buff = buffInfo.buff;

        if (buff.accum || buffInfo.hurt == 0)
            buffInfo.hurt += hurt;

        switch (buff.cTerm)
        {
        case CsvKey.none:
            break;
        case CsvKey.every:
            {
                // The interval in seconds is cValue scaled by Int2Float. Ticks are counted from
                // checkTime up to the earlier of now and time+dura, so a late check never counts
                // ticks past the end of the buff.
                float timeInterval = buff.cValue * LUtil.Int2Float;
                float tt = mTime;
                // except frame time
                if (buff.dura > 0.0)
                {
                    tt = buffInfo.time + buff.dura;
                    if (tt > mTime)
                        tt = mTime;
                }

                // With interval 1, checkTime 0, time 0, dura 3 and now 4.5, tt is 3, which gives 3
                // ticks and moves checkTime to 3. Without a duration and with now 2.5, there are 2
                // ticks and the 0.5 remainder carries over to the next call.
                mCheckTimes = (int)((tt - buffInfo.checkTime) / timeInterval);
                if (mCheckTimes < 1)
                    return false;

                buffInfo.checkTime += timeInterval * mCheckTimes;
            }
            break;
        case CsvKey.skill:
            {
                switch (buff.cSubTerm)
                {
                case CsvKey.id:
                    // The skill conditions need the current skill stage. They match either its fid
                    // or the type of that skill's row.
                    if (skillStage.fid != buff.cValue)
                        return false;
                    break;
                case CsvKey.type:
                    {
                        var skill = LSingleton<MCsv>.Instance.Get<ECsvSkill>(skillStage.fid);
                        if ((uint)skill.type != buff.cValue)
                            return false;
                    }
                    break;
                default:
                    LUtil.LogError("Undefine Buff cSubTerm:" + buff.cSubTerm + " id:" + buff.id);
                    return false;
                }
            }
            break;
        case CsvKey.hurt:
            switch (buff.cSubTerm)
            {
            case CsvKey.none:
                // Here hurt is compared with cValue directly. With per, the bar is a scaled
                // fraction of hpmax: if cValue times Int2Float is 0.3 and hpmax is 1000, the
                // accumulated hurt must reach 300.
                if (buffInfo.hurt < buff.cValue)
                    return false;
                break;
            case CsvKey.per:
                if (buffInfo.hurt < buff.cValue * LUtil.Int2Float * mTargetActor.FinalAttr.hpmax)
                    return false;
                break;
            default:
                LUtil.LogError("Undefine Buff cSubTerm:" + buff.cSubTerm + " id:" + buff.id);
                return false;
            }
            break;
        default:
            LUtil.LogError("Undefine Buff cTerm:" + buff.cTerm);
            return false;
        }

        // Ticks accumulate until cMax, and then the counter resets to 0 and the buff fires. With
        // cMax 3, checkTimes 2 and 3 new ticks, the total 5 fires once, the surplus is discarded,
        // and Activate still repeats the effect 3 times.
        buffInfo.checkTimes += (uint)mCheckTimes;
        if (buffInfo.checkTimes >= buff.cMax)
        {
            buffInfo.checkTimes = 0;
            return true;
        }

        return false;
    }

    void Activate(EBuff.BuffInfo buffInfo)
    {
        // Applies the effect once per counted tick. Shield does nothing here. ActivateBuff writes
        // the same bonus entry each time, so repeating it overwrites rather than adds.
        ECsvBuffLv buff = buffInfo.buff;

        for (int i = 0; i < mCheckTimes; i++)
        {
            switch (buff.affect)
            {
            case BuffAffect.Refine:
                ActivateField(buffInfo, true, true);
                break;
            case BuffAffect.FeedBack:
                ActivateField(buffInfo, true, false);
                break;
            case BuffAffect.Influence:
                ActivateField(buffInfo, false, true);
                break;
            case BuffAffect.Rebound:
                ActivateField(buffInfo, false, false);
                break;
            case BuffAffect.Buff:
                ActivateBuff(buffInfo);
                needFigure = true;
                break;
            case BuffAffect.LessCd:
                ActivateLessCd(buff);
                break;
            case BuffAffect.Dispel:
                ActivateDispel(buff);
                break;
            case BuffAffect.Incur:
                ActivateIncur(buff);
                break;
            case BuffAffect.Shield:
                break;
            case BuffAffect.State:
                ActivateState(buff);
                break;
            default:
                LUtil.LogError("Undefine buff.affect" + buff.affect);
                break;
            }

            // After each application the use count grows and the hurt resets. A one-shot buff
            // (dura 0), or one whose times reaches a non-zero max, is queued for Refresh, with max
            // 0 meaning unlimited uses.
            buffInfo.times += 1;
            buffInfo.hurt = 0;

            if (buff.dura == 0 || (buff.max != 0 && buffInfo.times >= buff.max))
            {
                if (!outTimes.Contains(buffInfo))
                    outTimes.Add(buffInfo);
            }

            AssetManager<FxManager>.Instance.ReqSpawnArray(buff.checkFx, mTargetActor.avatar);
        }
    }

    void ActivateField(EBuff.BuffInfo buffInfo, bool toSelf, bool fromSelf)
    {
        EActor myActor;
        // toSelf picks the actor whose stat changes and fromSelf picks the actor whose attribute
        // is read. Refine is target-to-target, FeedBack changes the target from the source's
        // values, Influence changes the source from the target's, and Rebound is source-to-source.
        if(toSelf)
        {
            myActor = mTargetActor;
        }
        else
        {
            if (mSoureActor != null)
                myActor = mSoureActor;
            else
                myActor = buffInfo.eFrom;
        }

        ECsvBuffLv buff = buffInfo.buff;
        for (int i = 0; i < buff.aTo.Length; i++)
        {
            // All four parameter arrays must have the same length. A mismatched row is logged once
            // per index and applies nothing.
            if(buff.aTo.Length != buff.aFrom.Length
                || buff.aTo.Length != buff.aInt.Length
                || buff.aTo.Length != buff.aFloat.Length)
            {
                LUtil.LogError("Buff Error ActivateField Num " + buff.id);
                continue;
            }

            CsvKey field = buff.aTo[i];
            CsvKey affectField = buff.aFrom[i];
            int affectValue = buff.aInt[i];
            float affectRate = buff.aFloat[i];

            // With aInt 50, an input value of 200, aFloat 0.5 and stackTimes 2, num is (50 + 100)
            // × 2 = 300. Negative aInt or rate values reduce the stat.
            long num = (affectValue + (long)(AffectFieldValue(buffInfo, affectField, fromSelf) * affectRate)) * buffInfo.stackTimes;
            switch (field)
            {
            case CsvKey.hurt:
                // Extra hurt is not applied here. It is handed back to the TriggerCheck caller.
                result.hurtEx += num;
                break;
            case CsvKey.hp:
            case CsvKey.mp:
            case CsvKey.sp:
                {
                    // Resource changes are applied locally only when MBattle reports no message is
                    // needed. The delta is shown, added to the current value and clamped to
                    // between 0 and Cur2Max. With hp 80 and num -100 the sum is -20, so hp becomes
                    // 0 and the actor plays its death.
                    if(!LSingleton<MBattle>.Instance.NeedSendMsg(buffInfo.eFrom, mTargetActor))
                    {
                        UIFlyFont.PlayFlyFontOneShot(myActor.xform.position, num.ToString(), CYDATO.EFontSpriteStyle.Common, CYDATO.EFrontSprite.None, 2.0f, -1.0f, "BattleAtlas");
                        num += myActor.FinalAttr.Get(field);

                        if (num > 0)
                        {
                            if (num > myActor.FinalAttr.Cur2Max(field))
                                myActor.FinalAttr.Set(field, myActor.FinalAttr.Cur2Max(field));
                            else
                                myActor.FinalAttr.Set(field, (uint)num);
                        }
                        else
                        {
                            myActor.FinalAttr.Set(field, 0);
                            if (field == CsvKey.hp)
                                myActor.ctrl.PlayDie();
                        }
                    }
                    break;
                }
            default:
                LUtil.LogError("ActivateField cannot support " + field);
                break;
            }
        }

        // The role's UI is refreshed after any field change on it.
        if (LSingleton<MBattle>.Instance.IsRole(mTargetActor.id))
        {
            if (buff.ico > 0)
            {
                CYDATO.MainSingleton<UIBattle>.Instance.showProgress("progress_get", buff.desc, null);
            }

            CYDATO.MainSingleton<UIBattle>.Instance.Refresh();
        }
    }
    void ActivateBuff(EBuff.BuffInfo buffInfo)
    {
        // Stores each computed bonus under its field and this buff's kind, and Figure later sums
        // all kinds per field. Values are read from the target only. A field outside hpmax..spdef
        // is logged but still stored, and Figure never reads it.
        ECsvBuffLv buff = buffInfo.buff;
        for (int i = 0; i < buff.aTo.Length; i++)
        {
            CsvKey field = buff.aTo[i];
            CsvKey affectField = buff.aFrom[i];
            int affectValue = buff.aInt[i];
            float affectRate = buff.aFloat[i];

            long num = (affectValue + (long)(AffectFieldValue(buffInfo, affectField) * affectRate)) * buffInfo.stackTimes;

            if (field < CsvKey.hpmax || field > CsvKey.spdef)
                LUtil.LogError("ActivateBuff nonsupport :" + field + " id:" + buff.id);

            Dictionary<uint, float> dict;
            if (!mTargetActor.eBuff.bonus.TryGetValue(field, out dict))
            {
                mTargetActor.eBuff.bonus[field] = dict = new Dictionary<uint, float>();
            }
            dict[buff.kind] = num;
        }

        if (LSingleton<MBattle>.Instance.IsRole(mTargetActor.id) && buff.ico > 0)
        {
            CYDATO.MainSingleton<UIBattle>.Instance.showProgress("progress_get", buff.desc, null);
        }
    }

    void DeactivateBuff(EBuff.BuffInfo buffInfo)
    {
        // Removes only this kind's entries. Emptied inner dictionaries remain, and Figure sums
        // them to 0, so the attribute falls back to its base.
        ECsvBuffLv buff = buffInfo.buff;
        Dictionary<uint, float> dict;
        for (int i = 0; i < buff.aTo.Length; i++)
        {
            if (mTargetActor.eBuff.bonus.TryGetValue(buff.aTo[i], out dict))
            {
                if (dict.ContainsKey(buff.kind))
                    dict.Remove(buff.kind);
            }
        }

    }

    void LessCd(ESkill.CDInfo cdInfo, float second)
    {
        // Shortens one skill cooldown by second. When the reduction exceeds the remaining cd,
        // whole cooldown lengths are taken off stack first.
        ECsvSkillLv buff = LSingleton<MCsv>.Instance.Get<ECsvSkillLv>(cdInfo.id);
        if (buff == null || buff.cd == 0) // why buff == null
            return;

        if (second > cdInfo.cd) // 减Cd时要考虑跨多层的情况
        {
            // With a full cd of 10, a remaining cd of 8 and second 12: n is 1, stack drops by 1,
            // and cd becomes 8 - (12 - 10) = 6. If stack falls below 0, both stack and cd are
            // zeroed.
            int n = (int)(second / buff.cd);
            cdInfo.stack -= n;
            if (cdInfo.stack < 0)
            {
                cdInfo.stack = 0;
                cdInfo.cd = 0.0f;
            }
            else
            {
                cdInfo.cd = cdInfo.cd - (second - n * buff.cd);
            }
        }
        else
            cdInfo.cd = cdInfo.cd - second;
    }


    void ActivateLessCd(ECsvBuffLv buff)
    {
        // aFrom selects which cooldowns to shorten: id targets the skill whose id is aInt, type
        // targets every skill whose row type equals aInt, and none targets all skills. aFloat is
        // the number of seconds.
        for (int i = 0; i < buff.aTo.Length; i++)
        {
            CsvKey field = buff.aTo[i];
            CsvKey affectField = buff.aFrom[i];
            int affectValue = buff.aInt[i];
            float affectRate = buff.aFloat[i];

            ESkill.CDInfo cdInfo;
            switch (affectField)
            {
            case CsvKey.id:
                if (mTargetActor.eSkill.cd.TryGetValue((uint)affectValue, out cdInfo))
                {
                    LessCd(cdInfo, affectRate);
                    CYDATO.MainSingleton<UIBattle>.Instance.SkillCD();
                }
                break;
            case CsvKey.type:
                foreach (var skillCd in mTargetActor.eSkill.cd)
                {
                    var skill = LSingleton<MCsv>.Instance.Get<ECsvSkill>(skillCd.Key);
                    if ((int)skill.type == affectValue)
                        LessCd(skillCd.Value, affectRate);
                }
                CYDATO.MainSingleton<UIBattle>.Instance.SkillCD();
                break;
            case CsvKey.none:
                foreach (var skillCd in mTargetActor.eSkill.cd)
                {
                    LessCd(skillCd.Value, affectRate);
                }
                CYDATO.MainSingleton<UIBattle>.Instance.SkillCD();
                break;
            }
        }
    }
    void ActivateDispel(ECsvBuffLv buff)
    {
        // A skill dispel sets DispelSkill when the current skill stage matches by id, type or any,
        // and the caller receives it in result. A buff dispel queues matching buffs in outTimes,
        // and TriggerCheck's Refresh removes them.
        for (int i = 0; i < buff.aTo.Length; i++)
        {
            CsvKey field = buff.aTo[i];
            CsvKey affectField = buff.aFrom[i];
            int affectValue = buff.aInt[i];
            float affectRate = buff.aFloat[i];

            switch (field)
            {
            case CsvKey.skill:
                {
                    switch (affectField)
                    {
                    case CsvKey.id:
                        if (csvSkillStage.fid == affectValue)
                            result.effect = BuffEffect.DispelSkill;
                        break;
                    case CsvKey.type:
                        {
                            var skill = LSingleton<MCsv>.Instance.Get<ECsvSkill>(csvSkillStage.fid);
                            if (skill != null)
                            {
                                if ((int)skill.type == affectValue)
                                    result.effect = BuffEffect.DispelSkill;
                            }
                        }
                        break;
                    case CsvKey.none:
                        result.effect = BuffEffect.DispelSkill;
                        break;
                    }
                }
                break;
            case CsvKey.buff:
                {
                    switch (buff.aFrom[i])
                    {
                    case CsvKey.id:
                        {
                            Dictionary<uint, EBuff.BuffInfo> dict;
                            EBuff.BuffInfo buffInfo;
                            // Dispel by id clears whatever occupies that row's checkSet/kind slot,
                            // whichever level is there.
                            var dispelBuff = LSingleton<MCsv>.Instance.Get<ECsvBuffLv>((uint)affectValue);
                            if (mTargetActor.eBuff.buffs.TryGetValue(dispelBuff.checkSet, out dict))
                            {
                                if (dict.TryGetValue(dispelBuff.kind, out buffInfo))
                                {
                                    outTimes.Add(buffInfo);
                                }
                            }
                            break;
                        }
                    case CsvKey.type:
                        foreach (var one in mTargetActor.eBuff.buffs)
                        {
                            foreach (var buffInfoPair in one.Value)
                            {
                                if((int)buffInfoPair.Value.buff.type == affectValue)
                                    outTimes.Add(buffInfoPair.Value);
                            }
                        }
                        break;
                    case CsvKey.none:
                        // none queues every buff on the target, including the dispelling buff
                        // itself.
                        foreach (var one in mTargetActor.eBuff.buffs)
                        {
                            foreach (var buffInfoPair in one.Value)
                            {
                                outTimes.Add(buffInfoPair.Value);
                            }
                        }
                        break;
                    }      
                    break;
                }
            }
        }
    }

    // use skill or buff effect
    void ActivateIncur(ECsvBuffLv buff)
    {
        // Only id selectors act here. A skill id makes the target's controller incur that skill,
        // and a buff id adds that buff to the target, with the target as its own source.
        for (int i = 0; i < buff.aTo.Length; i++)
        {
            CsvKey field = buff.aTo[i];
            CsvKey target = buff.aFrom[i];
            int incurId = buff.aInt[i];

            switch (field)
            {
            case CsvKey.skill:
                switch (target)
                {
                case CsvKey.id:
                    mTargetActor.ctrl.Incur((uint)incurId);
                    break;
                }
                break;
            case CsvKey.buff:
                switch (buff.aFrom[i])
                {
                case CsvKey.id:
                    Add((uint)incurId, mTargetActor, mTargetActor);
                    break;
                }
                break;
            }
        }
    }
    void ActivateState(ECsvBuffLv buff)
    {
        // Records this kind under each state in aTo. Only the first record of a kind reacts, so a
        // Stun that is already recorded does not stop the actor again. Removal goes through
        // BuffChangeCheck.
        for (int i = 0; i < buff.aTo.Length; i++)
        {
            CsvKey field = buff.aTo[i];
            List<uint> buffList;
            if (!mTargetActor.eBuff.state.TryGetValue(field, out buffList))
            {
                mTargetActor.eBuff.state[field] = buffList = new List<uint>(); ;
            }

            if (!buffList.Contains(buff.kind))
            {
                buffList.Add(buff.kind);
                if(buff.aTo[i] == CsvKey.Stun)
                {
                    mTargetActor.ctrl.StopMove();
                    mTargetActor.ctrl.PlayIdle(UIdle.Fight, 0f);
                }
            }
        }
    }

    uint AffectFieldValue(EBuff.BuffInfo buffInfo, CsvKey key, bool isSelf = true)
    {
        // Produces the input value that a row's rate multiplies. none gives 0, and dhp/dmp/dsp
        // give the missing amount, so hpmax 1000 with hp 700 yields 300. hurt gives the stored
        // hurt, range gives the constant Float2Int, and any other key reads the chosen actor's
        // base attribute.
        if (key == CsvKey.none)
            return 0;

        EActor myActor;
        if (isSelf)
        {
            myActor = mTargetActor;
        }
        else
        {
            if (mSoureActor != null)
                myActor = mSoureActor;
            else
                myActor = buffInfo.eFrom;
        }

        switch (key)
        {
        case CsvKey.dhp:
            return myActor.FinalAttr.hpmax - myActor.FinalAttr.hp;
        case CsvKey.dmp:
            return myActor.FinalAttr.mpmax - myActor.FinalAttr.mp;
        case CsvKey.dsp:
            return myActor.FinalAttr.spmax - myActor.FinalAttr.sp;
        case CsvKey.hurt:
            return buffInfo.hurt;
        case CsvKey.range:
            return LUtil.Float2Int;
        case CsvKey.id:
        case CsvKey.type:
            break;
        }

        return myActor.BaseAttr.Get(key);
    }

    public void Figure(EActor target, bool isInit = false)
    {
        // For each attribute in hpmax..spdef, the final value is base plus the truncated sum of
        // bonuses, kept at least 1. Keys without any bonus dictionary are reset to base.
        for (var key = CsvKey.hpmax; key <= CsvKey.spdef; key++) // hard code attack
        {
            Dictionary<uint, float> dict;
            if (target.eBuff.bonus.TryGetValue(key, out dict))
            {
                long value = (long)SumDictValue(dict);
                value = target.BaseAttr.Get(key) + value;

                if (value < 1)
                    value = 1;

                // Current hp and mp are rescaled before the new max is stored, keeping their ratio
                // against the old max and rounding up: 50 of 100 with a new max of 150 gives 75.
                // They are read from mTargetActor, which is the actor Add and Refresh pass.
                if (key == CsvKey.hpmax)
                {
                    float percent = (float)mTargetActor.FinalAttr.hp / mTargetActor.FinalAttr.hpmax;
                    uint hp = (uint)Mathf.CeilToInt(value * percent);
                    mTargetActor.FinalAttr.hp = hp;
                }
                else if (key == CsvKey.mpmax)
                {
                    float percent = (float)mTargetActor.FinalAttr.mp / mTargetActor.FinalAttr.mpmax;
                    uint mp = (uint)Mathf.CeilToInt(value * percent);
                    mTargetActor.FinalAttr.mp = mp;
                }
                else if (key == CsvKey.speed)
                {
                    // Speed never drops below 20% of base, rounded up. With base 100 and bonuses
                    // of -90 the result is 10, which is raised to 20.
                    uint v = (uint)Mathf.CeilToInt(0.2f * mTargetActor.BaseAttr.speed);

                    if (value < v)
                        value = v;
                }

                target.FinalAttr.Set(key, (uint)value);
            }
            else
            {
                target.FinalAttr.Set(key, target.BaseAttr.Get(key));
            }
        }

        if (isInit)
        {
            // On init, the current values and the remaining stats through fdefele are copied from
            // base as well.
            for (var key = CsvKey.hp; key <= CsvKey.fdefele; key++) // hard code attack
            {		
                target.FinalAttr.Set(key, target.BaseAttr.Get(key));
            }
        }
    }

    float SumDictValue(Dictionary<uint, float> dict)
    {
        // Adds the bonuses of all kinds for one field as floats. Figure truncates the total to
        // long.
        float num = 0;
        foreach (var item in dict.Values)
        {
            float value = (float)item;
            num += value;
        }

        return num;
    }
}
