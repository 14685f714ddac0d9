using System.Collections.Generic;
using SoulProtocol;

/// <summary>
/// Chat lines per channel (oldest first, at most MAX_LINES each; "all" holds every line, "world" also the horn lines), the
/// recent private talkers (newest first) and what the role said last. CChat fills it.
/// </summary>
public class MChat : LSingleton<MChat>
{
	/// 发言等级限制
	public const int LIMIT_LV = 10;
	private const int MAX_LINES = 50;
	private const int MAX_TALKERS = 20;

	public CChat.CHANNEL_TYPE LastSpeakChannel = CChat.CHANNEL_TYPE.world;
	public float LastSpeakTime = -1000f;	/// Time.time of the last line sent
	public string LastSpeakWord = "";

	/// 最近私聊的人(新的在前, 每人一条)
	public List<TalkSingleMsg> PrivateTalkers = new List<TalkSingleMsg>();

	private Dictionary<CChat.CHANNEL_TYPE, List<EChat>> mInfos = new Dictionary<CChat.CHANNEL_TYPE, List<EChat>>();

	/// <summary>
	/// Lines of a channel, oldest first (the list itself, not a copy).
	/// </summary>
	public List<EChat> GetInfos(CChat.CHANNEL_TYPE type)
	{
		List<EChat> list = null;
		if (!mInfos.TryGetValue(type, out list))
		{
			list = new List<EChat>();
			mInfos[type] = list;
		}
		return list;
	}

	/// <summary>
	/// Lines of a channel ordered by time, oldest first; lines without a time keep their place.
	/// </summary>
	public List<EChat> GetSortInfos(CChat.CHANNEL_TYPE type)
	{
		List<EChat> list = new List<EChat>(GetInfos(type));
		List<KeyValuePair<int, EChat>> indexed = new List<KeyValuePair<int, EChat>>();
		for (int i = 0; i < list.Count; i++)
			indexed.Add(new KeyValuePair<int, EChat>(i, list[i]));
		indexed.Sort((a, b) =>
		{
			if (a.Value.date != default(System.DateTime) && b.Value.date != default(System.DateTime))
			{
				int c = a.Value.date.CompareTo(b.Value.date);
				if (c != 0)
					return c;
			}
			return a.Key.CompareTo(b.Key);
		});
		list.Clear();
		foreach (KeyValuePair<int, EChat> kv in indexed)
			list.Add(kv.Value);
		return list;
	}

	/// <summary>
	/// Adds a line to its channel and to "all"; horn (fly) lines also count as world lines.
	/// </summary>
	public void Add(EChat info)
	{
		AddTo(info.type, info);
		if (info.type == CChat.CHANNEL_TYPE.fly)
			AddTo(CChat.CHANNEL_TYPE.world, info);
		if (info.type != CChat.CHANNEL_TYPE.all)
			AddTo(CChat.CHANNEL_TYPE.all, info);
	}

	private void AddTo(CChat.CHANNEL_TYPE type, EChat info)
	{
		List<EChat> list = GetInfos(type);
		list.Add(info);
		if (list.Count > MAX_LINES)
			list.RemoveAt(0);
	}

	/// <summary>
	/// Puts the sender of a private line first in PrivateTalkers (once per sender).
	/// </summary>
	public void AddPrivateTalker(TalkSingleMsg msg)
	{
		PrivateTalkers.RemoveAll(t => t.id == msg.id);
		PrivateTalkers.Insert(0, msg);
		if (PrivateTalkers.Count > MAX_TALKERS)
			PrivateTalkers.RemoveAt(PrivateTalkers.Count - 1);
	}

	/// <summary>
	/// The most recent private talker as a chat line, or null.
	/// </summary>
	public EChat GetLastTalker()
	{
		if (PrivateTalkers.Count == 0)
			return null;
		return new EChat(CChat.CHANNEL_TYPE.private_talk, PrivateTalkers[0]);
	}
}
