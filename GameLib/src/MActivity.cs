/*
 * Keeps the client's per-activity item states and turns item-effect table rows into reward totals.
 * InitActivityInfo rebuilds the nested map (activity id, then item index, then state) from a
 * server init message. RefreshOneActivityState patches single entries in that map, and Activies
 * hands out the same map. GetRewardList reads an ECsvItemEffect row and maps fixed reward keys and
 * item ids to amounts, either into a new dictionary or added onto one the caller passes in.
 * FetchUpdateContent reads a text file through FileList and is separate from the rest.
 */
using UnityEngine;
using System.Collections.Generic;
using SoulProtocol;

public class MActivity : LSingleton<MActivity>
{


    /// <summary>
    /// Outer key is the activity id and inner key the item index within it; InitActivityInfo must
    /// run before RefreshOneActivityState can change anything.
    /// </summary>
    private Dictionary<int, Dictionary<int, EActivityShowState>> activitys = new Dictionary<int, Dictionary<int, EActivityShowState>>();
    /// <summary>
    /// Fixed keys under which GetRewardList stores the currency-style fields of an ECsvItemEffect
    /// row, in the same dictionary that also holds item ids.
    /// </summary>
    const uint gold = 1300600000;
    const uint exp = 1300600001;
    const uint integral = 1300800001;
    public const uint achievement = 1901601001;
    const uint diamond = 1300600007;
    const string updateContent = "UpdateContent.txt";

    public uint flashSaleStartTime = 0;
    public uint flashSaleLastTime = 0;

    /// <summary>
    /// 取得更新内容
    /// </summary>
    /// <returns></returns>
    public string FetchUpdateContent()
    {
        byte[] bytes = null;
        if (FileList.QueryCSV(updateContent, out bytes))
        {
            return LUtil.IO.ReadByteFile(bytes);
        }
        // Returns an empty string when FileList does not find the file.
        return "";
    }

    /// <summary>
    /// 初始化所有活动信息
    /// </summary>
    /// <param name="msg"></param>
    public void InitActivityInfo(OnActInitMsg msg)
    {
		// Everything from an earlier init is dropped, so the map holds only what this message
		// lists.
		activitys.Clear();
        if (msg.act != null)
        {
            foreach (SoulProtocol.PAct act in msg.act)
            {
                // Outside official builds, activities 23 and 8 are left out, so later refreshes
                // for them are ignored as well.
                if (!SConfig.IsOfficial)
                {
                    if (act.id == 23 || act.id == 8)
                        continue;
                }
					
				// A repeated act.id merges its items into the existing inner map, and an activity
				// with a null item list still gets an empty entry.
				if(!activitys.ContainsKey(act.id))
					activitys[act.id] = new Dictionary<int, EActivityShowState>();
                if (act.item != null)
                {
                    foreach (SoulProtocol.PActOne one in act.item)
                    {
                        // For a repeated index, the last state in the message wins.
                        activitys[act.id][one.index] = (EActivityShowState)one.state;
                    }
                }
				
            }
        }
    }


    /// <summary>
    /// 刷新某一条活动的状态
    /// </summary>
    /// <param name="id"></param>
    /// <param name="index"></param>
    /// <param name="state"></param>
    public void RefreshOneActivityState(int id, int index, EActivityShowState state)
    {
        // Ids of 100 or more are ignored, as are ids never seen in InitActivityInfo.
        Dictionary<int, EActivityShowState> one;
        if (id < 100 && activitys.TryGetValue(id, out one))
            one[index] = state;
    }

    /// <summary>
    /// Returns the live map, not a copy: edits by callers change the stored states, and the next
    /// InitActivityInfo clears what they see.
    /// </summary>
    public Dictionary<int, Dictionary<int, EActivityShowState>> Activies
    {
        get { return activitys; }
    }

    /// <summary>
    /// 取得活动奖励列表
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public Dictionary<uint, int> GetRewardList(uint id)
    {
        // Always returns a fresh dictionary, which is empty when the row is missing.
        Dictionary<uint, int> v = new Dictionary<uint, int>();

        ECsvItemEffect csv = LSingleton<MCsv>.Instance.Get<ECsvItemEffect>(id);
        if (csv == null)
        {
            LUtil.LogError("ECsvItemEffect value is null " + id);
            return v;
        }
        if (csv.gold != null)
        {
            // Only the first element of each currency array is used.
            v[gold] = (int)csv.gold[0];
        }
        if (csv.exp != null)
        {
            v[exp] = (int)csv.exp[0];
        }
        if (csv.achievement != null)
        {
            v[achievement] = (int)csv.achievement[0];
        }
        if (csv.integral != null)
        {
            v[integral] = (int)csv.integral[0];
        }
        if (csv.diamond != null)
        {
            v[diamond] = (int)csv.diamond[0];
        }

        // Entries that share an Id are summed: two items with Id 5 and Num 2 and 3 give v[5] = 5.
        // An item Id equal to one of the fixed keys adds onto that currency amount.
        if (csv.items != null)
        {
            foreach (ECsvWItems items in csv.items)
            {
                int value = 0;
                if (v.TryGetValue((uint)items.Id, out value))
                {
                    value += items.Num;
                }
                else
                {
                    value = items.Num;
                }
                v[(uint)items.Id] = value;
            }
        }
        return v;
    }

    /// <summary>
    /// 取得活动奖励列表
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public Dictionary<uint, int> GetRewardList(uint id,Dictionary<uint,int> ret)
    {
        // Adds onto ret in place and returns that same object; a missing row leaves ret unchanged.
        ECsvItemEffect csv = LSingleton<MCsv>.Instance.Get<ECsvItemEffect>(id);
        if (csv == null)
        {
            LUtil.LogError("ECsvItemEffect value is null " + id);
            return ret;
        }
        if (csv.gold != null)
        {
            int value = 0;
            // TryGetValue leaves value at 0 when the key is absent, so a new key starts from zero;
            // for example, ret[gold] = 50 with gold[0] = 20 gives 70.
            ret.TryGetValue(gold,out value);
            value+=(int)csv.gold[0];
            ret[gold] = value;
        }
        if (csv.exp != null)
        {
            int value = 0;
            ret.TryGetValue(exp, out value);
            value+=(int)csv.exp[0];
            ret[exp] = value;
        }
        if (csv.achievement != null)
        {
            int value = 0;
            ret.TryGetValue(achievement, out value);
            value+=(int)csv.achievement[0];
            ret[achievement] = value;
        }
        if (csv.integral != null)
        {
            int value = 0;
            ret.TryGetValue(integral, out value);
            value+=(int)csv.integral[0];
            ret[integral] = value;
        }
        if (csv.diamond != null)
        {
            int value = 0;
            ret.TryGetValue(diamond, out value);
            value+=(int)csv.diamond[0];
            ret[diamond] = value;
        }

        if (csv.items != null)
        {
            foreach (ECsvWItems items in csv.items)
            {
                int value = 0;
                if (ret.TryGetValue((uint)items.Id, out value))
                {
                    value += items.Num;
                }
                else
                {
                    value = items.Num;
                }
                ret[(uint)items.Id] = value;
            }
        }
        return ret;
    }

    public int lastInitJumpOnEnter = 0;
}
