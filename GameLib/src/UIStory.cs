/*
 * Runs the story dialogue panel: creating it hides other actors and NPCs, arms a press-to-advance
 * prompt and asks CStory for the first line, which Show writes into the talk label. Releasing a
 * press advances the story, while a long press or the close button shuts the panel.
 * ShowTaskStoryButton builds follow-up UI from CStory.Instance.lastTaskState: an accept or done
 * button with rewards, or a list of the current NPC's tasks. The handlers behind those buttons
 * write lastTask, StoryId and lastTaskState back into the shared CStory singleton, then re-arm the
 * prompt or close the panel. Destroying the panel restores the hidden actors and notifies CStory.
 */
using System;
using System.Collections.Generic;
using CYDATO;
using UnityEngine;
using FUIWidget = UIWidget;

public class UIStory : CYDATO.UISingleton<UIStory>
{
    private const int storyFontId = 10131613;
    private const int taskRewardFontId = 10131713;
    public List<int> lastTaskDoneToDo = new List<int>();
    private FUILabel talkLabel = null;
	/// <summary>
	/// Press handler that SetPress(true) adds to WindowParent and SetPress(false) destroys. Only
	/// the most recent handler is kept here.
	/// </summary>
	private IFOnPress PressCom;
	private GameObject pressFinger = null;
	private GameObject taskStoryRoot = null;
    /// <summary>
    /// Set only by explicit closes (long press, close button, or an NPC with no tasks). It tells
    /// OnDestoryUI to also clear CStory.Instance.lastTask.
    /// </summary>
    private bool isCloseDestory = false;

    private FUILabel passLabel = null;
    private FUIButton close = null;
    private FUISprite backSprite = null;

    /// <summary>
    /// Ids of the NPCs that SetOtherActorState(false) hid. It is cleared only at the next hide, not
    /// after the restore.
    /// </summary>
    private List<uint> lastUnActiveNpc = new List<uint>();

	protected override uint OnActiveTween()
	{
		return 34;
	}

    /// <summary>
    /// Opening any other UI forgets the task in progress, so a later ShowTaskStoryButton cannot act
    /// on a stale task.
    /// </summary>
    protected override void OnOtherUIOpen()
    {
        CStory.Instance.lastTask = null;
    }

    /// <summary>
    /// Removes the press handler and hides the prompt before teardown, so a press during
    /// destruction cannot reach NextStory.
    /// </summary>
    protected override void BeforeDestoryUI()
    {
        SetPress(false);
    }

    protected override void OnDestoryUI()
    {
        LUtil.Log("~~~~~~~~~Story done lastTaskState cont: " + this.lastTaskDoneToDo.Count);
        // Other close paths leave lastTask as it is. OnDoneButton clears it itself before closing,
        // while OnCanAccept, OnCanDone and OnToDo keep it when they close.
        if (this.isCloseDestory)
        {
            CStory.Instance.lastTask = null;
        }

        SetOtherActorState(true);
        CStory.Instance.OnStoryUIDestory();
        // References are dropped so that the next OnCreateUI rebuilds them. passLabel is not
        // cleared here; SetPress(true) recreates it when its transform is null.
        this.talkLabel = null;
        this.taskStoryRoot = null;

        this.close = null;
        this.backSprite = null;
        this.pressFinger = null;

        CCommon.Instance.CatchPlayerAction(CCommon.Player_Action.Story_End, CStory.Instance.StoryId, -1);
    }

    /// <summary>
    /// Sets the other actor state.没选中的npc隐藏
    /// </summary>
    /// <param name="state">If set to <c>true</c> state.</param>
    private void SetOtherActorState(bool state)
    {
        // Does nothing on a battlefield. Hiding sets ActorManager inactive and deactivates each
        // active NPC except CStory.Instance.lastNpcId, recording their ids. Showing reactivates
        // ActorManager, then calls CNpc.GetNpc and refreshes the task icons once for each recorded
        // id.
        if (!MScene.Instance.IsBattleField)
        {
            AssetManager<ActorManager>.Instance.SetActive(state);

            if (!state)
            {
                lastUnActiveNpc.Clear();
                foreach (KeyValuePair<uint, GameObject> kv in CNpc.Instance.GetAllNpc())
                {
                    if (kv.Key != CStory.Instance.lastNpcId && kv.Value != null && kv.Value.activeSelf)
                    {
                        lastUnActiveNpc.Add(kv.Key);
                        kv.Value.SetActive(false);
                    }
                }
            }
            else
            {
                foreach (uint npcId in lastUnActiveNpc)
                {
                    CNpc.Instance.GetNpc(npcId);
                    CNpc.Instance.RefNpcTaskIcon();
                }
            }
        }
    }

