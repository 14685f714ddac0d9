/*
 * Handles the client side of the weekly task feature. It sends info and item-exchange requests
 * through the gate server. After Register hooks four message ids, it receives the server replies.
 * Each handler deserializes the protobuf payload and copies fields into the shared MDailyTask_Week
 * singleton, then asks UIStarSoulTask or UIDailyTask to redraw from it. Register must run before
 * any reply arrives, or no handler fires.
 */
using SoulProtocol;
using UnityEngine;

// 周常任务
public class CDailyTask : LSingleton<CDailyTask>
{
    /// <summary>
    /// Built on first read, so the four localized strings are looked up only once.
    /// OnResponeDailyTaskReturn uses its return code directly as the index into this array.
    /// </summary>
    private string[] tips
    {
        get
        {
            if (tipsPrivate == null)
                tipsPrivate = new string[]
                {
                    LSingleton<MCsv>.Instance.Str("dailytask_tip1"),
                    LSingleton<MCsv>.Instance.Str("dailytask_tip2"),
                    LSingleton<MCsv>.Instance.Str("dailytask_tip3"),
                    LSingleton<MCsv>.Instance.Str("dailytask_tip4")
                };
            return tipsPrivate;
        }
    }

    private string[] tipsPrivate = null;

    //  注册
    public void Register()
    {
        // Ids 50356 to 50359 map one to one to the info, treasure, return and item replies.
        LSingleton<MessageDispatcher>.Instance.Register(50356, OnResponeDailyTaskInfo);
        LSingleton<MessageDispatcher>.Instance.Register(50357, OnResponeDailyTaskTreasure);
        LSingleton<MessageDispatcher>.Instance.Register(50358, OnResponeDailyTaskReturn);
        LSingleton<MessageDispatcher>.Instance.Register(50359, OnResponeDailyTaskItem);
    }

    //  查阅每周任务
    public void RequestDailyTaskInfo()
    {
        DailyTaskInfoReq request = new DailyTaskInfoReq();
        // The info request always carries id 1.
        int id = 1;
        request.id = id;
        LSingleton<CGateServer>.Instance.RequestT<DailyTaskInfoReq>(request, SMsgDefine.MSG_DAILYTASK_INFO);
    }

    // 请求兑换物品
    public void RequestDailyTaskItem(uint itemId, uint cost)
    {
        DailyTaskItemReq req = new DailyTaskItemReq();
        req.itemid = itemId;
        req.cost = cost;
        LSingleton<CGateServer>.Instance.RequestT<DailyTaskItemReq>(req, SMsgDefine.MSG_DAILYTASK_ITEM);
    }

    //  响应每周任务信息
    public void OnResponeDailyTaskInfo(byte[] msg)
    {
        DailyTaskInfoMsg dailyTaskInfoMsg = ProtobufNet.Deserialize<DailyTaskInfoMsg>(msg);

        // Only retCode 1 with a positive open time and a nonzero current time updates anything.
        // Any other reply is dropped without a message.
        if (dailyTaskInfoMsg.retCode == 1)
        {
            uint open_time = dailyTaskInfoMsg.opentime;
            uint curr_time = dailyTaskInfoMsg.currenttime;
            if (open_time > 0 && curr_time != 0)
            {
                LSingleton<MDailyTask_Week>.Instance.m_Times = dailyTaskInfoMsg.times;
                LSingleton<MDailyTask_Week>.Instance.m_LeftTimes = dailyTaskInfoMsg.lefttimes;
                LSingleton<MDailyTask_Week>.Instance.m_Medal = dailyTaskInfoMsg.medal;
                LSingleton<MDailyTask_Week>.Instance.m_LastLoginDay = dailyTaskInfoMsg.lastloginday;
                LSingleton<MDailyTask_Week>.Instance.m_ExchangeItems = dailyTaskInfoMsg.exchange_items;
                LSingleton<MDailyTask_Week>.Instance.m_Weeks = open_time;

                // Values above 1000 are logged as errors but are still kept in m_Weeks.
                if (open_time > 1000)
                {
                    LUtil.LogError("Error server open week: " + open_time);
                }

                // The current time is stored so every model field is written before the formatting
                // and UI refreshes below run.
                LSingleton<MDailyTask_Week>.Instance.m_day_ex = curr_time;

                //  格式化数据
                LSingleton<MDailyTask_Week>.Instance.SetDailyExchangeItem();

                //  商店刷新
                CYDATO.UISingleton<UIStarSoulTask>.Instance.RefreshExchange();

                //  任务界面刷新
                CYDATO.UISingleton<UIStarSoulTask>.Instance.RefreshTaskGroup();
            }
        }
        else
        {
        }
    }

