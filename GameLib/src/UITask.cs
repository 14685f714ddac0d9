/*
 * Drives a two-tab window: one tab lists the player's current tasks with details and rewards, and
 * the other shows section (chapter) progress with star thresholds and claimable rewards.
 * OnCreateUI builds the tab bar and two empty panels, registers them in showList and switches to
 * the tab in InitOpenType. On the task tab, CreateTask builds the left list, filling task2button,
 * and the right detail widgets, stored in showList; RefChooseTask then reads both for the task in
 * currntChooseId. On the section tab, CreateStory builds marker arrays sized by
 * SectionProgress.GetMax, and RefIcon lays them out for one section and sets curSection and
 * CanSection. OnPress sends those two values to CTask when the accept button is released, and
 * RefreshReward updates one claimed tier.
 */
using System.Collections.Generic;
using UnityEngine;

using CYDATO;
using System;
public class UITask : UISingleton<UITask>
{
    /// <summary>
    /// Passed as the event argument to OnPress. GetTab also casts it to an index into pages, where
    /// task is 0 and story is 1, matching the two tab labels created in OnCreateUI.
    /// </summary>
    public enum MainButton
    {
        task,
        story,
        giveUp,
        autoFind,
        sectionAccept,
    }
    /// <summary>
    /// Cast to and from the tab index: Task is 0 and Section is 1, in the same order as the labels
    /// given to UILabelPage.Create.
    /// </summary>
    public enum TableType
    {
        Task,
        Section
    }
    /// <summary>
    /// Tab selected by the next OnCreateUI. It is reset to Task right after use, so a caller has to
    /// set it again before each opening.
    /// </summary>
    public TableType InitOpenType = TableType.Task;
    /// <summary>
    /// Section scrolled into view when CreateStory builds the strip, through
    /// id2offset[SectionInitId]. It must be an id in the section table for that lookup to succeed,
    /// and OnDestoryUI resets it to 1.
    /// </summary>
    public uint SectionInitId = 1;
    /// <summary>
    /// Keys for showList: the two tab panels plus the detail widgets that CreateTask registers.
    /// </summary>
    enum RefList
    {
        taskBase,
        taskDes,
        taskDoneChoose,
        taskSmallDes,
        taskGold,
        taskExp,
        storyBase,
    }

    /// <summary>
    /// Maps a task id to its button in the left list. CreateTask fills it, and RefChooseTask reads
    /// it to attach the selection markers.
    /// </summary>
    Dictionary<int, FUIButton> task2button = new Dictionary<int, FUIButton>();
    /// <summary>
    /// OnCreateUI uses Add, which needs the dictionary cleared first. CreateTask assigns by
    /// indexer, so rebuilding the task tab replaces its widgets instead of throwing.
    /// </summary>
    Dictionary<RefList, FUIBase> showList = new Dictionary<RefList, FUIBase>();
    /// <summary>
    /// Zero means nothing is selected. RefChooseTask and the giveUp and autoFind handlers do
    /// nothing for values of 0 or below.
    /// </summary>
    int currntChooseId = 0;
    /// <summary>
    /// Snapshot of MTask.GetCurrentTask taken by CreateTask. RefChooseTask and OnTaskEnable search
    /// it in list order.
    /// </summary>
    List<TaskProgress> currentTaskList;

    FUISprite chooseLeft = null;
    FUISprite chooseRight = null;
    FUIScrollGroup itemSG;
    GameObject rewardBase;
    FUIButton main;
    FUIButton side;
    FUIButton giveUp;
    FUIButton autoFind;
    FUIButton[] pages;


    /// 按钮回调
    void OnPress(object obj, object arg, object isPress)
    {
        // Actions run on release (isPress false). A press only plays animation 7 on the pressed
        // button.
        if (!(bool)isPress)
            switch ((MainButton)arg)
            {
                case MainButton.giveUp:
                    // With no selection, no give-up request is sent, but the window still closes
                    // below.
                    if (currntChooseId > 0)
                    {
                        CTask.Instance.ReqGiveUp((uint)currntChooseId);
                    }
                    DestoryUI();
                    break;
                case MainButton.autoFind:
                    if (currntChooseId > 0)
                    {
                        TaskProgress progress = MTask.Instance.GetNowTask(currntChooseId);
                        // Fail, Lock and Level_limit tasks cannot be traced. Any other state
                        // starts tracing and closes the window.
                        if (progress.state != ETaskState.Fail && progress.state != ETaskState.Lock && progress.state != ETaskState.Level_limit)
                        {
                            CTask.Instance.TraceTask(currntChooseId);
                            DestoryUI();
                        }
                        else
                        {
                            // Level_limit shows no tip. Fail and Lock show the task_cont_trace
                            // string for 1.5 seconds and leave the window open.
                            if (progress.state != ETaskState.Level_limit)
                                UIErrorTips.Instance.CreateMessageWindow(MCsv.Instance.Str("task_cont_trace"), true, 1.5f);
                        }
                    }
                    break;
                case MainButton.sectionAccept:
                    // Sends the section last shown by RefIcon and its claimable tier. CanSection
                    // is 0 when nothing can be claimed, and Button_Accept is disabled in that
                    // case.
                    CTask.Instance.ReqSectionReward(curSection, CanSection);
                    break;
            }
        else
        {
            FUIButton b = obj as FUIButton;
            FUITool.UIAnimation(b.transform, 7);
        }
    }

