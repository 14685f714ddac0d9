using System.Collections.Generic;
using SoulProtocol;

/// <summary>
/// Arena (净界祈福) state: the role's rank, challenge counts and cooldown, the challengers, the
/// charts, logs, exchange counts, credit and the points ranking. CQualifying fills it.
/// </summary>
public class MQualifying : LSingleton<MQualifying>
{
	/// <summary>
	/// One line of the arena-wide log: who beat whom for which rank (time in unix seconds).
	/// </summary>
	public class GlobalLog
	{
		public uint time;
		public string winner;
		public string loser;
		public uint rank;
	}

	public uint mRank = 0;			/// 排名
	public uint mCount = 0;			/// 已挑战次数
	public uint mCountMax = 0;		/// 挑战次数上限
	public uint mCountBuy = 0;		/// 已购买次数
	public uint mCountBuyMax = 0;	/// 购买次数上限
	public uint mCDFree = 0;		/// 1为无冷却
	public uint mCanRefresh = 1;	/// 1为可刷新对手
	public uint mColdDown = 0;		/// 冷却秒数(自mColdDownTick起)
	public long mColdDownTick = 0;	/// 收到冷却时的LUtil.GetTime()

	public uint mCurCredit = 0;		/// 当前积分
	public uint mMaxCredit = 0;		/// 积分上限

	/// 可挑战的对手(按排名)
	public List<EChallenger> mChallengers = new List<EChallenger>();
	/// 排行榜(名次 -> 玩家)
	public Dictionary<uint, EChallenger> mCharts = new Dictionary<uint, EChallenger>();
	/// 全服战报; null直到收到竞技场信息
	public List<GlobalLog> mGlobalLogs = null;
	/// 自己的战报
	public List<EQualifyingLog> mLogs = new List<EQualifyingLog>();
	/// 兑换次数(兑换id -> 次数)
	public Dictionary<uint, uint> mExchangeInfo = new Dictionary<uint, uint>();
	/// 段位表(按上限排序), 首次使用时生成
	public List<ECsvMilitaryExploits> mSegment = null;

	/// 积分排行(名次 -> 玩家)及其时间戳
	public Dictionary<uint, PointInfoMsg.Info> mPointRankInfo = new Dictionary<uint, PointInfoMsg.Info>();
	public uint mLastPointInfoTime = 0;
	public int mMyPoint = 0;
	public int mMyPointRank = 0;
	public int mLastPoint = 0;
	public int mLastPointRank = 0;

	/// <summary>
	/// The points-ranking entry at the rank, or null.
	/// </summary>
	public PointInfoMsg.Info GetPointInfo(uint rank)
	{
		PointInfoMsg.Info info = null;
		mPointRankInfo.TryGetValue(rank, out info);
		return info;
	}
}
