/*
 * Register hooks OnRankInfo to the board reply, and RankInfoRequest sends the request. Each reply
 * replaces all four lists and the player's four ranks at once, then tells UIInteraction to redraw.
 * The page methods only read these stored lists, so they show whatever the last reply held, or
 * empty boards before any reply arrives. Register must run before a reply comes, or the reply goes
 * unhandled.
 */
using System.Collections.Generic;
using SoulProtocol;

/// <summary>
/// 排行榜: level, power, partner and soul rankings. The whole board comes in one reply
/// (RSP_CHARTS_ROLE); the chart tab of UIInteraction reads it page by page and asks again every
/// RankRefTime seconds.
/// </summary>
public class CCharts : LSingleton<CCharts>
{
    /// <summary>
    /// Rows per page of the chart tab.
    /// </summary>
    public const int PAGE_SIZE = 8;

    /// <summary>
    /// Seconds until the board is asked for again; UIInteraction counts it down.
    /// </summary>
    public int RankRefTime = 600;

    /// <summary>
    /// The lists start empty, not null, so page counts and pages work before the first reply.
    /// </summary>
    private List<RoleRankInfo> mLevelRank = new List<RoleRankInfo>();
    private List<RoleRankInfo> mForceRank = new List<RoleRankInfo>();
    private List<RoleRankInfo> mPartnerRank = new List<RoleRankInfo>();
    private List<SoulRankInfo> mSoulRank = new List<SoulRankInfo>();
    private uint mMainLevelRank = 0;
    private uint mMainForceRank = 0;
    private uint mMainPartnerRank = 0;
    private uint mMainSoulRank = 0;

    public void Register()
    {
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_CHARTS_ROLE, OnRankInfo);
    }

    public void RankInfoRequest()
    {
        // The countdown restarts at each request, so the next request comes 600 seconds after this
        // one.
        RankRefTime = 600;
        LSingleton<CGateServer>.Instance.Request(null, SMsgDefine.MSG_CHARTS_REQUEST_ID);
    }

    public void OnRankInfo(byte[] msgByte)
    {
        ChartsRoleMsg msg = ProtobufNet.Deserialize<ChartsRoleMsg>(msgByte);
        // A reply that fails to decode leaves the previous board and ranks in place.
        if (msg == null)
            return;
        mLevelRank = msg.level_list;
        mForceRank = msg.force_list;
        mPartnerRank = msg.partner_list;
        mSoulRank = msg.soul_list;
        mMainLevelRank = msg.level_rank;
        mMainForceRank = msg.force_rank;
        mMainPartnerRank = msg.partner_rank;
        mMainSoulRank = msg.soul_rank;

        // UIInteraction is told only after every field has been replaced, so a redraw never mixes
        // an old board with new ranks.
        CYDATO.UISingleton<UIInteraction>.Instance.NeedRefreshRank();
    }

    #region 我的排名 (0 = not ranked)
    public uint GetMainLevelRank() { return mMainLevelRank; }
    public uint GetMainForceRank() { return mMainForceRank; }
    public uint GetMainPartnerRank() { return mMainPartnerRank; }
    public uint GetMainSoulRank() { return mMainSoulRank; }
    #endregion

    #region 页数
    public int LevelRankPageMax() { return PageMax(mLevelRank.Count); }
    public int ForceRankPageMax() { return PageMax(mForceRank.Count); }
    public int PartnerRankPageMax() { return PageMax(mPartnerRank.Count); }
    public int SoulRankPageMax() { return PageMax(mSoulRank.Count); }

    /// <summary>
    /// A type opens on the page holding the player's own rank, or on page 1.
    /// </summary>
    public int GetLevelInitPage() { return InitPage(mMainLevelRank, LevelRankPageMax()); }
    public int GetForceInitPage() { return InitPage(mMainForceRank, ForceRankPageMax()); }
    public int GetPartnerInitPage() { return InitPage(mMainPartnerRank, PartnerRankPageMax()); }
    public int GetSoulInitPage() { return InitPage(mMainSoulRank, SoulRankPageMax()); }

    private static int PageMax(int count)
    {
        // A count rounds up to whole pages. For example, 17 rows give (17 + 7) / 8 = 3 pages. An
        // empty board still counts as 1 page, so the tab always has a page to show.
        return count <= 0 ? 1 : (count + PAGE_SIZE - 1) / PAGE_SIZE;
    }

    private static int InitPage(uint rank, int pageMax)
    {
        if (rank == 0)
            return 1;
        // Rank 8 falls on page (7 / 8) + 1 = 1, and rank 9 on (8 / 8) + 1 = 2. A rank whose page
        // lies beyond the last page opens on page 1 instead.
        int page = ((int)rank - 1) / PAGE_SIZE + 1;
        return page > pageMax ? 1 : page;
    }
    #endregion

    #region 某页 (1-based)
    public List<RoleRankInfo> GetLevelRank(int page) { return Page(mLevelRank, page); }
    public List<RoleRankInfo> GetForceRank(int page) { return Page(mForceRank, page); }
    public List<RoleRankInfo> GetPartnerRank(int page) { return Page(mPartnerRank, page); }
    public List<SoulRankInfo> GetSoulRank(int page) { return Page(mSoulRank, page); }

    private static List<T> Page<T>(List<T> list, int page)
    {
        List<T> ret = new List<T>();
        if (list == null)
            return ret;
        // Page 2 starts at index 8 and takes indexes 8 to 15. Page 0 or below gives a negative
        // start, which the i >= 0 test stops at once. Both those pages and pages past the end
        // return an empty list.
        int start = (page - 1) * PAGE_SIZE;
        for (int i = start; i >= 0 && i < list.Count && i < start + PAGE_SIZE; i++)
        {
            ret.Add(list[i]);
        }
        return ret;
    }
    #endregion
}
