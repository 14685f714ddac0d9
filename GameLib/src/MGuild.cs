using System.Collections.Generic;
using SoulProtocol;

/// <summary>
/// Guild state: the role's guild (members, buildings, records), the role's own guild data, the
/// world guild list being paged, which guild building panel to open, and the guild war
/// standings and fight sides. CGuild and CGuildWar fill it.
/// </summary>
public class MGuild : LSingleton<MGuild>
{
	/// <summary>
	/// Which building panel the guild scene opens.
	/// </summary>
	public enum GuildPanelType
	{
		Main = 0,
		Castle,		//神殿
		Camp,		//阵营
		Altar,		//祭坛
		Palace,		//宫殿
	}

	private EGuild mGuildData = new EGuild();
	private EGuildRole mRoleData = new EGuildRole();

	public GuildPanelType mPanelType = GuildPanelType.Main;
	/// 创建/申请后自动进入公会
	public bool m_Autojoin = false;

	/// 世界公会列表(已加载的页)
	public List<EWorldGuild> tGuildList = new List<EWorldGuild>();
	public int curPage = 0;
	public int maxPage = 0;

	// 公会战
	public GUILD_WAR_STATE WarState = GUILD_WAR_STATE.OVER;
	public uint WarNextStateTime = 0;	/// 下一状态的时间(本地时间戳)
	public uint WarRemainTime = 0;		/// 剩余秒数
	public uint WarIndex = 0;			/// 第几届
	public uint PersonalRank = 0;
	public uint GuildRank = 0;
	public uint PersonalWinCnt = 0;
	public uint WarWinCnt = 0;			/// 本场连胜
	public MGuildWarSideInfo WarSelfInfo = new MGuildWarSideInfo();
	public MGuildWarSideInfo WarEnimyInfo = new MGuildWarSideInfo();

	public EGuild GetGuildData()
	{
		return mGuildData;
	}

	public EGuildRole GetRoleData()
	{
		return mRoleData;
	}

	public bool IsInGuild()
	{
		return mRoleData.guild_id > 0;
	}

	/// <summary>
	/// A member of the role's guild, or null.
	/// </summary>
	public EGuildMemData GetMemData(uint roleId)
	{
		EGuildMemData mem = null;
		mGuildData.dict_mem.TryGetValue(roleId, out mem);
		return mem;
	}

	/// <summary>
	/// President and vice president may invite.
	/// </summary>
	public bool CanInvite()
	{
		if (!IsInGuild() || LSingleton<MRole>.Instance.eActor == null)
			return false;
		EGuildMemData mem = GetMemData(LSingleton<MRole>.Instance.eActor.id);
		return mem != null && mem.jobs <= GUILD_JOB_TYPE.GUILD_JOB_VICE_PRESIDENT;
	}

	/// <summary>
	/// Only the president exchanges and hands out the guild war goods.
	/// </summary>
	public bool CanExchangeAlloc()
	{
		if (!IsInGuild() || LSingleton<MRole>.Instance.eActor == null)
			return false;
		EGuildMemData mem = GetMemData(LSingleton<MRole>.Instance.eActor.id);
		return mem != null && mem.jobs == GUILD_JOB_TYPE.GUILD_JOB_PRESIDENT;
	}

	/// <summary>
	/// Name of a job from "Guild_Jobs_Text" (names separated by '/', in job order).
	/// </summary>
	public string ConvertJobsString(GUILD_JOB_TYPE job)
	{
		string[] names = LSingleton<MCsv>.Instance.Str("Guild_Jobs_Text").Split('/');
		int i = (int)job;
		return i >= 0 && i < names.Length ? names[i] : "";
	}

	/// <summary>
	/// Rank points the guild's buildings give: each building's point column at its level
	/// (GuildBuilding row id = level).
	/// </summary>
	public int GetGuildBasePoint()
	{
		int point = 0;
		ECsvGuildBuilding csv = null;
		if (LSingleton<MCsv>.Instance.TryGetValue<ECsvGuildBuilding>((uint)mGuildData.guild_castle_lv, out csv) && csv != null)
			point += csv.castle_point;
		if (LSingleton<MCsv>.Instance.TryGetValue<ECsvGuildBuilding>((uint)mGuildData.guild_camp_lv, out csv) && csv != null)
			point += csv.camp_point;
		if (LSingleton<MCsv>.Instance.TryGetValue<ECsvGuildBuilding>((uint)mGuildData.guild_altar_lv, out csv) && csv != null)
			point += csv.alter_point;
		if (LSingleton<MCsv>.Instance.TryGetValue<ECsvGuildBuilding>((uint)mGuildData.guild_palace_lv, out csv) && csv != null)
			point += csv.palace_point;
		return point;
	}

	/// <summary>
	/// A guild of the loaded world list, or null.
	/// </summary>
	public EWorldGuild GetGuild(int guildId)
	{
		return tGuildList.Find(g => g.guild_id == guildId);
	}

	/// <summary>
	/// Adds a guild to the world list, replacing one with the same id.
	/// </summary>
	public void addGuild(EWorldGuild guild)
	{
		tGuildList.RemoveAll(g => g.guild_id == guild.guild_id);
		tGuildList.Add(guild);
	}

	public void clearGuild()
	{
		tGuildList.Clear();
	}

	/// <summary>
	/// Orders the world list by rank place (unranked, place 0, last), then by id.
	/// </summary>
	public void SortGuild()
	{
		tGuildList.Sort((a, b) =>
		{
			int pa = a.guild_rank_place > 0 ? a.guild_rank_place : int.MaxValue;
			int pb = b.guild_rank_place > 0 ? b.guild_rank_place : int.MaxValue;
			if (pa != pb)
				return pa.CompareTo(pb);
			return a.guild_id.CompareTo(b.guild_id);
		});
	}
}
