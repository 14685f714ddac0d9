using System.Collections.Generic;

/// <summary>
/// Weekly (star-soul) tasks: counters from the server, the exchange shop and the task of each
/// week day. CDailyTask fills the counters and m_ExchangeItems, then SetDailyExchangeItem builds
/// the lists the windows read.
/// </summary>
public class MDailyTask_Week : LSingleton<MDailyTask_Week>
{
	public uint m_Times = 0;			/// 总次数
	public uint m_LeftTimes = 0;		/// 剩余次数
	public uint m_Medal = 0;			/// 勋章
	public uint m_LastLoginDay = 0;		/// 本周已登录天数
	public uint m_Weeks = 0;			/// 开服周数
	public uint m_day_ex = 0;			/// 本周第几天(1..7)
	/// <summary>
	/// Exchange shop from the server: entries separated by ';', each "head,itemId,itemNum,cost".
	/// </summary>
	public string m_ExchangeItems = "";

	/// 兑换商品(序号1.. -> 商品)
	public Dictionary<uint, EDailyTask_ExchangeItem> m_DailyTask_ExchangeItem = new Dictionary<uint, EDailyTask_ExchangeItem>();
	/// 每天的任务(星期1..7)
	public Dictionary<uint, EDailyTask_Week> m_DailyTask_Week = new Dictionary<uint, EDailyTask_Week>();
	public Dictionary<uint, ECsvTask> m_DailyTask_List = new Dictionary<uint, ECsvTask>();

	/// <summary>
	/// Rebuilds the exchange items from m_ExchangeItems and the day tasks from the Weeklytasks
	/// table (row id = m_Weeks * 10 + day).
	/// </summary>
	public void SetDailyExchangeItem()
	{
		m_DailyTask_ExchangeItem.Clear();
		uint index = 1;
		string[] entries = (m_ExchangeItems ?? "").Split(';');
		foreach (string entry in entries)
		{
			string[] v = entry.Split(',');
			uint head, itemId, itemNum, cost;
			if (v.Length < 4 || !uint.TryParse(v[0], out head) || !uint.TryParse(v[1], out itemId)
				|| !uint.TryParse(v[2], out itemNum) || !uint.TryParse(v[3], out cost))
				continue;
			m_DailyTask_ExchangeItem[index++] = new EDailyTask_ExchangeItem(itemId, itemNum, cost, head);
		}

		m_DailyTask_Week.Clear();
		m_DailyTask_List.Clear();
		for (uint day = 1; day < 8; day++)
		{
			ECsvWeeklytasks week = null;
			if (!LSingleton<MCsv>.Instance.TryGetValue<ECsvWeeklytasks>(m_Weeks * 10 + day, out week) || week == null)
				continue;
			ECsvTask task = null;
			if (!LSingleton<MCsv>.Instance.TryGetValue<ECsvTask>(week.TaskId, out task) || task == null)
				continue;
			m_DailyTask_Week[day] = new EDailyTask_Week(day, week.TaskId, week.Difficulty);
			m_DailyTask_List[day] = task;
		}
	}

	public bool IsExitTaskList()
	{
		return m_DailyTask_List.Count > 0;
	}

	/// <summary>
	/// True when the task is one of this week's day tasks.
	/// </summary>
	public bool IsExitTask(int taskId)
	{
		foreach (EDailyTask_Week week in m_DailyTask_Week.Values)
		{
			if (week.m_taskID == (uint)taskId)
				return true;
		}
		return false;
	}
}
