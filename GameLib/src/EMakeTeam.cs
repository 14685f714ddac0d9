/// <summary>
/// 组队相关
/// </summary>
public class EMakeTeam
{
	/// <summary>
	/// 组队的几种状态
	/// </summary>
	public enum TeamState
	{
		/// <summary>
		/// 已在队伍中
		/// </summary>
		HaveInTeam = 1,
		/// <summary>
		/// 创建队伍成功
		/// </summary>
		CreateTeamSucced,
		/// <summary>
		/// 猎魔活动未开启
		/// </summary>
		HuntNotOpen,
		/// <summary>
		/// 惩戒之间未开启
		/// </summary>
		PurNotOpen,
		/// <summary>
		/// 没有次数
		/// </summary>
		HasNoCount,
		/// <summary>
		/// 队伍不存在
		/// </summary>
		HasNoTeam,
		/// <summary>
		/// 没有队伍空间了
		/// </summary>
		TeamHasNoSpace,
		/// <summary>
		/// 猎魔进行中
		/// </summary>
		HuntHasJoin,
		/// <summary>
		/// 加入队伍成功
		/// </summary>
		JoinTeamSucced,
		/// <summary>
		/// 先队伍里的人在惩戒之间进行中或未开启
		/// </summary>
		PurCanotToHit,
		/// <summary>
		/// 不在队伍里
		/// </summary>
		NotInTeam,
		/// <summary>
		/// 不是队长不能执行某些操作十如邀请，提出队员
		/// </summary>
		NotIsLeader,
		/// <summary>
		/// 移出成员成功
		/// </summary>
		RemoveMemberSucced,
		/// <summary>
		/// 玩家退出游戏
		/// </summary>
		PlayerExitGame,
        /// <summary>
        /// 队伍时间到被解散
        /// </summary>
        DismissByTime,
        /// <summary>
        /// 队伍职业不同
        /// </summary>
        GWDiffTeam,
	}

	/// <summary>
	/// 队伍的类型
	/// </summary>
	public enum TeamType
	{
		/// <summary>
		/// 中立的
		/// </summary>
		None = 0,
		/// <summary>
		/// 猎魔
		/// </summary>
		Huntdevil,
		/// <summary>
		/// 惩戒之间
		/// </summary>
		Purgatory,
        /// <summary>
        /// 公会战
        /// </summary>
        Guildwar,
	}

	/// <summary>
	/// 显示可以组队的威类型
	/// </summary>
	public static EMakeTeam.TeamType[] ShowTeamTypes = {EMakeTeam.TeamType.Huntdevil, EMakeTeam.TeamType.Purgatory, EMakeTeam.TeamType.Guildwar };      

	/// <summary>
	/// 队伍界面的标签
	/// </summary>
	public enum TeamTabType
	{
		/// <summary>
		/// 附近的队伍
		/// </summary>
		NearbyTeam = 0,
		/// <summary>
		/// 附近的玩家
		/// </summary>
		NearbyPlayer,
		/// <summary>
		/// 我的队伍
		/// </summary>
		MainTeam
	}
}