    /// <summary>
    /// Press plays the button animation. Release marks the close as the player's (mIsPlayerClose)
    /// before destroying the UI.
    /// </summary>
    void OnClose(object obj, object arg, object isPress)
    {
        if ((bool)isPress)
        {
            FUIButton b = obj as FUIButton;
            FUITool.UIAnimation(b.transform, 7);
        }
        else
        {
            mIsPlayerClose = true;
            DestoryUI();
        }
    }

    /// <summary>
    /// Switching to the task tab empties the story panel and rebuilds the task panel from scratch.
    /// The section tab only sends ReqSectionInfo here; the story panel is filled by the public
    /// CreateStory.
    /// </summary>
    void OnChange(int index)
    {
        switch ((TableType)index)
        {
            case TableType.Task:
                (showList[RefList.storyBase] as FUIPanel).DestoryChild();
                CreateTask(showList[RefList.taskBase] as FUIPanel);
                break;
            case TableType.Section:
                CTask.Instance.ReqSectionInfo();
                break;
        }
    }

    /// <summary>
    /// Empties the task panel, then builds the section contents into the story panel. A missing
    /// panel is logged and skipped, not thrown.
    /// </summary>
    public void CreateStory()
    {
        FUIBase o;
        if (showList.TryGetValue(RefList.taskBase, out o))
        {
            (o as FUIPanel).DestoryChild();
        }
        else
        {
            LUtil.LogError("CreateStory taskBase is Null");
        }

        if (showList.TryGetValue(RefList.storyBase, out o))
        {
            CreateStory(o as FUIPanel);
        }
        else
        {
            LUtil.LogError("CreateStory storyBase is Null");
        }
    }

    /// <summary>
    /// Drops every widget reference so that the next OnCreateUI starts from empty collections.
    /// currentTaskList can still be null here if the task tab was never built. currntChooseId is
    /// not reset here; OnCreateUI resets it instead.
    /// </summary>
    protected override void OnDestoryUI()
    {
        SectionInitId = 1;
        showList.Clear();
        if (currentTaskList != null)
            currentTaskList.Clear();
        task2button.Clear();
        chooseLeft = null;
        chooseRight = null;
        itemSG = null;
        rewardBase = null;
        main = null;
        side = null;
        giveUp = null;
        autoFind = null;
        CTrigger.Instance.Trigger(ETriggerType.CloseUi, UI_INDEX.taskChain);
    }


    /// <summary>
    /// Panels must be in showList before the tab switch at the end, because OnChange, the change
    /// callback, looks them up by key.
    /// </summary>
    protected override void OnCreateUI()
    {
        showList.Clear();
        task2button.Clear();
        currntChooseId = 0;
        UILabelPage p = new UILabelPage();
        // pages[0] is the task tab and pages[1] is the section tab. GetTab indexes this array.
        pages = p.Create(Center, new string[] { MCsv.Instance.Str("task"), MCsv.Instance.Str("section") }, new UILabelPage.OnChangeCall(OnChange), OnClose);
        // The section tab is hidden while the TaskSection function is closed; otherwise a tip
        // marker is attached to it.
        if (!MTask.Instance.FuncIsOpen(EFunction.TaskSection))
            pages[1].Active = false;
        else
            CTip.Instance.Map(EN_TIP_TYPE.section, pages[1], 66, 18, 3060);
        FUI.SpriteWithId(Center, 5003, UIWidget.Pivot.TopLeft, new FVector4(1204, 600, 0, -46));

        CreateUiFrame();
        FUIPanel panelTask = FUI.NoSpritePanel(Center, "task panel", new FVector4(1280, 720, 0, 0));
        showList.Add(RefList.taskBase, panelTask);

        FUIPanel panelStory = FUI.NoSpritePanel(Center, "story panel", new FVector4(1280, 720, 0, 0));
        showList.Add(RefList.storyBase, panelStory);

        // Opens the requested tab. InitOpenType then falls back to Task, so later openings default
        // to the task list.
        p.Chacge((int)InitOpenType);
        InitOpenType = TableType.Task;
    }

    /// <summary>
    /// arg is the task id bound to this button in CreateTask.
    /// </summary>
    void OnPressLeftTask(object obj, object arg, object isPress)
    {
        currntChooseId = (int)arg;
        RefChooseTask();
    }

