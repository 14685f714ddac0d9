/*
 * Builds and refreshes a singleton screen with two parts: today's task list and a weekly exchange
 * panel. OnCreateUI lays out the fixed widgets, then calls RefreshTaskGroup and RefreshExchange,
 * and both can be called again later to rebuild their part. The task list shows Finish tasks
 * first, then Progress, then Done, each group sorted by ascending task_id. The exchange panel
 * shows entries 1 to 3 as selectable icons and entry 4 as a featured reward with a spawned actor
 * that the player can rotate by dragging. SelectIndex and UI_ExchangeItemDic hold the selection
 * shared by OnItemButton and OnExchangeNext. Both purchase buttons open a confirmation window
 * whose callback, OnExchangeSecond, sends the request.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Text;
using CYDATO;

public class UIStarSoulTask : CYDATO.UISingleton<UIStarSoulTask>
{
    /// <summary>
    /// Scroll container for task rows. RefreshTaskGroup does nothing while it is null, which is the
    /// case before creation and after OnDestoryUI.
    /// </summary>
    private CYDATO.FUIScrollGroup UI_TaskGroup = null;
    /// <summary>
    /// Root of the whole lower exchange panel. RefreshExchange treats null as "not built", and
    /// OnDestoryUI destroys it together with all of its children.
    /// </summary>
    private GameObject UI_ExchangeAnchor = null;
    private CYDATO.FUIScrollGroup UI_ItemGroup = null;
    private CYDATO.FUILabel UI_LeftDay = null;
    private CYDATO.FUILabel UI_StarSoulCost = null;
    private CYDATO.FUIPanel UI_HeroSoulBK = null;
    private CYDATO.FUILabel UI_HeroSoulName = null;
    /// <summary>
    /// Maps each exchange entry key (1 to 3) to its icon button, so OnItemButton can switch the
    /// MiddleSprite highlight. It is emptied and refilled on every RefreshExchange.
    /// </summary>
    private Dictionary<uint, CYDATO.FUIButton> UI_ExchangeItemDic = new Dictionary<uint, CYDATO.FUIButton>();

    //icon
    private int[] UI_ItemBk = new int[]{ 16004 , 16005 , 16006 , 16007 ,16008 , 16009 };

    //Select
    private uint SelectIndex = 0;

    /// <summary>
    /// Actor shown for exchange entry 4. It is replaced on each RefreshExchange and despawned in
    /// BeforeDestoryUI, and OnSoulInfo and OnDrag both read it.
    /// </summary>
    private EActor m_SoulActor = null;

    /// <summary>
    /// The jump argument is ignored; jumping here only builds the screen.
    /// </summary>
    public override void DoJumpUi(System.Object arg)
    {
        this.CreateUI();
    }     
    //界面初始化
    protected override void OnCreateUI()
    {
        //背景
        FUI.SpriteWithId(Center, 5009, UIWidget.Pivot.TopLeft, new CYDATO.FVector4(1106, 681, 0, 0));

        //返回按钮
        CYDATO.FUIButton backButton = FUI.OneSpriteButtonWidthId(Center, 3222, new CYDATO.FVector4(0, 0, 520, 299));
        // Sets the back button's hit area to 80 by 80 units.
        backButton.BoxCollider.size = new Vector3(80, 80, 0);
        // OnPress reports both press and release, and OnClose tells them apart through its third
        // argument.
        backButton.AddEvent(CYDATO.FEventType.OnPress, OnClose);

        //标题
        new CYDATO.FUILabel(Top, MCsv.Instance.Str("starsoultask_tittle"), 
            12121510, new CYDATO.FVector2(0, -40), UIWidget.Pivot.TopRight);
        new CYDATO.FUILabel(Top, MCsv.Instance.Str("starsoultask_tip"),
            10102315, new CYDATO.FVector2(-75, -106), UIWidget.Pivot.Center);

        //星辰任务
        UI_TaskGroup = new CYDATO.FUIScrollGroup(Center, new Vector2(207, -44), new Vector4(0, 0, 625, 550), new Vector2(3, 3), 
            CYDATO.FUIScrollGroup.STYLE.VERTICLE, true);

        //资源条
        new UIRes(TopRight, new UIRes.EN_RES_TYPE[]{ UIRes.EN_RES_TYPE.STARSOUL }, new Vector2(-227, -107));

        // Every exchange widget below is parented here, so a single DestroyImmediate removes them
        // all.
        UI_ExchangeAnchor = FUITool.AddEmptyObject(TopLeft, "exchange_achor");

        //下面
        UI_HeroSoulBK = new CYDATO.FUIPanel(UI_ExchangeAnchor, "partner_bk", 13003);
        UI_HeroSoulBK.LocalPosition = new Vector3(326, -324, 0);
        UI_HeroSoulBK.LocalScal = new Vector3(305, 415, 0);
        // The collider lets the panel receive drags, and OnDrag turns them into rotation of the
        // actor that RefreshExchange spawns under this panel's transform.
        UI_HeroSoulBK.AddCollider();
        UI_HeroSoulBK.AddEvent(CYDATO.FEventType.OnDrag, OnDrag);

        CYDATO.FUIPanel SoulNameBk = new CYDATO.FUIPanel(UI_HeroSoulBK.GameObj, "top_bk", 3059);
        SoulNameBk.LocalScal = new Vector3(354, 56, 0);
        SoulNameBk.LocalPosition = new Vector3(0, 163.28f, 0);
        // The name starts as "-" and is set to the role's name in RefreshExchange.
        UI_HeroSoulName = new CYDATO.FUILabel(SoulNameBk.GameObj, "-", 11101415, new CYDATO.FVector2(0, 0), UIWidget.Pivot.TopLeft);

        CYDATO.FUIButton soulInfo = new CYDATO.FUIButton(SoulNameBk.GameObj, 10052, "", -1);
        soulInfo.LocalPosition = new Vector3(65, 2);
        soulInfo.LocalScal = new Vector3(40, 40, 0);
        soulInfo.AddEvent(CYDATO.FEventType.OnClick, OnSoulInfo);

        GameObject bkobj = FUITool.GetAPanel(Left, "cover").gameObject;
        bkobj.transform.localPosition = new Vector3(327, 0, -250);

        CYDATO.FUIPanel bottombk = new CYDATO.FUIPanel(bkobj, "bottom_bk", 3059);
        bottombk.LocalScal = new Vector3(310, 42, 0);
        bottombk.LocalPosition = new Vector3(-13.1f, -111.9f, 0);

        new CYDATO.FUILabel(UI_ExchangeAnchor, MCsv.Instance.Str("starsoultask_leftday"), 10101815, new CYDATO.FVector2(192, -107), UIWidget.Pivot.TopLeft);
        // Placeholder that RefreshExchange fills with the remaining day count.
        UI_LeftDay = new CYDATO.FUILabel(UI_ExchangeAnchor, "-", 15102315, new CYDATO.FVector2(242, -107), UIWidget.Pivot.Center);

        new CYDATO.FUILabel(UI_ExchangeAnchor, MCsv.Instance.Str("dailytask_weekreward"), 10101815, new CYDATO.FVector2(185, -545), UIWidget.Pivot.TopLeft);

        CYDATO.FUIButton ToSoulUIButton = new CYDATO.FUIButton(bottombk.GameObj, 15004, "", -1);
        ToSoulUIButton.LocalPosition = new Vector3(-53.4f, -0.6f);
        ToSoulUIButton.AddEvent(CYDATO.FEventType.OnClick, OnGoHeroSoulUI);

        // Shows the cost of exchange entry 4, written by RefreshExchange.
        UI_StarSoulCost = new CYDATO.FUILabel(bottombk.GameObj, "-", 15102315, new CYDATO.FVector2(-30, -0.8f), UIWidget.Pivot.Center);

        CYDATO.FUIButton Exchange = new CYDATO.FUIButton(bottombk.GameObj , 1020, MCsv.Instance.Str("activity_duihuan"), 15102315);
        Exchange.LocalPosition = new Vector3(75.8f, 0, 0 );
        // Buys the featured entry 4, while ExchangeNext below buys whichever icon is selected.
        Exchange.AddEvent(CYDATO.FEventType.OnPress, OnExchange);

        CYDATO.FUIButton ExchangeNext = new CYDATO.FUIButton(UI_ExchangeAnchor, 3073, MCsv.Instance.Str("activity_duihuan"), 11102315);
        ExchangeNext.LocalPosition = new Vector3(467, -600, 0);
        ExchangeNext.AddEvent(CYDATO.FEventType.OnPress, OnExchangeNext);

        // Holds the icons built by CreateExchangeItemUI.
        UI_ItemGroup = new CYDATO.FUIScrollGroup(UI_ExchangeAnchor, new Vector2(229, -613), new Vector4(0, 0, 340, 135),
            new Vector2(3, 3), CYDATO.FUIScrollGroup.STYLE.NONE, true);

        CYDATO.FUIButton backDayGift = new CYDATO.FUIButton(TopLeft, 3060, "", -1);
        backDayGift.LocalPosition = new Vector3(120, -61, 0);
        // Opens the rule tip window on release.
        backDayGift.AddEvent(CYDATO.FEventType.OnPress, OnRule);

        // Both refreshes must come after every widget above exists, because they write into
        // UI_TaskGroup, UI_LeftDay, UI_StarSoulCost, UI_HeroSoulBK and UI_HeroSoulName.
        RefreshTaskGroup();
        RefreshExchange();
    }

    protected override void BeforeDestoryUI()
    {
        // The actor is despawned only if its xform exists, but the reference is cleared either
        // way, so OnSoulInfo and OnDrag stop using it.
        if (m_SoulActor != null)
        {
            if (m_SoulActor.xform != null)
            {
                AssetManager<ActorManager>.Instance.ReqDespawn(m_SoulActor);
            }
            m_SoulActor = null;
        }
    }

    //界面销毁
    protected override void OnDestoryUI()
    {
        UI_TaskGroup = null;
        // Only the exchange anchor is destroyed explicitly here; the other widget fields are just
        // dropped.
        GameObject.DestroyImmediate(UI_ExchangeAnchor);
        UI_ExchangeAnchor = null;
        UI_ItemGroup = null;
        UI_LeftDay = null;
        UI_StarSoulCost = null;
        UI_HeroSoulBK = null;
        UI_ExchangeItemDic.Clear();
        // Resetting to 0 means no icon is selected the next time the screen opens, so ExchangeNext
        // shows an error until one is picked.
        SelectIndex = 0;
        UI_HeroSoulName = null;
    }

    public void RefreshTaskGroup()
    {
        if (UI_TaskGroup == null)
        {
            return;
        }

        // Removes the old rows so the list can be rebuilt without duplicates.
        UI_TaskGroup.Clear();

        Dictionary<int, TaskProgress> mission = LSingleton<MTask>.Instance.GetTodayTask();

        // Rows start at y = 220 and each one moves down by 130, so the first three sit at 220, 90
        // and -40.
        float distance = -130;
        Vector3 itempos = new Vector3(5, 220, 0);

        TaskProgress missionData;

        // One list is reused for three passes (Finish, Progress, Done), and each pass is sorted
        // before drawing. Tasks in any other state are never drawn.
        List<TaskProgress> mini_List = new List<TaskProgress>();
        mini_List.Clear();

        foreach (TaskProgress item in mission.Values)
        {
            missionData = item;
            if (missionData.state == ETaskState.Finish)
            {
                mini_List.Add(missionData);
            }
        }
        BubbleSort(mini_List);
        foreach (TaskProgress item in mini_List)
        {
            missionData = item;
            if (missionData.state == ETaskState.Finish)
            {
                CreateTaskItemUI(UI_TaskGroup.GameObj, itempos, missionData);
                itempos += new Vector3(0, distance, 0);
            }
        }

        mini_List.Clear();
        foreach (TaskProgress item in mission.Values)
        {
            missionData = item;
            if (missionData.state == ETaskState.Progress)
            {
                mini_List.Add(missionData);
            }
        }
        BubbleSort(mini_List);
        foreach (TaskProgress item in mini_List)
        {
            missionData = item;
            if (missionData.state == ETaskState.Progress)
            {
                CreateTaskItemUI(UI_TaskGroup.GameObj, itempos, missionData);
                itempos += new Vector3(0, distance, 0);
            }
        }

        mini_List.Clear();
        foreach (TaskProgress item in mission.Values)
        {
            missionData = item;
            if (missionData.state == ETaskState.Done)
            {
                mini_List.Add(missionData);
            }
        }
        BubbleSort(mini_List);
        foreach (TaskProgress item in mini_List)
        {
            missionData = item;
            if (missionData.state == ETaskState.Done)
            {
                CreateTaskItemUI(UI_TaskGroup.GameObj, itempos, missionData);
                itempos += new Vector3(0, distance, 0);
            }
        }
    }

    /// <summary>
    /// Builds one task row: a background, the name, the star soul reward, a state-dependent action,
    /// an icon from the weekly task config and a progress text. It then registers the row with
    /// UI_TaskGroup.
    /// </summary>
    public void CreateTaskItemUI(GameObject parent, Vector3 pos, TaskProgress taskprogress)
    {
        GameObject objParent = FUITool.AddEmptyObject(parent, "star_item");
        objParent.transform.localPosition = pos;
        CYDATO.FUIPanel itembk = new CYDATO.FUIPanel(objParent, "item_bk", 5004);
        itembk.LocalScal = new Vector3(605, 118);
        
        CYDATO.FUISprite lineBk = CYDATO.FUISprite.Create(itembk.GetAnchor(UIWidget.Pivot.TopRight), 5005);
        lineBk.LocalScal = new Vector3(itembk.LocalScal.x - 5, 10, 0);
        lineBk.LocalPosition = new Vector3(0, -8.7f, 0);

        ECsvTask task = LSingleton<MTask>.Instance.GetTask(taskprogress.task_id);

        new CYDATO.FUILabel(objParent, task.name, 15102315, new CYDATO.FVector2(-177.8f, 18), UIWidget.Pivot.Center).MaxWidth = 330;
        new CYDATO.FUILabel(objParent, MCsv.Instance.Str("DailyReward"), 10101815, new CYDATO.FVector2(-176, -22), UIWidget.Pivot.Center);

        CYDATO.FUIButton ToSoulUIButton = new CYDATO.FUIButton(objParent, 15004, "", -1);
        ToSoulUIButton.LocalPosition = new Vector3(-94, -24, 0);
        ToSoulUIButton.AddEvent(CYDATO.FEventType.OnClick, OnGoHeroSoulUI);

        // The reward count label appears only when c_reward has an entry under this key; otherwise
        // the row shows just the jump button.
        if(task.c_reward.ContainsKey(1300800001))
        {
            int starSoulNum = task.c_reward[1300800001];
            CYDATO.FUILabel UI_StarSoulNum = new CYDATO.FUILabel(objParent, string.Format("X{0}", starSoulNum), 15102315, new CYDATO.FVector2(-71, -24), UIWidget.Pivot.Center);
        }

        // Finish gets a claim button and Done gets a finished label. Progress gets a go button.
        // Any other state gets none of these. Both buttons pass the task_id to their handler.
        if (taskprogress.state == ETaskState.Finish)
        {
            //领取
            CYDATO.FUIButton getTaskButton = new CYDATO.FUIButton(objParent, 3073, MCsv.Instance.Str("DailyDo"), 11111511);
            getTaskButton.LocalPosition = new Vector3(211, -19, 0);
            getTaskButton.LocalScal = new Vector3(136, 68, 0);
            getTaskButton.AddEvent(CYDATO.FEventType.OnClick, OnGetTask, taskprogress.task_id);
        }
        else
        {
            if (taskprogress.state == ETaskState.Done)
            {
                //已经领取啦
                new CYDATO.FUILabel(objParent, MCsv.Instance.Str("DailyFinish"), 1011010, new CYDATO.FVector2(212, -19), UIWidget.Pivot.TopLeft).LocalScal = new Vector3(21, 21, 0);
            }
            else
            {
                //前往
                if (taskprogress.state == ETaskState.Progress)
                {
                    CYDATO.FUIButton dotaskButton = new CYDATO.FUIButton(objParent, 3072, MCsv.Instance.Str("DailyAccept"), 11111511);
                    dotaskButton.LocalPosition = new Vector3(211, -19, 0);
                    dotaskButton.LocalScal = new Vector3(136, 68, 0);
                    dotaskButton.AddEvent(CYDATO.FEventType.OnClick, OnDoTask, taskprogress.task_id);
                }
            }
        }

        // Linear scan of every weekly task config. The first one whose TaskId matches supplies the
        // icon, and if none matches the row has no icon.
        Dictionary<uint , ECsvBase> taskConfigDic =  LSingleton<MCsv>.Instance.GetDict<ECsvWeeklytasks>();
        foreach(ECsvBase item in taskConfigDic.Values)
        {
            ECsvWeeklytasks taskconfig = item as ECsvWeeklytasks;
            if(taskconfig.TaskId == taskprogress.task_id)
            {
                int taskImg = (int)taskconfig.IconId;
                // An icon frame is placed at x = -238, and the task picture is added as its child.
                CYDATO.FUIPanel Iconbk = new CYDATO.FUIPanel(new CYDATO.FUIPanel(objParent, "BK", 1047) { LocalPosition = new Vector3(-238, 0, 0) }.GameObj, "PIC", taskImg);
                break;
            }
        }

        new CYDATO.FUILabel(objParent, LSingleton<CTask>.Instance.GetProgressString(taskprogress), 11102315, new CYDATO.FVector2(212, 30), UIWidget.Pivot.TopLeft);

        // Without this call the row would exist but would not be managed by the scroll group.
        UI_TaskGroup.AddObject(objParent);
    }

    public void RefreshExchange()
    {
        if (UI_ExchangeAnchor == null)
        {
            return;
        }

        //刷新信息
        UI_LeftDay.text = string.Format(MCsv.Instance.Str("starsoultask_day"), (8-LSingleton<MDailyTask_Week>.Instance.m_day_ex));
        //刷新背包格子
        UI_ExchangeItemDic.Clear();
        // Both the dictionary and the group must be emptied first, because CreateExchangeItemUI
        // calls Dictionary.Add, which throws on a key that is already present.
        UI_ItemGroup.Clear();
        float distance = 97;
        // The three icons are placed at x = -71, 26 and 123.
        Vector3 itempos = new Vector3(-71, 18, 0);
        // Tries entries 1, 2 and 3; CreateExchangeItemUI skips any that are missing.
        for (uint i = 1; i <4; i++)
        {
            CreateExchangeItemUI(UI_ItemGroup.GameObj, itempos, i);
            itempos += new Vector3(distance, 0, 0);
        }

        // If there is no entry 4, the method stops here, so the cost, actor and name keep their
        // previous values and the selection highlight is not reapplied.
        if (!LSingleton<MDailyTask_Week>.Instance.m_DailyTask_ExchangeItem.ContainsKey(4))
        {
            return;
        }

        EDailyTask_ExchangeItem exchangeItem = LSingleton<MDailyTask_Week>.Instance.m_DailyTask_ExchangeItem[4];
        UI_StarSoulCost.text = string.Format("X{0}",exchangeItem.m_cost);

        var itemconfig = LSingleton<MCsv>.Instance.Get<ECsvItemEffect>(exchangeItem.m_itemID,true);
        // The first item of the effect config gives the role id. The actor id is that value
        // divided by 100 with integer division; for example, 10203 gives actor 102.
        int roleface = itemconfig.items[0].Id;

        ECsvRoleAttr roleConfig = LSingleton<MCsv>.Instance.Get<ECsvRoleAttr>((uint)roleface,true);

        // Removes the previous actor first, so repeated refreshes do not leave old models under
        // the panel.
        if (m_SoulActor != null)
        {
            if (m_SoulActor.xform != null)
            {
                AssetManager<ActorManager>.Instance.ReqDespawn(m_SoulActor);
            }
            m_SoulActor = null;
        }

        m_SoulActor = new EActor((uint)roleface / 100, false);

        Vector2 localPos = new Vector2(3, -174);
        // Spawns the actor as a child of the drag panel at (3, -174), which is why dragging that
        // panel can rotate it.
        AssetManager<ActorManager>.Instance.UISpawn(m_SoulActor , UI_HeroSoulBK.transform , localPos);

        UI_HeroSoulName.text = roleConfig.name;
        // Reapplies the highlight to the newly built icons. When SelectIndex is 0, every highlight
        // stays off.
        OnItemButton(null , SelectIndex , null);
    }

    /// <summary>
    /// Builds the icon cell for one exchange entry: a colour-based frame, the item icon button, an
    /// optional quantity, the cost and the item name. It does nothing if the entry key is absent.
    /// </summary>
    public void CreateExchangeItemUI(GameObject parent, Vector3 pos,uint num)
    {
        if(!LSingleton<MDailyTask_Week>.Instance.m_DailyTask_ExchangeItem.ContainsKey(num))
        {
            return;
        }

        EDailyTask_ExchangeItem exchangeItem = LSingleton<MDailyTask_Week>.Instance.m_DailyTask_ExchangeItem[num];
        ECsvItem itemconfig = LSingleton<MCsv>.Instance.Get<ECsvItem>(exchangeItem.m_itemID,true);
        GameObject parentNode = FUITool.AddEmptyObject(parent, num.ToString());
        parentNode.transform.localPosition = pos;

        // The item's color picks the frame from UI_ItemBk, so color must be between 1 and 6; for
        // example, color 1 uses the first frame.
        CYDATO.FUIPanel BKnode = new CYDATO.FUIPanel(parentNode, "BK", UI_ItemBk[itemconfig["color"].ToInt() - 1]);
        BKnode.LocalPosition = new Vector3(0, 0, 0);
        BKnode.LocalScal = new Vector3(63, 63, 0);

        CYDATO.FUIButton itemButton = new FUIButton(BKnode.GameObj, itemconfig["icon"].ToInt(), 14502, 14503);

        // MiddleSprite is the selection highlight. It starts hidden, and OnItemButton turns it on
        // for the selected entry only.
        itemButton.MiddleSprite.Active = false;
        itemButton.FrontSprite.Active = false;
        itemButton.AddEvent(CYDATO.FEventType.OnClick, OnItemButton, num);
        
        // 49 * (75 / 49) evaluates to 75, so the button is scaled to 75, and below the highlight
        // is scaled to 78.
        itemButton.LocalScal = new Vector3(49 * (75.0f / 49.0f), 49 * (75.0f / 49.0f), 0);
        itemButton.BackSprite.LocalScal = new Vector3(63,63f);
        itemButton.MiddleSprite.LocalScal = new Vector3(49 * (78.0f / 49.0f), 49 * (78.0f / 49.0f), 0);

        // The quantity is drawn only when more than one item is given.
        if (exchangeItem.m_itemNum>1)
        {
            CYDATO.FUILabel itemNum = new CYDATO.FUILabel(itemButton.GameObj, exchangeItem.m_itemNum.ToString(), 15102315, new CYDATO.FVector2(23f, -17f), UIWidget.Pivot.TopLeft);
        }

        CYDATO.FUILabel numLabel = new CYDATO.FUILabel(parentNode, string.Format("X{0}",exchangeItem.m_cost), 15102315, new CYDATO.FVector2(2, -72), UIWidget.Pivot.Center);

        CYDATO.FUIButton ToSoulUIButton = new CYDATO.FUIButton(parentNode, 15004, "", -1);
        ToSoulUIButton.LocalScal = new Vector3(30 , 32, 0);
        ToSoulUIButton.LocalPosition = new Vector3(-16, -71, 0);
        ToSoulUIButton.AddEvent(CYDATO.FEventType.OnClick, OnGoHeroSoulUI);

        // The num key links this button to OnItemButton's highlight loop.
        UI_ExchangeItemDic.Add(num, itemButton);
        UI_ItemGroup.AddObject(parentNode);

        // With the calls from RefreshExchange, num is always 1 to 3, so every icon gets a name
        // label.
        if (num == 1 || num == 2 || num == 3)
        {
            CYDATO.FUILabel roleName = new CYDATO.FUILabel(parentNode, itemconfig["name"].ToString(), 15102315, new CYDATO.FVector2(0, -47f), UIWidget.Pivot.TopLeft);
        }
    }

    #region 界面回调
    //领取任务
    private void OnGetTask(System.Object obj, System.Object args, System.Object backargs)
    {
        // Only sends the claim request; this handler does not rebuild the list itself.
        int taskid = (int)args;
        LSingleton<CTask>.Instance.ReqDone((uint)taskid);
    }
    //前往任务
    private void OnDoTask(System.Object obj, System.Object args, System.Object backargs)
    {
        int taskid = (int)args;
        ECsvTask task = LSingleton<MTask>.Instance.GetTask(taskid);

        // The screen is closed before the task is traced, and this instance is passed to
        // TraceTask.
        this.DestoryUI();
        LSingleton<CTask>.Instance.TraceTask(this, null, taskid);
    }

    //前往英魂界面
    private void OnGoHeroSoulUI(System.Object obj, System.Object args, System.Object backargs)
    {
        // Opens the hero soul screen on its REEL page.
        CYDATO.UISingleton<UIHerosoulEx>.Instance.Show(UIHerosoulEx.Page.REEL, null, null);
    }

    //关闭界面
    private void OnClose(System.Object obj, System.Object arg, System.Object isPress)
    {
        // On release, the handler marks the close as player-initiated and destroys the screen. On
        // press, it only plays the button animation.
        if (!(bool)isPress)
        {
            this.mIsPlayerClose = true;
            this.DestoryUI();
        }
        else
        {
            FUITool.UIAnimation(((CYDATO.FUIButton)obj).transform);
        }
    }
    //规则
    private void OnRule(System.Object obj, System.Object arg, System.Object isPress)
    {
        if (!(bool)isPress)
        {
            CYDATO.TipsSingleton<UIStarSoulTaskRule>.Instance.CreateUI();
        }
    }
    
    //兑换
    private void OnExchange(System.Object obj, System.Object args, System.Object backargs)
    {
        // Acts on release only. The prompt is the localized format filled with the cost, followed
        // by the item name. Entry 4 is passed to the hint window so OnExchangeSecond receives it
        // as args.
        if (!(bool)backargs)
        {
            EDailyTask_ExchangeItem tempItem = LSingleton<MDailyTask_Week>.Instance.m_DailyTask_ExchangeItem[4];
            var itemdata = LSingleton<MCsv>.Instance.Get<ECsvItem>(tempItem.m_itemID);
            if (itemdata == null) return;
            StringBuilder sbtxt = new StringBuilder();
            sbtxt.AppendFormat(MCsv.Instance.Str("dailytask_label_exchange1"), tempItem.m_cost);
            sbtxt.Append(itemdata.name);
            CYDATO.ErrorSingleton<UIHintWindow>.Instance.CreateHintWindow(sbtxt.ToString(), OnExchangeSecond, LSingleton<MDailyTask_Week>.Instance.m_DailyTask_ExchangeItem[4]);
        }
    }
    //下一天兑换
    private void OnExchangeNext(System.Object obj, System.Object args, System.Object backargs)
    {
        if (!(bool)backargs)
        {
            // A SelectIndex of 0 means no icon has been picked, so an error box is shown instead
            // of a prompt.
            if (SelectIndex!=0)
            {
                EDailyTask_ExchangeItem tempItem = LSingleton<MDailyTask_Week>.Instance.m_DailyTask_ExchangeItem[SelectIndex];
                var itemdata = LSingleton<MCsv>.Instance.Get<ECsvItem>(tempItem.m_itemID);
                if (itemdata == null) return;
                StringBuilder sbtxt = new StringBuilder();
                sbtxt.AppendFormat(MCsv.Instance.Str("dailytask_label_exchange1"), tempItem.m_cost);
                sbtxt.Append(itemdata.name);
                CYDATO.ErrorSingleton<UIHintWindow>.Instance.CreateHintWindow(sbtxt.ToString(), OnExchangeSecond, LSingleton<MDailyTask_Week>.Instance.m_DailyTask_ExchangeItem[SelectIndex]);
            }
            else
            {
                LSingleton<CMessageCenter>.Instance.ShowErrorBox("dailytask_label_exchange2", true);
            }
           
        }
    }
    //兑换二级
    private void OnExchangeSecond(System.Object obj, System.Object args, System.Object backargs)
    {
        if (!(bool)backargs)
        {
            // args is the exchange entry that was handed to CreateHintWindow. Its m_itemHead and
            // m_cost go into the request.
            EDailyTask_ExchangeItem itemdata = (EDailyTask_ExchangeItem)args;
            LSingleton<CDailyTask>.Instance.RequestDailyTaskItem(itemdata.m_itemHead, itemdata.m_cost);
        }
    }

    //点击选中
    private void OnItemButton(System.Object obj, System.Object args, System.Object backargs)
    {
        // Called both by icon clicks and directly from RefreshExchange with the current
        // SelectIndex. Only the matching key's highlight ends up on.
        uint index = (uint)args;
        SelectIndex = index;

        foreach (uint tempIndex in UI_ExchangeItemDic.Keys)
        {
            if (tempIndex == index)
            {
                UI_ExchangeItemDic[tempIndex].MiddleSprite.Active = true;
            }
            else
            {
                UI_ExchangeItemDic[tempIndex].MiddleSprite.Active = false;
            }
        }
    }

    //重排序
    public int TaskSortFun(TaskProgress mem_one, TaskProgress mem_two)
    {
        // Returns -1 when the first id is smaller or equal and 1 when it is larger. BubbleSort
        // swaps only on 1, so equal ids keep their order and the result is ascending.
        int positive = -1;
        int inverse = 1;

        if (mem_one.task_id < mem_two.task_id)
            return positive;
        else if (mem_one.task_id > mem_two.task_id)
            return inverse;

        return positive;
    }

    public void BubbleSort(List<TaskProgress> list)//参数list表示要排序的集合
    {
        TaskProgress temp;
        // Each pass moves the largest remaining task_id to the end. For example, ids [3, 1, 2]
        // become [1, 2, 3] after the first pass, and empty or single-item lists are left
        // unchanged.
        for (int i = list.Count; i > 0; i--)
        {
            for (int j = 0; j < i - 1; j++)
            {
                if (TaskSortFun(list[j], list[j + 1]) == 1)
                {
                    temp = list[j];
                    list[j] = list[j + 1];
                    list[j + 1] = temp;
                }
            }
        }
    }

    private void OnSoulInfo(System.Object obj, System.Object arg, System.Object isPress)
    {
        if (m_SoulActor != null)
        {
            // Rebuilds a role id from the actor id; for example, actor 102 gives 10201.
            CYDATO.TipsSingleton<UIHerosoulTips>.Instance.Show((int)m_SoulActor.actorId * 100 + 1);
        }
    }

    private void OnDrag(System.Object obj, System.Object arg, System.Object d)
    {
        Vector2 offset = (Vector2)d;
        if (m_SoulActor != null && m_SoulActor.xform != null)
        {
            // Horizontal drag turns the actor around the vertical axis by the negative x offset;
            // for example, dragging 10 to the right rotates it -10 degrees.
            m_SoulActor.xform.Rotate(Vector3.up, -offset.x);
        }
    }
    #endregion
}