    public void OnResponeDailyTaskTreasure(byte[] msg)
    {
        DailyTaskTreasureMsg dailyTaskTreasureMsg = ProtobufNet.Deserialize<DailyTaskTreasureMsg>(msg);

        // Only retcode 1 updates the left times and the medal. Any other code only writes a log
        // line.
        if (dailyTaskTreasureMsg.retcode == 1)
        {
            LSingleton<MDailyTask_Week>.Instance.m_LeftTimes = dailyTaskTreasureMsg.lefttimes;
            LSingleton<MDailyTask_Week>.Instance.m_Medal = dailyTaskTreasureMsg.medal;

            CYDATO.UISingleton<UIDailyTask>.Instance.RefreshTimes();
            CYDATO.UISingleton<UIDailyTask>.Instance.RefreshMedal();
        }
        else
        {
            LUtil.Log("每周任务响应DailyTaskTreasureMsg返回失败--------------------------------------------------", LUtil.LogType.Normal);
        }
    }

    public void OnResponeDailyTaskReturn(byte[] msg)
    {
        DailyTaskReturnMsg dailyTaskReturnMsg = ProtobufNet.Deserialize<DailyTaskReturnMsg>(msg);

        // A non-negative code picks the tip at that index. For example, retcode 2 shows
        // dailytask_tip3. Negative codes show nothing.
        if (!(dailyTaskReturnMsg.retcode < 0))
        {
            LSingleton<CMessageCenter>.Instance.ShowErrorBox(tips[dailyTaskReturnMsg.retcode]);
        }
    }

    public void OnResponeDailyTaskItem(byte[] msg)
    {
        DailyTaskItemMsg dailyTaskItemMsg = ProtobufNet.Deserialize<DailyTaskItemMsg>(msg);
        // The exchange list is applied and the shop is redrawn whatever the retcode. Only -1 also
        // shows the QualifyingExchageSuccess text.
        LSingleton<MDailyTask_Week>.Instance.m_ExchangeItems = dailyTaskItemMsg.exchange_items;
        LSingleton<MDailyTask_Week>.Instance.SetDailyExchangeItem();

        CYDATO.UISingleton<UIStarSoulTask>.Instance.RefreshExchange();

        if (dailyTaskItemMsg.retcode == -1)
        {
            LSingleton<CMessageCenter>.Instance.ShowErrorBox(LSingleton<MCsv>.Instance.Str("QualifyingExchageSuccess"));
        }
    }

    //  该任务是否是每周任务
    public void DetectTask(int taskid)
    {
        // Ids unknown to the weekly model are ignored. For a known id, the window is closed, the
        // TaskAccept trigger fires, and then the task is traced, in that order.
        if(LSingleton<MDailyTask_Week>.Instance.IsExitTask(taskid))
        {
            CYDATO.UISingleton<UIDailyTask>.Instance.DestoryUI();
            LSingleton<CTrigger>.Instance.Trigger(ETriggerType.TaskAccept, taskid, null);
            LSingleton<CTask>.Instance.TraceTask(taskid);
        }
    }
}
