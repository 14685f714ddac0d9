/*
 * Builds and refreshes a window with two panels: a list of seven day-numbered weekly tasks and a
 * row of medal exchange items. OnCreateUI lays out the static frame and then runs the four Refresh
 * methods, which read the MDailyTask_Week, MTask and MRole singletons and rebuild the scroll
 * groups through CreateTaskItemUI and CreateExchangeItemUI. Clicking an item stores its slot
 * number in SelectIndex and highlights it. The exchange button turns that selection into a
 * confirmation hint window, whose callback sends the exchange request. Task rows send an accept
 * request for their task ID.
 */
using CYDATO;
using System.Collections.Generic;
using System.Text;
using Pivot = UIWidget.Pivot;
public class UIDailyTask : UISingleton<UIDailyTask> {
    private FUIPanel UI_Task = null;
    private FUIPanel UI_Exchange = null;
    private FUIScrollGroup UI_TaskGroup = null;

    private FUIScrollGroup UI_ItemGroup = null;
    private FUILabel UI_TaskTimes = null;//今日任务/总完成
    private FUILabel UI_SemalNum = null;//奖章数

   
    /// <summary>
    /// Maps each exchange slot number to its icon button, so OnItemButton can switch the highlight
    /// sprite on for one slot and off for all others; it is rebuilt on each RefreshExchangeItem.
    /// </summary>
    private Dictionary<uint, FUIButton> UI_ExchangeItemDic = new Dictionary<uint, FUIButton>();
    /// <summary>
    /// Item background sprite IDs, indexed by the item's color column minus one, so colors 1 to 6
    /// map to 16004 to 16009.
    /// </summary>
    private int[] UI_ItemBk = new int[] { 16004, 16005, 16006, 16007, 16008, 16009 };
    /// <summary>
    /// Slot numbers start at 1, so 0 means no item is selected; OnExchange shows an error box in
    /// that case.
    /// </summary>
    private uint SelectIndex = 0;//选中物品的 索引
    protected override void OnCreateUI() {
       
       
        FUISprite spr =FUI.SpriteWithId(this.Center, 5009,Pivot.Center,new FVector4(947,646));
        LUtil.UseVariable(spr);
        FUIButton btn_close = FUI.OneSpriteButtonWidthId(this.Center, 3222, new FVector4(0, 0, 441, 282));
        btn_close.BoxCollider.size = new UnityEngine.Vector3(80, 80, 0);
        btn_close.AddEvent(FEventType.OnPress, OnClose);

         FUIButton btn_rule = FUI.OneSpriteButtonWidthId(this.BottomLeft, 3060, new FVector4(0,0,0,0));
        btn_rule.LocalPosition = new UnityEngine.Vector3(211,75);
        btn_rule.AddEvent(FEventType.OnPress, OnRule);

        this.UI_Task = new FUIPanel(this.Center, "task_main", 5003);
        this.UI_Task.LocalScal = new UnityEngine.Vector3(840,380);
        this.UI_Task.LocalPosition = new UnityEngine.Vector3(-8,-102,0);

        this.UI_Exchange = new FUIPanel(this.Center, "exchange_main", 5003);
        this.UI_Exchange.LocalScal = new UnityEngine.Vector3(840,170);
        this.UI_Exchange.LocalPosition = new UnityEngine.Vector3(-8,170,0);

        FUIButton btn = new FUIButton(this.UI_Exchange.GameObj, 3073, LSingleton<MCsv>.Instance.Str("activity_duihuan"), 11111511);
        btn.LocalPosition = new UnityEngine.Vector3(326, -12);
        btn.AddEvent(FEventType.OnPress, OnExchange);

        // This starts the count from m_Medal, but RefreshMedal at the end of this method replaces
        // it with the role's starsoul value.
        uint count = LSingleton<MDailyTask_Week>.Instance.m_Medal;
        this.UI_SemalNum = new FUILabel(this.UI_Exchange.GameObj, count.ToString(), 10121510, new FVector2(351, 42));
        
        FUISprite spr1 = FUISprite.Create(this.UI_Exchange.GameObj,1408103, null,Pivot.Center);
        spr1.LocalScal = new UnityEngine.Vector3(30,37);
        spr1.LocalPosition = new UnityEngine.Vector3(301,44);

        FUILabel lab1 = new FUILabel(this.UI_Exchange.GameObj, LSingleton<MCsv>.Instance.Str("dailytask_weekreward"),11102010, new FVector2(-368, 28));
        lab1.MaxWidth = 21;
        
        //兑换
        this.UI_ItemGroup = new FUIScrollGroup(this.UI_Exchange.GameObj, new UnityEngine.Vector2(-85, 1), new UnityEngine.Vector4(0, 0, 500, 150), new UnityEngine.Vector2(3, 3), FUIScrollGroup.STYLE.VERTICLE, true);

        //每日任务
        FUILabel lab = new FUILabel(this.Top, LSingleton<MCsv>.Instance.Str("dailytask_weektask"), 12121510, new FVector2(0, -60),Pivot.Top);
        LUtil.UseVariable(lab);
        FUISprite spr_bk = FUISprite.Create(this.UI_Task.GetAnchor(Pivot.Top), 5005, null, Pivot.Center);
        spr_bk.LocalScal = new UnityEngine.Vector3(this.UI_Task.LocalScal.x-20,46);
        spr_bk.LocalPosition = new UnityEngine.Vector3(0, -22,0);

        FUISprite spr_bo = FUISprite.Create(this.UI_Task.GetAnchor(Pivot.Bottom), 5007, null, Pivot.Center);
        spr_bo.LocalScal = new UnityEngine.Vector3(this.UI_Task.LocalScal.x-20,37);
        spr_bo.LocalPosition = new UnityEngine.Vector3(0, 16, 0);

        FUISprite spr_bk1 = FUISprite.Create(this.UI_Exchange.GetAnchor(Pivot.Top), 5005, null, Pivot.Center);
        spr_bk1.LocalScal = new UnityEngine.Vector3(this.UI_Exchange.LocalScal.x-20,46);
        spr_bk1.LocalPosition = new UnityEngine.Vector3(0, -22,0);

        FUISprite spr_bo1 = FUISprite.Create(this.UI_Exchange.GetAnchor(Pivot.Bottom), 5007, null, Pivot.Center);
        spr_bo1.LocalScal = new UnityEngine.Vector3(this.UI_Exchange.LocalScal.x-20,37);
        spr_bo1.LocalPosition = new UnityEngine.Vector3(0, 16, 0);

        this.UI_TaskGroup = new FUIScrollGroup(this.UI_Task.GameObj, new UnityEngine.Vector2(-2, 1), new UnityEngine.Vector4(0, 0, 840, 350), new UnityEngine.Vector2(3, 3), FUIScrollGroup.STYLE.VERTICLE, true);

        uint sumtimes = LSingleton<MDailyTask_Week>.Instance.m_Times;
        uint lefttimes = LSingleton<MDailyTask_Week>.Instance.m_LeftTimes;
        FUILabel lab4 = new FUILabel(this.UI_Task.GameObj, LSingleton<MCsv>.Instance.Str("dailytask_todaytimes"), 10111510, new FVector2(-80, -200), Pivot.Bottom);

        // Shows remaining times over total times, in the same "left/sum" format that RefreshTimes
        // writes later.
        this.UI_TaskTimes = new FUILabel(this.UI_Task.GameObj, string.Format("{0}/{1}", lefttimes, sumtimes), 10111810, new FVector2(44, -201), Pivot.Bottom);
      

        RefreshTakList();
        RefreshMedal();
        RefreshTimes();
        RefreshExchangeItem();
    }

