/*
 * Shows the daily task window and keeps its rows in step with the task data in MDaily. Show asks
 * CDaily for the daily info when MDaily is not yet initialised, and otherwise builds the window.
 * OnCreateUI sorts a copy of the task list and builds one row per task, recording each row's root
 * and its "refresh" child in mTaskItem. Update(id) rebuilds only that task's "refresh" child and
 * then moves every row into the new sort order. The row buttons call Go, which opens the screen
 * for a task type, or FetchReward, which asks CDaily for the reward; the layout cursor pos is
 * shared by OnCreateUI and Update.
 */
using UnityEngine;
using CYDATO;
using LitJson;
using System.Collections.Generic;
using System;


public class UIDaily : UISingleton<UIDaily>
{
    public FUIPanel mMainPanel = null;
    /// <summary>
    /// Scroll container that holds every task row; it is null before the window is built and again
    /// after it is destroyed.
    /// </summary>
    public FUIScrollGroup mTaskGroup = null;

    /// <summary>
    /// 按ID查询控件组
    /// </summary>
    public Dictionary<uint, Dictionary<string, GameObject>> mTaskItem = new Dictionary<uint, Dictionary<string, GameObject>>();
    /// <summary>
    /// Layout cursor for rows. OnCreateUI moves it down by itemOff after each row, so the third row
    /// sits at (0, 18 - 2*105) = (0, -192); Update uses it only as the base position.
    /// </summary>
    Vector3 pos = new Vector3(0, 18); //表格初始位置
    Vector3 itemOff = new Vector3(0, -105); // 行距

    /// <summary>
    /// Values run from 1 upward in declaration order (private_friend = 1, speak_world = 2, …
    /// stage_elite = 31), and a task's numeric type is cast to this enum. Go has no case for share,
    /// cost_gold, cost_diamond or any out-of-range value.
    /// </summary>
    public enum DaiylyType
    {
        private_friend = 1,
        speak_world,
        venus_love,
        herosoul_record,
        herosoul_reel,
        herosoul_merge,
        partner_token,
        equipment_starup,
        stone_merge,
        qualify,
        huntdevil_team,
        hunt,
        purgateory_team,
        stage,
        shopping,
        daily,
        guild_donate,
        share,
        signin,
        cost_gold,
        cost_diamond,
        cost_ep,
        month_card,
        credit_fetch,
        credit_exchange,
        explore,
        pratice,
        buy_ep,
        guild_pray,
        buy_gold,
        stage_elite,
    }

    /// <summary>
    /// Matches the numeric "type" field of each reward entry in the daily config, which the reward
    /// switch in OnCreateUI reads.
    /// </summary>
    public enum RewardType
    {
        Item = 1,
        Gold = 2,
        Score = 3,
        Exp = 4,
        Diamond = 5
    }

    override public void DoJumpUi(object arg)
    {
        Show();
    }

    /// <summary>
    /// 每日任务界面
    /// </summary>
    public void Show()
    {
        // When the data is not loaded yet, only the info request is made and the window is not
        // built in this call.
        if (!MDaily.Instance.mInit)
            CDaily.Instance.DailyInfo();
        else
            CreateUI();
    }


