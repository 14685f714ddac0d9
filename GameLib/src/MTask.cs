/*
 * Keeps the client's copy of the player's tasks, built from a server TaskMsg and then changed by
 * one server notification at a time. Init clears everything and rebuilds the main task, the target
 * task, side and daily tasks keyed by task id, section progress and function-open flags. Each
 * SetTask* method looks up the task's table row, whose type decides which slot holds the task,
 * then sets its state. Most of these methods finish by refreshing NPC task icons and the main UI.
 * Query methods join stored progress with table rows to build the task lists used for NPCs and
 * panels, and a trigger index is built on first use.
 */
using UnityEngine;
using System.Collections.Generic;
using SoulProtocol;
using CYDATO;

public class MTask : LSingleton<MTask>
{
    #region 属性
    /// <summary>
    /// Holds at most one main-line task; it stays null until the server supplies one.
    /// </summary>
    private TaskProgress mMainTask = null;
    public TaskProgress TargetTask
    {
        get { return mTargetTask; }
    }
    private TaskProgress mTargetTask = null;
    /// <summary>
    /// Side tasks keyed by task id; a new record for the same id replaces the old one.
    /// </summary>
    private Dictionary<int, TaskProgress> mSideTask = new Dictionary<int, TaskProgress>();
    /// <summary>
    /// Daily tasks keyed by task id; SetTaskAccept resets an existing entry in place instead of
    /// replacing it.
    /// </summary>
    private Dictionary<int, TaskProgress> mTodayTask = new Dictionary<int, TaskProgress>();
    /// <summary>
    /// Section progress keyed by section id, filled only by InitSectionProgress.
    /// </summary>
    private Dictionary<uint, SectionProgress> mSection = new Dictionary<uint, SectionProgress>();

    public Dictionary<uint, bool> CityArrived = new Dictionary<uint, bool>();
    #endregion
    #region  服务器协议
    /// <summary>
    /// Function flags live on the shared table rows, and Init only ever sets flags to true, so
    /// every row is closed here first; otherwise flags opened in an earlier session would stay
    /// open.
    /// </summary>
    private void Clear()
    {
        mMainTask = null;
        mTargetTask = null;
        mSideTask.Clear();
        mTodayTask.Clear();
        mSection.Clear();
        CityArrived.Clear();
        foreach (ECsvFunction func in LSingleton<MCsv>.Instance.GetDict<ECsvFunction>().Values)
        {
            func.isOpen = false;
        }
    }

    /// <summary>
    /// Any id below the current main task's id counts as done. With current main task 105, id 104
    /// gives true and ids 105 and 106 give false; with no main task every id gives true.
    /// </summary>
    public bool MainTaskHasDone(int id)
    {
        if (mMainTask == null)
            return true;
        return mMainTask.task_id > id;
    }

    /// <summary>
    /// Converts one server task record. An Accept state becomes Level_limit when the table's
    /// level_limit is above the role level, so a task with limit 30 seen at level 25 is stored as
    /// Level_limit. Each progress entry is copied as goal id to count.
    /// </summary>
    private TaskProgress net2c(PTask pt)
    {
        TaskProgress tp = new TaskProgress();
        tp.task_id = pt.id;
        tp.state = (ETaskState)pt.state;
        //如果当前履历为接取状态，但等级不够，则设置为不可开启状态
        if (tp.state == ETaskState.Accept)
        {
            ECsvTask csv = GetTask(tp.task_id);
            if (csv.level_limit > LSingleton<MRole>.Instance.eRole.level)
            {
                tp.state = ETaskState.Level_limit;
            }
        }

        // A negative time or num means the field was not sent, and the TaskProgress default is
        // kept.
        if (pt.time >= 0)
        {
            tp.last_accept_time = pt.time;
        }

        if (pt.num >= 0)
        {
            tp.cycle_accept_num = pt.num;
        }

        if (pt.pro.Count > 0)
        {
            foreach (var item in pt.pro)
            {
                tp.progress[item.id] = item.num;
            }
        }
        
        return tp;
    }