    /// <summary>
    /// Clearing these references makes RefreshTakList, RefreshTimes and RefreshMedal return early
    /// if they are called while the window is not built.
    /// </summary>
    protected override void OnDestoryUI() {
        
        this.UI_Task = null;
        this.UI_Exchange = null;
        this.UI_TaskGroup = null;
        this.UI_TaskTimes = null;
        this.UI_SemalNum = null;
    }

    /// <summary>
    /// Rebuilds the exchange row for slots 1 to 4, each 120 units apart: x = -188, -68, 52 and 172.
    /// The position advances even when CreateExchangeItemUI skips a slot with no data, so each slot
    /// keeps a fixed place.
    /// </summary>
    public void RefreshExchangeItem() {
        if (this.UI_ItemGroup == null) {
            return;
        }
        // Cleared together with the group, because CreateExchangeItemUI uses Dictionary.Add, which
        // throws if a slot number is already present.
        this.UI_ExchangeItemDic.Clear();

        this.UI_ItemGroup.Clear();
        float space = 120;
        UnityEngine.Vector3 startpos = new UnityEngine.Vector3(-188, 18);
        for (uint i = 1; i < 5; ++i) 
        {
            this.CreateExchangeItemUI(this.UI_ItemGroup.GameObj,startpos,i);
            startpos += new UnityEngine.Vector3(space, 0);
        }
    }

