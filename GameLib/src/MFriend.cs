using System.Collections.Generic;

/// <summary>
/// Friends, blacklist, attention rate and the duel challenges received. CFriend fills it; the
/// paged views (12 a page) are rebuilt by CFriend whenever they are set to null.
/// </summary>
public class MFriend : LSingleton<MFriend>
{
	/// <summary>
	/// A duel challenge someone sent us; time is Time.time when it arrived.
	/// </summary>
	public class ChallengeInfo
	{
		public uint id;
		public int level;
		public int combat;
		public string nick;
		public float time;
	}

	/// 好友数达到此值时提示
	public static int mFriendTipsNum = 0;

	public int mFriendNum = 0;			/// 好友数
	public int mFriendMax = 0;			/// 好友上限
	public int mAttentionRate = 0;		/// 关注度

	public Dictionary<uint, EPlayer> mFriendList = new Dictionary<uint, EPlayer>();
	public Dictionary<uint, EPlayer> mBlackList = new Dictionary<uint, EPlayer>();
	public Dictionary<int, List<EPlayer>> mFriendListWithPage = null;
	public Dictionary<int, List<EPlayer>> mBlackListWithPage = null;

	private List<ChallengeInfo> mChallenges = new List<ChallengeInfo>();

	public void AddChallenge(int id, int level, int combat, string nick, float time)
	{
		ChallengeInfo info = new ChallengeInfo();
		info.id = (uint)id;
		info.level = level;
		info.combat = combat;
		info.nick = nick;
		info.time = time;
		mChallenges.Add(info);
	}

	public List<ChallengeInfo> GetChallenges()
	{
		return mChallenges;
	}

	/// <summary>
	/// Null when index is out of range.
	/// </summary>
	public ChallengeInfo GetChallenge(int index)
	{
		if (index < 0 || index >= mChallenges.Count)
			return null;
		return mChallenges[index];
	}

	public void DelChallenge(ChallengeInfo info)
	{
		mChallenges.Remove(info);
	}

	public void ClearChallenge()
	{
		mChallenges.Clear();
	}
}
