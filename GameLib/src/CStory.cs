/*
 * Plays dialogue stories. StartStory loads a story's line list, moves the camera to a speaker when
 * needed and opens the story UI. NextStory shows one line per call and closes the UI after the
 * last line. Closing leads to OnStoryUIDestory, which either calls the done-callback at once for
 * immediate stories or restores the camera and resumes task tracing through OnRestoreCamera.
 * TaskStory picks the story for a task state and starts it with OnTaskStory as callback. Every
 * piece of state lives on the singleton, so a new StartStory replaces the running story's list,
 * index and callback.
 */
using System;
using UnityEngine;

using SoulProtocol;

#region 剧情管理器

public class CStory : LSingleton<CStory>
{
    public delegate void OnOneStoryDone(int storyId, System.Object arguments);
    /// <summary>
    /// Called with the story id and mOneArgument once the lines are used up: from NextStory for
    /// task and general stories, and from OnStoryUIDestory for immediate ones.
    /// </summary>
    OnOneStoryDone mOnOneStory = null;
    System.Object mOneArgument = null;

    public enum StoryType
    {
        Story = 0,          // 通用剧情清空以前的剧情
        TaskStory = 1,      // 任务剧情
        StoryImmediately = 2,     // 直接直接触发一场剧情 （用于剧情作为一个触发器时）
    }
    StoryType mStoryType = StoryType.Story;

    public StoryType Type
    { get { return mStoryType; } }

    int mStoryId = -1;

    /// <summary>
    /// Line list for mStoryId, replaced whenever StoryId is set to a positive id.
    /// </summary>
    EOneStory[] storys;

    /// <summary>
    /// Index of the next line NextStory will show; reset to 0 with each new positive id.
    /// </summary>
    int nextStoryIndex = 0;

    

    // 设置当前的剧情  使用此接口会自动消掉以前的剧情
    public int StoryId
    {
        get { return mStoryId; }
        // A non-positive id is stored but only logged, and storys and nextStoryIndex keep their
        // old values. A positive id with an empty list closes the story UI.
        set
        {
            mStoryId = value;

            if (mStoryId > 0)
            {
                nextStoryIndex = 0;

                storys = LSingleton<MTask>.Instance.GetQueueStory((uint)value);

                if (!(storys.Length > 0))
                {
                    LUtil.LogError("~~~~~~~~~~~~~~~~~~~~~ storyId is error !!!! " + value);

                    CYDATO.UISingleton<UIStory>.Instance.DestoryUI();
                }
            }
            else
            {
                LUtil.LogError("~~~~~~~~~~~~~~~~~~~~~ storyId is error !!!! " + value);
            }
        }
    }

    // 开始一场剧情播放 storyId:剧情ID  
    public void StartStory(StoryType storyType, int storyId, OnOneStoryDone oneDoneCallBack = null, System.Object oneDoneArg = null, uint npcId = 0)
    {
        // These fields are set before StoryId so the new callback goes with the new list;
        // lastNpcId is cleared here and set again only when the speaker is an NPC.
        mStoryType = storyType;
        mOnOneStory = oneDoneCallBack;
        mOneArgument = oneDoneArg;
        lastNpcId = 0;

        StoryId = storyId;

        // Immediate stories open the UI at once without moving the camera.
        if (mStoryType == StoryType.StoryImmediately)
        {
            CYDATO.UISingleton<UIStory>.Instance.CreateUI();
        }
        else
        {
            GameObject obj = null;
            // An explicit npcId takes priority over the story's own speakers, and lastNpcId keeps
            // it even if that NPC is not found. Otherwise the lines are scanned in order, and the
            // first Monster, Npc or Partner speaker that resolves to an object is used; Role lines
            // and unresolved speakers are passed over.
            if (storys.Length > 0)
            {
                if (npcId != 0)
                {
                    GameObject npcTemp = LSingleton<CNpc>.Instance.GetNpc(npcId);
                    if (npcTemp != null)
                    {
                        if (npcTemp.activeSelf == false)
                            npcTemp.SetActive(true);
                        obj = npcTemp;
                    }
                    lastNpcId = npcId;
                }
                else
                {
                    foreach (EOneStory one in storys)
                    {
                        switch (one.Type)
                        {
                            case EStoryType.Monster:
                                EActor target = LSingleton<MScene>.Instance.GetByActorId((uint)one.Obj);
                                if (target != null)
                                {
                                    obj = target.obj;
                                }
                                break;

                            case EStoryType.Npc:
                                GameObject npcTemp = LSingleton<CNpc>.Instance.GetNpc((uint)one.Obj);
                                if (npcTemp != null)
                                {
                                    if (npcTemp.activeSelf == false)
                                        npcTemp.SetActive(true);
                                    obj = npcTemp;
                                }
                                lastNpcId = (uint)one.Obj;
                                break;

                            case EStoryType.Partner:
                                // Checks and moves to the role's partner.
                                if (LSingleton<MRole>.Instance.ePartner != null)
                                {
                                    obj = LSingleton<MRole>.Instance.ePartner.obj;
                                }
                                break;
                        }
                        if (obj != null)
                            break;
                    }
                }
            }

            // The UI opens only after the camera reaches the object. With no object, the task
            // trace state is reset and an error is logged, and no UI opens.
            if (obj != null)
            {
                LSingleton<CNpc>.Instance.MoveCameraToNpc(obj, CYDATO.UISingleton<UIStory>.Instance.CreateUI);
            }
            else
            {
                LSingleton<CTask>.Instance.SetTaskTraceStateFalse();
                LUtil.LogError("cont find story obj: " + storyId);
            }
        }
    }