    protected override void OnCreateUI()
    {
        // Resetting the cursor here means a reopened window starts its rows at the top rather than
        // below where the previous layout ended.
        pos = new Vector3(0, 18); //表格初始位置

        // Without a parent window nothing is built, and mTaskItem stays empty, so Update returns
        // early for every id.
        if (WindowParent == null)
            return;

        mMainPanel = new FUIPanel(WindowParent, "main", 5009);
        mMainPanel.LocalPosition = new Vector3(0, 0);
        mMainPanel.LocalScal = new Vector3(935, 600);

        FUIButton closeBtn = new FUIButton(mMainPanel.GameObj, 3223, "", -1);
        closeBtn.LocalPosition = new Vector3(435, 260);
        closeBtn.AddEvent(FEventType.OnPress, OnClose);

        new FUILabel(mMainPanel.GameObj, MCsv.Instance.Str("DailyHead"), 12102314, new FVector2(0, 265), UIWidget.Pivot.TopLeft);

        FUIPanel panel = new FUIPanel(mMainPanel.GameObj, "back", 5004);
        panel.LocalPosition = new Vector3(0, -20);
        panel.LocalScal = new Vector3(845, 475);

        FUISprite timageTabTitle = FUISprite.Create(panel.GameObj, 5006, new FVector2(0, 240), UIWidget.Pivot.TopLeft);
        timageTabTitle.LocalScal = new Vector3(900, 15);

        mTaskGroup = new FUIScrollGroup(panel.GameObj, new Vector2(-150, 150), new Vector4(141.4f, -150, 840, 454.2f), new Vector2(5, 5), FUIScrollGroup.STYLE.VERTICLE, true);

        // Sorting works on a copy of the dictionary's values, so the order of MDaily's dictionary
        // itself is left alone.
        List<EDailyTask> taskList = new List<EDailyTask>(MDaily.Instance.mDailyTask.Values);
        Debug.Log("list daily task: " + taskList.Count);

        foreach (var item in taskList)
        {
            EDailyTask task = item;

            // An ACCEPT task whose type CDaily reports it cannot do yet is shown as UNOPEN, which
            // gives it a disabled button and moves it in the sort.
            if (task.state == EDailyTask.TaskState.ACCEPT)
            {
                if (!CDaily.Instance.IsCanTodo((DaiylyType)task.type))
                    task.state = EDailyTask.TaskState.UNOPEN;
            }
        }


        // Rows with a higher state value come first; within one state, the higher count/total
        // ratio comes first; ties are broken by ascending id. For example, 3/5 = 0.6 sorts above
        // 1/2 = 0.5. A total of 0 gives infinity or NaN, and a NaN ratio fails both comparisons,
        // so it falls through to the id order.
        taskList.Sort((t1, t2) =>
         {
             if (t1.state > t2.state)
                 return -1;
             else if (t1.state < t2.state)
                 return 1;
             else
             {
                 float rate1 = (float)t1.count / (float)t1.total;
                 float rate2 = (float)t2.count / (float)t2.total;

                 if (rate1 < rate2)
                     return 1;
                 else if (rate1 > rate2)
                     return -1;
                 else
                     return t1.id.CompareTo(t2.id);
             }
         }
       );


        // Holds the divider of the most recently built row, so the last divider can be hidden
        // after the loop.
        FUISprite taskTabTline = null;

        foreach (var item in taskList)
        {
            EDailyTask task = item;
            GameObject root = FUITool.AddEmptyObject(mTaskGroup.GameObj, "root" + task.id);
            root.transform.localPosition = pos;

            FUIButton timageTaskIcon = new FUIButton(root, 1047, (int)task.icon, "", -1);
            timageTaskIcon.LocalPosition = new Vector3(-200, 10);

            new FUILabel(root, task.name, 10101715, new FVector2(-147, 10)
                , UIWidget.Pivot.Center).MaxWidth = 125;

            // Everything that changes with progress or state goes under this node: the count text,
            // the filled bar and the state button. Update can then destroy and rebuild it while
            // the static labels and the bar background on root stay in place.
            GameObject progressBarNode = FUITool.AddEmptyObject(root, "refresh");

            // English text uses a smaller x offset for the "process" and "reward" captions.
            float xoff = 30;
            if(SConfig.IsEN())
            {
                xoff = 20;
            }
            new FUILabel(root, MCsv.Instance.Str("DailyProcess"), 10101815, new FVector2(xoff, 23),
                 UIWidget.Pivot.TopLeft);

            new FUILabel(root, MCsv.Instance.Str("DailyReward"), 10101815, new FVector2(xoff, -15),
                UIWidget.Pivot.TopLeft);

            new FUILabel(progressBarNode, string.Format("{0}/{1}", task.count, task.total), 10102315, new FVector2(63, 23), UIWidget.Pivot.Center);
            FUISprite.Create(root, 1013, new FVector2(270, 25));
            FUISprite progressbg = FUISprite.Create(progressBarNode, 1014, new FVector2(270, 25));

            progressbg.Type = UISprite.Type.Filled;
            progressbg.FillDirection = UISprite.FillDirection.Horizontal;
            // The bar fills from left to right by count/total, so 3 out of 5 fills 0.6 of it.
            progressbg.FillAmount = (float)task.count / (float)task.total;

            ECsvDailytodo dailyCfg = null;
            // When a task has no config entry, return ends the whole build. Rows after it are not
            // created, and the last-divider hiding below is skipped.
            if (!MCsv.Instance.TryGetValue<ECsvDailytodo>(task.id, out dailyCfg))
            {
                LUtil.LogError(task.id + "");
                return;
            }

            // Two reward slots are read, from config columns Reward1 and Reward2. The icons sit at
            // x = 78 and 250, and their labels at x = 118 and 286.
            for (int reward_id = 1; reward_id <= 2; ++reward_id)
            {
                string str = string.Format("Reward{0}", reward_id);
                JsonData reward = dailyCfg[str].ToJsonData();

                // An empty reward column leaves its slot blank.
                if (reward == null)
                    continue;

                // Each reward JSON object supplies "type" and "num", and item rewards also supply
                // "id".
                RewardType rewardtype = (RewardType)reward["type"].ToInt32();
                int num = reward["num"].ToInt32();
                switch (rewardtype)
                {
                    case RewardType.Item:
                        {
                            uint itemid = reward["id"].ToUInt32();

                            // Item rewards show the item's name beside its icon, not the num
                            // amount.
                            ECsvItem itemdata = MCsv.Instance.Get<ECsvItem>(itemid, true);
                            FUISprite icon = FUISprite.Create(root, itemdata.icon, new FVector2(78 + 172 * (reward_id - 1), -14));
                            icon.LocalScal = new Vector3(35, 35);
                            new FUILabel(root, itemdata.name, 10102315, 
                                new FVector2(118 + 168 * (reward_id - 1), -14), UIWidget.Pivot.Center);

                        }
                        break;
                    case RewardType.Gold:
                        FUISprite goldicon = FUISprite.Create(root, 3022, new FVector2(78 + 172 * (reward_id - 1), -14));
                        goldicon.LocalScal = new Vector3(35, 35);
                        new FUILabel(root, num.ToString(), 10102315,
                                new FVector2(118 + 168 * (reward_id - 1), -14), UIWidget.Pivot.Center);
                        break;
                    case RewardType.Score:
						// The score icon is a button so it can be tapped. Its collider is moved 30
						// to the right and widened to 100 so the tap area also covers the "+num"
						// label, and a click opens the reel page through OnGoReel.
						FUIButton scoreicon = new FUIButton(root, 3076, "", -1);
						scoreicon.LocalPosition = new Vector3(78 + 172 * (reward_id - 1), -14);
						Vector3 center = scoreicon.BoxCollider.center;
						center.x += 30;
						scoreicon.BoxCollider.center = center;
					    scoreicon.BoxCollider.size = new Vector3(100,38,0);
						scoreicon.AddEvent(FEventType.OnClick, OnGoReel);
                        new FUILabel(root, "+"+num.ToString(), 10102315,
                                new FVector2(118 + 168 * (reward_id - 1), -14), UIWidget.Pivot.Center);
                        break;
                    case RewardType.Exp:
                        // The experience sprite gets a larger scale (65) than the 35 used for the
                        // other reward icons.
                        FUISprite expicon = FUISprite.Create(root, 1408002, new FVector2(78 + 172 * (reward_id - 1), -14));
                        expicon.LocalScal = new Vector3(65, 65);
                        new FUILabel(root, "+"+num.ToString(), 10102315,
                            new FVector2(118 + 168 * (reward_id - 1), -14), UIWidget.Pivot.Center);
                        break;
                    case RewardType.Diamond:
                        FUISprite diamondIcon = FUISprite.Create(root, 3023, new FVector2(78 + 172 * (reward_id - 1), -14));
                        diamondIcon.LocalScal = new Vector3(35, 35);
                        new FUILabel(root, "+" + num.ToString(), 10102315,
                                new FVector2(118 + 168 * (reward_id - 1), -14), UIWidget.Pivot.Center);
                        break;
                }
            }

            // The state decides the action: UNOPEN shows a disabled accept button, ACCEPT an
            // accept button wired to Go, DONE a fetch button wired to FetchReward, and FINISH only
            // a text flag. Both handlers receive task.type as their args.
            switch (task.state)
            {
                case EDailyTask.TaskState.UNOPEN:
                    FUIButton btnfetch = new FUIButton(progressBarNode, 3073,MCsv.Instance.Str("DailyAccept") , 11102315);
                    btnfetch.LocalPosition = new Vector3(477, 10);
                    btnfetch.AddEvent(FEventType.OnPress, Go, task.type);
                    btnfetch.Enable = false;
                    break;
                case EDailyTask.TaskState.ACCEPT:
                    FUIButton btnAccept = new FUIButton(progressBarNode, 3073,
                        MCsv.Instance.Str("DailyAccept"), 11102315);
                    btnAccept.LocalPosition = new Vector3(477, 10);
                    btnAccept.AddEvent(FEventType.OnPress, Go, task.type);
                    break;
                case EDailyTask.TaskState.DONE:
                    FUIButton btnFetch = new FUIButton(progressBarNode, 3073,
                        MCsv.Instance.Str("DailyDo"), 11102315);
                    btnFetch.LocalPosition = new Vector3(477, 10);
                    btnFetch.AddEvent(FEventType.OnPress, FetchReward, task.type);
                    break;
                case EDailyTask.TaskState.FINISH:
                    FUILabel finishFlag = new FUILabel(progressBarNode, MCsv.Instance.Str("DailyFinish"), 10111010, new FVector2(477, 0), UIWidget.Pivot.TopLeft);
                    break;
            }

            // A divider line under every row; the last one is turned off after the loop.
            FUISprite tline = FUISprite.Create(root, 5008, new FVector2(395 - 240, -43));
            tline.LocalScal = new Vector3(800, 5);

            taskTabTline = tline;

            mTaskGroup.AddObject(root);

            // Moves the cursor to the next row's slot.
            pos = pos + itemOff;

            // Indexes the row by task id, so a later task with the same id replaces the earlier
            // entry. Update finds rows through these "root" and "refresh" keys.
            mTaskItem[task.id] = new Dictionary<string, GameObject>();
            mTaskItem[task.id]["root"] = root;
            mTaskItem[task.id]["refresh"] = progressBarNode;
        }
        
        // Hides the divider under the bottom row only.
        if (taskTabTline != null)
            taskTabTline.Active = false;
    }