    /// <summary>
    /// Highlights the selected task in the left list and fills the right-hand detail widgets from
    /// its csv row. A task id without an entry in task2button would throw at the lookup below.
    /// OnTaskEnable checks ContainsKey before calling.
    /// </summary>
    void RefChooseTask()
    {
        if (currntChooseId <= 0)
            return;

        // Old markers are destroyed first, so only one pair exists at a time.
        if (chooseLeft != null)
            chooseLeft.Destroy();
        if (chooseRight != null)
            chooseRight.Destroy();

        FUIButton task = task2button[currntChooseId];
        //选中标记
        chooseLeft = FUI.SpriteWithId(task.GameObj, 14500, UIWidget.Pivot.Right, new FVector4(0, 0, -task.LocalScal.x / 2 - 2, 0));
        chooseRight = FUI.SpriteWithId(task.GameObj, 14500, UIWidget.Pivot.Right, new FVector4(0, 0, task.LocalScal.x / 2 + 4, 0));
        chooseRight.transform.localRotation = new Quaternion(0, 180, 0, 0);
        chooseLeft.TweenPosition(new Vector3(-task.LocalScal.x / 2 + 4, 0, chooseLeft.transform.localPosition.z), 0.2f, 0, null, null, UITweener.Style.PingPong);
        chooseRight.TweenPosition(new Vector3(task.LocalScal.x / 2 - 2, 0, chooseRight.transform.localPosition.z), 0.2f, 0, null, null, UITweener.Style.PingPong);

        //任务信息
        ECsvTask csvTask = MTask.Instance.GetTask(currntChooseId);
        (showList[RefList.taskDes] as FUILabel).text = csvTask.describe;
        (showList[RefList.taskSmallDes] as FUILabel).text = csvTask.name;
        (showList[RefList.taskGold] as FUILabel).text = "+" + csvTask.gold;
        (showList[RefList.taskExp] as FUILabel).text = "+" + csvTask.exp;
        // Only the progress entry with the matching id updates the done sprite and the two
        // buttons. If none matches, they keep their previous look.
        foreach (var p in currentTaskList)
            if (p.task_id == csvTask.id)
            {
                if (p.state == ETaskState.Finish)
                    (showList[RefList.taskDoneChoose] as FUISprite).Active = true;
                else
                    (showList[RefList.taskDoneChoose] as FUISprite).Active = false;

                // Give-up is disabled for finished tasks, main-line tasks and tasks in Accept
                // state. Disabled means icon 3075, no collider and 0.6 alpha.
                if (p.state == ETaskState.Finish || csvTask.type == ETaskType.Main || p.state == ETaskState.Accept)
                {
                    giveUp.BottomSprite.IconId = 3075;
                    giveUp.BoxCollider.enabled = false;
                    giveUp.Label.Alpha = 0.6f;
                }
                else
                {
                    giveUp.BottomSprite.IconId = 3072;
                    giveUp.BoxCollider.enabled = true;
                    giveUp.Label.Alpha = 1;
                }

                // Tracing is disabled only for Level_limit. OnPress also refuses Fail and Lock,
                // showing a tip instead.
                if (p.state == ETaskState.Level_limit)
                {
                    autoFind.BottomSprite.IconId = 3075;
                    autoFind.BoxCollider.enabled = false;
                    autoFind.Label.Alpha = 0.6f;
                }
                else
                {
                    autoFind.BottomSprite.IconId = 3072;
                    autoFind.BoxCollider.enabled = true;
                    autoFind.Label.Alpha = 1;
                }
                break;
            }

        // The reward row is rebuilt for each selection. The previous row object is destroyed
        // first, so rows do not stack inside itemSG.
        if (rewardBase != null)
            GameObject.Destroy(rewardBase);
        Vector3 scale = new Vector3( 0, 0, 0);
        rewardBase = LSingleton<UIBattleRefReward>.Instance.CreateRewardList(itemSG.GameObj, csvTask.c_reward, scale, 10, null);
        itemSG.AddObject(rewardBase);
    }

    /// <summary>
    /// Casts the enum value to an index into pages: task gives 0 and story gives 1.
    /// </summary>
    public FUIButton GetTab(MainButton btnType)
    {
        return pages[(int)btnType];
    }

    /// <summary>
    /// Runs when a group's member container is enabled. arg is the ETaskType bound in CreateTask.
    /// It swaps the header's two sprites, then selects the first task of that type in
    /// currentTaskList order.
    /// </summary>
    void OnTaskEnable(object obj, object arg, object isPress)
    {
        ETaskType index = (ETaskType)arg;
        switch (index)
        {
            case ETaskType.Main:
                main.BottomSprite.Active = true;
                main.TopSprite.Active = false;
                break;
            case ETaskType.Side:
                side.BottomSprite.Active = true;
                side.TopSprite.Active = false;
                break;
        }
        foreach (TaskProgress p in currentTaskList)
        {
            ECsvTask csv = MTask.Instance.GetTask(p.task_id);
            if (csv.type == index)
            {
                currntChooseId = p.task_id;
                // Only tasks that got a button in CreateTask can be highlighted.
                if (task2button.ContainsKey(currntChooseId))
                    RefChooseTask();
                break;
            }
        }
    }

    /// <summary>
    /// arg is the group header button bound in CreateTask. Its sprites go back to the collapsed
    /// look.
    /// </summary>
    void OnTaskDisable(object obj, object arg, object isPress)
    {
        FUIButton but = arg as FUIButton;
        but.BottomSprite.Active = false;
        but.TopSprite.Active = true;
    }

