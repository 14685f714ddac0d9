public partial class SMsgDefine
{
    /// <summary>
    /// Login-stage request codes are small numbers, 1 to 7. Game requests start at 10000.
    /// </summary>
    public static ushort MSG_AUTH_ID = 1;
    /// <summary>
    /// Ids are ushort because LNPacket stores them in the high 16 bits of the frame header, so no
    /// code can exceed 65535. These are static fields rather than const, so they can't be used as
    /// switch case labels and can be reassigned at run time; handlers must compare them by value.
    /// </summary>
    public static ushort MSG_CREATE_ROLE_ID = 2;
    public static ushort MSG_DELETE_ROLE_ID = 3;
    public static ushort MSG_CREATE_NAME_ID = 4;
    public static ushort MSG_RECONNECT = 5;
    public static ushort MSG_CANCEL_DEL_ROLE_ID = 6;
    public static ushort MSG_RENAME = 7;

    /// <summary>
    /// HTTP result codes sit in the 800 range, away from both login and game codes.
    /// </summary>
    public static ushort RSP_HTTP = 800;
    /// <summary>
    /// LNHttpMsgCom hands an HTTP body to its PackHandler as RSP_HTTP for a 2xx status and as
    /// RSP_HTTP_ERROR otherwise, so a handler can tell the two cases apart by id alone.
    /// </summary>
    public static ushort RSP_HTTP_ERROR = 801;

    /// <summary>
    /// Worked header: MSG_ENTERGAME_ID 10000 is 0x2710, so with order 5 LNPacket.Pack writes the
    /// header word 0x27100005. Values in this block are not contiguous, so a new code must be
    /// checked against the whole class instead of taking the next number after the last one
    /// declared.
    /// </summary>
    public static ushort MSG_ENTERGAME_ID = 10000;
    public static ushort MSG_ENTERSCENE_ID = 10001;
    public static ushort MSG_ROLEINFO_ID = 10002;
    public static ushort MSG_MOVE_ID = 10003;
    public static ushort MSG_TRANSFERSCENE_ID = 10004;
    public static ushort MSG_OTHERINFO_ID = 10006;
    public static ushort MSG_BUYEP_ID = 10007;
    public static ushort MSG_FirstEnter_ID = 10008;
    /// <summary>
    /// The heartbeat request is 10009. The server's heartbeat is 50004 in SMsgDefine.SystemReplies.cs.
    /// </summary>
    public static ushort REQ_HeartBeat = 10009;   //心跳
    public static ushort REQ_SYNC_DELAY = 10014;  //同步时间
    public static ushort MSG_QUITSTAGE = 10016;
    public static ushort MSG_STAGEOVER = 10017;
    public static ushort MSG_SELFDIE_ID = 10018;
    public static ushort MSG_SKILLINFO_ID = 10019;  //技能信息
    public static ushort MSG_TRANSFERLEVEL_ID = 10022;
    public static ushort MSG_LEVELINFO_ID = 10023;
    public static ushort MSG_RELIVE_ID = 10025;
    public static ushort MSG_EP_BUY = 10026;
    public static ushort MSG_ENTER_STAGE = 10027;
    public static ushort MSG_RESET_STAGE = 10029;

    /// <summary>
    /// Pack requests are 10030 to 10036. Their replies are the RSP_PACK_ block at 50030 in
    /// SMsgDefine.PackReplies.cs.
    /// </summary>
    public static ushort MSG_PACK_MOVE = 10030;
    public static ushort MSG_PACK_INIT = 10031;
    public static ushort MSG_PACK_UNLOCK = 10032;
    public static ushort MSG_PACK_REMOVE = 10033;
    public static ushort MSG_PACK_USE = 10034;
    public static ushort MSG_SELL_ITEM = 10035;
    public static ushort MSG_CLICK_ITEM = 10036;

    public static ushort MSG_ITEMUSE_BOX = 10037;

    public static ushort MSG_ELITE_BUY = 10040;
    public static ushort MSG_EXP_EXCHANGE = 10041;

    /// <summary>
    /// Soul and partner requests run from 10050 to 10067. Replies are 50110 to 50139, plus 50210
    /// and 50211.
    /// </summary>
    public static ushort MSG_SOUL_INFO = 10050;
    public static ushort MSG_SOUL_REEL = 10051;
    public static ushort MSG_SOUL_RECORD = 10052;
    public static ushort MSG_SOUL_COMBINE = 10053;
    public static ushort MSG_SOUL_MARKETEXCHANGE = 10054;
    public static ushort MSG_SOUL_MARKETINFO = 10055;
    public static ushort MSG_PARTNER_INFO = 10056;
    public static ushort MSG_SOUL_MERGE = 10057;
    public static ushort MSG_SOUL_PUTON = 10058;
    public static ushort MSG_SOUL_TAKEDOWN = 10059;
    public static ushort MSG_SOUL_ADVANCE = 10060;
    public static ushort MSG_PATNER_TRAININFO = 10061;
    public static ushort MSG_PATNER_TRAINEXP = 10062;
    public static ushort MSG_PATNER_ITEM2EXP = 10063;
    public static ushort MSG_SOUL_RUNE = 10064;  //英魂符文信息
    public static ushort MSG_SOUL_CHAPTERSOUL_INFO = 10065;  //章节英魂信息
    public static ushort MSG_SOUL_CHAPTERSOUL_EXCHANGE = 10066; //章节英魂兑换
    public static ushort MSG_PARTNER_MODELCHANGE = 10067; // 圣器换装

    /// <summary>
    /// Equipment requests are 1007x. Replies are 5014x in SMsgDefine.EquipmentReplies.cs.
    /// </summary>
    public static ushort MSG_EQUIP_STARUP = 10070;
    public static ushort MSG_EQUIP_INLAY = 10071;
    public static ushort MSG_EQUIP_ERASE = 10072;
    public static ushort MSG_EQUIP_FORGE = 10073;
    public static ushort MSG_EQUIP_REFINE = 10074;
    public static ushort MSG_EQUIP_PRODUCT = 10075;
    public static ushort MSG_STONE_PRODUCT = 10076;
    public static ushort MSG_EQUIP_ADVANCE = 10077;
    public static ushort MSG_STONE_UPGRADE = 10078;

    /// <summary>
    /// Suit and fashion codes are split into three runs: 10080 to 10084 here, MSG_DRESS_INFO and
    /// MSG_CHIP_INFO at 10104 and 10105, and MSG_FASHION_Rotate at 10108. Numerically these runs
    /// interleave with the friend and challenge codes.
    /// </summary>
    public static ushort MSG_SUIT_PUTON = 10080;
    public static ushort MSG_FASHION_PUTON = 10081;
    public static ushort MSG_FASHION_BUY = 10082;
    public static ushort MSG_FASHION_INFO = 10083;
    public static ushort MSG_FASHION_RESET = 10084;

    public static ushort MSG_DRESS_INFO = 10104;
    public static ushort MSG_CHIP_INFO = 10105;

    public static ushort MSG_FASHION_Rotate = 10108;

    /// <summary>
    /// Friend and blacklist codes run from 10085 to 10093, starting right after MSG_FASHION_RESET
    /// at 10084.
    /// </summary>
    public static ushort MSG_FRIEND_LIST = 10085;
    public static ushort MSG_BLACK_LIST = 10086;
    public static ushort MSG_FRIEND_JOIN = 10087;
    public static ushort MSG_FRIEND_REMOVE = 10088;
    public static ushort MSG_BLACK_JOIN = 10089;
    public static ushort MSG_BLACK_REMOVE = 10090;
    public static ushort MSG_SEARCH_ROLE = 10091;
    public static ushort MSG_NEARBY_LIST = 10092;
    public static ushort MSG_NEARBY_DETAIL = 10093;

    public static ushort MSG_ROLE_DETAIL = 10099;


    public static ushort MSG_ATTENTION_RATE = 10103;

    /// <summary>
    /// The REQ_ challenge codes are sent by the client. The matching MSG_ codes sit in the 40104
    /// and 40105 range.
    /// </summary>
    public static ushort REQ_AskChallenge = 10106;
    public static ushort REQ_AnswerChallenge = 10107;
    /// <summary>
    /// Each challenge step has two codes, one REQ_ and one MSG_. In both pairs the MSG_ code is
    /// 29998 above the REQ_ code, for example 40104 - 10106.
    /// </summary>
    public static ushort MSG_AskChallenge = 40104;
    public static ushort MSG_AnswerChallenge = 40105;

    /// <summary>
    /// Arena requests run from 10110 to 10128. Replies are 50180 to 50189, 50173 to 50174 and 50235
    /// to 50236.
    /// </summary>
    public static ushort MSG_QUALIFYING_LIST = 10110;
    public static ushort MSG_QUALIFYING_FIGHT = 10111;
    public static ushort MSG_QUALIFYING_REFRESH = 10112;
    public static ushort MSG_QUALIFYING_LOG = 10113;
    public static ushort MSG_QUALIFYING_CD = 10114;
    public static ushort MSG_QUALIFYING_CHARTS = 10117;
    public static ushort MSG_QUALIFYING_EXCHANGE_INFO = 10118;
    public static ushort MSG_QUALIFYING_EXCHANGE = 10120;
    public static ushort MSG_QUALIFYING_REPORT = 10122;
    public static ushort MSG_QUALIFYING_BUYCOUNT = 10125;
    public static ushort MSG_QUALIFYING_FETCH_CREDIT = 10127;
    public static ushort MSG_QUALIFYING_POINT_INFO = 10128;

    /// <summary>
    /// Practice takes 10130 and 10131, the first codes after the arena's highest code, 10128.
    /// </summary>
    public static ushort MSG_PRACTICE_INFO = 10130;
    public static ushort MSG_PRACTICE_DO = 10131;

    /// <summary>
    /// Daily and Venus codes share the single run from 10141 to 10144.
    /// </summary>
    public static ushort MSG_DAILY_INFO = 10141;
    public static ushort MSG_DAILY_REWARD = 10142;
    public static ushort MSG_VENUS_LOVE = 10143;
    public static ushort MSG_VENUS_INFO = 10144;

    public static ushort MSG_ROLESKILL_INFO = 10151;
    public static ushort MSG_ROLESKILL_UPGRADE = 10152;
    public static ushort MSG_ROLESKILL_EQUIP = 10153;

    public static ushort MSG_TASK_ACCEPT = 10200;
    public static ushort MSG_TASK_Done = 10201;
    public static ushort MSG_TASK_GIVEUP = 10202;
    public static ushort MSG_TASK_FINISH = 10203;
    public static ushort MSG_SUMMON_ACTOR = 10204;
    public static ushort MSG_FUNCTION_OPEN = 10205;

    public static ushort MSG_Section_Info = 10206;
    public static ushort MSG_Section_Reward = 10207;

    /// <summary>
    /// Follows the section codes 10206 and 10207 in the same 102xx run as the task codes.
    /// </summary>
    public static ushort MSG_DONE_NEWBIEGUIDE = 10210;  //完成新手引导
    //活动请求
    //魂兽猎手组队请求
    public static ushort MSG_HUNTDEVIL_TEAM_INFO = 10351;//队伍信息请求
    public static ushort MSG_HUNTDEVIL_TEAM_JOIN = 10352;//加入队伍请求
    public static ushort MSG_HUNTDEVIL_TEAM_QUIT = 10353;//退出队伍请求
    public static ushort MSG_HUNTDEVIL_TEAM_OPENCARD = 10354;//翻牌请求
    public static ushort MSG_HUNTDEVIL_TEAM_LV_INFO = 10356; //级别评定信息
    public static ushort MSG_HUNTDEVIL_TEAM_GET_LIST = 10357; //获取组队列表
    public static ushort MSG_HUNTDEVIL_TEAM_KICK_REQ = 10358;//踢出队伍
    public static ushort MSG_HUNTDEVIL_TEAM_TEAMINFO_REQ = 10360; //获取队伍消息
    public static ushort MSG_HUNTDEVIL_TEAM_TEAMEXIT_REQ = 10361; //退出队伍
    public static ushort MSG_HUNTDEVIL_TEAM_JOINTEAM_REQ = 10362; //加入队伍
    public static ushort MSG_HUNTDEVIL_TEAM_DISMISSTEAM_REQ = 10364;//解散队伍
    public static ushort MSG_HUNTDEVIL_TEAM_BATTLE_REQ = 10365;//开始战斗
    public static ushort MSG_HUNTDEVIL_TEAM_RECREATE_TEAM = 10369;	//进入战斗失败后，重新创建相同原有的组队 请求

    /// <summary>
    /// Declared before the purgatory block but numbered above it, and below the guild codes at
    /// 10550. Declaration order in this class doesn't follow numeric order.
    /// </summary>
    public static ushort MSG_SET_TIP_REQ = 10530;   //设置提示请求

    //炼狱神塔活动协议
    public static ushort MSG_PURGATORY_INFO_REQ = 10400; //请求炼狱面板信息
    public static ushort MSG_PURGATORY_JOIN_REQ = 10401; //请求加入组队界面
    public static ushort MSG_PURGATORY_TEAM_CREATE_REQ = 10402; //请求创建队伍
    public static ushort MSG_PURGATORY_QUIT_REQ = 10403; //请求退出组队界面
    public static ushort MSG_PURGATORY_TEAM_EXIT_REQ = 10404; //请求退出队伍
    public static ushort MSG_PURGATORY_TEAM_BATTLE_REQ = 10406; //请求开始战斗
    public static ushort MSG_PURGATORY_TEAM_INFO_REQ = 10407; //请求队伍信息
    public static ushort MSG_PURGATORY_TEAM_JOINTEAM_REQ = 10408; //请求加入队伍
    public static ushort MSG_PURGATORY_TEAM_EXITTEAM_REQ = 10410; // 请求退出队伍
    public static ushort MSG_PURGATORY_TEAM_KICK_REQ = 10411;   //请求踢出队伍（队长）
    public static ushort MSG_PURGATORY_TEAM_JOIN_CSV_REQ = 10413; //请求组队界面

    //公会协议
    public static ushort MSG_GUILD_OPERATOR = 10550;    //公会操作
    public static ushort MSG_GUILD_MEM_OPERATOR = 10551;    //公会成员操作
    public static ushort MSG_GUILD_BUILD_OPERATOR = 10552;  //公会建筑操作

    //签到协议
    public static ushort MSG_SIGNIN_INFO_REQ = 10660;
    public static ushort MSG_SIGNIN_REQ = 10661;
    public static ushort MSG_SIGNIN_COMPENSATION_REQ = 10662;

    //系统返回协议
    public static ushort MSG_GUILD_DATA_RSP = 61010;    //公会资料
    public static ushort MSG_GUILD_INFO_RSP = 61011;    //简约版公会列表
    public static ushort MSG_GUILD_ROLE_RSP = 61012; //公会管理界面设置
    public static ushort MSG_GUILD_ROLE_INFO_RSP = 61013; //玩家公会信息

    public static ushort MSG_GUILD_MEM_DATA_RSP = 61014;    //公会成员资料
    public static ushort MSG_GUILD_MEM_INFO_RSP = 61015;    //公会成员简约版公会列表

    public static ushort MSG_GUILD_PAGE_DATA_RSP = 61016;    //公会搜索列表资料
    public static ushort MSG_GUILD_PAGE_INFO_RSP = 61017;    //公会搜索简约版公会列表

    public static ushort MSG_GUILD_ERROR_RSP = 61018;    // 公会操作返回失败

    public static ushort MSG_GUILD_RECORD_DATA_RSP = 61019; // 公会日志

    public static ushort MSG_GUILD_BUILD_DATA_RSP = 61020;    //公会建筑资料
    public static ushort MSG_GUILD_BUILD_INFO_RSP = 61021;    //简约版公会建筑
    public static ushort MSG_GUILD_BUILD_OP_RSP = 61023;    //公会建筑操作响应
    //公会重命名
    public static ushort MSG_GUILD_RENAME = 61024;

    //公会活动
    public static ushort MSG_GUILD_BUFF_ADD_RSP = 61100; //添加buff
    public static ushort MSG_GUILD_BUFF_DEL_RSP = 61101; //移除buff
    public static ushort MSG_GUILD_BUFF_CD_RSP = 61102; //cd


    /// <summary>
    /// Declared after the guild codes, but their values fall in other ranges: 10060 is inside the
    /// 10050 to 10067 soul and partner range, 10501 lies above the hunt-team codes, and 10511 and
    /// 10512 lie just below the set-tip code 10530.
    /// </summary>
    public static ushort MSG_TRIAL_INFO_ID = 10060;
    public static ushort MSG_CHARTS_REQUEST_ID = 10501;
    public static ushort MSG_DAILYTASK_INFO = 10511;  //日常任务请求
    public static ushort MSG_DAILYTASK_ITEM = 10512;  //日常任务蛋物品
    /// <summary>
    /// In-fight client events use 110xx, the same block as the fight requests in SMsgDefine.Fight.cs.
    /// </summary>
    public static ushort MSG_PAUSE_ID = 11020;  //出现暂停界面
    public static ushort MSG_REQ_SPAWN_MONSTER = 11021;  //召唤章节无尽怪物
    public static ushort MSG_PICKITEM_ID = 11022;   //拾取物品
    public static ushort MSG_CUTBOSS_ADDCOIN = 11025;  //地宫消灭魔王添加积分


    /// <summary>
    /// Mail requests are 1045x. Mail replies are 5022x.
    /// </summary>
    public static ushort MSG_GET_MAILLIST = 10450;
    /// <summary>
    /// Mail codes run from 10450 to 10456, between purgatory (10400 to 10413) and VIP (10470 to
    /// 10475), though they are declared near the end of the class.
    /// </summary>
    public static ushort MSG_DELETE_MAIL = 10451;
    public static ushort MSG_GET_MAILITEM = 10452;
    public static ushort MSG_OPEN_MAIL = 10453;
    public static ushort MSG_ACCEPT_GUILD_INVITE_MAIL = 10455;
    public static ushort MSG_GET_MAILINFO = 10456;

    /// <summary>
    /// VIP requests are 1047x. VIP replies are 5023x.
    /// </summary>
    public static ushort MSG_VIP_INFO = 10470;
    public static ushort MSG_VIP_TASTE = 10472;
    public static ushort MSG_VIP_TASTE_OPEN = 10473;
    public static ushort MSG_VIPBADGE_INFO = 10474;
    public static ushort MSG_VIPBADGE_ACTIVE = 10475;

    /// <summary>
    /// Declared last, but numerically it follows the sign-in codes 10660 to 10662.
    /// </summary>
    public static ushort MSG_PUSH_REQ_INFO = 10665; // 推送
}
