/*
 * Request and reply ids for explore, hero-soul raid, activities, chat, daily and task systems,
 * fame hall, mail, skills, team and tips. Unlike the static fields in the other partial files,
 * these are const ushort, so they can serve as switch case labels. Each use is compiled in as the
 * literal value, so code in other assemblies keeps an old value until it is rebuilt. Replies are
 * matched to requests by name, not by a fixed offset.
 */
using UnityEngine;

public partial class SMsgDefine
{
    /// <summary>
    /// The two explore requests, 10640 and 10641, have four reply ids, 50640–50643, so replies
    /// cannot be found by adding 40000 to each request.
    /// </summary>
    public const ushort MSG_Explore_INIT = 10640;
    public const ushort MSG_Explore = 10641;

    public const ushort RSP_Explore_INFO = 50640;
    public const ushort RSP_Explore_REWARD = 50641;
    public const ushort RSP_Explore_CDDONE = 50642;
    public const ushort RSP_Explore_Message = 50643;

    /// <summary>
    /// Hero-soul raid requests run 10730–10738, but their replies start at 50400, so the 40000
    /// offset seen elsewhere does not hold here.
    /// </summary>
    public const ushort MSG_HeroSoulRaid_InitUIRequest = 10730; //请求初始化番
    public const ushort MSG_HeroSoulRaid_ActivateOrUpgradeAltar = 10731; //点击光明祭坛
    public const ushort MSG_HeroSoulRaid_Raid = 10732;//点击pk
    public const ushort MSG_HeroSoulRaid_Quest_Rank = 10733;
    public const ushort MSG_HeroSoulRaid_Raid_Confirm = 10734; //请求抢夺确认
    public const ushort MSG_HeroSoulRaid_Absorb = 10735; //抢夺或者反击胜利
    public const ushort MSG_HeroSoulRaid_Requre_Records = 10736;//请求记录
    public const ushort MSG_HeroSoulRaid_AddConcern = 10737;  //请求添加关注
    public const ushort MSG_HeroSoulRaid_CancelConcern = 10738; //请求取消关注

    public const ushort RSP_HeroSoulRaid_InitUI = 50400;//初始化英魂界面
    public const ushort RSP_HeroSoulRaid_OnRaidStart = 50401;//开始抢夺
    public const ushort RSP_HeroSoulRaid_Rank = 50402;//返回排行
    public const ushort RSP_HeroSoulRaid_OnRaidConfirmReply = 50403;//收到抢夺确认
    public const ushort RSP_HeroSoulraid_OnRecords = 50404;//接收记录
    public const ushort RSP_HeroSoulRaid_AddConcernOK = 50405;
    /// <summary>
    /// Despite its MSG_ prefix, this id sits in the reply run, right after
    /// RSP_HeroSoulRaid_AddConcernOK at 50405.
    /// </summary>
    public const ushort MSG_HeroSoulRaid_ActivateOrUpgradeAltarError = 50406; //点击光明祭坛错误


    /// <summary>
    /// Activity requests 10610–10628 skip 10612, 10613, 10616 and 10621. 10616 is PDynActStateReq
    /// in SMsgDefine.DynamicAct.cs.
    /// </summary>
    public const ushort MSG_ACTIVITY_INIT = 10610;
    public const ushort MSG_ACTIVITY_STATE = 10611;
    public const ushort MSG_FLASH_SALE = 10614;
    public const ushort MSG_FLASH_SALE_TIME = 10615;

    public const ushort MSG_MOONCAKE_INFO = 10617;
    public const ushort MSG_MOONCAKE_EXCHAGE = 10618;
    public const ushort MSG_NATIONAL_INFO = 10619;
    public const ushort MSG_ACTIVITY_TIMESTATE = 10620;

    public const ushort MSG_GROUP_INFO = 10622;
    public const ushort MSG_GROUP_BOX = 10623;
    public const ushort MSG_ACT_TMP_ONE = 10624;

    public const ushort MSG_DAILYDISCOUNT_INFO = 10625;
    public const ushort MSG_DAILYDISCOUNT_BOX = 10626;