    /// <summary>
    /// Builds the task tab. The right panel holds the detail labels, reward row and buttons; the
    /// left panel holds a scroll list with collapsible main and side groups of task buttons.
    /// currentTaskList is refreshed first, and every widget reference is reassigned, so this can
    /// run again after DestoryChild.
    /// </summary>
    void CreateTask(FUIPanel parent)
    {
        task2button.Clear();
        currentTaskList = MTask.Instance.GetCurrentTask(false);

        FUIPanel imgleft = FUI.SpritePanelWidthId(parent.GetAnchor(UIWidget.Pivot.TopLeft), 5004, new FVector4(456, 540, -345, -46));
        FUIPanel imgRight = FUI.SpritePanelWidthId(parent.GetAnchor(UIWidget.Pivot.TopLeft), 5004, new FVector4(658, 460, 242, -3));
        FUI.SpriteWithId(imgRight.GetAnchor(UIWidget.Pivot.TopLeft), 5007, UIWidget.Pivot.TopLeft, new FVector4(0, 0, 0, 18));

        // Both buttons start enabled with icon 3072. RefChooseTask or the empty-list check below
        // changes them.
        giveUp = new FUIButton(parent.GetAnchor(UIWidget.Pivot.TopLeft), 3072, MCsv.Instance.Str("task_fangqi"), 11102315);
        giveUp.LocalPosition = new Vector3(86, -283, 0);
        giveUp.AddEvent(FEventType.OnPress, OnPress, MainButton.giveUp);

        autoFind = new FUIButton(parent.GetAnchor(UIWidget.Pivot.TopLeft), 3072, MCsv.Instance.Str("task_zhuizong"), 11102315);
        autoFind.LocalPosition = new Vector3(416, -283, 0);
        autoFind.AddEvent(FEventType.OnPress, OnPress, MainButton.autoFind);
        FUI.SpriteWithId(imgRight.GetAnchor(UIWidget.Pivot.Bottom), 3022, UIWidget.Pivot.TopLeft, new FVector4(0, 0, -180, 38));
        FUILabel lab_gold = FUI.Label(imgRight.GetAnchor(UIWidget.Pivot.Bottom), "+0", 10102315, UIWidget.Pivot.TopLeft, new FVector2(-104, 38));
        showList[RefList.taskGold] = lab_gold;
        FUI.SpriteWithId(imgRight.GetAnchor(UIWidget.Pivot.Bottom), 3140, UIWidget.Pivot.TopLeft, new FVector4(0, 0, 63, 38));
        FUILabel lab_exp = FUI.Label(imgRight.GetAnchor(UIWidget.Pivot.Bottom), "+0", 10102315, UIWidget.Pivot.TopLeft, new FVector2(154, 38));
        showList[RefList.taskExp] = lab_exp;
        FUI.Label(imgRight.GameObj, MCsv.Instance.Str("task_des"), 11101715, UIWidget.Pivot.TopLeft, new FVector2(0, 191));
        FUILabel labelDes = FUI.Label(imgRight.GameObj, " ", 10102315, UIWidget.Pivot.Top, new FVector2(-262, 169));
        labelDes.MaxWidth = 520;
        labelDes.MaxLineCount = 3;
        showList[RefList.taskDes] = labelDes;
        FUI.SpriteWithId(imgRight.GameObj, 3066, UIWidget.Pivot.TopLeft, new FVector4(0, 0, -253, 53));//描述背景
        FUISprite done = FUI.SpriteWithId(imgRight.GameObj, 3067, UIWidget.Pivot.TopLeft, new FVector4(0, 0, -253, 53));//完成标志
        showList[RefList.taskDoneChoose] = done;
        FUILabel nameDes = FUI.Label(imgRight.GameObj, " ", 10101715, UIWidget.Pivot.Center, new FVector2(-227, 54));
        showList[RefList.taskSmallDes] = nameDes;
        FUI.Label(imgRight.GameObj, MCsv.Instance.Str("task_reward"), 11101715, UIWidget.Pivot.TopLeft, new FVector2(0, -14));
        // Horizontal scroll area for the selected task's rewards. RefChooseTask replaces its
        // content.
        itemSG = new FUIScrollGroup(imgRight.GameObj, new Vector2(-300, -100), new Vector4(300, 0, 600, 150), new Vector2(10, 0), FUIScrollGroup.STYLE.HORIZONTAL);

        // Vertical scroll list on the left. FUIGroups with SINGLE show type holds the main and
        // side groups.
        FUIScrollGroup sgMission = new FUIScrollGroup(imgleft.GameObj, new Vector2(0, 5), new Vector4(0, 0, 500, 520), new Vector2(0, 10), FUIScrollGroup.STYLE.VERTICLE);
        GameObject taskBase = FUITool.AddEmptyObject(sgMission.GameObj, "task base");
        taskBase.transform.localPosition = new Vector3(0, -20, 0);
        FUIGroups taskGroups = new FUIGroups(taskBase, FUIGroups.EN_GROUP_SHOW_TYPE.SINGLE, "task group");
        taskGroups.LocalPosition = new Vector3(-190, 236, 0);
        //主线
        main = FUI.TwoSpriteButtonWidthId(taskBase, 3136, 3137);
        // The header collider is widened to 440x49 and shifted right by 190, so the whole row is
        // clickable.
        main.BoxCollider.center = new Vector3(190, 0, main.BoxCollider.center.z);
        main.BoxCollider.size = new Vector3(440, 49, 0); ;
        FUILabel labelMain = FUI.Label(main.GameObj, " ", 11101715, UIWidget.Pivot.Center, new FVector2(30, 0));
        FUIGroup mainGroup = new FUIGroup(taskGroups.GameObj, main, FUIGroup.EN_GROUP_TYPE.DEFAULT, "main group", 10f);
        // Expanding or collapsing a group enables or disables its member container, which fires
        // OnTaskEnable or OnTaskDisable.
        FUITool.AddEvent(mainGroup.goMembers, FEventType.OnEnable, OnTaskEnable, ETaskType.Main);
        FUITool.AddEvent(mainGroup.goMembers, FEventType.OnDisable, OnTaskDisable, main);
        //支线
        side = FUI.TwoSpriteButtonWidthId(taskBase, 3136, 3137);
        side.BoxCollider.center = new Vector3(190, 0, side.BoxCollider.center.z);
        side.BoxCollider.size = new Vector3(440, 49, 0);
        FUILabel labelSide = FUI.Label(side.GameObj, " ", 11101715, UIWidget.Pivot.Center, new FVector2(30, 0));
        FUIGroup sideGroup = new FUIGroup(taskGroups.GameObj, side, FUIGroup.EN_GROUP_TYPE.DEFAULT, "side group", 10f);
        FUITool.AddEvent(sideGroup.goMembers, FEventType.OnEnable, OnTaskEnable, ETaskType.Side);
        FUITool.AddEvent(sideGroup.goMembers, FEventType.OnDisable, OnTaskDisable, side);
        // With no current tasks, both action buttons get the disabled look, since RefChooseTask
        // will return early.
        if (currentTaskList.Count <= 0)
        {
            giveUp.BottomSprite.IconId = 3075;
            giveUp.BoxCollider.enabled = false;
            giveUp.Label.Alpha = 0.6f;
            autoFind.BottomSprite.IconId = 3075;
            autoFind.BoxCollider.enabled = false;
            autoFind.Label.Alpha = 0.6f;
        }
        // Id of the first task that has a csv row. It decides which group is opened below. Tasks
        // without a row get no button.
        int firstId = 0;
        int mainCount = 0;
        int sdieCount = 0;
        foreach (var item in currentTaskList)
        {
            ECsvTask task = MTask.Instance.GetTask(item.task_id);
            if (task != null)
            {
                if (firstId == 0)
                    firstId = item.task_id;
                // Suffix and color per state. For example, Finish appends the task_finish string
                // in color 10101015, and Level_limit appends task_limit_lvel formatted with the
                // level limit. States not listed keep the default color and an empty suffix.
                int color = 10102315;
                string append = "";
                switch (item.state)
                {
                    case ETaskState.Accept://任务等待接受
                        color = 10102315;
                        append = "(" + MCsv.Instance.Str("task_accept") + ")";
                        break;
                    case ETaskState.Finish://完成
                        color = 10101015;
                        append = "(" + MCsv.Instance.Str("task_finish") + ")";
                        break;
                    case ETaskState.Progress://进度
                    case ETaskState.Story:
                        color = 10102315;
                        append = "(" + CTask.Instance.GetProgressString(item) + ")";
                        break;
                    case ETaskState.Level_limit://等级限制
                        color = 10101315;
                        append = "(" + MCsv.Instance.Str("task_limit_lvel", task.level_limit.ToString()) + ")";
                        break;
                }
                FUIButton btn = null;
                switch (task.type)
                {
                    case ETaskType.Main:
                        btn = FUI.OneSpriteButtonWidthId(mainGroup.goMembers, 3218, new FVector4(348, 61, 0, 0));
                        FUI.Label(btn.GameObj, task.title, 10102315, UIWidget.Pivot.Center, new FVector2(-btn.LocalScal.x / 2 + 20f, 0));
                        FUI.Label(btn.GameObj, append, color, UIWidget.Pivot.Right, new FVector2(btn.LocalScal.x / 2 - 20f, 0));
                        // Members are spaced by half the button width plus 30. A 348-wide button
                        // gives 204.
                        mainGroup.AddMember(btn.GameObj, btn.LocalScal.x / 2 + 30);
                        mainCount += 1;
                        break;
                    case ETaskType.Side:
                        btn = FUI.OneSpriteButtonWidthId(sideGroup.goMembers, 3218, new FVector4(348, 61, 0, 0));
                        // Side buttons use a TopRight pivot; main buttons keep the default pivot.
                        btn.Pivot = UIWidget.Pivot.TopRight;
                        FUI.Label(btn.GameObj, task.title, 10102315, UIWidget.Pivot.Center, new FVector2(-btn.LocalScal.x / 2 + 20f, 0));
                        FUI.Label(btn.GameObj, append, color, UIWidget.Pivot.Right, new FVector2(btn.LocalScal.x / 2 - 20f, 0));
                        sideGroup.AddMember(btn.GameObj, btn.LocalScal.x / 2 + 30);
                        sdieCount += 1;
                        break;
                }
                if (btn != null)
                {
                    btn.AddEvent(FEventType.OnClick, OnPressLeftTask, item.task_id);
                    task2button[item.task_id] = btn;
                }
            }
        }
        // Headers show counts, such as the task_main_2 string followed by " (3)".
        labelMain.text = MCsv.Instance.Str("task_main_2") + " (" + mainCount.ToString() + ")";
        labelSide.text = MCsv.Instance.Str("task_side_2") + " (" + sdieCount.ToString() + ")";
        // Both groups start collapsed before being added to the group container.
        mainGroup.MemberEnable = false;
        sideGroup.MemberEnable = false;
        taskGroups.AddGroup(mainGroup);
        taskGroups.AddGroup(sideGroup);
        sgMission.AddObject(taskBase);
        // Simulates a click on the header of the first task's group so that group opens.
        // RefChooseTask below does nothing while currntChooseId is still 0.
        if (firstId > 0)
        {
            ECsvTask task = MTask.Instance.GetTask(firstId);
            switch (task.type)
            {
                case ETaskType.Main:
                    UICamera.Notify(main.GameObj, "OnClick", null);
                    break;
                case ETaskType.Side:
                    UICamera.Notify(side.GameObj, "OnClick", null);
                    break;
            }
        }
        RefChooseTask();
    }

