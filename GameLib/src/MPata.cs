using System.Collections.Generic;
using SoulProtocol;

/// <summary>
/// Tower (星链迷阵) state: the role's floors, rank, yesterday's reward, the floor being
/// challenged and per-floor records. CPata fills it. Floors start at 1; -1 means "none".
/// </summary>
public class MPata : LSingleton<MPata>
{
	/// <summary>
	/// Records of one floor: the role's best time (seconds, 0 = not passed) and the names of the
	/// first and the fastest player ("..." when nobody).
	/// </summary>
	public class LevelInfo
	{
		public double SelfTime;
		public string FirstPlayer;
		public string FastPlayer;

		public LevelInfo(PataLevelInfoMsg msg)
		{
			SelfTime = msg.self_time;
			FirstPlayer = string.IsNullOrEmpty(msg.first_player) ? "..." : msg.first_player;
			FastPlayer = string.IsNullOrEmpty(msg.fast_player) ? "..." : msg.fast_player;
		}
	}

	public float PassTime = 0f;			/// 最高层通关时间
	public int CurLevel = 1;			/// 可挑战的最高层
	public int MaxLevel = -1;			/// 塔的最高层
	public int MyRank = 0;				/// 排名(0为未上榜)
	public int DayHightest = -1;		/// 今日最高层
	public int YtdHightest = -1;		/// 昨日最高层
	public bool YtdGot = false;			/// 昨日奖励已领
	public int ChallengeLevel = -1;		/// 选中/正在挑战的层
	public int EnterLevel = -1;			/// 进入时的层
	public uint RankRewardCsvId = 0;	/// 排名奖励表id
	/// 已领取的目标奖励层
	public List<int> TargetRewards = new List<int>();
	/// 层 -> 记录
	public Dictionary<int, LevelInfo> Levels = new Dictionary<int, LevelInfo>();
}
