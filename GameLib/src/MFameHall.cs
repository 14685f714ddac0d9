using System.Collections.Generic;
using SoulProtocol;

/// <summary>
/// Fame hall (名人堂): the holders per honour, the honour list of each class, the role's own
/// honours, today's worships and the honour chosen per class. CFameHall fills it.
/// </summary>
public class MFameHall : LSingleton<MFameHall>
{
	/// 每页人数
	public int ItemNum = 3;
	/// 每日膜拜上限
	public int mMaxWorshipTimes = 3;
	/// 今日已膜拜次数
	public int mWorshipTimes = 0;
	/// 今日膜拜过的荣誉
	public List<uint> mWorshipPerson = new List<uint>();
	/// 自己拥有的荣誉
	public List<uint> mSelfPerson = new List<uint>();
	/// 荣誉 -> 持有者
	public Dictionary<uint, PFameHallPerson> mFameHallPerson = new Dictionary<uint, PFameHallPerson>();
	/// 荣誉类别 -> 荣誉列表
	public Dictionary<uint, List<uint>> mFameHallType = new Dictionary<uint, List<uint>>();
	/// 每类(1..3)选中的荣誉, 下标0不用
	public uint[] mCurrentHonor = new uint[4];

	/// <summary>
	/// Number of honours in the FameHall table (their ids are 1..this).
	/// </summary>
	public uint mMaxPersonNum
	{
		get
		{
			Dictionary<uint, ECsvBase> dict = LSingleton<MCsv>.Instance.GetDict<ECsvFameHall>();
			return dict == null ? 0u : (uint)dict.Count;
		}
	}

	/// <summary>
	/// Number of honours of a class known from the server.
	/// </summary>
	public int GetTypeNum(uint famehallClass)
	{
		List<uint> list = null;
		if (!mFameHallType.TryGetValue(famehallClass, out list) || list == null)
			return 0;
		return list.Count;
	}

	/// <summary>
	/// Pages of ItemNum honours for a class (at least 1).
	/// </summary>
	public int GetPageNum(uint famehallClass)
	{
		int num = GetTypeNum(famehallClass);
		return num <= 0 ? 1 : (num - 1) / ItemNum + 1;
	}
}