    /// <summary>
    /// With true, it reuses or creates the "task_pass" label and a half-scale finger at (330, 43),
    /// then adds OnPress to WindowParent. With false, it hides both widgets and destroys the
    /// handler component, leaving them ready to reactivate.
    /// </summary>
    private void SetPress(bool state)
    {
        if (state)
        {
            if (passLabel == null || passLabel.transform == null)
            {
                passLabel = FUI.Label(Center, MCsv.Instance.Str("task_pass"), 11102010, FUIWidget.Pivot.Center, new FVector2(400f, 43f));
            }
            else if (!passLabel.Active)
            {
                passLabel.Active = true;
            }

            if (pressFinger == null)
            {
                UIFinger uiFinger = new UIFinger();
                pressFinger = uiFinger.Create(Center, UIFinger.FingerType.FingerPress, new Vector3(330f, 43f, 0f), Vector3.zero);
                pressFinger.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
            }
            else
            {
                pressFinger.SetActive(true);
            }

            PressCom = FUITool.AddEvent(WindowParent, FEventType.OnPress, OnPress, null) as IFOnPress;
        }
        else
        {
            if (passLabel != null && passLabel.transform != null && passLabel.Active)
            {
                passLabel.Active = false;
            }

            if (pressFinger != null)
            {
                pressFinger.SetActive(false);
            }

            UnityEngine.Object.DestroyImmediate(PressCom);
        }
    }

    public void Show(string story)
    {
        // talkLabel exists only between OnCreateUI and OnDestoryUI. A call outside that window
        // hits a null label.
        talkLabel.text = story;
    }

	private void OnPress(object obj, object arg, object isPress)
	{
		// Acts on release (isPress false), so a single tap advances the story exactly once rather
		// than on both down and up.
		if (!(bool)isPress)
		{
			CStory.Instance.NextStory();
		}
	}

    /// <summary>
    /// Shared by the long-click event and the close button. Marking the close as explicit makes
    /// OnDestoryUI drop CStory's lastTask.
    /// </summary>
    private void OnLong(object obj, object arg, object isPress)
    {
        isCloseDestory = true;
        this.DestoryUI();
    }

	protected override void OnCreateUI()
	{
        // The order here matters: state is reset, actors are hidden, Center is anchored to the
        // screen bottom, and the prompt is armed. The widgets are then built, and NextStory comes
        // last, once talkLabel exists.
        this.lastTaskDoneToDo.Clear();
        SetOtherActorState(false);
        isCloseDestory = false;
		Center.transform.localPosition = FUITool.GetAnchorPos(UIAnchor.Side.Bottom, FUITool.GetScreenScal());
		SetPress(true);

        backSprite = FUI.SpriteWithId(Center, 3070, FUIWidget.Pivot.Center, new FVector4(1032,375,0,120));
        // Long-press-to-close is offered only for plain stories, not for other CStory types.
        if (CStory.Instance.Type == CStory.StoryType.Story)
        {
            FUITool.AddEvent(WindowParent, FEventType.OnLongClick, OnLong, null);
        }

        // The close button is hidden here and shown only by the task-list branch of
        // ShowTaskStoryButton. Its 80x80 collider enlarges the tap area.
        close = FUI.OneSpriteButtonWidthId(Center, 3222, new FVector4(0f, 0f, 483f, 265));
        close.BoxCollider.size = new Vector3(80f, 80f, 0f);
        close.AddEvent(FEventType.OnClick, OnLong);
        close.Active = false;

        // Dialogue is limited to 910 units wide and two lines.
        talkLabel = FUI.Label(Center, " ", storyFontId, FUIWidget.Pivot.TopLeft, new FVector2(-450, 233));
        talkLabel.MaxWidth = 910;
        talkLabel.MaxLineCount = 2;

	    CCommon.Instance.CatchPlayerAction(CCommon.Player_Action.Story_Start, CStory.Instance.StoryId, -1);

		CStory.Instance.NextStory();

        if (FUITool.UICamera.enabled)
        {
            FUITool.UICamera.enabled = true;
        }
	}