    /// <summary>
    /// Marker arrays for the section progress bar. CreateStory sizes them from
    /// SectionProgress.GetMax, and RefIcon shows the first stars.Length of them.
    /// </summary>
    FUIPanel panelProg;
    FUISprite[] diamondIcon;
    FUISprite[] starIcon;
    FUISprite[] progBar;
    FUILabel[] diamondTips;
    FUILabel[] starTips;
    /// <summary>
    /// Full size of the fill bar. RefIcon scales the x value by the progress fraction.
    /// </summary>
    private Vector3 ProWidth = new Vector3(438, 16, 1);
    /// <summary>
    /// Builds the section tab: a draggable strip with one button per csv section, and a progress
    /// panel whose markers start hidden-positioned until RefIcon places them. Each strip button is
    /// named by its section id so that OnTreasurePress can pass the id to RefIcon.
    /// </summary>
    private void CreateStory(FUIPanel parent)
    {
        Dictionary<uint, ECsvBase> dict = MCsv.Instance.GetDict<ECsvSection>();
        FUIPanel picBg = FUI.SpritePanelWidthId(parent.GetAnchor(UIWidget.Pivot.TopLeft), 5004, new FVector4(1148, 300, 0, 70));
        panelProg = FUI.SpritePanelWidthId(parent.GetAnchor(UIWidget.Pivot.TopLeft), 5004, new FVector4(1148, 215, 0, -205));
        Label_StoryTitle = FUI.Label(panelProg.GameObj, " ", 10101815, UIWidget.Pivot.Center, new FVector2(-488, 73));
        FUI.Label(panelProg.GameObj, MCsv.Instance.Str("task_current_pro"), 10101815, UIWidget.Pivot.TopLeft, new FVector2(-383, 5));
        FUI.SpriteWithId(panelProg.GameObj, 2073, UIWidget.Pivot.Center, new FVector4(450, 28, -285, 5));
        Pic_StoryBar = FUI.SpriteWithId(panelProg.GameObj, 2074, UIWidget.Pivot.Center, new FVector4(ProWidth.x, ProWidth.y, -279, 5));
        Label_StarPro = FUI.Label(panelProg.GameObj, "0/0", 18102315, UIWidget.Pivot.TopLeft, new FVector2(-56, 5));
        //进度条去掉了零点
        progBar = new FUISprite[SectionProgress.GetMax - 1];
        for (int i = 0; i < SectionProgress.GetMax - 1; i++)
        {
            progBar[i] = FUI.SpriteWithId(panelProg.GameObj, 2076, UIWidget.Pivot.TopLeft, new FVector4(0, 0, -136, 5));
        }
        diamondIcon = new FUISprite[SectionProgress.GetMax];
        diamondTips = new FUILabel[SectionProgress.GetMax];
        starIcon = new FUISprite[SectionProgress.GetMax];
        starTips = new FUILabel[SectionProgress.GetMax];
        for (int i = 0; i < SectionProgress.GetMax; i++)
        {
            diamondIcon[i] = FUI.SpriteWithId(panelProg.GameObj, 3023, UIWidget.Pivot.TopLeft, new FVector4(26, 26, -136, 32));
            diamondTips[i] = FUI.Label(panelProg.GameObj, "+0", 10102315, UIWidget.Pivot.Center, new FVector2(-121, 32));
            starIcon[i] = FUI.SpriteWithId(panelProg.GameObj, 3069, UIWidget.Pivot.TopLeft, new FVector4(0, 0, -136, -32));
            starTips[i] = FUI.Label(panelProg.GameObj, "+0", 10102315, UIWidget.Pivot.Center, new FVector2(-111, -35));
        }
        FUI.Label(panelProg.GameObj, MCsv.Instance.Str("task_get_reward"), 10101815, UIWidget.Pivot.TopLeft, new FVector2(-396, -78));
        Pic_Hp = FUI.SpriteWithId(panelProg.GameObj, 2067, UIWidget.Pivot.TopLeft, new FVector4(0, 0, -265, -78));
        Label_Hp = FUI.Label(panelProg.GameObj, "+0", 10102315, UIWidget.Pivot.Center, new FVector2(-230, -78));
        Pic_Mp = FUI.SpriteWithId(panelProg.GameObj, 2066, UIWidget.Pivot.TopLeft, new FVector4(0, 0, -100, -78));
        Label_Mp = FUI.Label(panelProg.GameObj, "+0", 10102315, UIWidget.Pivot.Center, new FVector2(-65, -78));
        Button_Accept = new FUIButton(panelProg.GameObj, 3072, MCsv.Instance.Str("get_section_reward"), 11102315);
        Button_Accept.LocalPosition = new Vector3(387, 0, 0);
        Button_Accept.AddEvent(FEventType.OnPress, OnPress, MainButton.sectionAccept);

        UIDragItem drag = new UIDragItem(picBg.GameObj, new Vector3(0, 20, 0), new Vector4(0, 0, 1060, 350), 1.5f, 40, 30, OnTreasurePress);
        // Indexed by section.id - 1, so section ids have to run from 1 to the table's count.
        Button_Storys = new FUIButton[dict.Count];
        Dictionary<uint, int> id2offset = new Dictionary<uint, int>();
        foreach (ECsvSection section in dict.Values)
        {
            FUIButton item = FUI.TwoSpriteButtonWidthId(drag.ItemBase, section.icon, 9079, new FVector4(140, 140, 0, 0));
            item.TopSprite.LocalPosition = new Vector3(-22.5f, 23, item.TopSprite.LocalPosition.z);
            item.TopSprite.LocalScal = new Vector3(75, 75, 1);
            FUILabel labelPart = FUI.Label(item.GameObj, section.treasure, 10102315, UIWidget.Pivot.TopLeft, new FVector2(0,-90) );
            LUtil.UseVariable(labelPart);
            SectionProgress progress = MTask.Instance.GetSection(section.id);
            // A section with no progress has a disabled frame and a hidden top icon. Otherwise the
            // frame is enabled only in Accept state, and the top icon shows only when every star
            // tier is claimed.
            if (progress == null)
            {
                item.BottomSprite.Enable = false;
                item.TopSprite.Active = false;
            }
            else
            {
                if (progress.state != (int)ETaskState.Accept)
                    item.BottomSprite.Enable = false;
                if (progress.get != section.stars.Length)
                    item.TopSprite.Active = false;
            }
            // The name holds the id so that OnTreasurePress can parse it back.
            item.Name = section.id.ToString();
            id2offset[section.id] = drag.AddItem(item);
            Button_Storys[section.id - 1] = item;
        }
        // Scrolls the strip to the offset recorded for SectionInitId.
        drag.AddDone(false, id2offset[SectionInitId]);
    }