    public const ushort MSG_STONESALE_INFO = 10627;
    public const ushort MSG_STONESALE_BOX = 10628;

    /// <summary>
    /// The exchange (10645) and inquire (10646) key requests are followed by a single reply id,
    /// RSP_ACTIVITY_EXCHANGE_UNIQUE_KEY at 50630.
    /// </summary>
    public const ushort MSG_ACTIVITY_EXCHANGE_UNIQUE_KEY = 10645;
    public const ushort MSG_ACTIVITY_INQUIRE_UNIQUE_KEY = 10646;

    /// <summary>
    /// Activity replies run from 50610 to 50630, next to the dynamic-activity codes 50620 to 50622
    /// in SMsgDefine.DynamicAct.cs.
    /// </summary>
    public const ushort RSP_ACTIVITY_INFO = 50610;
    public const ushort RSP_ACTIVITY_REWARD = 50611;
    public const ushort RSP_FLASH_SALE = 50612;
    public const ushort RSP_FLASH_SALE_TIME = 50613;

    public const ushort RSP_MOONCAKE_INFO = 50614;

    /// <summary>
    /// The declarations are not in numeric order: TIMESTATE is 50616 and NATIONAL is 50615, while
    /// their requests are 10620 and 10619.
    /// </summary>
    public const ushort RSP_ACTIVITY_TIMESTATE = 50616;
    public const ushort RSP_NATIONAL_INFO = 50615;
    public const ushort RSP_GROUP_INFO = 50617;
    public const ushort RSP_GROUP_BOX = 50618;
    /// <summary>
    /// From ACT_TMP_ONE to STONESALE_BOX, each reply is its request plus 39999 (10625 to 50624, for
    /// example), whereas GROUP_INFO maps 10622 to 50617.
    /// </summary>
    public const ushort RSP_ACT_TMP_ONE = 50623;

    public const ushort RSP_DAILYDISCOUNT_INFO = 50624;
    public const ushort RSP_DAILYDISCONT_BOX = 50625;

    public const ushort RSP_STONESALE_INFO = 50626;
    public const ushort RSP_STONESALE_BOX = 50627;

    public const ushort RSP_ACTIVITY_EXCHANGE_UNIQUE_KEY = 50630;

    public const ushort RSP_CHAT_WORLD = 50050;
    public const ushort RSP_CHAT_PRIVATE = 50051;
    public const ushort RSP_CHAT_SEARCH = 50052;
    public const ushort RSP_CHAT_SPEAK = 50053;
    public const ushort RSP_CHAT_VOICE = 50054;
    public const ushort RSP_CHAT_ADVERTISE = 50055;
    public const ushort RSP_CHAT_AD = 50056;
    public const ushort RSP_CHAT_GUILD = 50057;
    /// <summary>
    /// PRIVATE_TALKER and RECENT_PRIVATE leave the chat run for 50224 and 50225. These sit between
    /// the mail ids 50223 and 50226, so the mail run is not contiguous.
    /// </summary>
    public const ushort RSP_CHAT_PRIVATE_TALKER = 50224;
    public const ushort RSP_CHAT_RECENT_PRIVATE = 50225;
    public const ushort RSP_CHAT_ERROR = 50058;
    public const ushort RSP_CHAT_TEAM = 50059;
    public const ushort RSP_CHAT_FLY = 50060;

    /// <summary>
    /// The item-info and function-tip replies, 50360 and 50361, follow the daily-task run
    /// 50356–50359 directly.
    /// </summary>
    public const ushort RSP_GetItem_INFO = 50360;
    public const ushort RSP_FuncTip_MSG = 50361;

    public const ushort RSP_DAILY_INFO = 50200;
    public const ushort RSP_DAILY_UPDATE = 50201;
    public const ushort RSP_DAILY_REWARD = 50202;
    public const ushort RSP_VENUS_LOVE = 50203;
    public const ushort RSP_VENUS_INFO = 50204;
    public const ushort RSP_DAILY_NOTIFY = 50205;

    public const ushort RSP_DAILYTASK_INFO = 50356;
    public const ushort RSP_DAILYTASK_TREASURE = 50357;
    public const ushort RSP_DAILYTASK_RETURN = 50358;
    public const ushort RSP_DAILYTASK_ITEM = 50359;

