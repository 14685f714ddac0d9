/*
 * Holds VIP data in public fields that other code fills and reads: levels, experience, total,
 * reward maps and badge data, plus privilege ids. Clear sets level, real level, exp and total to
 * zero and empties mReward. It leaves mNextExp, mShowReward, mMaxLv, mInit, mShowTaste and the
 * badge fields unchanged.
 */
using UnityEngine;
using System.Collections.Generic;
public class MVip : LSingleton<MVip>
{
    //------------------恶搞数据,测试是否是测试服务器---------
    public bool IsCanTestVip = false;
    public uint testTime = 0;
    //------------------恶搞数据,测试是否是测试服务器---------

    public enum VIP_PRIVILEGE {
		/// <summary>
		/// Ids are explicit and not contiguous, so values must match these numbers rather than the
		/// enum order.
		/// </summary>
		GS_MAX = 1,			//极限挑战掉落次数
		TRAIN = 2,			//扫荡
		PACK_MAX = 3,		//包裹上限
		PRACTISE_MAX = 4,	//历练挑战次数
		PRACTISE_MULTI = 5,	//历练双倍
		QUALIFY_SCORE_RATE = 6,		//竞技场胜负场变化
		STATE_EXP_RATE = 7,	//经验
		STAGE_GOLD_RATE = 8, //擂台赚金币
		QUALIFY_CD_FREE = 9,	//竞技场无cd
		FRIEND_MAX = 11,		//好友上限
		TRAIN_MAX = 15,			//扫荡购买次数
		
	}

	public uint mLv = 0;
	public uint mRealLv = 0;
	public uint mExp = 0;
	public uint mNextExp = 0;
	public uint mTotal = 0;

	public class Reward
	{
		public uint id = 0;
		public uint num = 0;
	}

	public class Detail
	{
		public List<Reward> reward1 = new List<Reward>();
		public List<Reward> reward2 = new List<Reward>();
		public List<Reward> reward4 = new List<Reward>();
	}

	public Dictionary<uint, uint> mReward = new Dictionary<uint, uint>();
	public Dictionary<uint, Detail> mShowReward = null;
	public uint mMaxLv = 0;
	public bool mInit = false;
	public int mShowTaste = 0;

	public Dictionary<uint, uint> mBadge = null;
	public uint mBadgeLv = 0;

	public void Clear()
	{
		mLv = 0;
		mRealLv = 0;
		mExp = 0;
		mTotal = 0;
		mReward.Clear();
	}
}