    /// <summary>
    /// Sets a zero counter in `to` for every key of `from` (the task's table goal ids). Keys
    /// already in `to` but not in `from` are left as they are.
    /// </summary>
    private void setNum0(Dictionary<int, int> from, Dictionary<int, int> to)
    {
        foreach (int id in from.Keys)
        {
            to[id] = 0;
        }
    }

    /// <summary>
    /// A fresh in-progress record whose accept count is 1; callers fill its goal counters with
    /// setNum0.
    /// </summary>
    private TaskProgress newTask(int taskId, uint time)
    {
        return new TaskProgress
        {
            task_id = taskId,
            state = ETaskState.Progress,
            last_accept_time = time,
            cycle_accept_num = 1,
        };
    }

    /// <summary>
    /// Changes the state only of a task already held. For main and target, the slot must also hold
    /// this same id, so a notice about a task that has since been replaced is ignored. A daily task
    /// also recomputes the daily tip and refreshes the task group panel.
    /// </summary>
    private void changeStateDoneFinish(int taskId, ETaskState state)
    {
        ECsvTask csv = GetTask(taskId);
        if (csv == null)
        {
            LUtil.LogError("There is no task id of " + taskId + " in Task csv" );
            return;
        }
        switch (csv.type)
        {
            case ETaskType.Main:
                if (mMainTask == null)
                    return;
                if (mMainTask.task_id == taskId)
                {
                    mMainTask.state = state;
                }
                break;
            case ETaskType.Side:
                if (!mSideTask.ContainsKey(taskId))
                    return;
                mSideTask[taskId].state = state;
                break;
			case ETaskType.Today:
				if (!mTodayTask.ContainsKey(taskId))
					return;
				mTodayTask[taskId].state = state;
				FinishDailyTaskTip();
				CYDATO.UISingleton<UIStarSoulTask>.Instance.RefreshTaskGroup();
				break;
			case ETaskType.Target:
				if (mTargetTask == null)
					return;
				if (mTargetTask.task_id == taskId)
				{
					mTargetTask.state = state;
				}
				break;
        }
    }