	public void ShowTaskStoryButton()
	{
		// Removes the press-to-advance handler so taps now reach the task buttons. Any earlier
		// button root is destroyed so that repeated calls do not stack widgets.
		SetPress(false);
		if (taskStoryRoot != null)
		{
			GameObject.DestroyImmediate(taskStoryRoot);
		}
		taskStoryRoot = FUITool.AddEmptyObject(Center, "task buttons");

        ETaskState state = CStory.Instance.lastTaskState;
        switch (state)
        {
            // The task is waiting to be accepted: a "task_get" button fires OnAcceptButton. A
            // horizontal reward strip is added only when lastTask has rewards.
            case ETaskState.Accept:
            {
                FUIButton button = new FUIButton(taskStoryRoot, 3072, MCsv.Instance.Str("task_get"), 12101612);
                button.LocalPosition = new Vector3(360, 48f, 0f);
                button.AddEvent(FEventType.OnPress, OnAcceptButton);
                button.BoxCollider.size = FUITool.GetScreenScal();

                if (CStory.Instance.lastTask.c_reward.Count > 0)
                {
                    FUI.Label(taskStoryRoot, MCsv.Instance.Str("task_reward"), taskRewardFontId, FUIWidget.Pivot.Left, new FVector2(-450f, 152f));
                    FUIScrollGroup scroll = new FUIScrollGroup(taskStoryRoot, new Vector2(-458f, 70f), new Vector4(350f, 0f, 700f, 150f), new Vector2(1f, 1f), FUIScrollGroup.STYLE.HORIZONTAL, true);
                    GameObject rewards = UIBattleRefReward.Instance.CreateRewardList(scroll.GameObj, CStory.Instance.lastTask.c_reward, new Vector3(6f, 0f, 0f), 10f);
                    scroll.AddObject(rewards);
                }
            }
            break;

            // Same layout as Accept, but the button is "task_done" and fires OnDoneButton.
            case ETaskState.Finish:
            {
                FUIButton button = new FUIButton(taskStoryRoot, 3072, MCsv.Instance.Str("task_done"), 12101612);
                button.LocalPosition = new Vector3(360, 48f, 0f);
                button.AddEvent(FEventType.OnPress, OnDoneButton);
                button.BoxCollider.size = FUITool.GetScreenScal();

                if (CStory.Instance.lastTask.c_reward.Count > 0)
                {
                    FUI.Label(taskStoryRoot, MCsv.Instance.Str("task_reward"), taskRewardFontId, FUIWidget.Pivot.Left, new FVector2(-450f, 152f));
                    FUIScrollGroup scroll = new FUIScrollGroup(taskStoryRoot, new Vector2(-458f, 70f), new Vector4(350f, 0f, 700f, 150f), new Vector2(1f, 1f), FUIScrollGroup.STYLE.HORIZONTAL, true);
                    GameObject rewards = UIBattleRefReward.Instance.CreateRewardList(scroll.GameObj, CStory.Instance.lastTask.c_reward, new Vector3(6f, 0f, 0f), 10f);
                    scroll.AddObject(rewards);
                }	
            }
            break;

            case ETaskState.Story:
            {
                // When the task names both a done NPC and a done story, there is no button. If
                // this NPC is the done NPC, it goes straight to OnCanDone; otherwise the panel
                // closes. In any other case the done button and the reward strip are shown, even
                // when the reward list is empty.
                if (CStory.Instance.lastTask.done_npc > 0 && CStory.Instance.lastTask.done_story > 0)
                {
                    if((int)CStory.Instance.lastTask.done_npc == (int)CStory.Instance.lastNpcId)
                        OnCanDone(null, CStory.Instance.lastTask, null);
                    else
                        DestoryUI();
                }
                else
                {
                    FUI.Label(taskStoryRoot, MCsv.Instance.Str("task_reward"), taskRewardFontId, FUIWidget.Pivot.Left, new FVector2(-450f, 152f));
                    FUIButton button = new FUIButton(taskStoryRoot, 3072, MCsv.Instance.Str("task_done"), 12101612);
                    button.LocalPosition = new Vector3(360, 48f, 0f);
                    button.AddEvent(FEventType.OnPress, OnDoneButton);
                    button.BoxCollider.size = FUITool.GetScreenScal();
                    FUIScrollGroup scroll = new FUIScrollGroup(taskStoryRoot, new Vector2(-458f, 70f), new Vector4(350f, 0f, 700f, 150f), new Vector2(1f, 1f), FUIScrollGroup.STYLE.HORIZONTAL, true);
                    GameObject rewards = UIBattleRefReward.Instance.CreateRewardList(scroll.GameObj, CStory.Instance.lastTask.c_reward, new Vector3(6f, 0f, 0f), 10f);
                    scroll.AddObject(rewards);
                }
            }
            break;

            default:
            {
                // No task state is active, so the panel lists every task this NPC offers. With
                // none, it closes as an explicit close.
                List<TaskProgress> tpl = MTask.Instance.GetNpcTask((int)CStory.Instance.lastNpcId);
                if (tpl.Count <= 0)
                {
                    isCloseDestory = true;
                    this.DestoryUI();
                    return;
                }

                if (backSprite != null)
                {
                    backSprite.IconId = 5015;
                }

                if (close != null)
                {
                    close.Active = true;
                }

                FUIScrollGroup scroll = new FUIScrollGroup(taskStoryRoot, new Vector2(0f, 150f), new Vector4(0f, -60f, 1500f, 150f), new Vector2(0f, 30f), FUIScrollGroup.STYLE.VERTICLE, true);
                // uv carries the row layout, and its W component is reduced after each row to
                // stack the rows downward. For example, if a row is 61 high, the rows sit at W =
                // -30, then -30 - 61 - 10 = -101, then -172.
                FVector4 uv = new FVector4(450f, 61f, -225f, -30f);
                GameObject list = FUITool.AddEmptyObject(scroll.GameObj, "task list");

                foreach (TaskProgress tp in tpl)
                {
                    ECsvTask task = MTask.Instance.GetTask((int)tp.task_id);

                    // Task ids with no task data are skipped silently.
                    if (null != task)
                    {
                        int colorId = 10111010;
                        string taskState = "";
                        switch (tp.state)
                        {
                            case ETaskState.Accept:
                            {
                                colorId = 10111110;
                                taskState = "(" + MCsv.Instance.Str("task_accept") + ")";
                            }
                            break;

                            case ETaskState.Finish:
                            {
                                colorId = 10111310;
                                taskState = "(" + MCsv.Instance.Str("task_finish") + ")";
                            }
                            break;

                            // Story and Progress tasks show their progress text. States that reach
                            // default get an empty status string in the default colour.
                            case ETaskState.Story:
                            case ETaskState.Progress:
                            {
                                colorId = 10111010;
                                taskState = "(" + CTask.Instance.GetProgressString(tp) + ")";                                
                            }
                            break;

                            default:
                            {
                            }
                            break;
                        }

                        // Only Main, Side and Today tasks get a bracketed type prefix; other types
                        // show only the title.
                        string taskTitle = "";
                        switch (task.type)
                        {
                            case ETaskType.Main:
                            {
                                taskTitle = MCsv.Instance.Str("left_bracket") + MCsv.Instance.Str("task_main") + MCsv.Instance.Str("right_bracket");
                            }
                            break;
                            case ETaskType.Side:
                            {
                                taskTitle = MCsv.Instance.Str("left_bracket") + MCsv.Instance.Str("task_side") + MCsv.Instance.Str("right_bracket");
                            }
                            break;
                            case ETaskType.Today:
                            {
                                taskTitle = MCsv.Instance.Str("left_bracket") + MCsv.Instance.Str("task_today") + MCsv.Instance.Str("right_bracket");
                            }
                            break;
                        }
                        taskTitle += task.title;
                        FUIButton button = FUI.OneSpriteButtonWidthId(list, 3218, uv);
                        Vector3 scale = button.BoxCollider.size;
                        // The click area is widened to 1500 so that a tap anywhere across the row
                        // selects it. The title sits 10 units inside the left edge and the status
                        // 10 units inside the right edge.
                        scale.x = 1500f;
                        button.BoxCollider.size = scale;
                        FUI.Label(button.GameObj, taskTitle, 11111710, FUIWidget.Pivot.Left, new FVector2(-button.LocalScal.x / 2 + 10, 0f));
                        FUI.Label(button.GameObj, taskState, colorId, FUIWidget.Pivot.Right, new FVector2(button.LocalScal.x / 2 - 10, 0f));

                        uv.W -= button.LocalScal.y;
                        uv.W -= 10f;

                        // Each row routes to the handler for its state. Rows in any other state
                        // are displayed but get no click handler.
                        switch (tp.state)
                        {
                            case ETaskState.Accept:
                                button.AddEvent(FEventType.OnClick, OnCanAccept, task);
                                break;
                            case ETaskState.Finish:
                                button.AddEvent(FEventType.OnClick, OnCanDone, task);
                                break;
                            case ETaskState.Story:
                            case ETaskState.Progress:
                                button.AddEvent(FEventType.OnClick, OnToDo, task);
                                break;
                        }
                    }
                }

                scroll.AddObject(list);
            }
            break;
        }
	}

