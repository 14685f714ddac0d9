/*
 * Connects the client's task model to the gate server. Register binds numeric message ids to the
 * On* handlers. Each handler deserializes a protobuf body and updates the MTask, MBattle or UI
 * singletons, and the Req* methods build request messages and send them through CGateServer.
 * TraceTask uses a task's live state and configured kind to choose one action: walk to a scene or
 * NPC, fire a trigger, or send a request at once. The isTracing flag blocks further TraceTask
 * calls until it is cleared. ChangeProgress adds to the per-target counters of matching
 * in-progress tasks, and GetProgressString turns those counters into a "done/total" text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SoulProtocol;
using CYDATO;

/*
 *  玩家当前接取的任务进度需要服务器发给客户端，客户端在显示数据
 *  在客户端转交任务时，需要发给服务器，服务器先检查，再发下来
 */
public class CTask : LSingleton<CTask>
{
    /// <summary>
    /// Set by TraceTask once it starts acting on a task; while it is true, TraceTask returns true
    /// at once and does nothing. Within this class, only SetTaskTraceStateFalse and
    /// OnlySetTraceStateFase clear it.
    /// </summary>
    bool isTracing = false;


    // 初始化 
    public void Register()
    {
        // Each numeric id is routed to its handler. Handlers receive the raw message bytes and
        // deserialize them themselves.
        LSingleton<MessageDispatcher>.Instance.Register(50090, OnInit);
        LSingleton<MessageDispatcher>.Instance.Register(50091, OnFinished);
        LSingleton<MessageDispatcher>.Instance.Register(50092, OnDone);
        LSingleton<MessageDispatcher>.Instance.Register(50093, OnFail);
        LSingleton<MessageDispatcher>.Instance.Register(50094, OnGiveUp);
        LSingleton<MessageDispatcher>.Instance.Register(50095, OnAccept);
        LSingleton<MessageDispatcher>.Instance.Register(50096, OnSynProgress);
        LSingleton<MessageDispatcher>.Instance.Register(50097, OnUpdateProgress);
        LSingleton<MessageDispatcher>.Instance.Register(50098, OnSummonActor);
        LSingleton<MessageDispatcher>.Instance.Register(50099, OnCityArrived);
        LSingleton<MessageDispatcher>.Instance.Register(50105, OnFunctionOpen);
        LSingleton<MessageDispatcher>.Instance.Register(50106, OnSectionInfo);
        LSingleton<MessageDispatcher>.Instance.Register(50107, OnSectionReward);
        LSingleton<MessageDispatcher>.Instance.Register(50085, OnUpdateLevel);
        
    }

    /// <summary>
    /// Shared by the four Req* task calls. Only the task id travels in the body, and the message id
    /// alone tells the server which action is wanted.
    /// </summary>
    private void sendTaskReq(uint taskId, ushort megId)
    {
        TaskReq req = new TaskReq();
        req.id = (int)taskId;
        LSingleton<CGateServer>.Instance.RequestT(req, megId);
    }


    //请求接取任务
    public void ReqAccept(uint taskId)
    {
        sendTaskReq(taskId, SMsgDefine.MSG_TASK_ACCEPT);
    }

    //请求转交任务
    public void ReqFinish(uint taskId)
    {
        sendTaskReq(taskId, SMsgDefine.MSG_TASK_FINISH);       
    }
    //完成任务,领奖励
    public void ReqDone(uint taskId)
    {
        // TraceTask also calls this for a finished task with no done_npc, so the reward is claimed
        // without walking anywhere.
        sendTaskReq(taskId, SMsgDefine.MSG_TASK_Done);        
    }

    public void ReqGiveUp(uint taskId)
    {
        LUtil.Log("放弃任务--------------------------------------------" + taskId);
        sendTaskReq(taskId, SMsgDefine.MSG_TASK_GIVEUP);
    }

    //收到初始化数据
    public void OnInit(byte[] msg)
    {
        // The whole snapshot goes to MTask.Init; this class keeps no copy of it.
        TaskMsg msgBody = ProtobufNet.Deserialize<TaskMsg>(msg);
        LSingleton<MTask>.Instance.Init(msgBody);
    }