    /// <summary>
    /// Sends the state the server says the task returns to on to the matching setter; any other
    /// state does nothing. The time is used only when the task returns to Progress.
    /// </summary>
    private void changeStateFail(int taskId, ETaskState next_state, uint time = 0)
    {
        switch (next_state)
        {
            case ETaskState.Done:
                SetTaskDone(taskId);
                break;
            case ETaskState.Accept:
                SetTaskCanAccept(taskId);
                break;
            case ETaskState.Finish:
                SetTaskFinish(taskId);
                break;
            case ETaskState.Progress:
                SetTaskAccept(taskId, time);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Rebuilds all task data from the login message. Clear must run first because each collection
    /// below is only added to. The daily tip is recomputed once daily tasks are loaded. Guide
    /// progress is reset and then replayed from the message. NPC icons and the main UI are
    /// refreshed only after all data is in place.
    /// </summary>
    public void Init(TaskMsg msg)
    {
        Clear();

        if (msg.section.Count > 0)
        {
            InitSectionProgress(msg.section);
        }

        if (msg.main != null)
        {
            mMainTask = net2c(msg.main);
        }

        if (msg.side.Count > 0)
        {
            foreach (PTask i in msg.side)
            {
                PTask pt = i;
                TaskProgress tp = net2c(pt);
                mSideTask[tp.task_id] = tp;
            }
        }

        if (msg.today.Count > 0)
        {
            foreach (PTask i in msg.today)
            {
                PTask pt = i;
                TaskProgress tp = net2c(pt);
                mTodayTask[tp.task_id] = tp;
            }
            FinishDailyTaskTip();
        }

        if (msg.target_task != null)
        {
            mTargetTask = net2c(msg.target_task);
        }

        // Each listed function id opens its table row; an id with no row is logged and skipped.
        if (msg.func.Count > 0)
        {
            foreach (int i in msg.func)
            {
                int id = i;
                ECsvFunction f = LSingleton<MCsv>.Instance.Get<ECsvFunction>((uint)id);
                if (f != null)
                {
                    f.isOpen = true;
                }
                else
                {
                    LUtil.LogError("function id error!!!!" + (EFunction)id);
                }
            }
        }

        LSingleton<MNewbieGuide>.Instance.Clear();
        if (msg.guide.Count >0)
        {
            foreach (int id in msg.guide)
            {
                LSingleton<MNewbieGuide>.Instance.DoneGuide(id);
            }
        }
        LSingleton<CNpc>.Instance.RefNpcTaskIcon();
        CYDATO.MainSingleton<UIMain>.Instance.Refresh();
        // A negative cur_level means there is no current battle level, and MBattle keeps its
        // values.
        if(msg.cur_level >= 0)
        {
            LSingleton<MBattle>.Instance.CurLevel = msg.cur_level;
            LSingleton<MBattle>.Instance.LevelState = msg.level_state;
        }
        
    }

    /// <summary>
    /// Adds or overwrites one section per server record, keyed by its id.
    /// </summary>
    public void InitSectionProgress(List<PSection> pSections)
    {
        foreach(PSection psection in pSections)
        {
            SectionProgress section = new SectionProgress();
            section.id = (uint)psection.id;
            section.get = psection.get;
            section.cur = psection.cur;
            section.state = psection.state;
            mSection[section.id] = section;
        }
    }

    /// <summary>
    /// Updates only the get value of a section that is already loaded; an id never loaded throws
    /// KeyNotFoundException.
    /// </summary>
    public void InitSectionProgress(uint id, int get)
    {
        mSection[id].get = get;
    }

    /// <summary> 接任务准备完毕 Progress </summary>
    public void SetTaskAccept(int taskId, uint time)
    {
        // Puts the task into Progress with every goal counter at zero. Main and target slots are
        // replaced and side tasks are added or overwritten. A daily task already held is reset in
        // place: its count goes up by one, for example from 2 to 3, and its last_accept_time stays
        // the old one.
        ECsvTask csv = GetTask(taskId);

        if (csv == null)
        {
            LUtil.LogError("There is no task id of " + taskId + " in Task csv" );
            return;
        }

        switch (csv.type)
        {
            case ETaskType.Main:
                mMainTask = newTask(taskId, time);
                setNum0(csv.c_info, mMainTask.progress);
                break;
            case ETaskType.Side:
                TaskProgress side_progress = newTask(taskId, time);
                setNum0(csv.c_info, side_progress.progress);
                mSideTask[taskId] = side_progress;
                break;
            case ETaskType.Today:
                if (mTodayTask.ContainsKey(taskId)) //如果已经有就重置
                {
                    mTodayTask[taskId].state = ETaskState.Progress;
                    setNum0(csv.c_info, mTodayTask[taskId].progress);
                    mTodayTask[taskId].cycle_accept_num++;
                }
                else
                {
                    TaskProgress daily_progress = newTask(taskId, time);
                    setNum0(csv.c_info, daily_progress.progress);
                    mTodayTask[taskId] = daily_progress;
                }
                break;
            case ETaskType.Target:
                mTargetTask = newTask(taskId, time);
                setNum0(csv.c_info, mTargetTask.progress);
                break;
        }

        LSingleton<CNpc>.Instance.RefNpcTaskIcon();
        CYDATO.MainSingleton<UIMain>.Instance.Refresh();
    }

    /// <summary> 进度完成 Finish </summary>
    public void SetTaskFinish(int taskId)
    {
        // Only the state changes; goal counters keep their values.
        changeStateDoneFinish(taskId, ETaskState.Finish);
        LSingleton<CNpc>.Instance.RefNpcTaskIcon();
        CYDATO.MainSingleton<UIMain>.Instance.Refresh();
    }

    /// <summary> 交任务成功 Done </summary>
    public void SetTaskDone(int taskId)
    {
        changeStateDoneFinish(taskId, ETaskState.Done);
        LSingleton<CNpc>.Instance.RefNpcTaskIcon();
        CYDATO.MainSingleton<UIMain>.Instance.Refresh();
    }

    /// <summary>
    /// Creates a record with only id and state set, in Accept or Level_limit depending on the role
    /// level. Daily tasks have no case here, so a daily id changes nothing but still refreshes the
    /// UI.
    /// </summary>
    public void SetTaskCanAccept(int taskId)
    {
        ECsvTask csv = GetTask(taskId);
        if (csv == null)
        {
            LUtil.LogError("There is no task id of " + taskId + " in Task csv" );
            return;
        }
        switch (csv.type)
        {
            case ETaskType.Main:
                mMainTask = new TaskProgress();
                mMainTask.task_id = taskId;
                if (csv.level_limit > LSingleton<MRole>.Instance.eRole.level)
                {
                    mMainTask.state = ETaskState.Level_limit;
                }
                else
                {
                    mMainTask.state = ETaskState.Accept;
                }
                break;
            case ETaskType.Side:
                TaskProgress side_progress = new TaskProgress();
                side_progress.task_id = taskId;
                if (csv.level_limit > LSingleton<MRole>.Instance.eRole.level)
                {
                    side_progress.state = ETaskState.Level_limit;
                }
                else
                {
                    side_progress.state = ETaskState.Accept;
                }
                mSideTask[taskId] = side_progress;
                break;
	        case ETaskType.Target:
                mTargetTask = new TaskProgress();
                mTargetTask.task_id = taskId;
				if (csv.level_limit > LSingleton<MRole>.Instance.eRole.level)
				{
					mTargetTask.state = ETaskState.Level_limit;
				}
				else
				{
					mTargetTask.state = ETaskState.Accept;
				}
				break;
        }
        LSingleton<CNpc>.Instance.RefNpcTaskIcon();
        CYDATO.MainSingleton<UIMain>.Instance.Refresh();
    }

    /// <summary>
    /// The task's next state decides which setter runs, and the UI is refreshed again afterwards.
    /// </summary>
    public void SetTaskFail(int taskId, ETaskState next_state, uint time = 0)
    {
        changeStateFail(taskId, next_state, time);
        LSingleton<CNpc>.Instance.RefNpcTaskIcon();
        CYDATO.MainSingleton<UIMain>.Instance.Refresh();
    }

    /// <summary>
    /// Works the same as SetTaskFail.
    /// </summary>
    public void SetTaskGiveUp(int taskId, ETaskState next_state, uint time = 0)
    {
        changeStateFail(taskId, next_state, time);
        LSingleton<CNpc>.Instance.RefNpcTaskIcon();
        CYDATO.MainSingleton<UIMain>.Instance.Refresh();
    }
    #endregion

    #region Public
    public TaskProgress GetMainTask()
    {
        return mMainTask;
    }

    /// <summary>
    /// Returns the stored dictionary itself, so changes made by a caller change the task state.
    /// </summary>
    public Dictionary<int, TaskProgress> GetSideTask()
    {
        return mSideTask;
    }

    public TaskProgress GetSideTask(int taskId)
    {
        if (mSideTask.ContainsKey(taskId))
            return mSideTask[taskId];
        return null;
    }

    public Dictionary<int, TaskProgress> GetTodayTask()
    {
        return mTodayTask;
    }

    public TaskProgress GetTodayTask(int taskId)
    {
        if (mTodayTask.ContainsKey(taskId))
            return mTodayTask[taskId];
        return null;
    }

    /// <summary>
    /// Returns null when the section id was never loaded.
    /// </summary>
    public SectionProgress GetSection(uint sectionId)
    {
        SectionProgress section = null;
        if (mSection.TryGetValue(sectionId, out section))
        {
            return section;
        }
        return section;
    }


    /// <summary>
    /// Ids of zero or below, including the default, return null without a table lookup.
    /// </summary>
    public ECsvTask GetTask(int taskId = 0)
    {
        if (taskId > 0)
        {
            ECsvTask csvTask = LSingleton<MCsv>.Instance.Get<ECsvTask>((uint)taskId);
            return csvTask;
        }  
        return null;
    }

    /// <summary>
    /// Main and target tasks match only when their slot holds exactly this id. An id with no table
    /// row, or a type not listed, gives null.
    /// </summary>
    public TaskProgress GetNowTask(int taskId)
    {
        ECsvTask csv = GetTask(taskId);
        if (csv != null)
        {
            switch(csv.type)
            {
                case ETaskType.Main:
                    if (mMainTask == null || mMainTask.task_id != taskId)
                        return null;
                    return mMainTask;
                case ETaskType.Side:
                    if (!mSideTask.ContainsKey(taskId))
                        return null;
                    return mSideTask[taskId];
                case ETaskType.Today:
                    if (!mTodayTask.ContainsKey(taskId))
                        return null;
                    return mTodayTask[taskId];
                case ETaskType.Target:
                    if (mTargetTask == null || mTargetTask.task_id != taskId)
                        return null;
                    return mTargetTask;
            }
        }
        return null;
    }

    public ECsvStory GetStory(uint storyId)
    {
        return LSingleton<MCsv>.Instance.Get<ECsvStory>(storyId);
    }

    /// <summary>
    /// Null or empty text gives null, so the caller skips that story slot.
    /// </summary>
    private EOneStory makeStory(string story, EStoryType type, int obj)
    {
        if (!string.IsNullOrEmpty(story))
        {
            return new EOneStory(story, type, obj);
        }
        return null;
    }

    /// <summary>
    /// Reads the twelve numbered story slots in order and drops the empty ones, so with slots 1, 2
    /// and 5 filled the result holds those three in that order. An unknown story id gives an empty
    /// array.
    /// </summary>
    public EOneStory[] GetQueueStory(uint storyId)
    {
        List<EOneStory> q = new List<EOneStory>();
        ECsvStory csv = GetStory(storyId);
        if (csv != null)
        {
            EOneStory os = makeStory(csv.story1, csv.type1, csv.obj1);
            if (os != null)
                q.Add(os);
            os = makeStory(csv.story2, csv.type2, csv.obj2);
            if (os != null)
                q.Add(os);
            os = makeStory(csv.story3, csv.type3, csv.obj3);
            if (os != null)
                q.Add(os);
            os = makeStory(csv.story4, csv.type4, csv.obj4);
            if (os != null)
                q.Add(os);
            os = makeStory(csv.story5, csv.type5, csv.obj5);
            if (os != null)
                q.Add(os);
            os = makeStory(csv.story6, csv.type6, csv.obj6);
            if (os != null)
                q.Add(os);
            os = makeStory(csv.story7, csv.type7, csv.obj7);
            if (os != null)
                q.Add(os);
            os = makeStory(csv.story8, csv.type8, csv.obj8);
            if (os != null)
                q.Add(os);
            os = makeStory(csv.story9, csv.type9, csv.obj9);
            if (os != null)
                q.Add(os);
            os = makeStory(csv.story10, csv.type10, csv.obj10);
            if (os != null)
                q.Add(os);
            os = makeStory(csv.story11, csv.type11, csv.obj11);
            if (os != null)
                q.Add(os);
            os = makeStory(csv.story12, csv.type12, csv.obj12);
            if (os != null)
                q.Add(os);
        }
        return q.ToArray();
    }

    /// <summary>
    /// Trigger rows indexed by trigger type, then by trigger value; several rows can share one
    /// pair.
    /// </summary>
    private Dictionary<ETriggerType, Dictionary<int, List<ECsvTrigger>>> mTrigger = new Dictionary<ETriggerType, Dictionary<int, List<ECsvTrigger>>>();

    /// <summary>
    /// The non-empty check makes the index build only once. A row is added under every (type,
    /// value) pair in its c_trigger, so a row with two pairs appears in two lists. If no row has
    /// triggers, the index stays empty and the build runs again on each call.
    /// </summary>
    public void InitTriggerCache()
    {
        if (mTrigger.Count > 0)
            return;
        Dictionary<uint, ECsvBase> csvs = LSingleton<MCsv>.Instance.GetDict<ECsvTrigger>();
        if (csvs == null)
        {
            LUtil.LogError("can't find the Trigger csv");
            return;
        }
        foreach (ECsvBase c in csvs.Values)
        {
            ECsvTrigger csv = (ECsvTrigger)c;
            if (csv.trigger.Count <= 0)
                continue;
            foreach (KeyValuePair<ETriggerType, int> t in csv.c_trigger)
            {
                if (!mTrigger.ContainsKey(t.Key))
                {
                    mTrigger[t.Key] = new Dictionary<int, List<ECsvTrigger>>();
                }
                if (!mTrigger[t.Key].ContainsKey(t.Value))
                {
                    mTrigger[t.Key][t.Value] = new List<ECsvTrigger>();
                }
                mTrigger[t.Key][t.Value].Add(csv);
            }
        }
    }

    /// <summary>
    /// Returns the cached list itself, or null (not an empty list) when nothing matches.
    /// </summary>
    public List<ECsvTrigger> GetTriggers(ETriggerType t, int id)
    {
        List<ECsvTrigger> csvs = null;
        InitTriggerCache();
        Dictionary<int, List<ECsvTrigger>> a = null;
        if (mTrigger.TryGetValue(t, out a))
            a.TryGetValue(id, out csvs);
        return csvs;
    }

    public ECsvTodo GetTodo(int id)
    {
        return LSingleton<MCsv>.Instance.Get<ECsvTodo>((uint)id);
    }

    /// <summary>
    /// Tests branches in order, so each task is added at most once: a Finish task whose done_npc is
    /// this NPC, an in-progress story task whose goal keys include the NPC, or else any task whose
    /// accept_npc is this NPC. A Finish task with another done_npc can still match through
    /// accept_npc.
    /// </summary>
    public List<TaskProgress> GetNpcTask(int npcId)
    {
        List<TaskProgress> Rlist = new List<TaskProgress>();
        List<TaskProgress> List = GetCurrentTask();
        foreach (TaskProgress item in List)
        {
            //等级不足 不要返回
            if (item.state == ETaskState.Level_limit)
                continue;

            ECsvTask Rtask = GetTask(item.task_id);
            //任务可完成 && npc == done_npc
            if (item.state == ETaskState.Finish && Rtask.done_npc == npcId)
            {
                Rlist.Add(item);
            }
            //任务进度 && 剧情类型 && 剧情包含npcid
            else if (item.state == ETaskState.Progress && Rtask.kinds == ETaskKinds.Story && Rtask.c_info.ContainsKey(npcId))
            {
                Rlist.Add(item);
            }
            //任务可接为accept_npc
            else if (Rtask.accept_npc == npcId)
            {
                Rlist.Add(item);
            }
        }
        return Rlist;
    }

    /// <summary> 获取当前已经接的任务，已经完成的任务，有剧情的任务 /排除等级不足的任务 </summary>
    private List<TaskProgress> getStateCurrentTaskFinishAndStory()
    {
        // Collects, in this order: the finished main task, finished side tasks, then in-progress
        // story tasks for main, target and side. Only Finish and Progress states are picked, so
        // Level_limit never appears; daily tasks are not looked at.
        List<TaskProgress> Rlist = new List<TaskProgress>();
        //主线状态为可完成的加入
        if (mMainTask != null && mMainTask.state == ETaskState.Finish)
        {
            Rlist.Add(mMainTask);
        }
        //支线状态为可完成的加入
        TaskProgress item;
        foreach (KeyValuePair<int, TaskProgress> i in mSideTask)
        {
            item = i.Value;
            if (item.state == ETaskState.Finish)
            {
                Rlist.Add(item);
            }
        }

        ECsvTask Rtask;
        if (mMainTask != null && mMainTask.state == ETaskState.Progress)
        {
            //状态类型为：进行中的主线剧情加入
            Rtask = GetTask(mMainTask.task_id);
            if (Rtask.kinds == ETaskKinds.Story)
            {
                Rlist.Add(mMainTask);
            }
        }
        //目标任务
        if (mTargetTask != null && mTargetTask.state == ETaskState.Progress)
        {
            //状态类型为：进行中的剧情加入
            Rtask = GetTask(mTargetTask.task_id);
            if (Rtask.kinds == ETaskKinds.Story)
            {
                Rlist.Add(mTargetTask);
            }
        }
        //遍历已接支线任务
        foreach (KeyValuePair<int, TaskProgress> i in mSideTask)
        {
            item = i.Value;
            if (item.state == ETaskState.Progress)
            {
                //状态类型为：进行中的剧情加入
                Rtask = GetTask(item.task_id);
                if (Rtask.kinds == ETaskKinds.Story)
                {
                    Rlist.Add(item);
                }
            }
        }
        return Rlist;
    }

    /// <summary> 获取当前已经接的任务，可接的任务，排除等级不足的任务 </summary>
    /// <param name="label">是否需要NPC身上的小图标</param>
    private List<TaskProgress> getStateCurrentTaskProgressAndAccept(bool label = false)
    {
        // Adds in-progress non-story main, target and side tasks. Main and target tasks in Accept
        // or Level_limit are added as well. In-progress non-story daily tasks are added only when
        // label is true, and side tasks in Accept or Level_limit come last. Level_limit tasks are
        // included here, and GetNpcTask filters them out.
        List<TaskProgress> Rlist = new List<TaskProgress>();
        ECsvTask Rtask;
        if (mMainTask != null)
        {
            if (mMainTask.state == ETaskState.Progress)
            {
                //状态类型为：进行中的剧情不加入
                Rtask = GetTask(mMainTask.task_id);
                if (Rtask.kinds != ETaskKinds.Story)
                {
                    Rlist.Add(mMainTask);
                }
            }
            else if (mMainTask.state == ETaskState.Accept || mMainTask.state == ETaskState.Level_limit)
            {
                Rlist.Add(mMainTask);
            }
        }

        if (mTargetTask != null)
        {
            if (mTargetTask.state == ETaskState.Progress)
            {
                //状态类型为：进行中的剧情不加入
                Rtask = GetTask(mTargetTask.task_id);
                if (Rtask.kinds != ETaskKinds.Story)
                    Rlist.Add(mTargetTask);
            }
            else if (mTargetTask.state == ETaskState.Accept || mTargetTask.state == ETaskState.Level_limit)
            {
                Rlist.Add(mTargetTask);
            }
        }

        //遍历已接支线任务
        TaskProgress item;
        foreach (KeyValuePair<int, TaskProgress> i in mSideTask)
        {
            item = i.Value;
            if (item.state == ETaskState.Progress)
            {
                //状态类型为：进行中的剧情不加入
                Rtask = GetTask(item.task_id);
                if (Rtask.kinds != ETaskKinds.Story)
                {
                    Rlist.Add(item);
                }
            }
        }
        //需要小图标 的话继续进行
        if (label)
        {
            foreach (KeyValuePair<int, TaskProgress> i in mTodayTask)
            {
                item = i.Value;
                if (item.state == ETaskState.Progress)
                {
                    //状态类型为：进行中的剧情不加入
                    Rtask = GetTask(item.task_id);
                    if (Rtask.kinds != ETaskKinds.Story)
                    {
                        Rlist.Add(item);
                    }
                }
            }
        }

        foreach (KeyValuePair<int, TaskProgress> i in mSideTask)
        {
            item = i.Value;
            if (item.state == ETaskState.Accept ||
                item.state == ETaskState.Level_limit)
            {
                Rlist.Add(item);
            }
        }
        return Rlist;

    }

    /// <summary> 获取主支线的已接任务 true加上需要获取的数据 </summary>
    public List<TaskProgress> GetCurrentTask(bool label = false)
    {
        // Finished and in-progress story tasks come first, then the rest. The two helpers pick
        // different state and kind combinations, so no task appears twice. A finished target task
        // or a finished daily task is in neither list.
        List<TaskProgress> Rlist = getStateCurrentTaskFinishAndStory();
        Rlist.AddRange(getStateCurrentTaskProgressAndAccept(label));
        return Rlist;
    }
    #endregion
    #region 功能开启
    public ECsvFunction GetFunction(EFunction func = EFunction.None)
    {
        return LSingleton<MCsv>.Instance.Get<ECsvFunction>((uint)func);
    }

    /// <summary>
    /// A function id with no table row counts as closed.
    /// </summary>
    public bool FuncIsOpen(EFunction type)
    {
		ECsvFunction csv = GetFunction(type);
		if (csv != null)
		{
			return csv.isOpen;
		}
        return false;
    }

    /// <summary>
    /// The flag is set at once. If the row has fx, the opening show plays and DoFuncOpen is passed
    /// as its callback; otherwise DoFuncOpen runs directly. Ids with no row are ignored.
    /// </summary>
    public void SetFunctionOpen(EFunction type)
    {
        ECsvFunction csv = LSingleton<MCsv>.Instance.Get<ECsvFunction>((uint)type);
        if (csv != null)
        {
			csv.isOpen = true;
			if (csv.fx != null)
			{
				LSingleton<UIFuncOpenShow>.Instance.Show(type, DoFuncOpen);
			}
			else
			{
				DoFuncOpen(type);
			}
        }
    }
	/// <summary>
	/// Plays only the opening show, without setting the flag and without a callback.
	/// </summary>
	public void TestFunc(EFunction type)
	{
		ECsvFunction csv = LSingleton<MCsv>.Instance.Get<ECsvFunction>((uint)type);
		if (csv != null)
		{
			if (csv.fx != null)
			{
				LSingleton<UIFuncOpenShow>.Instance.Show(type, null);
			}
		}
	}

	/// <summary>
	/// Refreshes the main and battle UIs, then fires the FuncOpen trigger with the function's id.
	/// </summary>
	private void DoFuncOpen(EFunction func)
	{
		CYDATO.MainSingleton<UIMain>.Instance.Refresh();
		CYDATO.MainSingleton<UIBattle>.Instance.Refresh();
		LSingleton<CTrigger>.Instance.Trigger(ETriggerType.FuncOpen, (int)func, null);
	}

    public void FunctionOpenError(EFunction type)
    {
        SetFuncFalse(type);
        LUtil.LogError("open func error , the server Don't agree!!!!" + type);
    }

    /// <summary> 设置功能开启按钮的状态为假 </summary>
    public void SetFuncFalse(EFunction type)
    {
        // Clears the flag on the table row and has UIMain show the button as not open.
        ECsvFunction csv = LSingleton<MCsv>.Instance.Get<ECsvFunction>((uint)type);
        csv.isOpen = false;
        CYDATO.MainSingleton<UIMain>.Instance.SetFuncNotOpen(type);
    }

    /// <summary> 每日做任务，结束后有任务完成提示。 </summary>
    public void FinishDailyTaskTip()
    {
        // The tip is on while any daily task is Finish and forced off otherwise, so it clears once
        // every finished daily task has been handed in.
        bool isShow = false;
        foreach(KeyValuePair<int, TaskProgress> item in mTodayTask)
        {
            if (item.Value.state == ETaskState.Finish)
                isShow = true;
        }
        LSingleton<CTip>.Instance.ForceSetTip(EN_TIP_TYPE.starsoul_task, isShow);
    }

    /// <summary>
    /// Tries ids 1 through the row count in order and returns the first row whose function is not
    /// open, or null. Only ids in that range are tried: with rows 1, 2 and 5, id 5 is never
    /// checked.
    /// </summary>
    public ECsvFuncCast GetCastFunction()
    {
        ECsvFuncCast csv = null;
        Dictionary<uint, ECsvBase>  csvs = LSingleton<MCsv>.Instance.GetDict<ECsvFuncCast>();

        int count = csvs.Count;

        for (uint id = 1; id <= count; id++)
        {
            if (LSingleton<MCsv>.Instance.TryGetValue<ECsvFuncCast>(id, out csv))
            {
                uint open_id = csv.func_id;
                if (!LSingleton<MTask>.Instance.FuncIsOpen((EFunction)open_id))
                {
                    return csv;
                }
            }
        }
        return null;
    }

    #endregion
}