    /// <summary>
    /// Drops the panel references and the row index; a null mMainPanel afterwards makes Update a
    /// no-op.
    /// </summary>
    protected override void OnDestoryUI()
    {
        mMainPanel = null;
        mTaskGroup = null;

        mTaskItem.Clear();

    }

    /// <summary>
    /// 刷新任务项
    /// </summary>
    /// <param name="id"></param>
    public void Update(uint id)
    {
        // Progress can change while the window is closed; in that case there is nothing to
        // refresh.
        if (mMainPanel == null || mMainPanel.GameObj == null)
            return;

        EDailyTask task;
        if (!MDaily.Instance.mDailyTask.TryGetValue(id, out task))
        {
            LUtil.LogError("EDailyTask is Null:" + id);
            return;
        }

        // The same ACCEPT-to-UNOPEN demotion as in OnCreateUI is applied, so states and order
        // match a freshly built window.
        List<EDailyTask> taskList = new List<EDailyTask>(MDaily.Instance.mDailyTask.Values);

        foreach (var item in taskList)
        {
            EDailyTask Edailytask = item;

            if (Edailytask.state == EDailyTask.TaskState.ACCEPT)
            {
                if (!CDaily.Instance.IsCanTodo((DaiylyType)Edailytask.type))
                    Edailytask.state = EDailyTask.TaskState.UNOPEN;
            }
        }

        Dictionary<string, GameObject> _taskItem;
        // A task with no row (for example, one added after the window was built) is logged and not
        // drawn.
        if (!mTaskItem.TryGetValue(id, out _taskItem))
        {
            LUtil.LogError("mTaskItem is Null:" + id);
            return;
        }

        GameObject root;
        if (!_taskItem.TryGetValue("root", out root))
        {          
            return;
        }

        GameObject progressBarNode;
        // DestroyImmediate removes the old node at once instead of at the end of the frame, so it
        // does not sit beside its same-named replacement.
        if (_taskItem.TryGetValue("refresh", out progressBarNode))
            GameObject.DestroyImmediate(progressBarNode);


        progressBarNode = FUITool.AddEmptyObject(root, "refresh");
        _taskItem["refresh"] = progressBarNode;

        // The rebuilt contents repeat the count text, bar and state button from OnCreateUI; the
        // reward icons on root are not touched.
        new FUILabel(progressBarNode, string.Format("{0}/{1}", task.count, task.total), 10102315, new FVector2(63, 23), UIWidget.Pivot.Center);
        FUISprite bg = FUISprite.Create(progressBarNode, 1014, new FVector2(270, 25));
        bg.Type = UISprite.Type.Filled;
        bg.FillDirection = UISprite.FillDirection.Horizontal;
        bg.FillAmount = (float)task.count / (float)task.total;

        switch (task.state)
        {
            case EDailyTask.TaskState.UNOPEN:
                FUIButton btnfetch = new FUIButton(progressBarNode, 3073,
                    MCsv.Instance.Str("DailyAccept"), 11102315);
                btnfetch.LocalPosition = new Vector3(477, 10);
                btnfetch.AddEvent(FEventType.OnPress, Go, task.type);
                btnfetch.Enable = false;
                break;
            case EDailyTask.TaskState.ACCEPT:
                FUIButton btnAccept = new FUIButton(progressBarNode, 3073,
                    MCsv.Instance.Str("DailyAccept"), 11102315);
                btnAccept.LocalPosition = new Vector3(477, 10);
                btnAccept.AddEvent(FEventType.OnPress, Go, task.type);
                break;
            case EDailyTask.TaskState.DONE:
                FUIButton btnFetch = new FUIButton(progressBarNode, 3073,
                    MCsv.Instance.Str("DailyDo"), 11102315);
                btnFetch.LocalPosition = new Vector3(477, 10);
                btnFetch.AddEvent(FEventType.OnPress, FetchReward, task.type);
                break;
            case EDailyTask.TaskState.FINISH:
                FUILabel finishFlag = new FUILabel(progressBarNode, MCsv.Instance.Str("DailyFinish"), 10111010, new FVector2(477, 0), UIWidget.Pivot.TopLeft);
                break;
        }

        //刷新任务顺序
        pos = new Vector3(0, 18); //表格初始位置

        // Same comparator as in OnCreateUI: higher state first, then higher completion ratio, then
        // ascending id.
        taskList.Sort((t1, t2) =>
        {
            if (t1.state > t2.state)
                return -1;
            else if (t1.state < t2.state)
                return 1;
            else
            {
                float rate1 = (float)t1.count / (float)t1.total;
                float rate2 = (float)t2.count / (float)t2.total;

                if (rate1 < rate2)
                    return 1;
                else if (rate1 > rate2)
                    return -1;
                else
                    return t1.id.CompareTo(t2.id);
            }
        }
      );

        // Rows are placed by sorted index, so index 2 lands at pos + (0, -210) = (0, -192). Tasks
        // without a row are skipped, but they still use up an index. Only positions change; the
        // hidden divider stays on whichever row was built last.
        for (int i = 0; i < taskList.Count; ++i)
        {
            if (mTaskItem.ContainsKey(taskList[i].id))
            {
                mTaskItem[taskList[i].id]["root"].transform.localPosition = pos + itemOff * i;
            }
        }
    }
    //关闭
    public void OnClose(object obj, object args, object backargs)
    {
        // backargs carries a bool from the press event; the window closes only when it is false.
        bool ok = (bool)backargs;

        if (ok == true)
            return;

        DestoryUI();

    }
	//去英灵页面锦集页
	public void OnGoReel(object obj, object args, object backargs){
		// Does nothing until the Heroine function is open.
		if(!MTask.Instance.FuncIsOpen(EFunction.Heroine))
			return;
		UISingleton<UIHerosoulEx>.Instance.Show(UIHerosoulEx.Page.REEL,this);
	}