    //收到接取任务
    public void OnAccept(byte[] msg)
    {
        // The UI-centre effect plays only when a scene is loaded and it is not a battlefield; the
        // model update, voice and action capture below run either way.
        if (LSingleton<MScene>.Instance.CurScene != null && !LSingleton<MScene>.Instance.IsBattleField)
        {
            CYDATOEx.ShowFxAtUiCenter(19);
        }

        TaskAcceptMsg msgBody = ProtobufNet.Deserialize<TaskAcceptMsg>(msg);

        LSingleton<MTask>.Instance.SetTaskAccept(msgBody.id, msgBody.time);

        LSingleton<CAudio>.Instance.PlayVoice(VOICE_T.ACCEPTTASK);

        LSingleton<CCommon>.Instance.CatchPlayerAction(CCommon.Player_Action.Accpet_Task, msgBody.id);
    }

    //收到转交任务
    public void OnFinished(byte[] msg)
    {
        // Uses the same TaskDoneMsg body as OnDone; only its id is read.
        TaskDoneMsg msgBody = ProtobufNet.Deserialize<TaskDoneMsg>(msg);

        LSingleton<MTask>.Instance.SetTaskFinish(msgBody.id);

        // The TaskFinish trigger fires with the task id only after MTask has marked the task
        // finished.
        LSingleton<CTrigger>.Instance.Trigger(ETriggerType.TaskFinish, (int)msgBody.id, null);

        LSingleton<CCommon>.Instance.CatchPlayerAction(CCommon.Player_Action.Finish_Task, msgBody.id);
    }

    //完成任务
    public void OnDone(byte[] msg)
    {
        if (LSingleton<MScene>.Instance.CurScene != null && !LSingleton<MScene>.Instance.IsBattleField)
        {
            CYDATOEx.ShowFxAtUiCenter(20);
        }
        TaskDoneMsg msgBody = ProtobufNet.Deserialize<TaskDoneMsg>(msg);

        LSingleton<MTask>.Instance.SetTaskDone(msgBody.id);

        LSingleton<CAudio>.Instance.PlayVoice(VOICE_T.DONETASK);
    }

    //收到任务失败
    public void OnFail(byte[] msg)
    {
        TaskFailMsg msgBody = ProtobufNet.Deserialize<TaskFailMsg>(msg);
        // A negative time is clamped to 0 before it reaches the model: time -5 is passed as 0,
        // while time 30 is passed unchanged. The state field is cast straight to ETaskState.
        if (msgBody.time >= 0)
        {
            LSingleton<MTask>.Instance.SetTaskFail(msgBody.id, (ETaskState)msgBody.state, msgBody.time);            
        }
        else
        {
            LSingleton<MTask>.Instance.SetTaskFail(msgBody.id, (ETaskState)msgBody.state, 0);
        }
    }

    //收到任务放弃
    public void OnGiveUp(byte[] msg)
    {
        // Applies the same clamping as OnFail to the same TaskFailMsg body, but the result goes to
        // SetTaskGiveUp.
        TaskFailMsg msgBody = ProtobufNet.Deserialize<TaskFailMsg>(msg);
        if (msgBody.time >= 0)
        {
            LSingleton<MTask>.Instance.SetTaskGiveUp(msgBody.id, (ETaskState)msgBody.state, msgBody.time);
        }
        else
        {
            LSingleton<MTask>.Instance.SetTaskGiveUp(msgBody.id, (ETaskState)msgBody.state, 0);
        }
    }

    public void OnSynProgress(byte[] msg)
    {
        //服务器同步可接任务
    }


    //收到任务进度更新
    public void OnUpdateProgress(byte[] msg)
    {
        // Server-sent progress goes through the same ChangeProgress path as local counting: t
        // selects the number type, id the target object and val the amount added.
        UpdateTaskProgress msgBody = ProtobufNet.Deserialize<UpdateTaskProgress>(msg);
        ChangeProgress((ETaskNumType)msgBody.t, (int)msgBody.id, (int)msgBody.val);
    }

    //设置任务追击false
    public void SetTaskTraceStateFalse()
    {
        // Unlike OnlySetTraceStateFase, this also runs the UINewbieGuide UIMainTaskAddChoose step
        // whenever CNewbieGuide reports a task arrow.
        isTracing = false;

        if (LSingleton<CNewbieGuide>.Instance.HaveTaskArrow)
        {
            LSingleton<UINewbieGuide>.Instance.Do(UINewbieGuide.EGuideDo.UIMainTaskAddChoose);
        }
    }

    public void OnlySetTraceStateFase()
    {
        // Clears the flag without touching the newbie guide.
        isTracing = false;
    }

