/*
 * Keeps client-side login state. MCacheInfo holds the current account, password and uid, plus a
 * JSON array of recent users that is loaded from and saved as a string. AddUser appends to that
 * array, removes older entries with the same uid and trims the oldest once there are more than
 * four. MCenterServer turns server-list JSON into EServerInfo entries keyed by id and groups them
 * into page, hot and last lists, from which GetTheBestChoice picks a default. The current server
 * can be set from an EServerInfo, from server-list JSON or from SDK JSON, and the role list is
 * rebuilt from an auth message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;

// 用户列表，当前最近登陆
// 多账号，多角色切换
// 本地可以根据用户ＩＤ做相应存储
public class EAccountInfo
{
    public string account = "";
    public string password = "";
    public string uid = "";
    public string accessToken = "";
    public string expressTime = "";
}
public class EOrderInfo
{
    public string orderId = "";
    public string price = "";
    public string authInfo = "";
}

public class MCacheInfo : LSingleton<MCacheInfo>
{
    private static string accountKey = "account";
    private static string passwordKey = "password";

    public string uid = "";
    private string uidKey = "uid";

    public string accessToken = "";
    private string accessTokenKey = "accessToken";

    public string expressTime = "";
    private string expressTimeKey = "expressTime";

    /// <summary>
    /// A JSON array. Each reader calls InitUserList when it is null, so no explicit setup is needed
    /// before use.
    /// </summary>
    private JsonData userList;

    public float time = 0;

    public string password = "";
    public string account = "";
    public bool IsLogin = true;

    #region public func

    // 初始化用户列表
    public void InitUserList(string usersJsStr = null)
    {
        // Null or empty input starts an empty array; any other string is parsed as given, with no
        // check that it is an array.
        if (string.IsNullOrEmpty(usersJsStr))
        {
            userList = new JsonData();
            userList.SetJsonType(JsonType.Array);
        }
        else userList = JsonMapper.ToObject(usersJsStr);
    }

    public void SetCurUser(string uid)
    {
        this.uid = uid;
    }
    public void SetCurUser(string pAccount, string pwd)
    {
        this.password = pwd;
        this.account = pAccount;
    }

    public int UserListCount 
    {
        get {
            if (userList == null) InitUserList();
            return userList.Count;
        }
    }

    // 添加用户至末尾, 相同uid去除
    public void AddUser(string uid, string accessToken = null, string expressTime = null)
    {
        if (userList == null)
        {
            InitUserList();
        }
        // Scans from the end so that RemoveAt does not shift entries still to be visited. Every
        // existing entry must have a uid key.
        for (int i = userList.Count - 1; i >= 0; i--)
        {
            if (userList[i][uidKey].ToString() == uid) userList.RemoveAt(i);
        }

        JsonData cur = new JsonData();
        cur[uidKey] = uid;
        // The uid is always stored; the token and expiry are stored only when non-empty.
        if (!string.IsNullOrEmpty(accessToken))
        {
            cur[accessTokenKey] = accessToken;
        }
        if (!string.IsNullOrEmpty(expressTime))
        {
            cur[expressTimeKey] = expressTime;
        }

        userList.Add(cur);
        // Only one entry is removed per call. Example: [a,b,c,d] plus b gives [a,c,d,b]; adding e
        // then gives five entries, and a is dropped, leaving [c,d,b,e].
        if (userList.Count > 4)
            userList.RemoveAt(0);
    }
    //获取用户信息
    public EAccountInfo GetUser(int index)
    {
        // An out-of-range index returns an EAccountInfo with all fields empty. In range, only uid
        // is filled, even when the stored entry also holds a token and an expiry.
        EAccountInfo ret = new EAccountInfo();
        if (userList == null) InitUserList();
        if (index < userList.Count && index >= 0)
        {
            JsonData cur = userList[index];
            ret.uid = cur[uidKey].ToString();
        }
        return ret;
    }

    public string UserListToStr()
    {
        if (userList == null) 
        {
            InitUserList();
        }
        return JsonMapper.ToJson(userList);
    }
    #endregion

}

// 整个游戏的当前状态
public class MCenterServer : LSingleton<MCenterServer>
{
    public Dictionary<uint, EActor> roleList = new Dictionary<uint, EActor>();
    public Dictionary<uint, EServerInfo> serverList = new Dictionary<uint, EServerInfo>();
    public EUserInfo userInfo = new EUserInfo();
    /// <summary>
    /// Kept separately from mCurServerInfo; SetCurrentServer changes only this id.
    /// </summary>
    private uint currentServerId = 0;
    private EServerInfo mCurServerInfo;
    public uint recommendServerId = 0;
    public uint newestServerId = 0;
    public uint lastLoginServerId = 0;

    public uint currentRoleId = 0;
    public List<EServerInfo> pageList = new List<EServerInfo>();
    public List<EServerInfo> lastList = new List<EServerInfo>();
    public List<EServerInfo> hotList = new List<EServerInfo>();

    #region public method
    public void SetUserInfo(string uid, string token)
    {
        userInfo.uid = uid;
        userInfo.token = token;
        MUserInfo.Instance.SetUserInfo(uid, token);
    }

    /// <summary>
    /// Each entry is registered in serverList, and its type marks it: 1 sets lastLoginServerId, 2
    /// newestServerId and 3 recommendServerId. A later entry of the same type overwrites an earlier
    /// one, and other values only register the server.
    /// </summary>
    public void AddServerList(JsonData serverList)
    {
        if (serverList == null) return;
        for (int i = 0, count = serverList.Count; i < count; i++)
        {
            JsonData jd = serverList[i];
            EServerInfo info = Json2ServerInfo(jd);
            int type = jd["type"].ToInt32();
            this.serverList[info.id] = info;
            switch (type)
            {
                case 1:
                    lastLoginServerId = info.id;
                    break;
                case 2:
                    newestServerId = info.id;
                    break;
                case 3:
                    recommendServerId = info.id;
                    break;
            }
        }
    }
    public void AddServerList(EServerInfo server)
    {
        serverList[server.id] = server;
    }

    /// <summary>
    /// pageList is rebuilt from scratch, and its servers are also registered in serverList.
    /// </summary>
    public void AddPageList(JsonData serverList)
    {
        if (serverList == null) return;
        pageList.Clear();
        for (int i = 0, count = serverList.Count; i < count; i++)
        {
            EServerInfo info = Json2ServerInfo(serverList[i]);
            AddServerList(info);
            pageList.Add(info);
        }
    }

    /// <summary>
    /// Hot servers go only into hotList, not into serverList.
    /// </summary>
    public void AddHotList(JsonData serverList)
    {
        if (serverList == null) return;
        hotList.Clear();
        for (int i = 0, count = serverList.Count; i < count; i++)
        {
            EServerInfo info = Json2ServerInfo(serverList[i]);
            hotList.Add(info);
        }
    }



    /// <summary>
    /// Takes a single server object, not an array, so lastList ends up with exactly one entry.
    /// </summary>
    public void AddLastList(JsonData lastServer)
    {
        if (lastServer == null) return;
        lastList.Clear();
        EServerInfo info = Json2ServerInfo(lastServer);
        lastList.Add(info);
    }

    /// <summary>
    /// Every key is read without a presence check. A status of 5 fills desc from maintain_note,
    /// falling back to the localized StopServerInfo text when the note is missing or empty; other
    /// statuses leave desc unset.
    /// </summary>
    private EServerInfo Json2ServerInfo(JsonData node)
    {
        EServerInfo info = new EServerInfo();
        info.id = (uint)node["server_id"].ToInt32();
        info.merge_id = (uint)node["merge_id"].ToInt32();
        info.title = node["server_title"].ToString();
        info.host = node["server_ip"].ToString();
        info.port = node["server_port"].ToInt32();
        info.hasRole = node["hadrole"].ToInt32();
        info.status = node["status"].ToInt32();
        if (info.status == 5)
        {
            if (node["maintain_note"] == null || string.IsNullOrEmpty(node["maintain_note"].ToString()))
            {
                info.desc = MCsv.Instance.Str("StopServerInfo");
            }
            else info.desc = node["maintain_note"].ToString();
        }
        return info;
    }

    public void SetRoleList(SoulProtocol.AuthMsg roleList)
    {
        this.roleList.Clear();
        AddRoleList(roleList);
    }

    public void AddRoleList(SoulProtocol.AuthMsg roleList)
    {
        // A null or empty message resets currentRoleId to 0 but leaves roleList as it is;
        // SetRoleList is what empties it.
        if (roleList == null || roleList.roleList.Count == 0)
        {
            currentRoleId = 0;
            return;
        }
        EActor eRole;
        foreach (SoulProtocol.AuthMsg.RoleList role in roleList.roleList)
        {
            // The career value is passed as the actor id, and each role is marked MovieNpc.
            // DeleteStartTime records the local time the list arrived, alongside the server's
            // remaining delete time.
            eRole = new EActor((uint)role.career, true);
            eRole.type = ActorType.MovieNpc;
            eRole.id = (uint)role.id;
            eRole.nick = role.nick;
            eRole.level = (uint)role.level;
            eRole.DeleteRemainTime = role.del_remain_time;
            eRole.DeleteStartTime = DateTime.Now;
            LSingleton<CActor>.Instance.UpdateAvatar(eRole, role.avatar);
            this.roleList[eRole.id] = eRole;
        }
    }

    public EServerInfo GetServerInfo(uint serverId)
    {
        EServerInfo serverInfo = null;
        // Returns null when the id is unknown.
        if (serverList.TryGetValue(serverId, out serverInfo)) return serverInfo;
        return serverInfo;
    }

    public EUserInfo GetCenterServerUserInfo()
    {
        // Replaces userInfo with the object MUserInfo returns instead of copying its fields.
        userInfo = MUserInfo.Instance.GetCenterServerUserInfo();
        return userInfo;
    }

    public void UpdateUserInput(string account, string password)
    {
        this.userInfo.account = account;
        this.userInfo.password = password;
    }
    public void SetCurrentServer(uint serverId)
    {
        currentServerId = serverId;
    }
    public EActor GetCurrentRole()
    {
        EActor role = null;
        // Null when no role has currentRoleId, including when the id was reset to 0 by an empty
        // role list.
        if (roleList.TryGetValue(currentRoleId, out role)) return role;
        return null;
    }
    public void SetCurrentRoleId(uint roleid)
    {
        currentRoleId = roleid;
    }
    public void ClearRoleList()
    {
        roleList.Clear();
    }

    /// <summary>
    /// 获取最好的选择,没有合适的返回空的服务器信息
    /// </summary>
    /// <returns></returns>
    public EServerInfo GetTheBestChoice()
    {
        // Takes the first entry of the first non-empty list, in the order last-login, hot, page.
        // With all three empty, an error is logged and a new empty EServerInfo is returned, so
        // callers never get null.
        EServerInfo result = new EServerInfo();
        if (lastList.Count != 0)
            result = lastList[0];
        else
        {
            if (hotList.Count != 0)
                result = hotList[0];
            else
            {
                if (pageList.Count != 0)
                    result = pageList[0];
                else
                    LUtil.LogError("no server can be selected");
            }
        }
        return result;
    }

    public void SetCurServerInfo(EServerInfo serverInfo)
    {
        LUtil.Log("===========serverInfo:" + serverInfo.title);
        mCurServerInfo = serverInfo;
    }
    public void SetCurServerInfo(JsonData serverJson)
    {
        // Parses the same keys as Json2ServerInfo except hadrole, and also registers the result in
        // serverList.
        mCurServerInfo = new EServerInfo();
        mCurServerInfo.id = (uint)serverJson["server_id"].ToInt32();
        mCurServerInfo.merge_id = (uint)serverJson["merge_id"].ToInt32();
        mCurServerInfo.title = serverJson["server_title"].ToString();
        mCurServerInfo.host = serverJson["server_ip"].ToString();
        mCurServerInfo.port = serverJson["server_port"].ToInt32();
        mCurServerInfo.status = serverJson["status"].ToInt32();
        if (mCurServerInfo.status == 5)
        {
            if (serverJson["maintain_note"] == null || string.IsNullOrEmpty(serverJson["maintain_note"].ToString()))
            {
                mCurServerInfo.desc = MCsv.Instance.Str("StopServerInfo");
            }
            else mCurServerInfo.desc = serverJson["maintain_note"].ToString();
        }
        AddServerList(mCurServerInfo);
    }

    public EServerInfo GetCurServerInfo()
    {
        return mCurServerInfo;
    }

    public void SetCurServerBySDK(JsonData json)
    {

        LUtil.Log("setCurServer------------:" + json.Count);
        EServerInfo server = new EServerInfo();
        // SDK JSON uses its own key names and carries no status, so status and desc keep their
        // defaults. After storing the server, the login screen is told that the server changed,
        // and LoginButtonGrey is called with false.
        server.id = (uint)json["serverid"].ToInt32();
        server.merge_id = (uint)json["mergeid"].ToInt32();
        server.title = json["servername"].ToString();
        server.host = json["serveraddress"].ToString();
        server.port = json["serverport"].ToInt32();
        LUtil.Log(json["userid"].ToString() + ":" + server.id + ":" + server.title + ":" + server.host + ":" + server.port + ":" + server.merge_id);
        SetCurServerInfo(server);
        UILogin.Instance.OnChangeCurServer();
        UILogin.Instance.LoginButtonGrey(false);
    }
    #endregion
}