    /// <summary>
    /// Rebuilds the rows for days 1 to 7 only when the task list exists. Unlike the exchange row,
    /// the position moves down 95 only after a row is created, so missing days leave no gap: three
    /// present days sit at y = -39, -134 and -229.
    /// </summary>
    public void RefreshTakList() {
       
        if (this.UI_TaskGroup == null || !LSingleton<MDailyTask_Week>.Instance.IsExitTaskList()) {
            return;
        }
        
        this.UI_TaskGroup.Clear();
        float space = -95;
        UnityEngine.Vector3 startpos = new UnityEngine.Vector3(0, -39);
        for (uint i = 1; i < 8; ++i) {
            if (LSingleton<MDailyTask_Week>.Instance.m_DailyTask_Week.ContainsKey(i) && LSingleton<MDailyTask_Week>.Instance.m_DailyTask_List.ContainsKey(i))
            {
                this.CreateTaskItemUI(this.UI_TaskGroup.GameObj, startpos, i);
                startpos += new UnityEngine.Vector3(0, space);
            }
        }
    }

    public void RefreshTimes() {
        if (this.UI_TaskTimes == null) {
            return;
        }
        uint sumtimes = LSingleton<MDailyTask_Week>.Instance.m_Times;
        uint lefttimes = LSingleton<MDailyTask_Week>.Instance.m_LeftTimes;
        this.UI_TaskTimes.text = string.Format("{0}/{1}", lefttimes, sumtimes);
    }

    /// <summary>
    /// Reads the role's starsoul balance rather than MDailyTask_Week.m_Medal, so this label follows
    /// the economy value after each refresh.
    /// </summary>
    public void RefreshMedal() {
        if (this.UI_SemalNum == null) {
            return;
        }
        uint num = LSingleton<MRole>.Instance.eEconomy.starsoul;
        this.UI_SemalNum.text = num.ToString();
    }

    /// <summary>
    /// Returns quietly if num has no exchange entry. The item's color must be 1 to 6, otherwise the
    /// UI_ItemBk lookup throws.
    /// </summary>
    public void CreateExchangeItemUI(UnityEngine.GameObject parent,UnityEngine.Vector3 pos,uint num) {
        if (!LSingleton<MDailyTask_Week>.Instance.m_DailyTask_ExchangeItem.ContainsKey(num)){
            return;
        }

        EDailyTask_ExchangeItem temp = LSingleton<MDailyTask_Week>.Instance.m_DailyTask_ExchangeItem[num];
        
        ECsvItem item = LSingleton<MCsv>.Instance.Get<ECsvItem>(temp.m_itemID,true);
        
        UnityEngine.GameObject obj = FUITool.AddEmptyObject(parent,num.ToString());
        obj.transform.localPosition = pos;

        FUIPanel umobj = new FUIPanel(obj, "BK", this.UI_ItemBk[item["color"].ToInt()-1]);
        umobj.LocalPosition = new UnityEngine.Vector3(0, 0);
        umobj.LocalScal = new UnityEngine.Vector3(100,100);

        FUIButton btn = new FUIButton(umobj.GameObj, item["icon"].ToInt(), 14502, 14503,"",-1);
        // The middle sprite acts as the selection highlight, so it starts hidden and only
        // OnItemButton turns it on.
        btn.MiddleSprite.Active = false;
        btn.FrontSprite.Active = false;
        // Binds the slot number as the click argument; OnItemButton unboxes it as a uint.
        btn.AddEvent(FEventType.OnClick, this.OnItemButton,num);

        // A quantity label appears only for stacks, so a single item shows no "1".
        if (temp.m_itemNum > 1) {
            FUILabel lw = new FUILabel(btn.GameObj, temp.m_itemNum.ToString(), 11102315, new FVector2(37, -31));
        }

        FUILabel lab_money = new FUILabel(obj, temp.m_cost.ToString(), 10111510, new FVector2(6.8f, -70.1f), Pivot.TopRight);
        LUtil.UseVariable(lab_money);

        FUISprite spr = FUISprite.Create(obj, 1408103, null, Pivot.Center);
        spr.LocalScal = new UnityEngine.Vector3(30, 32);
        spr.LocalPosition = new UnityEngine.Vector3(-11,-71);
        
        this.UI_ExchangeItemDic.Add(num,btn);
        this.UI_ItemGroup.AddObject(obj);

        // Only slots 1 and 2 get a name label under their icon.
        if (num == 1 || num == 2) {
            FUILabel lab_name = new FUILabel(obj, item["name"].ToString(), 15101610, new FVector2(0, -34));
            LUtil.UseVariable(lab_name);
        }
    }

