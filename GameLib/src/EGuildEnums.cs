/// <summary>
/// Bit positions of the guild info fields in a guild-change message (changeType bit i = field i).
/// </summary>
public enum Guild_Info_Type
{
	GUILD_INFO_ID = 0,
	GUILD_INFO_NAME = 1,
	GUILD_INFO_PRESIDENT_ID = 2,
	GUILD_INFO_PRESIDENT_NAME = 3,
	GUILD_INFO_AUTO_JOIN = 4,
	GUILD_INFO_MEM_CUR = 5,
	GUILD_INFO_MEM_MAX = 6,
	GUILD_INFO_PUBLIC_NOTICE = 7,
	GUILD_INFO_RANK_POINT = 8,
	GUILD_INFO_RANK_PLACE = 9,
	GUILD_INFO_MONEY = 10,
	GUILD_INFO_DEVELOP = 11,
	GUILD_INFO_IMPEACH_ROLE = 12,
	GUILD_INFO_GUILD_IMPEACH_TIME = 13,
}

/// <summary>
/// Bit positions of the role's own guild fields in a role-guild-change message.
/// </summary>
public enum Guild_Role_Info_Type
{
	GUILD_ROLE_GUILD_ID = 0,
	GUILD_ROLE_PARY_TIMES = 1,
	GUILD_ROLE_FORTUNE = 2,
	GUILD_ROLE_MONEY_DAY = 3,
	GUILD_ROLE_SKILL_LEVEL = 4,
	GUILD_PRESENT_MONEY_DAY = 5,
	GUILD_ROLE_REQUEST_JOIN_ADD = 6,
	GUILD_ROLE_REQUEST_JOIN_DEL = 7,
}

/// <summary>
/// Bit positions of the member fields in a member-change message.
/// </summary>
public enum Guild_Mem_Info_Type
{
	GUILD_MEM_INFO_DEL = 0,
	GUILD_MEM_INFO_LEVEL = 1,
	GUILD_MEM_INFO_OFF_TIME = 2,
	GUILD_MEM_INFO_JOB = 3,
	GUILD_MEM_INFO_FORTUNE = 4,
	GUILD_MEM_INFO_ALL_FORTUNE = 5,
	GUILD_REQUEST_MEM_DEL = 6,
}

/// <summary>
/// Bit positions of the world guild list change message.
/// </summary>
public enum GUILD_WORLD_INFO_TYPE
{
	GUILD_WORLD_INFO_DEL = 0,
}

/// <summary>
/// Bit positions of the guild building fields in a building-change message.
/// </summary>
public enum Guild_Build_Info_Type
{
	BUILD_INFO_CASTLE_LV = 0,
	BUILD_INFO_CAMP_LV = 1,
	BUILD_INFO_ALTAR_LV = 2,
	BUILD_INFO_PALACE_LV = 3,
	BUILD_INFO_TASK_NUM = 4,
	BUILD_INFO_TASK_GET = 5,
	BUILD_INFO_SKILL = 6,
	BUILD_INFO_BUFF = 7,
	BUILD_INFO_EXCHANGE = 8,
	BUILD_INFO_ALLOC = 9,
	BUILD_INFO_ALLOC_RECORD = 10,
}

/// <summary>
/// Which list a member-data message carries (data_type) and whether it starts or extends it (type).
/// </summary>
public enum GUILD_MEM_DATA_TYPE
{
	GUILD_MEM_DATA = 0,			//成员列表(首包)
	GUILD_MEM_DATA_ADD = 1,		//成员列表(追加)
	GUILD_REQUES_DATA = 2,		//申请列表(首包)
	GUILD_REQUES_DATA_ADD = 3,	//申请列表(追加)
}

/// <summary>
/// page_type of a guild page message.
/// </summary>
public enum GUILD_WORLD_DATA_TYPE
{
	GUILD_WORLD_TYPE_PAGE = 0,	//一页公会
	GUILD_WORLD_TYPE_ADD = 1,	//新增一个公会
}

/// <summary>
/// Guild jobs; the value is also the index of the job check box and of "Guild_Jobs_Text"
/// (six jobs, president first).
/// </summary>
public enum GUILD_JOB_TYPE
{
	GUILD_JOB_PRESIDENT = 0,		//会长
	GUILD_JOB_VICE_PRESIDENT = 1,	//副会长
	GUILD_JOB_COMMON_MEM = 5,		//普通成员
	GUILD_JOB_MAX = 6,
}

/// <summary>
/// Join state of a guild line in the guild list; YES (may apply) and NO (may cancel) index the
/// line's two join button icons.
/// </summary>
public enum JOIN_STATE_TYPE
{
	JOIN_STATE_YES = 0,		//可申请
	JOIN_STATE_NO = 1,		//已申请
	JOIN_STATE_NULL = 2,	//无按钮
}

/// <summary>
/// Guild operations (Guild_Operator_req type).
/// </summary>
public enum OP_GUILD_TYPE
{
	OP_GUILD_TYPE_CREATE = 0,		//创建
	OP_GUILD_TYPE_REQUEST = 1,		//请求公会信息
	OP_GUILD_TYPE_PAGE = 2,			//翻页
	OP_GUILD_TYPE_JOIN = 3,			//申请加入
	OP_GUILD_TYPE_CANEL_JOIN = 4,	//取消申请
	OP_GUILD_TYPE_QUIT = 5,			//退出
	OP_GUILD_TYPE_AUTO_JOIN = 6,	//自动加入
	OP_GUILD_TYPE_NOTICE = 7,		//公告
	OP_GUILD_TYPE_IMPEACH = 8,		//弹劾
	OP_GUILD_RENAME = 9,			//改名
}

/// <summary>
/// Member operations (Guild_Mem_Operator_req type).
/// </summary>
public enum OP_GUILD_MEM_TYPE
{
	OP_GUILD_MEM_TYPE_AGREE_JOIN = 0,		//同意加入
	OP_GUILD_MEM_TYPE_NOT_AGREE_JOIN = 1,	//拒绝加入
	OP_GUILD_MEM_TYPE_KICK = 2,				//踢出
	OP_GUILD_MEM_TYPE_JOB = 3,				//任命
	OP_GUILD_MEM_TYPE_INVITE = 4,			//邀请
}

/// <summary>
/// Pages of the guild manage list; the order is the page buttons' order.
/// </summary>
public enum GUILD_MAMAGE_PAGE
{
	MANAGE_PAGE_MEMBER = 0,
	MANAGE_PAGE_REQUEST = 1,
	MANAGE_PAGE_WORLD_GUILD = 2,
	MANAGE_PAGE_NULL = 3,
}

/// <summary>
/// Kind of a guild record line (guild_record_data.type_id).
/// </summary>
public enum GUILD_RECORD_DATA
{
	RECORD_TYPE_PRESENT = 0,	//赠送
	RECORD_TYPE_PARY = 1,		//祈祷
}

/// <summary>
/// State of the role's guild prayer buff.
/// </summary>
public enum GuildBuffState
{
	Idle = 0,
	InBuff = 1,
	InCD = 2,
}
