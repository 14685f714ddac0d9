/*
 * Client side of the daily task and Venus love features. Register binds server message ids
 * 50200–50205 to handlers, and the request methods send protobuf messages through CGateServer.
 * Task replies are deserialized, joined with ECsvDailytodo rows for type, name and icon, and
 * stored in MDaily.mDailyTask keyed by task id. OnDailyInfo and OnDailyNotify rebuild that table,
 * while OnDailyUpdate only patches entries already present, so a full info or notify must arrive
 * first. Venus replies copy three values into UIVenusLove and show it.
 */
using ProtoBuf;
using System;
using CYDATO;
using UnityEngine;

public class CDaily : LSingleton<CDaily>
{
    public void Register()
    {

        LSingleton<MessageDispatcher>.Instance.Register(50200, OnDailyInfo);
        LSingleton<MessageDispatcher>.Instance.Register(50201, OnDailyUpdate);
        LSingleton<MessageDispatcher>.Instance.Register(50205, OnDailyNotify);
        LSingleton<MessageDispatcher>.Instance.Register(50202, OnDailyReward);
        LSingleton<MessageDispatcher>.Instance.Register(50203, OnVenusLove);
        LSingleton<MessageDispatcher>.Instance.Register(50204, OnVenusLoveInfo);

    }

    /// <summary>
    /// 请求任务信息
    /// </summary>
    public void DailyInfo()
    {
        SoulProtocol.DailyInfoReq message = new SoulProtocol.DailyInfoReq();

        LSingleton<CGateServer>.Instance.RequestT<SoulProtocol.DailyInfoReq>(message, SMsgDefine.MSG_DAILY_INFO);
		// The table is cleared right after sending, so the reply fills an empty table. Until the
		// reply arrives, OnDailyUpdate sees Count 0 and ignores updates.
		LSingleton<MDaily>.Instance.mDailyTask.Clear();
    }

