/*
 * Caches team records received as PTeamInfo, keyed by team id, and tracks which of them lists the
 * local role as the main team. OnRefTeam is the only path here that adds, replaces or drops
 * records and sets or clears the main id. TeamIsCanIn decides whether a team can be joined from
 * the main id, the scene type and the Huntdevil or Purgatory counters. GetType2Teams and
 * GetInitTeamType use it to order and pick teams, and Clear empties both the cache and the main
 * id.
 */
using System.Collections.Generic;
using SoulProtocol;

public class MMakeTeam : LSingleton<MMakeTeam>
{
    //初始化时间
    public uint mLastInitTime = 0;

    private Dictionary<uint, PTeamInfo> mTeams = new Dictionary<uint, PTeamInfo>();//key:队伍id
    private uint mMainTeamId = 0;

    public void Clear()
    {
        mTeams.Clear();
        mMainTeamId = 0;
    }

    /// <summary>
    /// Lists teams of one type: the main team first if it matches, then joinable teams, then the
    /// rest, each group in dictionary order. TeamIsCanIn is false whenever a main team exists, so
    /// in that case every other team falls into the trailing group.
    /// </summary>
    public List<PTeamInfo> GetType2Teams(EMakeTeam.TeamType type)
    {
        List<PTeamInfo> teams = new List<PTeamInfo>();
        if (mTeams.Count > 0)
        {
            PTeamInfo mainTeam = GetMainTeam();
            uint mainId = 0;
            if (mainTeam != null && mainTeam.info.type == (int)type)
            {
                mainId = mainTeam.id;
                teams.Add(mainTeam);
            }

            List<PTeamInfo> cantEnterTeam = new List<PTeamInfo>();
            foreach (PTeamInfo info in mTeams.Values)
            {
                if (info.id != mainId && info.info.type == (int)type)
                {
                    if (LSingleton<MMakeTeam>.Instance.TeamIsCanIn(info))
                    {
                        teams.Add(info);
                    }
                    else
                    {
                        cantEnterTeam.Add(info);
                    }
                }
            }
            if (cantEnterTeam.Count > 0)
            {
                teams.AddRange(cantEnterTeam);
            }
        }
        return teams;
    }

    /// <summary>
    /// Any type not listed gets an empty title.
    /// </summary>
    public string Type2Title(EMakeTeam.TeamType type)
    {
        switch (type)
        {
            case EMakeTeam.TeamType.Purgatory:
                return LSingleton<MCsv>.Instance.Str("helper_lianyu");
            case EMakeTeam.TeamType.Huntdevil:
                return LSingleton<MCsv>.Instance.Str("helper_wanmo");
            case EMakeTeam.TeamType.Guildwar:
                return LSingleton<MCsv>.Instance.Str("gw_0");
            default:
                return "";
        }
    }

    //获得初始类型
    public EMakeTeam.TeamType GetInitTeamType()
    {
        // Picks the starting type: the main team's type, otherwise the first joinable team's type,
        // otherwise any cached team's type, and Purgatory when the cache is empty.
        PTeamInfo mainTeam = GetMainTeam();
        if (mainTeam != null)
            return (EMakeTeam.TeamType)mainTeam.info.type;
        else
        {
            foreach (PTeamInfo info in mTeams.Values)
            {
                if (LSingleton<MMakeTeam>.Instance.TeamIsCanIn(info))
                    return (EMakeTeam.TeamType)info.info.type;
            }

            foreach (PTeamInfo info in mTeams.Values)
            {
                return (EMakeTeam.TeamType)info.info.type;
            }

            return EMakeTeam.TeamType.Purgatory;
        }
    }

    /// <summary>
    /// Returns the cache dictionary itself, so changes made by callers change this cache.
    /// </summary>
    public Dictionary<uint, PTeamInfo> GetAllTeams()
    {
        return mTeams;
    }

    //获得队伍信息
    public PTeamInfo GetTeamInfo(uint teamId)
    {
        PTeamInfo pInfo = null;
        mTeams.TryGetValue(teamId, out pInfo);
        return pInfo;
    }

    public PTeamInfo GetMainTeam()
    {
        PTeamInfo t_info = null;
        // Id 0 means there is no main team, so no lookup is done. A main id with no stored record
        // also gives null.
        if (mMainTeamId != 0)
        {
            mTeams.TryGetValue(mMainTeamId, out t_info);
        }
        return t_info;
    }

    public uint GetMainTeamId()
    {
        return mMainTeamId;
    }

    //更新队伍信息
    public void OnRefTeam(PTeamInfo info)
    {
        // A record with members and a nonzero leader is stored or replaces the old one. A record
        // with null or empty members, or with leader 0, is removed. If the local role is listed,
        // this team becomes the main team and the method returns at once. Otherwise a main id
        // equal to this team is cleared.
        if (info.members != null && info.members.Count > 0 && info.leader != 0)
        {
            mTeams[info.id] = info;
            foreach (PTeamMember member in info.members)
            {
                if (member.id == LSingleton<MRole>.Instance.eRole.id)
                {
                    mMainTeamId = info.id;
                    return;
                }
            }

            if (info.id == mMainTeamId)
            {
                mMainTeamId = 0;
            }
        }
        else
        {
            if (info.id == mMainTeamId)
            {
                mMainTeamId = 0;
            }
            mTeams.Remove(info.id);
        }
    }

    //当前是否可以加入
    public bool TeamIsCanIn(PTeamInfo info)
    {
        // While the role has a main team, no other team can be joined.
        if (GetMainTeamId() != 0)
            return false;

        // Teams can only be joined from the main city, world or purgatory scenes.
        if (LSingleton<MScene>.Instance.SceneType != ESceneType.Main && LSingleton<MScene>.Instance.SceneType != ESceneType.City && LSingleton<MScene>.Instance.SceneType != ESceneType.World && LSingleton<MScene>.Instance.SceneType != ESceneType.Purgatory)
            return false;

        // Huntdevil needs the Team function open and a nonzero LootCount, and Purgatory needs
        // PurgatoryMap open and a nonzero RemainCnt. Other types, such as Guildwar, pass once the
        // scene check is met.
        if (info.info.type == (int)EMakeTeam.TeamType.Huntdevil)
        {
            if (!LSingleton<MTask>.Instance.FuncIsOpen(EFunction.Team))
                return false;
            if (LSingleton<MMakeHuntdevil>.Instance.LootCount == 0)
                return false;

        }
        else if (info.info.type == (int)EMakeTeam.TeamType.Purgatory)
        {
            if (!LSingleton<MTask>.Instance.FuncIsOpen(EFunction.PurgatoryMap))
                return false;
            if (LSingleton<MMakePurgatory>.Instance.RemainCnt == 0)
            {
                return false;
            }
        }

        return true;
    }

}