    /// <summary>
    /// Called when a strip item is pressed. Shows that section's progress.
    /// </summary>
    void OnTreasurePress(FUIButton itemButton)
    {
        RefIcon(uint.Parse(itemButton.Name));
    }

    /// <summary>
    /// True when the section whose enter_id matches has an unclaimed tier already reached. Only the
    /// first match is checked. For example, with stars {10,20,30}, get 1 and cur 25, stars[1] = 20
    /// ≤ 25 gives true.
    /// </summary>
    public static bool CheckSectionReward(uint enter_id)
    {
        foreach (ECsvSection section in MCsv.Instance.GetDict<ECsvSection>().Values)
        {
            if (section.enter_id == enter_id)
            {
                SectionProgress progress = MTask.Instance.GetSection(section.id);
                if (progress != null && progress.get < section.stars.Length && progress.cur >= section.stars[progress.get])
                {
                    return true;
                }
                return false;
            }
        }
        return false;
    }

    /// <summary>
    /// offset is the 1-based tier just claimed, the same numbering as CanSection. That tier is
    /// marked claimed, CanSection is recomputed from the updated progress, and completion of the
    /// last tier reveals the section's top icon and the HP/MP icons.
    /// </summary>
    public void RefreshReward(uint id, int offset)
    {
        // Skipped after the window is destroyed, when the marker arrays belong to a closed UI.
        if (IsDestory())
            return;
        starIcon[offset - 1].IconId = 3068;
        diamondTips[offset - 1].Active = false;
        diamondIcon[offset - 1].Active = false; ;
        ECsvSection section = MCsv.Instance.Get<ECsvSection>(id);
        SectionProgress progress = MTask.Instance.GetSection(id);
        if (progress.get < section.stars.Length && progress.cur >= section.stars[progress.get])
            CanSection = progress.get + 1;
        else
            CanSection = 0;
        Button_Accept.Enable = (CanSection != 0);
        if (progress.get == section.stars.Length)
        {
            Button_Storys[id - 1].TopSprite.Active = true;
            Pic_Hp.Enable = true;
            Pic_Mp.Enable = true;
        }
        AssetManager<FxManager>.Instance.ReqEasySpawn(36, starIcon[offset - 1].transform);
    }

