using System.Collections.Generic;

/// <summary>
/// Hero souls (侍魂): the soul package, summon (reel) level and mask, combination progress, the
/// soul market stock, chapter souls and the advance-stage limits. CHerosoul fills it.
/// </summary>
public class MHerosoul : LSingleton<MHerosoul>
{
	/// <summary>
	/// Summon kinds: 1 common (common tickets), 2 mind (mind tickets).
	/// </summary>
	public enum ReelType
	{
		Common = 1,
		Mind = 2,
	}

	/// 侍魂栏上限
	public static int mMaxSoulCount = 50;

	/// 侍魂背包(位置 -> 侍魂)
	public Dictionary<int, Soul> mSoulPackage = new Dictionary<int, Soul>();
	/// 召唤等级/经验
	public int ReelLevel = 0;
	public int ReelExp = 0;
	/// 召唤表掩码: 召唤表id = mReelMask * 10 + 召唤类型
	public int mReelMask = 0;
	/// 组合进度, 按难度(1..4)存于 difficulty-1: 组合id -> 已激活的侍魂
	public Dictionary<int, List<int>>[] mCombines = new Dictionary<int, List<int>>[4];
	/// 商城剩余数量(商城id -> 剩余)
	public Dictionary<int, int> mMarketItems = new Dictionary<int, int>();
	/// 已知的宿命侍魂, 按星级(1..5)存于 star-1: 侍魂id -> 是否获得
	public Dictionary<int, bool>[] mAllSoulRecord = null;
	/// 视需求界面: 星级页 -> 页码 -> 侍魂位置
	public Dictionary<int, Dictionary<int, List<int>>> mViewSouls = null;
	public Dictionary<int, int> mViewPage = null;
	/// 章节涉魂
	public List<uint> mChapterSoulShow = new List<uint>();
	public List<uint> mChapterSoulBuy = new List<uint>();
	public List<uint> mChapterSoulHaveBuy = new List<uint>();
	/// 进阶: 阶 -> 需要的侍魂(伙伴)等级; 最高阶
	public Dictionary<uint, uint> mSoulStageLv = new Dictionary<uint, uint>();
	public uint mSoulStageMax = 0;

	/// <summary>
	/// Builds the advance-stage limits: stages 1..10, stage s needs partner level (s - 1) * 10, so
	/// the first stage, which every soul starts at, needs none.
	/// </summary>
	public void InitConfig()
	{
		mSoulStageLv.Clear();
		mSoulStageMax = 10;
		for (uint s = 1; s <= mSoulStageMax; s++)
		{
			mSoulStageLv[s] = (s - 1) * 10;
		}
	}

	/// <summary>
	/// Highest stage a soul may reach with the given partner level (0 if none).
	/// </summary>
	public uint GetStageMax(uint level)
	{
		uint max = 0;
		foreach (KeyValuePair<uint, uint> kv in mSoulStageLv)
		{
			if (kv.Value <= level && kv.Key > max)
				max = kv.Key;
		}
		return max;
	}

	/// <summary>
	/// The stage after the given one, at most mSoulStageMax.
	/// </summary>
	public uint GetNextStage(uint stage)
	{
		return stage < mSoulStageMax ? stage + 1 : mSoulStageMax;
	}

	/// <summary>
	/// Ticket cost of one summon of the type, from the SoulReel row mReelMask * 10 + type;
	/// 0 without a row.
	/// </summary>
	public int GetCost(ReelType type)
	{
		ECsvSoulReel reel = null;
		if (!LSingleton<MCsv>.Instance.TryGetValue<ECsvSoulReel>((uint)(mReelMask * 10 + (int)type), out reel) || reel == null)
			return 0;
		return reel.cost;
	}
}