    // 获取一句剧情
    public string GetUIShowStory(EOneStory one)
    {
        // Builds the speaker name, then a separator string from the table, then the line text. A
        // Monster not in the scene, a missing partner or any other speaker type leaves the name
        // empty, so only the separator and text remain.
        string between = "";
        switch (one.Type)
        {
            case EStoryType.Monster:
                EActor target = LSingleton<MScene>.Instance.GetByActorId((uint)one.Obj);
                if (target != null)
                {
                    between = "[11101415]" + target.nick + "[-]";
                }
                break;

            case EStoryType.Npc:
                between = "[11101415]" + LSingleton<MCsv>.Instance.Get<ECsvNpc>((uint)one.Obj).name + "[-]";
                break;

            case EStoryType.Partner:
                if (LSingleton<MRole>.Instance.ePartner != null)
                    between = "[11101415]" + LSingleton<MRole>.Instance.ePartner.nick + "[-]";
                break;

            case EStoryType.Role:
                between = "[11101415]" + LSingleton<MRole>.Instance.eRole.nick + "[-]";
                break;
        }

        between = between + LSingleton<MCsv>.Instance.Str("colon_Chain") + one.Story;

        return between;
    }

    // 剧情播放下一句话  全部播放完毕后 关闭剧情界面
    public void NextStory()
    {
        // Call after StartStory. Each call shows one line and moves the index on, and a call made
        // once the index is past the end closes the UI. For non-immediate stories the callback
        // fires as soon as the last line is shown, before the UI closes.
        if (!(nextStoryIndex < storys.Length))
        {
            CYDATO.UISingleton<UIStory>.Instance.DestoryUI();
        }
        else
        {
            EOneStory oneStory = storys[nextStoryIndex];

            CYDATO.UISingleton<UIStory>.Instance.Show(GetUIShowStory(oneStory));
            ++nextStoryIndex;

            // 判断是不是最后一个  通知串完毕了
            if (nextStoryIndex >= storys.Length)
            {
                if (mStoryType != StoryType.StoryImmediately)
                {
                    if (mOnOneStory != null)
                    {
                        mOnOneStory(mStoryId, mOneArgument);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Kept across a story so OnRestoreCamera can resume the task afterwards; all three are cleared
    /// there.
    /// </summary>
    public uint lastNpcId = 0;
    public ECsvTask lastTask = null;
    public ETaskState lastTaskState = ETaskState.None;
    /// <summary>
    /// Runs when the story UI is closed. Immediate stories call their done-callback here, and
    /// others restore the camera first. In both cases StoryDone fires right away, not after the
    /// camera is back.
    /// </summary>
    public void OnStoryUIDestory()
    {
        if (mStoryType == StoryType.StoryImmediately)
        {
            if (mOnOneStory != null)
            {
               mOnOneStory(mStoryId, mOneArgument);
            }
        }
        else
        {
            LSingleton<CNpc>.Instance.RestoreCameraFromNpc(OnRestoreCamera);
        }
        LSingleton<CTrigger>.Instance.Trigger(ETriggerType.StoryDone, mStoryId);
    }
    
    /// <summary>
    /// With a last task, tracing resumes. If that fails, the queued story events run and the trace
    /// state is reset. If it succeeds and the newbie guide reports a break, the UI camera is
    /// disabled. With no task, only the queued events run.
    /// </summary>
    private void OnRestoreCamera()
    {
        CYDATO.MainSingleton<UIMain>.Instance.RealActive = true;
        if (lastTask != null)
        {
            if (!LSingleton<CTask>.Instance.TraceTask((int)lastTask.id))
            {
                DoOtherTrigger();
                LSingleton<CTask>.Instance.SetTaskTraceStateFalse();
            }
            else
            {
                if(LSingleton<UINewbieGuide>.Instance.OnTraceTaskBreak())
                {
                    CYDATO.FUITool.UICamera.enabled = false;
                }
            }
        }
        else
        {
            DoOtherTrigger();
            LSingleton<CTask>.Instance.SetTaskTraceStateFalse();
        }
        lastNpcId = 0;
        lastTask = null;
        lastTaskState = ETaskState.None;
    }

    /// <summary>
    /// Fires each event index queued on the story UI in order, then empties the queue so none runs
    /// twice.
    /// </summary>
    private void DoOtherTrigger()
    {
        if (CYDATO.UISingleton<UIStory>.Instance.lastTaskDoneToDo.Count > 0)
        {
            foreach (int index in CYDATO.UISingleton<UIStory>.Instance.lastTaskDoneToDo)
            {
                LSingleton<CTrigger>.Instance.DoEvent(index);
            }
            CYDATO.UISingleton<UIStory>.Instance.lastTaskDoneToDo.Clear();
        }
    }

    // 任务剧情
    public bool TaskStory(int taskId, ETaskState state)
    {
        // lastTask and lastTaskState are recorded even when no story plays, so a later
        // OnRestoreCamera uses them. Accept and Finish use their own NPC, while Progress uses
        // accept_npc. The Story state starts the first c_info entry with a positive story id and
        // uses its key as the NPC. Returns true only when a story was started.
        ECsvTask mainTask = LSingleton<MTask>.Instance.GetTask(taskId);
        lastTask = mainTask;
        lastTaskState = state;

        if (mainTask != null)
        {
            switch (state)
            {
                case ETaskState.Accept:
                    if (mainTask.accept_story > 0)
                    {
                        StartStory(StoryType.TaskStory, mainTask.accept_story,
                            new OnOneStoryDone(OnTaskStory), null, (uint)mainTask.accept_npc);
                        return true;
                    }
                    else
                    {
                        return false;
                    }

                case ETaskState.Finish:
                    if (mainTask.done_story > 0)
                    {
                        StartStory(StoryType.TaskStory, mainTask.done_story,
                            new OnOneStoryDone(OnTaskStory), null, (uint)mainTask.done_npc);
                        return true;
                    }
                    else
                    {
                        return false;
                    }

                case ETaskState.Progress:
                    if (mainTask.process_story > 0)
                    {
                        StartStory(StoryType.TaskStory, mainTask.process_story,
                            new OnOneStoryDone(OnTaskStory), null, (uint)mainTask.accept_npc);
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                case ETaskState.Story:
                    foreach (var pair in mainTask.c_info)
                    {//表不符合造成报错
                        if (pair.Value > 0)
                        {
                            StartStory(StoryType.TaskStory, pair.Value,
                                new OnOneStoryDone(OnTaskStory), null, (uint)pair.Key);
                            return true;
                        }
                    }
                    return false;
                default:
                    {
                        return false;
                    }
            }
        }
        return false;
    }

    /// <summary>
    /// Done-callback for task stories: it shows the task button on the story UI and ignores storyId
    /// and arguments.
    /// </summary>
    public void OnTaskStory(int storyId, System.Object arguments)
    {
        CYDATO.UISingleton<UIStory>.Instance.ShowTaskStoryButton();
    }
}

#endregion