    //追踪任务  主要功能为寻路，寻路完成后，会触发触发器
    public bool TraceTask(int taskId)
    {
        // Overload with no UI or argument to pass through.
        return TraceTask(null, null, taskId);
    }    
    /// <summary>
    /// Returns false only when MTask has no current progress record for taskId. Every other path
    /// returns true, including the early return while already tracing. backUi and backArg are
    /// passed unchanged to path-finding and triggers.
    /// </summary>
    public bool TraceTask(FUIManage backUi, object backArg, int taskId)
    {
        if (isTracing)
            return true;

        // The config row supplies kinds, scene, NPC ids and targets; the progress record supplies
        // the state that picks the branch.
        ECsvTask task = LSingleton<MTask>.Instance.GetTask(taskId);
        TaskProgress taskPro = LSingleton<MTask>.Instance.GetNowTask(taskId);

        //taskId错误 或者sceneId错误都不行
        if (taskPro == null)
        {
            SetTaskTraceStateFalse();
            return false;
        }
        // Set before branching, so repeat calls are ignored during path-finding. Branches that
        // finish synchronously clear it again straight away through SetTaskTraceStateFalse.
        isTracing = true;

        switch (taskPro.state)
        {
            case ETaskState.Progress:
                // For an in-progress task, the kind decides the approach: field kinds walk to the
                // task's scene, Story walks to an NPC, and counter-style kinds fire a trigger.
                switch (task.kinds)
                {
                    case ETaskKinds.HitMonster:       //打怪
                    case ETaskKinds.Collect:          //采集
                    case ETaskKinds.Pick:
                    case ETaskKinds.UseItem:          //使用物品
                    case ETaskKinds.PassBattle:       //过关斩将
                    case ETaskKinds.GuardNpc:         //护送NPC
                    case ETaskKinds.GuardItem:        //护送物件
                    case ETaskKinds.SendNpc:          //送货NPC
                    case ETaskKinds.SendItem:         //送货物品
                    case ETaskKinds.Pass_battle_star: //过关斩将星数
                        // The walk happens only when the task names a positive scene. The config's
                        // degree and pos go along with it, and arrival calls OnToNone, which does
                        // nothing further.
                        if (task.scene > 0)
                        {
                            LSingleton<CFindPath>.Instance.GoToScene((uint)task.scene, task.degree, task.pos, OnToNone, null, 0, backUi, backArg);
                        }
                        break;

                    case ETaskKinds.Story:            //对话
                        // Only one key of c_info is used, because the inner break leaves the loop
                        // after the first GoToNpc. A story with several NPCs therefore goes to
                        // whichever one the dictionary enumerates first.
                        foreach(int npcId in task.c_info.Keys)
                        {
                            LSingleton<CFindPath>.Instance.GoToNpc((uint)npcId, OnToStory,(int)task.id, backUi, backArg);
                            break;
                        }                        
                        break;                    

                    case ETaskKinds.Partner_level:                              //伙伴等级:完成式子任务
                    case ETaskKinds.Soul_level:                                 //魂侍等级:完成式子任务
                    case ETaskKinds.Soul_star_num:
                    case ETaskKinds.Hunter_devil_num:                           //魔化者试炼：完成式子任务
                    case ETaskKinds.Hunter_num:                                 //骑士试炼：完成式子任务
                    case ETaskKinds.Purgateory_num:                             //魔王地界:完成式子任务
                    case ETaskKinds.Hunter_devil_win_num:
                    case ETaskKinds.Hunter_win_num:
                    case ETaskKinds.Purgateory_win_num:
                    case ETaskKinds.Soul_reel_num:
                    case ETaskKinds.Skill_upgrade: //技能一键升级	达成{1}级（完成）
                    case ETaskKinds.Stone_merge:	//进入宝石合成	达成进入宝石合成（完成）
                    case ETaskKinds.SKill_upgrade_num:
                    case ETaskKinds.Qualifying_num:
                    case ETaskKinds.Qualifying_rank:
                    case ETaskKinds.Qualifying_getcredit:
                    case ETaskKinds.Fashion:
                    case ETaskKinds.Qualifying_exchange:
                    case ETaskKinds.Join_guild:
                    case ETaskKinds.Guild_present:
                    case ETaskKinds.Explore:
                    case ETaskKinds.Role_stagereward:
                    case ETaskKinds.Suit:
                    case ETaskKinds.Equip_forge:
                    case ETaskKinds.Equip_starup:
                    case ETaskKinds.Equip_starup_sum:
                    case ETaskKinds.Equip_refine_sum:
                    case ETaskKinds.Equip_advance_sum:
					{
						// These kinds have no place to walk to. The TaskAccept trigger receives
						// the task id and backUi, and tracing ends straight away.
						LSingleton<CTrigger>.Instance.Trigger(ETriggerType.TaskAccept, taskId, backUi);
						SetTaskTraceStateFalse();
						break;
					}
                }
                break;
            // A finished task is handed in at done_npc when one is configured, and OnToFinish runs
            // on arrival. Otherwise the done request goes straight to the server.
            case ETaskState.Finish:
                if (task.done_npc > 0)
                {
                    LSingleton<CFindPath>.Instance.GoToNpc((uint)task.done_npc, OnToFinish, (int)task.id, backUi, backArg);
                }
                else
                {
                    ReqDone(task.id);
                    SetTaskTraceStateFalse();
                }
                break;
            // The same pattern applies to acceptance: walk to accept_npc and call OnToAccept on
            // arrival, or send the accept request directly when no NPC is set.
            case ETaskState.Accept:
                if (task.accept_npc > 0)
                {                    
                    LSingleton<CFindPath>.Instance.GoToNpc((uint)task.accept_npc, OnToAccept, (int)task.id, backUi, backArg);
                }
                else
                {
                    ReqAccept(task.id);
                    SetTaskTraceStateFalse();
                }
                break;
            // Any other state ends tracing with no action, but the method still returns true.
            default:
                SetTaskTraceStateFalse();
                break;
        }


        return true;
    }