    /// <summary>
    /// Trigger 50100 and event 50101 start a run that continues with RSP_ATTRS_UPDATE 50104 in
    /// SMsgDefine.SystemReplies.cs and with FUNCTION_OPEN and the section ids at 50105–50107 below.
    /// </summary>
    public const ushort RSP_TRIGGER = 50100;
    public const ushort RSP_EVENT = 50101;

    // 名人堂
    public const ushort REQ_FAMEHALL_PERSON    = 10701; // 明细
    public const ushort REQ_WORSHIP_PERSON     = 10702; // 膜拜
    public const ushort REQ_FAMEHALL_SELF      = 10704; // 个人荣耀信息
    public const ushort REQ_FAMEHALL_SAVE      = 10705; // 记下荣耀形象
    /// <summary>
    /// Fame-hall replies use 612xx and 613xx: SELF is 61201 and PERSON is 61202, but WORSHIP is
    /// 61303 and NOTIFY is 61304. Neither the 500xx run nor a fixed offset from requests
    /// 10701–10705 applies.
    /// </summary>
    public const ushort RSP_FAMEHALL_SELF      = 61201; // 个人荣耀信息
    public const ushort RSP_FAMEHALL_PERSON    = 61202; // 明细
    public const ushort RSP_FAMEHALL_WORSHIP   = 61303; // 膜拜
    public const ushort RSP_FAMEHALL_NOTIFY    = 61304; // 广播


    public const ushort RSP_MAIL_TIP = 50220;
    public const ushort RSP_MAIL_LIST = 50221;
    public const ushort RSP_MAIL_DELETE = 50222;
    public const ushort RSP_MAIL_GET = 50223;
    public const ushort RSP_MAIL_GETINFO = 50226;

    public const ushort RSP_ROLE_SKILL_INFO = 50080;
    public const ushort RSP_ROLE_SKILL_UPGRADE = 50081;

    /// <summary>
    /// Task replies fill 50090–50099 without a gap, so a new task reply given 50100 would clash
    /// with RSP_TRIGGER.
    /// </summary>
    public const ushort RSP_TASK_INFO = 50090;
    public const ushort RSP_TASK_DONE = 50091;
    public const ushort RSP_TASK_GETED = 50092;
    public const ushort RSP_TASK_FAILED = 50093;
    public const ushort RSP_TASK_GIVEUP = 50094;
    public const ushort RSP_TASK_ACCEPT = 50095;
    public const ushort RSP_TASK_SYNPROGRESS = 50096;
    public const ushort RSP_TASK_UPDATEPROGRESS = 50097;
    public const ushort RSP_TASK_SUMMON_ACTOR = 50098;
    public const ushort RSP_TASK_CITY_ARRIVED = 50099;
    public const ushort RSP_FUNCTION_OPEN = 50105;

    public const ushort RSP_Section_Info = 50106;
    public const ushort RSP_Section_Reward = 50107;
    public const ushort MSG_UPDATE_LEVEL = 50085;


    /// <summary>
    /// This is declared first but numbered last: the team run ends at RESULT 50079, after TEAM_INFO
    /// 50077 and JOIN 50078.
    /// </summary>
    public const ushort RSP_TEAM_RESULT = 50079;
    public const ushort RSP_TEAM_INFO = 50061;
    public const ushort RSP_TEAM_OTHER_IN = 50062;
    public const ushort RSP_TEAM_OTHER_OUT = 50063;
    public const ushort RSP_TEAM_OTHER_TRANSFER = 50064;
    public const ushort RSP_TEAM_OTHER_BEKICK = 50065;
    public const ushort RSP_TEAM_CREATE = 50066;
    public const ushort RSP_TEAM_EXIT = 50067;
    public const ushort RSP_TEAM_SYN = 50068;
    public const ushort RSP_TEAM_FAILED = 50069;
    public const ushort RSP_TEAM_TEAM_INFO = 50077;
    public const ushort RSP_TEAM_JOIN = 50078;


    public const ushort RSP_TIP = 50240;
    public const ushort RSP_TIP_LIST = 50241;
}
