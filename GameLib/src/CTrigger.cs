using System.Collections.Generic;
using SoulProtocol;
using ProtoBuf;

/// <summary>
/// Holds no state of its own; every check reads other singletons and every action writes to them.
/// </summary>
public class CTrigger : LSingleton<CTrigger>
{
    public void Register()
    {
        // Message 50101 is only routed to OnEvent(byte[]) after Register has been called.
        LSingleton<MessageDispatcher>.Instance.Register(50101, new MessageDispatcher.MessageDispatcherDelegate(OnEvent));
    }

    //接收服务器端消息
    public void OnEvent(byte[] msg)
    {
        EventRsp eventRsp = ProtobufNet.Deserialize<EventRsp>(msg);
        DoEvent(eventRsp.id);
    }

    public List<ECsvTodo> Trigger(ETriggerType triggerType, int index = 0, object arg = null)
    {
        List<ECsvTodo> todos = new List<ECsvTodo>();
        List<ECsvTrigger> triggers = LSingleton<MTask>.Instance.GetTriggers(triggerType, index);

        // No triggers registered for this type and index gives an empty list, never null.
        if (triggers == null)
            return todos;

        foreach (ECsvTrigger trigger in triggers)
        {
            if (trigger == null)
                continue;

            // The same arg is passed to every trigger of the type, so all conditions reading arg
            // must agree on its runtime type.
            if (!IsCanDoEvent(trigger, arg))
                continue;

            if (trigger.todo == null)
            {
                //不是错误吧
                LUtil.LogWarning("(CTrigger.trigger)todo is empty , trigger id = " + trigger.id);
                continue;
            }

            for (int i = 0, cnt = trigger.todo.Count; i < cnt; ++i)
            {
                ECsvTodo todo = DoEvent(trigger.todo[i].ToInt32(), arg);
                todos.Add(todo);
            }
        }

        return todos;
    }