    private void OnToNone(EGoToArea where, object arguments)
    {

    }
    private void OnToStory(EGoToArea where, object arguments)
    {        
        // arguments is the task id that GoToNpc received as a boxed int, so the unboxing cast must
        // stay (int).
        LSingleton<CStory>.Instance.TaskStory((int)arguments, ETaskState.Story);
    }
    private void OnToFinish(EGoToArea where, object arguments)
    {
        LSingleton<CStory>.Instance.TaskStory((int)arguments, ETaskState.Finish);
    }
    private void OnToAccept(EGoToArea where, object arguments)
    {
        LSingleton<CStory>.Instance.TaskStory((int)arguments, ETaskState.Accept);
    }

    /// <summary>
    /// Adds addValue only when the task's config lists objId in c_info, and returns whether it did.
    /// A missing counter starts at addValue: reports (5,1) twice give progress[5] = 2. Counts are
    /// not capped here; GetProgressString caps them per target for display.
    /// </summary>
    bool AddPro(ECsvTask t, TaskProgress task, int objId, int addValue)
    {
        if (t.c_info.ContainsKey(objId))
        {
            if (task.progress.ContainsKey(objId))
            {
                task.progress[objId] = task.progress[objId] + addValue;
            }
            else
            {
                task.progress[objId] = addValue;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Checks every task from GetCurrentTask(true) and feeds the report to each in-progress task
    /// whose kind pairs with type. GetItem counts for both Collect and Pick, Monster for HitMonster
    /// and PassScene for PassBattle; the rest pair by matching names. One report can advance
    /// several tasks, and the main UI refreshes once at the end even if nothing changed.
    /// </summary>
    public void ChangeProgress(ETaskNumType type, int objId, int addValue = 1)
    {        
        List<TaskProgress> list = LSingleton<MTask>.Instance.GetCurrentTask(true);

        foreach (var taskPro in list)
        {
            if (taskPro.state == ETaskState.Progress)
            {
                ECsvTask tmpTask = LSingleton<MTask>.Instance.GetTask(taskPro.task_id);
                // Stays false unless an AddPro call finds objId among the task's targets. Each if
                // tests a different kind, so at most one of them matches per task.
                bool have = false;


                if (tmpTask.kinds == ETaskKinds.Collect && type == ETaskNumType.GetItem)
                {
                    have = AddPro(tmpTask, taskPro, objId, addValue);
                }


                if (tmpTask.kinds == ETaskKinds.HitMonster && type == ETaskNumType.Monster)
                {
                    have = AddPro(tmpTask, taskPro, objId, addValue);
                }

                if (tmpTask.kinds == ETaskKinds.PassBattle && type == ETaskNumType.PassScene)
                {
                    have = AddPro(tmpTask, taskPro, objId, addValue);
                }

                if (tmpTask.kinds == ETaskKinds.Pick && type == ETaskNumType.GetItem)
                {
                    have = AddPro(tmpTask, taskPro, objId, addValue);
                }

                if (tmpTask.kinds == ETaskKinds.SKill_upgrade_num && type == ETaskNumType.SkillUpgradeNum)
                {
                    have = AddPro(tmpTask, taskPro, objId, addValue);
                }

                if (tmpTask.kinds == ETaskKinds.Qualifying_num && type == ETaskNumType.Qualifying_num)
                {
                    have = AddPro(tmpTask, taskPro, objId, addValue);
                }
                if (tmpTask.kinds == ETaskKinds.Qualifying_getcredit && type == ETaskNumType.Qualifying_getcredit)
                {
                    have = AddPro(tmpTask, taskPro, objId, addValue);
                }

                if (tmpTask.kinds == ETaskKinds.Guild_present && type == ETaskNumType.GuildPresent)
                {
                    have = AddPro(tmpTask, taskPro, objId, addValue);
                }

                if (tmpTask.kinds == ETaskKinds.Explore && type == ETaskNumType.Explore)
                {
                    have = AddPro(tmpTask, taskPro, objId, addValue);
                }
                if (tmpTask.kinds == ETaskKinds.Soul_reel_num && type == ETaskNumType.Soul_reel_num)
                {
                    have = AddPro(tmpTask, taskPro, objId, addValue);
                }

                if (tmpTask.kinds == ETaskKinds.Equip_forge && type == ETaskNumType.Equip_forge)
                {
                    have = AddPro(tmpTask, taskPro, objId, addValue);
                }
                if (tmpTask.kinds == ETaskKinds.Equip_starup && type == ETaskNumType.Equip_starup)
                {
                    have = AddPro(tmpTask, taskPro, objId, addValue);
                }
                if (tmpTask.kinds == ETaskKinds.Equip_starup_sum && type == ETaskNumType.Equip_starup_sum)
                {
                    have = AddPro(tmpTask, taskPro, objId, addValue);
                }
                if (tmpTask.kinds == ETaskKinds.Equip_refine_sum && type == ETaskNumType.Equip_refine_sum)
                {
                    have = AddPro(tmpTask, taskPro, objId, addValue);
                }
                if (tmpTask.kinds == ETaskKinds.Equip_advance_sum && type == ETaskNumType.Equip_advance_sum)
                {
                    have = AddPro(tmpTask, taskPro, objId, addValue);
                }

                if(tmpTask.kinds == ETaskKinds.Qualifying_exchange && type == ETaskNumType.Qualifying_exchange)
                {
                    have = AddPro(tmpTask, taskPro, objId, addValue);
                }

                // The battle HUD changes only for a task that actually advanced, and only in GVE
                // or PVE scenes. Its text takes the form progress_des followed by "  (3/10)".
                if (have && (LSingleton<MScene>.Instance.SceneType == ESceneType.GVE || LSingleton<MScene>.Instance.SceneType == ESceneType.PVE))
                    MainSingleton<UIBattle>.Instance.ChangeProgress(UIBattle.ProgressType.Task, tmpTask.progress_des + "  (" + GetProgressString(taskPro) + ")");
            }
        }
        MainSingleton<UIMain>.Instance.Refresh();
    }

#region  任务进度文本 

    /// <summary>
    /// Returns null for any task not in Progress. For the listed kinds, each target's count is
    /// capped at its requirement and summed, then set against the summed requirements. Targets
    /// {A:5, B:3} with counts {A:7} give min(7,5)+0 = 5, so the result is "5/8". Other kinds get
    /// the localized task_progress string.
    /// </summary>
    public string GetProgressString(TaskProgress task)
    {        
        if (task.state != ETaskState.Progress) return null;

        ECsvTask tmpTask = LSingleton<MTask>.Instance.GetTask(task.task_id);

        switch (tmpTask.kinds)
        {
            case ETaskKinds.HitMonster:       //打怪
            case ETaskKinds.Collect:          //采集
            case ETaskKinds.Pick:
            case ETaskKinds.PassBattle:       //过关斩将
            case ETaskKinds.Soul_reel_num: //根据魂侍点击卡牌奖励次数
            case ETaskKinds.SKill_upgrade_num:  //魂侍技能升级n次
            case ETaskKinds.Qualifying_num:  //竞技场挑战次数
            case ETaskKinds.Qualifying_getcredit:   //活动界面：竞技场挑战并胜利获得积分X次
            case ETaskKinds.Qualifying_exchange:  //竞技场积分兑换道具
            case ETaskKinds.Guild_present:  //公会异火赠送
            case ETaskKinds.Explore: //探险完成n次
            case ETaskKinds.Equip_forge:    //打造装备n次
            case ETaskKinds.Equip_starup:    //装备强化n次
            case ETaskKinds.Equip_refine_sum:    //累计装备洗练n次
            case ETaskKinds.Equip_advance_sum:    //累计装备进阶n次

                int tmpSum = 0;
                int tmpMax = 0;
                foreach (var each in tmpTask.c_info)
                {
                    if (task.progress.ContainsKey(each.Key))
                    {
                        tmpSum += task.progress[each.Key] < each.Value ? task.progress[each.Key] : each.Value;
                        
                    }
                    else
                    {                        
                        // Writes 0 into the live progress record, so later AddPro calls find the
                        // key and add to it.
                        task.progress[each.Key] = 0;
                    }


                    tmpMax += each.Value;
                }
                // When the requirements sum to 0 or less, no fraction is shown and the generic
                // string is returned.
                if (tmpMax > 0)
                {
                    return tmpSum + "/" + tmpMax;
                }
                else
                {
                    return LSingleton<MCsv>.Instance.Str("task_progress");
                }                
               
        }       

        return LSingleton<MCsv>.Instance.Str("task_progress");
    }
#endregion

    public void SetCanAccept(int taskId)
    {
        LSingleton<MTask>.Instance.SetTaskCanAccept(taskId);
    }

    public void OnFunctionOpen(byte[] msg)
    {
        FuncOpenMsg msgBody = ProtobufNet.Deserialize<FuncOpenMsg>(msg);
        // Only state 0 is acted on. The latest UI is destroyed, if any, and a FuncNotOpen message
        // window opens; any other state does nothing.
        if(msgBody.state == 0)
        {
            if (FUIManage.mLastUI != null)
                FUIManage.mLastUI.DestoryUI();
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("FuncNotOpen"),true,1.5f);
        }
    }

    /// <summary>
    /// Copies every id into the request list and sends camp, follow id and trigger id. posx and
    /// posy default to 0 when omitted.
    /// </summary>
    public void ReqSummonActor(uint[] ids, int camp, uint followId,uint triggerId, float posx = 0,float posy = 0)
    {
        SummonActorReq req = new SummonActorReq();
        req.ids.AddRange(ids);
        req.camp = (int)camp;
        req.followid = (uint)followId;
        req.triggerid = (uint)triggerId;
        req.posx = posx;
        req.posy = posy;
        LSingleton<CGateServer>.Instance.RequestT(req, SMsgDefine.MSG_SUMMON_ACTOR);
    }

    public void OnSummonActor(byte[] msg)
    {
    }

    public void ArriveCity(uint sceneID)
    {
        // Only scene ids that are exact multiples of 1000 are recorded: 3000 is stored and 3001 is
        // ignored. The flag is set here and never cleared.
        if (sceneID % 1000 != 0) return;
        LSingleton<MTask>.Instance.CityArrived[sceneID] = true;
    }

    public void OnCityArrived(byte[] msg)
    {
        CityArrived msgBody = ProtobufNet.Deserialize<CityArrived>(msg);
        // Each id goes through ArriveCity, so its multiple-of-1000 filter applies to server-sent
        // ids as well.
        for(int i = 0, cnt = msgBody.ids.Count; i < cnt; ++i)
        {
            uint id = msgBody.ids[i];
            ArriveCity(id);
        }
    }


#region 任务章节哪些
    public void ReqSectionInfo()
    {
        // The request has no body; the reply comes back through OnSectionInfo.
        LSingleton<CGateServer>.Instance.Request(null, SMsgDefine.MSG_Section_Info);
    }

    /// <summary>
    /// 回应 已完成的任务章节
    /// </summary>
    /// <param name="msgByte"></param>
    public void OnSectionInfo(byte[] msgByte)
    {
        // After the model reloads, at most one view is rebuilt: the task window if it is open,
        // otherwise the activity window when its ChooseId is 22.
        SectionInfoMsg msg = ProtobufNet.Deserialize<SectionInfoMsg>(msgByte);
        LSingleton<MTask>.Instance.InitSectionProgress(msg.section);
        if (!UITask.Instance.IsDestory())
        {
            UITask.Instance.CreateStory();
        }
        else if (!UIActivity.Instance.IsDestory() && UIActivity.Instance.ChooseId == 22)
        {//再起个章节 在活动界面
            UIActivity.Instance.CreateUI();
        }            
        
    }

    /// <summary>
    /// 请求领取章节奖励
    /// </summary>
    /// <param name="id"></param>
    public void ReqSectionReward(uint id, int offset)
    {
        // The id and offset come back in OnSectionReward, which uses them to update the model and
        // the reward row.
        SectionRewardReq req = new SectionRewardReq();
        req.id = id;
        req.offset = offset;
        Debug.Log("ReqSectionReward  id:" + id + " n:" + offset);
        LSingleton<CGateServer>.Instance.RequestT(req, SMsgDefine.MSG_Section_Reward);
    }

    /// <summary>
    /// 回应 领取章节奖励
    /// </summary>
    /// <param name="msgByte"></param>
    public void OnSectionReward(byte[] msgByte)
    {
        SectionRewardMsg msg = ProtobufNet.Deserialize<SectionRewardMsg>(msgByte);
        // ret 0 is the only success value. Any other value is only logged, and the model and UI
        // are left unchanged.
        if(msg.ret == 0)
        {
            Debug.Log("OnSectionReward " + msg.ret + " id:" + msg.id + " n:" + msg.offset);
            LSingleton<MTask>.Instance.InitSectionProgress(msg.id, msg.offset);
            UITask.Instance.RefreshReward(msg.id,msg.offset);
        }
        else
        {
            LUtil.Log("OnSectionReward "+msg.ret);
        }        
    }
#endregion

    public void OnUpdateLevel(byte[] bytes)
    {
        UpdateLevelMsg msg = ProtobufNet.Deserialize<UpdateLevelMsg>(bytes);
        // The level only moves forward. With CurLevel 12, id 13 sets level 13 and its state, id 12
        // only refreshes level_state, and id 11 changes nothing.
        if(msg.id > LSingleton<MBattle>.Instance.CurLevel)
        {
            LSingleton<MBattle>.Instance.CurLevel = (int)msg.id;
            LSingleton<MBattle>.Instance.LevelState = msg.level_state;
        }
        else if (msg.id == LSingleton<MBattle>.Instance.CurLevel)
            LSingleton<MBattle>.Instance.LevelState = msg.level_state;               
    }


    /// <summary>
    /// 根据任务类型判断功能是否开发，不开放不display
    /// </summary>
    public bool IsTaskKindCanDo(ETaskKinds taskKind)
    {
        // Kinds tied to a feature return whether MTask reports that feature open; every kind not
        // listed returns true.
        switch (taskKind)
        {
            case ETaskKinds.Partner_level:
                return LSingleton<MTask>.Instance.FuncIsOpen(EFunction.Partner);
            case ETaskKinds.Soul_level:
            case ETaskKinds.Soul_star_num:
            case ETaskKinds.Soul_reel_num:
                return LSingleton<MTask>.Instance.FuncIsOpen(EFunction.Heroine);


            case ETaskKinds.Hunter_devil_num:
            case ETaskKinds.Hunter_devil_win_num:
                return LSingleton<MTask>.Instance.FuncIsOpen(EFunction.Team);

            case ETaskKinds.Hunter_num:                            
            case ETaskKinds.Hunter_win_num:
                return LSingleton<MTask>.Instance.FuncIsOpen(EFunction.Hunter);

            case ETaskKinds.Purgateory_num:                        
            case ETaskKinds.Purgateory_win_num:
                return LSingleton<MTask>.Instance.FuncIsOpen(EFunction.PurgatoryMap);

            case ETaskKinds.Skill_upgrade:                         
                return LSingleton<MTask>.Instance.FuncIsOpen(EFunction.Skill);

            case ETaskKinds.SKill_upgrade_num:
                return LSingleton<MTask>.Instance.FuncIsOpen(EFunction.Skill);

            case ETaskKinds.Stone_merge:
                return LSingleton<MTask>.Instance.FuncIsOpen(EFunction.EquipmentXiangQian);

            default:
                return true;
        }
    }
}