    /// <summary>
    /// Indexes both task dictionaries directly, so callers must first check that num is a key in
    /// each, as RefreshTakList does. GetTodayTask may return null when the task has not been taken
    /// today.
    /// </summary>
    public void CreateTaskItemUI(UnityEngine.GameObject parent, UnityEngine.Vector3 pos, uint num) {
        EDailyTask_Week temp = LSingleton<MDailyTask_Week>.Instance.m_DailyTask_Week[num];
        ECsvTask item = LSingleton<MDailyTask_Week>.Instance.m_DailyTask_List[num];
        TaskProgress task = LSingleton<MTask>.Instance.GetTodayTask((int)temp.m_taskID);

        uint cont = LSingleton<MDailyTask_Week>.Instance.m_LastLoginDay;

        LUtil.Log("连续登陆天数-------------------------"+cont.ToString());

        UnityEngine.GameObject obj = FUITool.AddEmptyObject(parent, num.ToString());
        obj.transform.localPosition = pos;

        string caption = "";

        // Days up to the last login day count are unlocked. For example, with cont = 3, days 1 to
        // 3 show task status and days 4 to 7 show the lock label and a login prompt formatted with
        // the day number.
        if (num <= cont) {
            
            FUISprite spr = FUISprite.Create(obj,16002, new FVector2(-360,176));

            // A null task, state 0 or Accept all count as not started, so the row shows a start
            // button bound to the task ID.
            if (task==null ||task.state == 0 || task.state == ETaskState.Accept) 
            {
                FUIButton btn = new FUIButton(obj, 3073, LSingleton<MCsv>.Instance.Str("dailytask_button_begin"), 11111511);
                btn.LocalPosition = new UnityEngine.Vector3(334, 174);
                btn.AddEvent(FEventType.OnClick, this.OnGetTask, temp.m_taskID);

                // The button stays visible but disabled when CTask reports that this task kind
                // cannot be done now.
                if (!LSingleton<CTask>.Instance.IsTaskKindCanDo(item.kinds)) {
                    btn.Enable = false;
                }

                caption = LSingleton<MCsv>.Instance.Str("dailytask_label_none");
            }
            else if (task.state == ETaskState.Progress) {
                FUILabel lab = new FUILabel(obj, LSingleton<MCsv>.Instance.Str("dailytask_label_doing"), 10121510, new FVector2(334, 174));
                lab.color = UnityEngine.Color.gray;

                caption = LSingleton<MCsv>.Instance.Str("dailytask_label_accept");
            }
            else if (task.state == ETaskState.Done || task.state==ETaskState.Finish) {
                FUILabel lab = new FUILabel(obj, LSingleton<MCsv>.Instance.Str("dailytask_label_done"), 10111010, new FVector2(334, 174));
                LUtil.UseVariable(lab);

                caption = LSingleton<MCsv>.Instance.Str("dailytask_label_done");
            }

            FUILabel label = new FUILabel(obj, caption, 10101610, new FVector2(-282, 162),Pivot.TopRight);
            LUtil.UseVariable(label);
        }
        else {
            FUISprite spr = FUISprite.Create(obj, 16001, new FVector2(-360,176));

            LUtil.UseVariable(spr);
            FUILabel lab = new FUILabel(obj, LSingleton<MCsv>.Instance.Str("dailytask_label_lock"), 10111310, new FVector2(334, 174));

            LUtil.UseVariable(lab);

            FUILabel label = new FUILabel(obj, string.Format(LSingleton<MCsv>.Instance.Str("dailytask_label_login"),num), 10101610, new FVector2(-282, 162), Pivot.TopRight);
            LUtil.UseVariable(label);
        }
        // Degrees 1, 2 and 3 get easy, common and hard labels; any other value shows no difficulty
        // label.
        if (temp.m_degree == 1) {
            FUILabel diflab = new FUILabel(obj, LSingleton<MCsv>.Instance.Str("dailytask_label_easy"), 10121610, new FVector2(52, 174));
            LUtil.UseVariable(diflab);
        }
        else if (temp.m_degree == 2) {
            FUILabel diflab = new FUILabel(obj, LSingleton<MCsv>.Instance.Str("dailytask_label_common"), 10121610, new FVector2(52, 174));
            LUtil.UseVariable(diflab);
        }
        else if (temp.m_degree == 3) {
            FUILabel diflab = new FUILabel(obj, LSingleton<MCsv>.Instance.Str("dailytask_label_hard"), 10121610, new FVector2(52, 174));
            LUtil.UseVariable(diflab);
        }
        FUILabel day = new FUILabel(obj, string.Format(LSingleton<MCsv>.Instance.Str("dailytask_label_task"),num), 10101510, new FVector2(-252, 200));
        LUtil.UseVariable(day);
        FUILabel taskname = new FUILabel(obj, item.title, 10111810, new FVector2(-208, 211),Pivot.Left);
        LUtil.UseVariable(taskname);

        FUISprite gemsprie = FUISprite.Create(obj, 1408103, new FVector2(173,177));
        LUtil.UseVariable(gemsprie);
        
        // The amount next to the fixed sprite is read from the reward entry keyed 1300800001;
        // without that key, the sprite shows no count.
        if (item.c_reward.ContainsKey(1300800001)) {
            int num2 = item.c_reward[1300800001];
            FUILabel gemsnum = new FUILabel(obj, string.Format("X{0}",num2), 11101510, new FVector2(220, 158));
            LUtil.UseVariable(gemsnum);
        }


        //任务底线
        FUISprite spr1 = FUISprite.Create(obj, 5008,new FVector2(-3,131));
        spr1.LocalScal = new UnityEngine.Vector3(870,5);

        this.UI_TaskGroup.AddObject(obj);
    }

