/*
 * Schedules local push notifications by writing shared-preference entries. For each index i, it
 * stores a fire time in milliseconds since 1970 under "time"+i and the "pdesc"+i string under
 * "desc"+i. UpdatePush sets the title and count, then _UpdateTime fills indices 0–2 from three
 * functions' next open times and index 3 from a fixed time. _OnPush fills the indices sent by the
 * server, given as second offsets from now.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 推送消息的控制,共7个推送通知
/// </summary>
public class CPush : LSingleton<CPush>
{
    private enum TYPE
    {
        TEAM,
        HUNTER,
        VN,
        RETURN,
        PARTNER,
        CREDIT,
        FITNESS,
        SECOND_DAY,
    }

    public void Register()
    {
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_PUSH_INFO_RSP, _OnPush);
    }

    public void ToReqInfo()
    {
        LSingleton<CGateServer>.Instance.Request(null, 10665);
    }

    public void UpdatePush()
    {
        string channelName = string.Empty;
        // The sdktype value chooses the notification title; an empty title is not written.
        if (SConfig.sdktype == 230)
        {
            channelName = LoadString.push_dls;
        }
        else if (SConfig.sdktype == 203)
        {
            channelName = LoadString.push_zsjq;
        }
        else
        {
            channelName = LoadString.push_zslm;
        }
        if (!string.IsNullOrEmpty(channelName))
        {
            LPhoneUtil.SetSharedPreferences("title", channelName);
        }

        // The count is written as a fixed "7".
        LPhoneUtil.SetSharedPreferences("push_count", "7");

        _UpdateTime();
    }

    /// <summary>
    /// 单位是秒
    /// </summary>
    /// <returns></returns>
    private TimeSpan _TimeFrom1970()
    {
        // Local now converted to UTC, minus the epoch; callers read TotalSeconds from the result.
        return TimeZone.CurrentTimeZone.ToUniversalTime(DateTime.Now) - DateTime.Parse("01/01/1970");
    }

    private bool _GetNearFunctionTime(uint id, out TimeSpan tsOut)
    {
        tsOut = TimeSpan.Zero;
        ECsvFunction func = null;
        // Returns false when the function has no csv row or is not open for the player, and no
        // push is written for that index.
        if (!LSingleton<MCsv>.Instance.TryGetValue<ECsvFunction>(id, out func) || func == null)
            return false;

        if (!LSingleton<MTask>.Instance.FuncIsOpen((EFunction)id))
            return false;

        TimeSpan today = DateTime.Now.TimeOfDay;
        ECsvTime[] times = null;
        // This id uses two fixed ECsvTime entries instead of the table's open_info.
        if (id == 18)
        {
            times = new ECsvTime[2];
            times[0] = new ECsvTime(0, 8, 30, 0);
            times[1] = new ECsvTime(0, 14, 30, 0);
        }
        else
        {
            times = func.open_info;
        }
        if (times != null && times.Length > 0)
        {
            List<TimeSpan> dateTimes = new List<TimeSpan>();
            for (int i = 0, cnt = times.Length; i < cnt; i++)
            {
                ECsvTime time = times[i];
                TimeSpan ts = TimeSpan.FromSeconds(time.Hour * 3600 + time.Minute * 60 + time.Second);
                // Only times later than now are kept. With opens at 12:00 and 20:00 and the time
                // now 15:00, only 20:00 remains.
                if (ts > today)
                {
                    dateTimes.Add(ts);
                }
            }
            if (dateTimes.Count > 0)
            {
                dateTimes.Sort();
                tsOut = dateTimes[0];
            }
            else
            {
                // When every open time has passed, the first entry (not necessarily the earliest)
                // moves to tomorrow. 12:00 becomes 36:00.
                ECsvTime time = times[0];
                TimeSpan ts = TimeSpan.FromSeconds(time.Hour * 3600 + time.Minute * 60 + time.Second);
                tsOut = TimeSpan.FromHours(24) + ts;
            }

            // The push fires ten minutes before the open, so 20:00 becomes 19:50.
            tsOut = tsOut - TimeSpan.FromMinutes(10);
        }

        return true;
    }

    private void _UpdateTime()
    {
        DateTime origin = DateTime.Parse("01/01/1970");
        // Today's local midnight as a UTC offset from the epoch; adding a time-of-day offset from
        // _GetNearFunctionTime gives an absolute time.
        DateTime today = TimeZone.CurrentTimeZone.ToUniversalTime(DateTime.Today);

        TimeSpan t1970 = today - origin;

        // The array position is the push index: 18 maps to 0, 17 to 1, and 501 to 2.
        uint[] funcArr = new uint[]{18, 17, 501};
        for (int i = 0, icnt = funcArr.Length; i < icnt; i++)
        {
            TimeSpan nextOpenTime;
            if (_GetNearFunctionTime(funcArr[i], out nextOpenTime))
            {
                TimeSpan ts1970 = t1970 + nextOpenTime;
                _MakePush(i, (long)ts1970.TotalSeconds);
            }
        }

        TimeSpan curTimeFrom1970 = _TimeFrom1970();
        // Next midnight plus one day and 10 hours. At 15:00 this is 9 + 24 + 10 = 43 hours ahead,
        // which is 10:00 on the day after tomorrow.
        TimeSpan ts = curTimeFrom1970 + (TimeSpan.FromHours(24) - DateTime.Now.TimeOfDay + TimeSpan.FromDays(1) + TimeSpan.FromHours(10));
        _MakePush(3, (long)ts.TotalSeconds);
    }

    private void _OnPush(byte[] msg)
    {
        long curTimeFrom1970 = (long)_TimeFrom1970().TotalSeconds;
        SoulProtocol.PushMsg rsp = ProtobufNet.Deserialize<SoulProtocol.PushMsg>(msg);

        foreach (SoulProtocol.PushMsg.PushSingleMsg p in rsp.push)
        {
            // A value of -1 skips the entry. Other negative values are clamped to 0, so the push
            // fires at the current time.
            if (p.time == -1)
            {
                continue;
            }

            if (p.time < 0) p.time = 0;

            if (p.time < 0)
                continue;
            {
                long time1970 = curTimeFrom1970 + p.time;
                _MakePush(p.index, time1970);
            }
        }
    }

    private void _MakePush(int index, long t)
    {
        TimeSpan ts = TimeSpan.FromSeconds(t);
        // The time is stored as a string in milliseconds, so 1000 seconds is written as "1000000".
        LPhoneUtil.SetSharedPreferences("time" + index, ts.TotalMilliseconds.ToString());
        LPhoneUtil.SetSharedPreferences("desc" + index, LSingleton<MCsv>.Instance.Str("pdesc" + index));
    }
}