    public void FetchReward(object obj, object args, object backargs)
    {
        
        // Only a true backargs requests the reward. args is the value bound at AddEvent, which is
        // task.type in both row builders.
        bool ok = (bool)backargs;

        if (ok == false)
            return;

        uint task_id = (uint)args;
        CDaily.Instance.DailyReward(task_id);
    }

    public void Go(object obj, object args, object backargs)
    {
        // On true, Go only plays animation 7 on the pressed button; the navigation below runs on
        // false.
        if((bool)backargs)
        {
            FUIButton btn = obj as FUIButton;
            FUITool.UIAnimation(btn.transform, 7);
            return;
        }

        // Cases that do not call DestoryUI leave the daily window open beneath the screen they
        // open.
        uint type = (uint)(args);
       Debug.Log("~~~~~~~~~~~~~~~~~GO type: " + (DaiylyType)type);
        switch ((DaiylyType)type)
        {
            case DaiylyType.private_friend:
                UISingleton<UIChat>.Instance.CreateUI(CChat.CHANNEL_TYPE.private_talk, CChat.CHANNEL_TYPE.private_talk, 0, "", 0, this);
                break;               
            case DaiylyType.speak_world:
                UISingleton<UIChat>.Instance.CreateUI(this);
                break;
            case DaiylyType.venus_love:
                CDaily.Instance.VenusLoveInfo();
                break;
            case DaiylyType.herosoul_record:
                UISingleton<UIHerosoulEx>.Instance.Show(UIHerosoulEx.Page.REEL, this);
                break;
            case DaiylyType.herosoul_reel:
                UISingleton<UIHerosoulEx>.Instance.Show(UIHerosoulEx.Page.REEL, this);
                break;
            case DaiylyType.herosoul_merge:
                UISingleton<UIHerosoulEx>.Instance.Show(UIHerosoulEx.Page.MERGE, this);
                break;
            case DaiylyType.partner_token:
                UISingleton<UIPartner>.Instance.Show(UIPartner.Page.TRAIN, this);
                break;
            case DaiylyType.equipment_starup:
                UISingleton<UIEquipment>.Instance.mStartIndex = UIEquipment.Header.starup;
                UISingleton<UIEquipment>.Instance.CreateUI(this);
                break;
            case DaiylyType.stone_merge:
                UISingleton<UIEquipment>.Instance.mStartIndex = UIEquipment.Header.forge;
                UISingleton<UIEquipment>.Instance.CreateUI(this);
                break;
            case DaiylyType.qualify:
                UISingleton<UIQualifying>.Instance.mStartIndex = UIQualifying.Header.main;
                UISingleton<UIQualifying>.Instance.CreateUI(this);
                break;
            case DaiylyType.huntdevil_team:
                UISingleton<UIHuntdevil>.Instance.CreateUI(this);
                break;
            case DaiylyType.hunt:
                UISingleton<UIHunter>.Instance.CreateUI(this);
                break;
            case DaiylyType.purgateory_team:
                LSingleton<CScene>.Instance.TransferScene(6);// 直接进入到照妖镜队伍选择界面
                break;
            case DaiylyType.daily:
                UISingleton<UIActivityEnter>.Instance.CreateUI(this);
                break;
			case DaiylyType.stage:
                // CurLevel is divided by 10 with integer division before the cast, so 2034 becomes
                // 203.
                LSingleton<CFindPath>.Instance.GoToScene(this, null, (uint)(LSingleton<MBattle>.Instance.CurLevel / 10), EStageDegree.None);
                DestoryUI();
                break;
            case DaiylyType.guild_donate:
                // When the player is not in a guild, an error tip is shown and the daily window
                // stays open.
                if (LSingleton<MGuild>.Instance.IsInGuild())
                    UISingleton<UIGuildManage>.Instance.CreateUI(this);
                else
                    LSingleton<UIErrorTips>.Instance.CreateMessageWindow(MCsv.Instance.Str("Guild_Error_28"));
                break;
            case DaiylyType.cost_ep:
                LSingleton<CFindPath>.Instance.GoToScene(this, null, (uint)(LSingleton<MBattle>.Instance.CurLevel / 10), EStageDegree.None);
                DestoryUI();
                break;
            // The shopping and month_card tasks both open the recharge request and close this
            // window.
            case DaiylyType.shopping:
            case DaiylyType.month_card:
                LSingleton<CShop>.Instance.ReqGetRecharge(this, null);
                DestoryUI();
                break;
            case DaiylyType.signin:
                LSingleton<CSignin>.Instance.MustOpen(LSingleton<CSignin>.Instance.IsNeed2Show(), false);
                DestoryUI();
                break;
            case DaiylyType.credit_fetch:
                UISingleton<UIQualifying>.Instance.mStartIndex = UIQualifying.Header.main;
                UISingleton<UIQualifying>.Instance.CreateUI();
                DestoryUI();
                break;
            case DaiylyType.credit_exchange:
                UISingleton<UIQualifying>.Instance.mStartIndex = UIQualifying.Header.exchange;
                UISingleton<UIQualifying>.Instance.CreateUI();
                DestoryUI();
                break;
            case DaiylyType.explore:
                UISingleton<UIExplore>.Instance.CreateUI();
                DestoryUI();
                break;
            case DaiylyType.pratice:
                LSingleton<CFindPath>.Instance.GoToScene(this, null, (uint)(LSingleton<MBattle>.Instance.CurLevel / 10), EStageDegree.None);
                DestoryUI();
                break;
            case DaiylyType.buy_ep:
                UIRes.UISingleRes.ShowEVBuyTips();
                DestoryUI();
                break;
            // Whether or not the player is in a guild, this case closes the daily window.
            case DaiylyType.guild_pray:
                if(LSingleton<MGuild>.Instance.IsInGuild())
                {
                    LSingleton<MGuild>.Instance.mPanelType = MGuild.GuildPanelType.Altar;
                    LSingleton<CScene>.Instance.TransferScene(5);
                }
                else
                    LSingleton<UIErrorTips>.Instance.CreateMessageWindow(MCsv.Instance.Str("Guild_Error_28"));
                DestoryUI();
                break;
            case DaiylyType.buy_gold:
                UISingleton<UIBuyGold>.Instance.Open(null, null);
                DestoryUI();
                break;
            case DaiylyType.stage_elite:
                // When the stage info is missing, an error tip is shown and the window stays open;
                // otherwise the player goes to the elite stage and the window closes.
                MBattleChoose.StageInfo eliteData = LSingleton<MBattleChoose>.Instance.GetStageInfo(20012);
                if (eliteData == null)
                {
                    LSingleton<UIErrorTips>.Instance.CreateMessageWindow(MCsv.Instance.Str("errorStageElite"));
                }
                else
                {
                    LSingleton<CFindPath>.Instance.GoToScene(this, null, 2001, EStageDegree.Elite);
                    DestoryUI();
                }
                break;
            // Types with no case here, such as share, cost_gold and cost_diamond, do nothing when
            // pressed.
            default:
                break;
        }        
    }
}