	private void OnAcceptButton(object obj, object arg, object isPress)
	{
		// Acts on release. It sends the accept request, then OnToDo marks the task accepted
		// locally and plays this NPC's story part or closes the panel.
		if (!(bool)isPress)
		{
			CTask.Instance.ReqAccept(CStory.Instance.lastTask.id);
            OnToDo(null, CStory.Instance.lastTask, null);
		}
	}

	private void OnDoneButton(object obj, object arg, object isPress)
	{
		if (!(bool)isPress)
		{
			// Sends the done request and marks the task done locally before running its TaskDone
			// triggers. With no trigger list at all, it clears lastTask and closes.
			CTask.Instance.ReqDone(CStory.Instance.lastTask.id);
            MTask.Instance.SetTaskDone((int)CStory.Instance.lastTask.id);

            List<ECsvTrigger> triggers = MTask.Instance.GetTriggers(ETriggerType.TaskDone, (int)CStory.Instance.lastTask.id);

            if (triggers == null)
            {
                CStory.Instance.lastTask = null;
                DestoryUI();
                return;
            }

            foreach (ECsvTrigger trigger in triggers)
            {
                // Triggers whose conditions fail are logged and skipped, and the remaining
                // triggers still run.
                if (!CTrigger.Instance.IsCanDoEvent(trigger, null))
                {
                    LUtil.Log("~~~~~~~~task done trriger: " + CStory.Instance.lastTask.id + " " + CStory.Instance.lastTask.name + " Trriger id: " + trigger.id + " not can do !!!!");
                    continue;
                }

                for (int i = 0, cnt = trigger.todo.Count; i < cnt; i++)
                {
                    ECsvTodo todo = MTask.Instance.GetTodo(trigger.todo[i].ToInt32());
                    if (todo.todo.Count > 0)
                    {
						foreach(KeyValuePair<ETodoType, LitJson.JsonData> kvp in todo.c_todo)
						{
							if(kvp.Key == ETodoType.AcceptableTask)
							{
                                for (int k=0; k < kvp.Value.Count; k++)
								{
									MTask.Instance.SetTaskCanAccept(kvp.Value[k].ToInt32());
								}
							}
							else if(kvp.Key == ETodoType.AcceptTask)
							{
								for (int k=0; k < kvp.Value.Count; k++)
								{
									MTask.Instance.SetTaskAccept(kvp.Value[k].ToInt32(), 0);
								}
							}
							else
							{
								lastTaskDoneToDo.Add((int)todo.id);
							}
						}
                    }
                    else
                    {
                        LUtil.Log("~~~~~~~~todo : " + todo.id + " error!!!! todo field is null!!!");
                    }
                }
            }

            if (!(lastTaskDoneToDo.Count > 0))
            {
                List<TaskProgress> tpl = MTask.Instance.GetCurrentTask(false);
                foreach (TaskProgress tp in tpl)
                {
                    if (tp.state == ETaskState.Level_limit)
                    {
                        continue;
                    }

                    ECsvTask task = MTask.Instance.GetTask((int)tp.task_id);
                    if (tp.state == ETaskState.Finish && task.done_npc == CStory.Instance.lastNpcId)
                    {
                        OnCanDone(null, task, null);
                        return;
                    }
                    if (tp.state == ETaskState.Progress && task.kinds == ETaskKinds.Story && task.c_info.ContainsKey((int)CStory.Instance.lastNpcId))
                    {
                        OnToDo(null, task, null);
                        return;
                    }
                    if (task.accept_npc == CStory.Instance.lastNpcId && tp.state == ETaskState.Accept)
                    {
                        OnCanAccept(null, task, null);
                        return;
                    }
                }
            }

            CStory.Instance.lastTask = null;
            DestoryUI();
		}
	}

