using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// World boss (猎天备战) state: the bosses the role can hit with their hit counts, each boss's
/// ranking, the role's own hit and rank, and the countdown to the next change. CHunter fills it
/// from the PHunterBoss* messages.
/// </summary>
public class MHunter : LSingleton<MHunter>
{
	/// <summary>
	/// Hunter table boss_type; the value picks the boss name font.
	/// </summary>
	public enum HunterBossType
	{
		None = 0,
	}

	/// <summary>
	/// One ranked hitter of a boss: actor (role) id, name, level and hit time (unix seconds).
	/// </summary>
	public class ActorInfo
	{
		public uint mActor;
		public string mName = "";
		public uint mLevel;
		public uint mHunter_time;
	}

	/// 活动状态
	public HunterBossState State = HunterBossState.None;
	/// 我打的boss(Hunter表id, 0为未打)
	public uint MyHit = 0;
	/// 我的排名
	public uint MyRank = 0;
	/// 可打的boss(Hunter表id -> 已打次数)
	public Dictionary<uint, uint> mHunters = new Dictionary<uint, uint>();
	/// 冷却中仍显示的boss(0为无)
	public uint mContHit = 0;
	/// 每个boss的排名(Hunter表id -> 名次 -> 玩家)
	public Dictionary<uint, Dictionary<uint, ActorInfo>> mRanks = new Dictionary<uint, Dictionary<uint, ActorInfo>>();

	// boss_type 1, 2, 3... take these fonts in turn; other values the first.
	private static readonly int[] BossNameFonts = { 11102315, 11101715, 11101815, 11101015 };

	private float mEndTime = 0f;
	private uint mNextTime = 0;

	/// <summary>
	/// Seconds until the boss starts (or, while it runs, until it ends). Setting it starts the
	/// countdown that DownTime advances.
	/// </summary>
	public uint NextTime
	{
		get { return mNextTime; }
		set
		{
			mNextTime = value;
			mEndTime = Time.realtimeSinceStartup + value;
		}
	}

	/// <summary>
	/// Brings NextTime up to the real time passed since it was set; stops at 0.
	/// </summary>
	public void DownTime()
	{
		float left = mEndTime - Time.realtimeSinceStartup;
		mNextTime = left > 0f ? (uint)Mathf.CeilToInt(left) : 0u;
	}

	public ICollection<uint> MyHunters()
	{
		return mHunters.Keys;
	}

	public bool IsMyHunter(uint hunterId)
	{
		return mHunters.ContainsKey(hunterId);
	}

	public uint ContHitHunter()
	{
		return mContHit;
	}

	/// <summary>
	/// The boss hit while on cooldown (0 for none).
	/// </summary>
	public void SetContHit(uint hunterId)
	{
		mContHit = hunterId;
	}

	/// <summary>
	/// Files one boss the role can hit: its hit count and its ranking (rank -> hitter).
	/// </summary>
	public void SetHunter(uint hunterId, uint num, Dictionary<uint, ActorInfo> rank)
	{
		mHunters[hunterId] = num;
		mRanks[hunterId] = rank ?? new Dictionary<uint, ActorInfo>();
	}

	/// <summary>
	/// How often the boss was hit; 0 for an unknown boss.
	/// </summary>
	public uint HunterNum(uint hunterId)
	{
		uint num = 0;
		mHunters.TryGetValue(hunterId, out num);
		return num;
	}

	/// <summary>
	/// Ranking of a boss keyed by rank (1 is first); empty when none is known.
	/// </summary>
	public Dictionary<uint, ActorInfo> HunterRank(uint hunterId)
	{
		Dictionary<uint, ActorInfo> rank = null;
		if (!mRanks.TryGetValue(hunterId, out rank))
		{
			rank = new Dictionary<uint, ActorInfo>();
			mRanks[hunterId] = rank;
		}
		return rank;
	}

	/// <summary>
	/// The first-ranked hitter of a boss, or null.
	/// </summary>
	public ActorInfo FirstHunterActor(uint hunterId)
	{
		ActorInfo info = null;
		HunterRank(hunterId).TryGetValue(1, out info);
		return info;
	}

	public int GetBossNameFontID(HunterBossType type)
	{
		int i = (int)type - 1;
		if (i < 0 || i >= BossNameFonts.Length)
			i = 0;
		return BossNameFonts[i];
	}

	public void Clear()
	{
		State = HunterBossState.None;
		MyHit = 0;
		MyRank = 0;
		mContHit = 0;
		mHunters.Clear();
		mRanks.Clear();
		NextTime = 0;
	}
}