    /// <summary>
    /// Shows one section's thresholds, rewards and progress, and records it in curSection for the
    /// accept button. Rewards and stars must have equal length; otherwise it logs and returns
    /// before touching the widgets.
    /// </summary>
    private void RefIcon(uint id)
    {
        curSection = id;
        ECsvSection section = MCsv.Instance.Get<ECsvSection>(id);
        SectionProgress progress = MTask.Instance.GetSection(id);

        if (section.rewards == null || section.rewards.Length != section.stars.Length)
        {
            LUtil.LogError("csvSection rewards != stars");
            return;
        }

        // The HP/MP reward icons and the open description appear only after every tier is claimed.
        bool showHpBar = progress != null && progress.get >= section.stars.Length;

        Pic_Hp.Enable = showHpBar;
        Pic_Mp.Enable = showHpBar;

        string tabTitle = section.title + MCsv.Instance.Str("colon_Chain");
        if (!showHpBar)
        {
            tabTitle += "[10102315]" + section.lock_desc + "[-]";
        }
        else
        {
            tabTitle += "[10102315]" + section.open_desc + "[-]";
        }

        Label_StoryTitle.text = tabTitle;

        // Marks are placed in proportion to the last threshold. With stars {10,20,40}, the first
        // mark sits at 10/40*438 = 109.5 right of the bar's local x, and the last sits at 438.
        float maxStars = section.stars[section.stars.Length - 1];
        int i = 0;
        for (; i < section.stars.Length; i++)
        {
            diamondTips[i].Active = true;
            starTips[i].Active = true;
            diamondIcon[i].Active = true;
            starIcon[i].Active = true;
            ECsvItemEffect effect = MCsv.Instance.Get<ECsvItemEffect>(section.rewards[i]);

            if (effect != null)
            {
                diamondTips[i].text = "+" + effect.diamond[0];
                starTips[i].text = section.stars[i].ToString();
            }
            else
            {
                diamondTips[i].text = "+???";
                starTips[i].text = "???";
                LUtil.LogError("itemEffect rewards != stars");
            }

            float x = section.stars[i] / maxStars * ProWidth.x + Pic_StoryBar.transform.localPosition.x;
            // The last tier gets the HP/MP labels instead of a bar tick.
            if (i == section.stars.Length - 1)
            {
                //最后一个显示头像条
                if (effect != null)
                {
                    Label_Hp.text = "+" + effect.attr[CsvKey.hpmax];
                    Label_Mp.text = "+" + effect.attr[CsvKey.mpmax];
                }
                else
                {
                    Label_Hp.text = "+???";
                    Label_Mp.text = "+???";
                }
            }
            else
            {
                progBar[i].Active = true;
                progBar[i].transform.SetLocPosX(x);
            }
            diamondTips[i].transform.SetLocPosX(x + 15);
            starTips[i].transform.SetLocPosX(x + 20);
            diamondIcon[i].transform.SetLocPosX(x);
            starIcon[i].transform.SetLocPosX(x);
        }

        // Hides the slots beyond this section's tier count. progBar has one entry fewer, hence the
        // bound check.
        for (i = section.stars.Length; i < SectionProgress.GetMax; i++)
        {
            //最后一个为血条
            diamondTips[i].Active = false;
            starTips[i].Active = false;
            diamondIcon[i].Active = false;
            starIcon[i].Active = false;
            if (i < SectionProgress.GetMax - 1)
            {
                progBar[i].Active = false;
            }
        }

        if (progress != null)
        {
            // The fill is clamped to 1. With cur 25 of 40 its width is 0.625*438 = 273.75. Below
            // 0.001 the bar is hidden instead of scaled.
            float widthProgress = progress.cur / maxStars;
            if (widthProgress > 1)
                widthProgress = 1;
            if (widthProgress < 0.001f)
            {
                Pic_StoryBar.Active = false;
            }
            else
            {
                Pic_StoryBar.transform.localScale = new Vector3(ProWidth.x * widthProgress, ProWidth.y, 1);
                Pic_StoryBar.Active = true;
            }

            Label_StarPro.text = progress.cur + "/" + maxStars;

            if (progress.state == (int)ETaskState.Accept)
            {
                //章节之家外框
                Button_Storys[progress.id - 1].BottomSprite.Enable = true;
            }

            // Claimed tiers use icon 3068 and hide their diamond reward; unclaimed tiers use 3069.
            for (i = 0; i < progress.get; i++)
            {
                starIcon[i].IconId = 3068;
                diamondTips[i].Active = false;
                diamondIcon[i].Active = false;
            }
            for (i = progress.get; i < section.stars.Length; i++)
            {
                starIcon[i].IconId = 3069;
            }

            // Same rule as CheckSectionReward. With get 1 and cur ≥ stars[1], CanSection becomes
            // 2.
            if (progress.get < section.stars.Length && progress.cur >= section.stars[progress.get])
                CanSection = progress.get + 1;
            else
                CanSection = 0;
            if (CanSection != 0)
                Button_Accept.Enable = true;
            else
                Button_Accept.Enable = false;
        }
        else
        {
            //没有进度的条目
            Pic_StoryBar.Active = false;
            // A section with no progress shows "0/0", all unclaimed icons and a disabled accept
            // button.
            Label_StarPro.text = "0/0";
            for (i = 0; i < SectionProgress.GetMax; i++)
            {
                starIcon[i].IconId = 3069;
            }
            Button_Accept.Enable = false;
        }
    }


    FUILabel Label_StoryTitle;
    FUIButton Button_Accept;
    FUISprite Pic_Hp;
    FUISprite Pic_Mp;
    FUISprite Pic_StoryBar;
    FUILabel Label_Hp;
    FUILabel Label_Mp;
    FUILabel Label_StarPro;
    FUIButton[] Button_Storys;

    /// <summary>
    /// 1-based tier that can be claimed now, or 0 when none can be. RefIcon and RefreshReward set
    /// it.
    /// </summary>
    int CanSection;
    /// <summary>
    /// Section shown by the last RefIcon call. OnPress sends it with CanSection.
    /// </summary>
    uint curSection;
}