	private void OnCanAccept(object obj, object arg, object isPress)
	{
		// Stores the chosen task and marks it acceptable locally.
		CStory.Instance.lastTask = arg as ECsvTask;

        MTask.Instance.SetTaskCanAccept((int)CStory.Instance.lastTask.id);

        // The accept story plays only when both accept_npc and accept_story are set and the NPC is
        // the one being talked to. lastTaskState Accept makes the next ShowTaskStoryButton show
        // the accept button.
        if (CStory.Instance.lastTask.accept_npc > 0 && CStory.Instance.lastTask.accept_story > 0 && CStory.Instance.lastTask.accept_npc == CStory.Instance.lastNpcId)
        {
            CStory.Instance.StoryId = CStory.Instance.lastTask.accept_story;
            CStory.Instance.lastTaskState = ETaskState.Accept;
            GameObject.DestroyImmediate(taskStoryRoot);
            SetPress(true);
            CStory.Instance.NextStory();
        }
        else
        {
            // Closes without setting isCloseDestory, so OnDestoryUI leaves lastTask in place.
            DestoryUI();
            return;
        }
	}

	private void OnCanDone(object obj, object arg, object isPress)
	{
		CStory.Instance.lastTask = arg as ECsvTask;

        // The finish request is sent before the NPC check, so it goes out even when this NPC
        // cannot hand in the task and the panel just closes.
        CTask.Instance.ReqFinish(CStory.Instance.lastTask.id);

		if (CStory.Instance.lastTask.done_npc > 0 && CStory.Instance.lastTask.done_story > 0 && CStory.Instance.lastTask.done_npc == CStory.Instance.lastNpcId)
		{
            // Local finish, done_story and Finish state are set together, so the next
            // ShowTaskStoryButton shows the done button. Only the prompt is re-armed; the next
            // release calls NextStory.
            MTask.Instance.SetTaskFinish((int)CStory.Instance.lastTask.id);
			CStory.Instance.StoryId = CStory.Instance.lastTask.done_story;
			CStory.Instance.lastTaskState = ETaskState.Finish;
			GameObject.DestroyImmediate(taskStoryRoot);
			SetPress(true);
		}
		else
		{
			DestoryUI();
            return;
		}
	}

	private void OnToDo(object obj, object arg, object isPress)
	{
        CStory.Instance.lastTask = arg as ECsvTask;

        // Marks the task accepted locally with 0 as the second argument, whether or not a story
        // part follows.
        MTask.Instance.SetTaskAccept((int)CStory.Instance.lastTask.id, 0);

        // c_info maps NPC ids to story ids. For example, with entry {5: 200} and lastNpcId 5,
        // StoryId becomes 200 and the story plays in the Story state; without an entry for this
        // NPC, the panel closes.
        if (CStory.Instance.lastTask.kinds == ETaskKinds.Story && CStory.Instance.lastTask.c_info.ContainsKey((int)CStory.Instance.lastNpcId))
        {
            CStory.Instance.StoryId = CStory.Instance.lastTask.c_info[(int)CStory.Instance.lastNpcId];
            CStory.Instance.lastTaskState = ETaskState.Story;
            GameObject.DestroyImmediate(taskStoryRoot);
            SetPress(true);
            CStory.Instance.NextStory();
        }
        else
        {
            DestoryUI();
            return;
        }
	}
}
