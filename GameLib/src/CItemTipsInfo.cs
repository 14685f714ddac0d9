using System;
using UnityEngine;

// Entries of the CItemTips notice queues.

/// <summary>
/// Items got; equal ids are merged by adding m_itemNum.
/// </summary>
public class ItemInfo
{
	public uint m_itemID;
	public uint m_itemNum;

	public ItemInfo(uint itemID, uint itemNum)
	{
		m_itemID = itemID;
		m_itemNum = itemNum;
	}
}

/// <summary>
/// Combat power change shown as one jump from m_prev to m_current.
/// </summary>
public class CombatInfo
{
	public int m_prev;
	public int m_current;
	public bool m_justStart = true;

	public CombatInfo(int prev, int current)
	{
		m_prev = prev;
		m_current = current;
	}
}

/// <summary>
/// An equipment goal reached (forge, star-up, refine or unban level).
/// </summary>
public class EquipTargetInfo
{
	public MUpAblity.UpAblityType mType;
	public UInt32 mLevel;

	public EquipTargetInfo(MUpAblity.UpAblityType type, UInt32 level)
	{
		mType = type;
		mLevel = level;
	}
}

/// <summary>
/// A fame hall honour changed hands: who held it before (oldId, oldNick), who holds it now and
/// the honour (fame hall table id).
/// </summary>
public class FameHallInfo
{
	public uint oldId;
	public string oldNick;
	public uint nowId;
	public string nowNick;
	public UInt32 honorId;

	public FameHallInfo(uint lastId, string lastNick, uint nowId, string nowNick, UInt32 typeId)
	{
		this.oldId = lastId;
		this.oldNick = lastNick;
		this.nowId = nowId;
		this.nowNick = nowNick;
		this.honorId = typeId;
	}
}

/// <summary>
/// A function (activity) that just became available.
/// </summary>
public class ActivityInfo
{
	public EFunction activityType;

	public ActivityInfo(EFunction type)
	{
		activityType = type;
	}
}

/// <summary>
/// A duel notice: Ask (we asked, waiting) or Answer (someone asked us). m_time is the end of the
/// 30 second wait on the realtimeSinceStartup clock.
/// </summary>
public class ChallengeInfo
{
	public enum Type
	{
		Ask,
		Answer,
	}

	public Type m_type;
	public int m_time;

	public ChallengeInfo(Type type)
	{
		m_type = type;
		m_time = (int)Time.realtimeSinceStartup + 30;
	}
}