    /// <summary>
    /// All conditions must hold (logical AND); the first failing one returns false. A trigger with
    /// no conditions always passes.
    /// </summary>
    public bool IsCanDoEvent(ECsvTrigger trigger, object arg = null)
    {
        // An empty condition set short-circuits before the loop.
        if (trigger.c_condition.Count <= 0)
            return true;

        foreach (var itr in trigger.c_condition)
        {
            // Each case returns false as soon as its check fails; break moves on to the next
            // condition.
            switch (itr.Key)
            {
                case EConditionType.MainTaskHasDone:
                    if (!LSingleton<MTask>.Instance.MainTaskHasDone(itr.Value.ToInt32()))
                    {
                        return false;
                    }
                    break;
                case EConditionType.CurTask:
                    // CurTask and the three cases after it differ only in the required ETaskState.
                    // A task that GetNowTask cannot find fails all four.
                    TaskProgress task = LSingleton<MTask>.Instance.GetNowTask(itr.Value.ToInt32());
                    if (task == null || task.state != ETaskState.Progress)
                    {
                        return false;
                    }
                    break;
                case EConditionType.CurTaskFinish:
                    TaskProgress taskFinish = LSingleton<MTask>.Instance.GetNowTask(itr.Value.ToInt32());
                    if (taskFinish == null || taskFinish.state != ETaskState.Finish)
                    {
                        return false;
                    }
                    break;
                case EConditionType.CurTaskCanAccept:
                    TaskProgress taskCanAccept = LSingleton<MTask>.Instance.GetNowTask(itr.Value.ToInt32());
                    if (taskCanAccept == null || taskCanAccept.state != ETaskState.Accept)
                    {
                        return false;
                    }
                    break;
                case EConditionType.CurTaskLevelLimit:
                    TaskProgress taskLv = LSingleton<MTask>.Instance.GetNowTask(itr.Value.ToInt32());
                    if (taskLv == null || taskLv.state != ETaskState.Level_limit)
                    {
                        return false;
                    }
                    break;
                case EConditionType.CurMovie:
                    int movieID = itr.Value.ToInt32();
                    // Passes only while MMovie reports the given movie as playing.
                    if (!LSingleton<MMovie>.Instance.IsPlay(movieID))
                    {
                        return false;
                    }
                    break;
                // SkillId, HpPercent, NpcHpPercent and the Blood conditions unbox arg. A null arg
                // or a boxed value of another type throws InvalidCastException, e.g. an int boxed
                // where uint is expected.
                case EConditionType.SkillId:
                    uint skillID = itr.Value.ToUInt32();
                    uint curSkillID = (uint)arg;
                    if (skillID != curSkillID)
                    {
                        return false;
                    }
                    break;
                case EConditionType.HpPercent:
                    int hppercent = itr.Value.ToInt32();
                    int curHpPercent = (int)arg;
                    // Passes when the current percent is at or below the limit, e.g. limit 30
                    // passes at 30 and 25 but not at 31.
                    if (curHpPercent > hppercent)
                    {
                        return false;
                    }
                    break;
                case EConditionType.NpcHpPercent:
                    int hpPercent = itr.Value.ToInt32();
                    int npcHpPercent = (int)arg;
                    if (npcHpPercent > hpPercent)
                    {
                        return false;
                    }
                    break;
                case EConditionType.InScene:
                    // The scene must be loaded as well as having a matching id.
                    if (LSingleton<MScene>.Instance.CurScene == null || LSingleton<MScene>.Instance.SceneId != itr.Value.ToUInt32())
                    {
                        return false;
                    }
                    break;
                case EConditionType.CurBattleRound:
                    // CurBattleRound compares against curRound, while BattleStartRound compares
                    // against roundCount.
                    if (itr.Value.ToInt32() != LSingleton<CFight>.Instance.curRound)
                    {
                        return false;
                    }
                    break;
                case EConditionType.BattleStartRound:
                    if (itr.Value.ToInt32() != LSingleton<CFight>.Instance.roundCount)
                    {
                        return false;
                    }
                    break;
                case EConditionType.InZone:
                    // The zone id is read from the UIBattleDoorCtrl singleton.
                    if (LSingleton<UIBattleDoorCtrl>.Instance.CurrentZoneId != itr.Value.ToUInt32())
                    {
                        return false;
                    }
                    break;
                case EConditionType.LevelAt:
                    // LevelAt needs an exact match, unlike the inclusive LevelLess and LevelMore
                    // below.
                    if (LSingleton<MRole>.Instance.eRole.level != itr.Value.ToUInt32())
                    {
                        return false;
                    }
                    break;
                case EConditionType.LevelLess:
                    // LevelLess and LevelMore are inclusive: with a value of 10, level 10 passes
                    // both.
                    if (LSingleton<MRole>.Instance.eRole.level > itr.Value.ToUInt32())
                    {
                        return false;
                    }
                    break;
                case EConditionType.LevelMore:
                    if (LSingleton<MRole>.Instance.eRole.level < itr.Value.ToUInt32())
                    {
                        return false;
                    }
                    break;
                case EConditionType.PreGuideDone:
                    // PreGuideDone and GuideNotDone test the same IsDone result with opposite
                    // outcomes.
                    if (!LSingleton<MNewbieGuide>.Instance.IsDone(itr.Value.ToInt32()))
                    {
                        return false;
                    }
                    break;
                case EConditionType.CurGuide:
                    // Compares against the guide currently running in CNewbieGuide, not against
                    // completed guides.
                    if (LSingleton<CNewbieGuide>.Instance.CurrentNewbieGuideId != itr.Value.ToInt32())
                    {
                        return false;
                    }
                    break;
                case EConditionType.GuideNotDone:
                    if (LSingleton<MNewbieGuide>.Instance.IsDone(itr.Value.ToInt32()))
                    {
                        return false;
                    }
                    break;
                case EConditionType.BloodAt:
                    float bAt = (float)arg;
                    // Exact float equality, so BloodAt only matches a value equal to the table
                    // value bit for bit.
                    if (bAt != itr.Value.ToFloat())
                    {
                        return false;
                    }
                    break;
                case EConditionType.BloodLess:
                    float bLess = (float)arg;
                    // BloodLess and BloodMore are strict: a value equal to the table value fails
                    // both.
                    if (bLess >= itr.Value.ToFloat())
                    {
                        return false;
                    }
                    break;
                case EConditionType.BloodMore:
                    float bMore = (float)arg;
                    if (bMore <= itr.Value.ToFloat())
                    {
                        return false;
                    }
                    break;
                case EConditionType.FuncHasOpen:
                    // The table value is cast to EFunction with no range check, and FuncNotOpen
                    // below inverts the same FuncIsOpen test.
                    EFunction funcOpenType = (EFunction)itr.Value.ToInt32();
                    if (!LSingleton<MTask>.Instance.FuncIsOpen(funcOpenType))
                    {
                        return false;
                    }
                    break;
                case EConditionType.FuncNotOpen:
                    EFunction funcNotOpenType = (EFunction)itr.Value.ToInt32();
                    if (LSingleton<MTask>.Instance.FuncIsOpen(funcNotOpenType))
                    {
                        return false;
                    }
                    break;
                case EConditionType.SkillHasStudy:
                    // Passes only when the skill id is a key in equipActive of the current battle
                    // actor's skills.
                    if (!LSingleton<MBattle>.Instance.eActor.eSkill.equipActive.ContainsKey(itr.Value.ToUInt32()))
                    {
                        return false;
                    }
                    break;
                // A trigger carrying TaskHaveDone never passes. Condition types not listed here
                // are ignored and count as passed.
                case EConditionType.TaskHaveDone:
                    return false;
            }
        }

        return true;
    }