    //点击物品事件
    private void OnItemButton(object obj,object args,object backargs) {
        // args is the slot number bound in CreateExchangeItemUI. The loop turns the highlight on
        // for that slot and off for every other slot, so at most one item looks selected.
        uint index = (uint)args;
        this.SelectIndex = index;
        LUtil.Log("点击事件------------------" + index.ToString());

        foreach (uint info in UI_ExchangeItemDic.Keys) {
            if (info == index) {
                UI_ExchangeItemDic[info].MiddleSprite.Active = true;
            }
            else {
                UI_ExchangeItemDic[info].MiddleSprite.Active = false;
            }
        }
    }

    //兑换
    private void OnExchange(object obj,object args,object backargs) {
        // backargs is the press flag, so the exchange runs on release only.
        if (!(bool)backargs) 
        {
            if (this.SelectIndex != 0)
            {
                // The hint text formats the cost into the exchange1 string and appends the item
                // name. The same exchange entry is passed to the hint window and returns as args
                // in OnExchangeSecond.
                EDailyTask_ExchangeItem temp = LSingleton<MDailyTask_Week>.Instance.m_DailyTask_ExchangeItem[this.SelectIndex];
                ECsvItem item = LSingleton<MCsv>.Instance.Get<ECsvItem>(temp.m_itemID, true);

                StringBuilder str = new StringBuilder();
                str.AppendFormat(LSingleton<MCsv>.Instance.Str("dailytask_label_exchange1"),temp.m_cost);
                str.Append(item.name);

                ErrorSingleton<UIHintWindow>.Instance.CreateHintWindow(str.ToString(),OnExchangeSecond,LSingleton<MDailyTask_Week>.Instance.m_DailyTask_ExchangeItem[this.SelectIndex]);
            }
            else 
            {
                LSingleton<CMessageCenter>.Instance.ShowErrorBox("dailytask_label_exchange2");
            }
        }
    }
    //兑换确定
    private void OnExchangeSecond(object obj, object args, object backargs) {
        // Acts only when backargs is false. It sends the entry's head value and cost to CDailyTask
        // and does not change any UI itself.
        if (!(bool)backargs) {
            EDailyTask_ExchangeItem temp = (EDailyTask_ExchangeItem)args;

            LUtil.Log("确认兑换物品" + temp.m_itemID.ToString());

            LSingleton<CDailyTask>.Instance.RequestDailyTaskItem(temp.m_itemHead,temp.m_cost);
        }
    }
    //领取任务
    private void OnGetTask(object obj, object args, object backargs) {
        // args is the m_taskID bound to the start button in CreateTaskItemUI; the request goes
        // straight to CTask.ReqAccept.
        uint index = (uint)args;
        LUtil.Log("日常任务领取任务，任务ID:---------------------"+index.ToString());

        LSingleton<CTask>.Instance.ReqAccept(index);
    }

    /// <summary>
    /// On press it only plays the button animation. On release it clears SelectIndex before
    /// destroying the window, so the stored selection does not carry into the next CreateUI on this
    /// instance.
    /// </summary>
    private void OnClose(object obj, object arg, object isPress) {
        if (!(bool)isPress)
        {
            this.SelectIndex = 0;
            DestoryUI();
        }
        else {
            FUITool.UIAnimation(((FUIButton)obj).transform, 7);
        }
    }

    /// <summary>
    /// Closes this window before opening the rule window, without checking the press flag and
    /// without clearing SelectIndex.
    /// </summary>
    private void OnRule(object obj, object arg, object isPress) {
        LUtil.Log("开启每周任务规则介绍面板-------------------------");
        DestoryUI();
        UISingleton<UIDailyTaskRule>.Instance.CreateUI();
    }
}