    public void OnDailyInfo(byte[] bytes)
    {

        SoulProtocol.DailyInfoMsg _task = (SoulProtocol.DailyInfoMsg)ProtobufNet.Deserialize<SoulProtocol.DailyInfoMsg>(bytes);
		// Each task overwrites any entry with the same id, and FuncFlicker runs once for every
		// task that is already DONE. Tasks missing from the CSV are logged but still stored
		// without type, name or icon.
		foreach (SoulProtocol.DailyInfoMsg.Task t in _task.task) {
			EDailyTask task = new EDailyTask();
			task.id = t.id;
			task.total = t.total;
			task.count = t.count;
			task.state = GetState(t.state);
			ECsvDailytodo ct = LSingleton<MCsv>.Instance.Get<ECsvDailytodo>(task.id, true);
			if (ct != null) {
				task.type = ct.Do;
				task.name = ct.Task;
				task.icon = ct.IconId;
				if (task.state == EDailyTask.TaskState.DONE)
					MainSingleton<UIMain>.Instance.FuncFlicker ();
			} else
				LUtil.LogError ("ECsvDailytodo no found id = " + task.id);
			LSingleton<MDaily>.Instance.mDailyTask [task.id] = task;
		}
        // With no tasks, the window is not created, mInit is not set, and a tip with the lv_need
        // string is shown instead.
        if (_task.task.Count > 0)
        {
            UISingleton<UIDaily>.Instance.CreateUI();
            LSingleton<MDaily>.Instance.mInit = true;
        }
        else
        {
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("lv_need"), true, 1.5f);
        }

    }

    public void OnDailyNotify(byte[] bytes)
    {

        SoulProtocol.DailyNotifyMsg _task = (SoulProtocol.DailyNotifyMsg)ProtobufNet.Deserialize<SoulProtocol.DailyNotifyMsg>(bytes);

        // Same conversion as OnDailyInfo, but the table is cleared here, inside the handler, and
        // no window is opened.
        LSingleton<MDaily>.Instance.mDailyTask.Clear();

        foreach (SoulProtocol.DailyNotifyMsg.Task t in _task.task)
        {
            // Task id 1 is left out of the table whenever IsNoMonthCard returns true.
            if (SdkFunc.Instance.IsNoMonthCard() && t.id == 1)
                continue;

            EDailyTask task = new EDailyTask();
            task.id = t.id;
            task.total = t.total;
            task.count = t.count;
            task.state = GetState(t.state);
            ECsvDailytodo ct = LSingleton<MCsv>.Instance.Get<ECsvDailytodo>(task.id, true);
            if (ct != null)
            {
                task.type = ct.Do;
                task.name = ct.Task;
                task.icon = ct.IconId;
                if (task.state == EDailyTask.TaskState.DONE)
                    MainSingleton<UIMain>.Instance.FuncFlicker();
            }
            else
            {
                LUtil.LogError("ECsvDailytodo no found id = " + task.id);
            }
            LSingleton<MDaily>.Instance.mDailyTask[task.id] = task;

        }

        if (_task.task.Count > 0)
        {
            LSingleton<MDaily>.Instance.mInit = true;
        }
        else
        {
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("lv_need"), true, 1.5f);
        }
    }

    public void OnDailyUpdate(byte[] bytes)
    {

        // Updates that arrive before any info or notify are dropped. Each updated id is expected
        // to be in the table already.
        if (LSingleton<MDaily>.Instance.mDailyTask.Count == 0)
            return;
        SoulProtocol.DailyUpdateMsg _task = (SoulProtocol.DailyUpdateMsg)ProtobufNet.Deserialize<SoulProtocol.DailyUpdateMsg>(bytes);

        foreach (SoulProtocol.DailyUpdateMsg.Task t in _task.task)
        {
            EDailyTask task = LSingleton<MDaily>.Instance.mDailyTask[t.id];
            task.total = t.total;
            task.count = t.count;
            EDailyTask.TaskState last = task.state;
            task.state = GetState(t.state);
            // Flickers only on a transition into DONE, so repeated updates for a finished task do
            // not flicker again. UIDaily.Update is called for every updated id.
            if (last != EDailyTask.TaskState.DONE && task.state == EDailyTask.TaskState.DONE)
                MainSingleton<UIMain>.Instance.FuncFlicker();
            UISingleton<UIDaily>.Instance.Update(task.id);
        }
    }

    /// <summary>
    /// 任务状态
    /// </summary>
    public EDailyTask.TaskState GetState(uint state)
    {

        // 0 maps to FINISH, 1 to ACCEPT, and every other value, such as 2 or 9, to DONE.
        if (state == 0)
        {
            return EDailyTask.TaskState.FINISH;
        }
        else if (state == 1)
        {
            return EDailyTask.TaskState.ACCEPT;
        }
        return EDailyTask.TaskState.DONE;
    }

    public void DailyReward(uint id)
    {

        SoulProtocol.DailyRewardReq message = new SoulProtocol.DailyRewardReq();

        // The id is sent as type_id, and the granted rewards come back in OnDailyReward.
        message.type_id = id;

        LSingleton<CGateServer>.Instance.RequestT<SoulProtocol.DailyRewardReq>(message, SMsgDefine.MSG_DAILY_REWARD);
    }

    public void OnDailyReward(byte[] bytes)
    {

        SoulProtocol.DailyRewardMsg _task = (SoulProtocol.DailyRewardMsg)ProtobufNet.Deserialize<SoulProtocol.DailyRewardMsg>
            (bytes);
        // Starts from the progress_get string and appends one label:value pair per reward. Item
        // and Gold are appended with no separator, while Score, Exp and Diamond get a leading
        // comma. For example, Gold 100 then Exp 50 gives the progress_get text followed by
        // gold:100,exp:50 with the localized labels. Reward types not listed add nothing.
        String msg = LSingleton<MCsv>.Instance.Str("progress_get");
        foreach (SoulProtocol.DailyRewardMsg.Reward r in _task.reward)
        {
            switch ((UIDaily.RewardType)r.reward_type)
            {
                case UIDaily.RewardType.Item:
                    // Item rewards show the item's CSV name rather than a count, and the item id
                    // is expected to exist in ECsvItem.
                    msg += LSingleton<MCsv>.Instance.Str("wupin") + ":" + LSingleton<MCsv>.Instance.Get<ECsvItem>(r.reward_id, true).name;
                    break;
                case UIDaily.RewardType.Gold:
                    msg += LSingleton<MCsv>.Instance.Str("gold") + ":" + r.reward_num.ToString();
                    break;
                case UIDaily.RewardType.Score:
                    msg += "," + LSingleton<MCsv>.Instance.Str("herosoul_text9_0") + ":" + r.reward_num.ToString();
                    break;
                case UIDaily.RewardType.Exp:
                    msg += "," + LSingleton<MCsv>.Instance.Str("exp") + ":" + r.reward_num.ToString();
                    break;
                case UIDaily.RewardType.Diamond:
                    msg += "," + LSingleton<MCsv>.Instance.Str("Shop_Diamond") + ":" + r.reward_num.ToString();
                    break;
            }
        }

        LSingleton<UIErrorTips>.Instance.CreateMessageWindow(msg, false, 1.5f);
    }

    /// <summary>
    /// 获取维纳斯女神的爱
    /// </summary>
    public void VenusLoveInfo()
    {

        SoulProtocol.VenusLoveInfoReq message = new SoulProtocol.VenusLoveInfoReq();

        LSingleton<CGateServer>.Instance.RequestT<SoulProtocol.VenusLoveInfoReq>(message, SMsgDefine.MSG_VENUS_INFO);
    }

    public void OnVenusLoveInfo(byte[] bytes)
    {

        SoulProtocol.VenusLoveInfoMsg _task = (SoulProtocol.VenusLoveInfoMsg)ProtobufNet.Deserialize<SoulProtocol.VenusLoveInfoMsg>
            (bytes);

        // Copies first, second and the remaining time (narrowed to int) into UIVenusLove and shows
        // it with false. OnVenusLove does the same with true after a love request.
        UISingleton<UIVenusLove>.Instance.mFirst = _task.first;
        UISingleton<UIVenusLove>.Instance.mSecond = _task.second;
        UISingleton<UIVenusLove>.Instance.mRemainTime = (int)(_task.remain);

       UISingleton<UIVenusLove>.Instance.Show(false);

    }

    public void VenusLove()
    {

        SoulProtocol.VenusLoveReq message = new SoulProtocol.VenusLoveReq();

        LSingleton<CGateServer>.Instance.RequestT<SoulProtocol.VenusLoveReq>(message, SMsgDefine.MSG_VENUS_LOVE);
    }

    public void OnVenusLove(byte[] bytes)
    {

        SoulProtocol.VenusLoveMsg _task = (SoulProtocol.VenusLoveMsg)ProtobufNet.Deserialize<SoulProtocol.VenusLoveMsg>
            (bytes);

        UISingleton<UIVenusLove>.Instance.mFirst = _task.first;
        UISingleton<UIVenusLove>.Instance.mSecond = _task.second;
        UISingleton<UIVenusLove>.Instance.mRemainTime = (int)(_task.remain);

		UISingleton<UIVenusLove>.Instance.Show(true);

    }

   

    /// <summary>
    /// 任务是否开启
    /// </summary>
    public bool IsCanTodo(UIDaily.DaiylyType t)
    {

        // Each daily type is gated by a function-open check. qualify, credit_fetch and
        // credit_exchange all use Qualifying, guild_donate and guild_pray both use Union, and any
        // type not listed counts as open.
        switch (t)
        {
            case UIDaily.DaiylyType.venus_love:
                return LSingleton<MTask>.Instance.FuncIsOpen(EFunction.VenusLove);
            case UIDaily.DaiylyType.herosoul_reel:
                return LSingleton<MTask>.Instance.FuncIsOpen(EFunction.Heroine);
            case UIDaily.DaiylyType.herosoul_merge:
                return LSingleton<MTask>.Instance.FuncIsOpen(EFunction.PartnerRongHe);
            case UIDaily.DaiylyType.partner_token:
                return LSingleton<MTask>.Instance.FuncIsOpen(EFunction.PartnerPeiXun);
            case UIDaily.DaiylyType.equipment_starup:
                return LSingleton<MTask>.Instance.FuncIsOpen(EFunction.Equipment);
            case UIDaily.DaiylyType.stone_merge:
                return LSingleton<MTask>.Instance.FuncIsOpen(EFunction.EquipmentXiangQian);
            case UIDaily.DaiylyType.qualify:
                return LSingleton<MTask>.Instance.FuncIsOpen(EFunction.Qualifying);
            case UIDaily.DaiylyType.huntdevil_team:
                return LSingleton<MTask>.Instance.FuncIsOpen(EFunction.Team);
            case UIDaily.DaiylyType.hunt:
                return LSingleton<MTask>.Instance.FuncIsOpen(EFunction.Hunter);
            case UIDaily.DaiylyType.purgateory_team:
                return LSingleton<MTask>.Instance.FuncIsOpen(EFunction.PurgatoryMap);
            case UIDaily.DaiylyType.guild_donate:
            return LSingleton<MTask>.Instance.FuncIsOpen(EFunction.Union);
            case UIDaily.DaiylyType.signin:
                return LSingleton<MTask>.Instance.FuncIsOpen(EFunction.Signin);
            case UIDaily.DaiylyType.credit_fetch:
                return LSingleton<MTask>.Instance.FuncIsOpen(EFunction.Qualifying);
            case UIDaily.DaiylyType.credit_exchange:
                return LSingleton<MTask>.Instance.FuncIsOpen(EFunction.Qualifying);
            case UIDaily.DaiylyType.explore:
                return LSingleton<MTask>.Instance.FuncIsOpen(EFunction.Explore);
            case UIDaily.DaiylyType.guild_pray:
                return LSingleton<MTask>.Instance.FuncIsOpen(EFunction.Union);
        }
        return true;
    }
}