    public ECsvTodo DoEvent(int id, object arg = null)
    {
        ECsvTodo todo = LSingleton<MTask>.Instance.GetTodo(id);
        if (todo == null || todo.c_todo.Count <= 0)
            return null;

        foreach (var itr in todo.c_todo)
        {
            // Each entry is logged before it runs.
            LUtil.Log("~~~~~~~~~~~~~~DoEvent: " + itr.Key.ToString() + "  " + itr.Value.ToString());
            switch (itr.Key)
            {
                case ETodoType.AcceptableTask:
                    // AcceptableTask and AcceptTask treat the value as a list of task ids and
                    // process each id in order.
                    for (int i = 0, cnt = itr.Value.Count; i < cnt; ++i)
                    {
                        LSingleton<CTask>.Instance.SetCanAccept(itr.Value[i].ToInt32());
                    }
                    break;
                case ETodoType.AcceptTask:
                    for (int i = 0, cnt = itr.Value.Count; i < cnt; ++i)
                    {
                        LSingleton<CTask>.Instance.ReqAccept(itr.Value[i].ToUInt32());
                    }
                    break;
                case ETodoType.EnterScene:
                    // EnterScene reads its value as int and then casts it; a negative value wraps
                    // to a large uint.
                    uint sceneId = (uint)itr.Value.ToInt32();
                    LSingleton<CScene>.Instance.TransferScene(sceneId);
                    break;
                case ETodoType.OpenFunc:
                    EFunction funcType = (EFunction)itr.Value.ToInt32();
                    if (!LSingleton<MTask>.Instance.FuncIsOpen(funcType))
                    {
                        LSingleton<MTask>.Instance.SetFunctionOpen(funcType);
                    }
                    break;
                case ETodoType.PlayMovie:
                    int movieId = itr.Value.ToInt32();
                    LSingleton<CMovie>.Instance.PlayMovie(movieId, new UIMoviePlayer.MovieCallback(OnMovieOver), id);
                    break;
                case ETodoType.ScreenLabel:
                    ETodoScreenLabel todoScreenLabel = new ETodoScreenLabel(itr.Value, id);
                    CEffect.Play(CEffect.TYPE.SCREEN_LABEL, todoScreenLabel, new CEffect.OnEvent(OnEvent));
                    break;
                case ETodoType.Story:
                    ETodoStory todoStory = new ETodoStory(itr.Value, id);
                    CEffect.Play(CEffect.TYPE.STORY, todoStory, new CEffect.OnEvent(OnEvent));
                    break;
                case ETodoType.SpawnMonster:
                    // The entry's value is not read here.
                    LSingleton<CFight>.Instance.ReqSpawnMonster(true);
                    break;
                case ETodoType.AddUseItemCollider:
                    ETodoAddUseItemCollider todoAddUseItemCollider = new ETodoAddUseItemCollider(itr.Value, id);
                    UITaskButtonCollider.AddUseItemCollider(todoAddUseItemCollider);
                    break;
                case ETodoType.DoNewbieGuide:
                    int  newbieGuideId = itr.Value.ToInt32();
                    // DoNewbieGuide starts the guide, while DoneNewbieGuide below marks one as
                    // done.
                    LSingleton<CNewbieGuide>.Instance.DoNewbieGuide(newbieGuideId);
                    break;
                case ETodoType.DoneNewbieGuide:
                    int doneNewbieGuideId = itr.Value.ToInt32();
                    LSingleton<CNewbieGuide>.Instance.DoneGuide(doneNewbieGuideId);
                    break;
                case ETodoType.ShowBattleDone:
                    int type = itr.Value.ToInt32();
                    // A value of 1 shows the win screen; any other value shows the fail screen.
                    if (type == 1)
                        CYDATO.UISingleton<UIBattleDone>.Instance.Show(UIBattleDone.Type.Done);
                    else
                        CYDATO.UISingleton<UIBattleDone>.Instance.Show(UIBattleDone.Type.Fail);
                    break;
                case ETodoType.ShowTips:
                    int tipsId = itr.Value.ToInt32();
                    LSingleton<UISceneLabel>.Instance.ShowByIntId(tipsId);
                    break;
                case ETodoType.ShowSceneTips:
                    int oTipsId = itr.Value.ToInt32();
                    // The tip text is resolved from MCsv by id before it is shown, and
                    // DestroySceneTips below ignores its value.
                    string tips = LSingleton<MCsv>.Instance.StrByIntId(oTipsId);
                    CYDATO.MainSingleton<UIMain>.Instance.ShowSceneTips(tips);
                    break;
                case ETodoType.DestroySceneTips:
                    CYDATO.MainSingleton<UIMain>.Instance.DestorySceneTips();
                    break;
                case ETodoType.SetAi:
                    int aiSetId = itr.Value.ToInt32();
                    // A value of 0 pauses the AI; any other value calls Pause(false).
                    bool ret = (aiSetId == 0) ? true : false;
                    LSingleton<CAI>.Instance.Pause(ret);
                    break;
                case ETodoType.OpenUI:
                    // OpenUI needs arg to be an CYDATO.FUIManage; a null arg is passed through as
                    // null, and an arg of another type throws on the cast.
                    LSingleton<CCommon>.Instance.OpenUI((EUIName)itr.Value.ToInt32(), (CYDATO.FUIManage)arg);
                    break;
                case ETodoType.ThinkVipTest:
                    int vipTestTrigId = 0;
                    // At VIP level 3 or above this fires VipCanTest index 0. Below that it
                    // requests VIP info with the trial flag set, then fires index 1.
                    if (LSingleton<MVip>.Instance.mLv >= 3)
                    {
                        vipTestTrigId = 0;
                    }
                    else
                    {
                        vipTestTrigId = 1;
                        LSingleton<CVip>.Instance.VipInfo(true);
                    }
                    Trigger(ETriggerType.VipCanTest, vipTestTrigId);
                    break;
                case ETodoType.SetFuncFalse:
                    // Unlike OpenFunc, this calls SetFuncFalse without checking the current state.
                    LSingleton<MTask>.Instance.SetFuncFalse((EFunction)itr.Value.ToInt32());
                    break;
            }
        }
        return todo;
    }

    /// <summary>
    /// The argument must be a boxed int, since the unboxing cast throws on any other type or on
    /// null.
    /// </summary>
    private void OnMovieOver(object todoID)
    {
        Trigger(ETriggerType.MovieDone, (int)todoID);
    }

    
    /// <summary>
    /// This overload, taking an int, is the CEffect callback target; OnEvent(byte[]) is a separate
    /// overload for server messages.
    /// </summary>
    private void OnEvent(int todoID)
    {
        Trigger(ETriggerType.EventDone, todoID);
    }
}
