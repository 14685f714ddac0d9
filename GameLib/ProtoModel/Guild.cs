// SoulProtocol messages: Guild
using System.Collections.Generic;
using ProtoBuf;

namespace SoulProtocol
{
	/// <summary>
	/// buff_start_time is a long written as a plain varint. The duration and the id are uint.
	/// </summary>
	[ProtoContract]
	public class Buff_Add_rsp
	{
		[ProtoMember(1)]
		public uint buff_dur_time;
		[ProtoMember(2)]
		public uint buff_id;
		[ProtoMember(3)]
		public long buff_start_time;
	}

	/// <summary>
	/// begin is a bool, and false is never written. last_time and start_time are uint varints.
	/// </summary>
	[ProtoContract]
	public class Buff_CD_rsp
	{
		[ProtoMember(1)]
		public bool begin;
		[ProtoMember(2)]
		public uint last_time;
		[ProtoMember(3)]
		public uint start_time;
	}

	[ProtoContract]
	public class Buff_Del_rsp
	{
		[ProtoMember(1)]
		public uint buff_id;
	}

	/// <summary>
	/// This enum is not a ProtoContract. OVER is 0, so default(GUILD_WAR_STATE) and any unset
	/// member of this enum type equal OVER.
	/// </summary>
	public enum GUILD_WAR_STATE
	{
		OVER = 0,
		MAKE_TEAM = 1,
		WAR = 2,
	}

	/// <summary>
	/// Each MemInfo nests a PAvatar that stays null when absent. Its career, index and job are
	/// signed ints.
	/// </summary>
	[ProtoContract]
	public class GWBestGuildInfoRsp
	{
		[ProtoMember(1)]
		public string guild_name;
		[ProtoMember(2)]
		public List<GWBestGuildInfoRsp.MemInfo> mem = new List<GWBestGuildInfoRsp.MemInfo>();

		[ProtoContract]
		public class MemInfo
		{
			[ProtoMember(1)]
			public PAvatar avatar;
			[ProtoMember(2)]
			public int career;
			[ProtoMember(3)]
			public int index;
			[ProtoMember(4)]
			public int job;
			[ProtoMember(5)]
			public string nick;
		}
	}

	/// <summary>
	/// state is a signed int, and the rank and count members are uint. Every zero is left off the
	/// wire.
	/// </summary>
	[ProtoContract]
	public class GWInfoRsp
	{
		[ProtoMember(1)]
		public uint guild_rank;
		[ProtoMember(2)]
		public uint index;
		[ProtoMember(3)]
		public uint personal_rank;
		[ProtoMember(4)]
		public int state;
		[ProtoMember(5)]
		public uint war_time;
		[ProtoMember(6)]
		public uint win_cnt;
	}

	/// <summary>
	/// Each GWRankInfo marks the caller's own row with the bool is_self, which is only written when
	/// true.
	/// </summary>
	[ProtoContract]
	public class GWRankInfoRsp
	{
		[ProtoMember(1)]
		public List<GWRankInfoRsp.GWRankInfo> infos = new List<GWRankInfoRsp.GWRankInfo>();

		[ProtoContract]
		public class GWRankInfo
		{
			[ProtoMember(1)]
			public int arg;
			[ProtoMember(2)]
			public int force;
			[ProtoMember(3)]
			public bool is_self;
			[ProtoMember(4)]
			public string name;
			[ProtoMember(5)]
			public int point;
			[ProtoMember(6)]
			public int rank;
			[ProtoMember(7)]
			public int win_cnt;
		}
	}

	[ProtoContract]
	public class GWRankListReq
	{
		[ProtoMember(1)]
		public int page;
		[ProtoMember(2)]
		public int type;
	}

	/// <summary>
	/// GWSNotifySelfMemInfoMsg puts mem at tag 1, while GWStageInfoMsg puts it at tag 2 after
	/// guild_name, so their bytes are not interchangeable despite the shared element type.
	/// </summary>
	[ProtoContract]
	public class GWSNotifySelfMemInfoMsg
	{
		[ProtoMember(1)]
		public List<GWStageMemInfo> mem = new List<GWStageMemInfo>();
	}

	[ProtoContract]
	public class GWStageInfoMsg
	{
		[ProtoMember(1)]
		public string guild_name;
		[ProtoMember(2)]
		public List<GWStageMemInfo> mem = new List<GWStageMemInfo>();
		[ProtoMember(3)]
		public uint win_cnt;
	}

	/// <summary>
	/// GWStageMemInfo carries every value as an int, so negatives are possible, at the cost of ten
	/// bytes each.
	/// </summary>
	[ProtoContract]
	public class GWStageMemInfo
	{
		[ProtoMember(1)]
		public int force;
		[ProtoMember(2)]
		public int id;
		[ProtoMember(3)]
		public int lv;
		[ProtoMember(4)]
		public string nick;
		[ProtoMember(5)]
		public int type;
	}

	/// <summary>
	/// Holds three lists of other contracts at tags 1, 2 and 11, mixed in with the building levels.
	/// guild_alloc_item and guild_alloc_record are declared at the end of this file.
	/// </summary>
	[ProtoContract]
	public class Guild_Build_Data_rsp
	{
		[ProtoMember(1)]
		public List<guild_alloc_item> alloc_item = new List<guild_alloc_item>();
		[ProtoMember(2)]
		public List<guild_alloc_record> alloc_record = new List<guild_alloc_record>();
		[ProtoMember(3)]
		public int altar_lv;
		[ProtoMember(4)]
		public List<uint> buff_data = new List<uint>();
		[ProtoMember(5)]
		public int camp_lv;
		[ProtoMember(6)]
		public int castle_lv;
		[ProtoMember(7)]
		public uint exchange;
		[ProtoMember(8)]
		public int palace_lv;
		[ProtoMember(9)]
		public int pary_max;
		[ProtoMember(10)]
		public int skill_data;
		[ProtoMember(11)]
		public List<Guild_Build_Data_rsp.TaskData> task_data = new List<Guild_Build_Data_rsp.TaskData>();

		/// <summary>
		/// bGet is an int rather than a bool, so it passes any integer through.
		/// </summary>
		[ProtoContract]
		public class TaskData
		{
			[ProtoMember(1)]
			public int bGet;
			[ProtoMember(2)]
			public int target_num;
			[ProtoMember(3)]
			public int task_id;
		}
	}

	/// <summary>
	/// Same tags as Guild_Build_Operator_req, but param is repeated here. An unpacked repeated int
	/// and a single int share a wire type, so a request with param 7 parses here as a one-element
	/// list [7], and a zero param as an empty list.
	/// </summary>
	[ProtoContract]
	public class Guild_Build_Info_rsp
	{
		[ProtoMember(1)]
		public string arg;
		[ProtoMember(2)]
		public int data;
		[ProtoMember(3)]
		public List<int> param = new List<int>();
		[ProtoMember(4)]
		public int type;
	}

	/// <summary>
	/// When bytes holding several tag-3 values are read into this single int param, protobuf-net
	/// keeps the last value it sees: a list [2, 5] arrives here as 5.
	/// </summary>
	[ProtoContract]
	public class Guild_Build_Operator_req
	{
		[ProtoMember(1)]
		public string arg;
		[ProtoMember(2)]
		public int data;
		[ProtoMember(3)]
		public int param;
		[ProtoMember(4)]
		public int type;
	}

	/// <summary>
	/// guild_impeach_time is the only uint among the numeric members. Every other count and id is a
	/// signed int, and the three strings are omitted when null.
	/// </summary>
	[ProtoContract]
	public class Guild_Data_rsp
	{
		[ProtoMember(1)]
		public int guild_auto_join;
		[ProtoMember(2)]
		public int guild_develop;
		[ProtoMember(3)]
		public int guild_grade;
		[ProtoMember(4)]
		public int guild_id;
		[ProtoMember(5)]
		public int guild_impeach_role;
		[ProtoMember(6)]
		public uint guild_impeach_time;
		[ProtoMember(7)]
		public int guild_mem_max;
		[ProtoMember(8)]
		public int guild_money;
		[ProtoMember(9)]
		public string guild_name;
		[ProtoMember(10)]
		public int guild_present_max;
		[ProtoMember(11)]
		public int guild_president_id;
		[ProtoMember(12)]
		public string guild_president_name;
		[ProtoMember(13)]
		public string guild_public_notice;
		[ProtoMember(14)]
		public int guild_rank_place;
		[ProtoMember(15)]
		public int guild_rank_point;
	}

	[ProtoContract]
	public class Guild_Error_rsp
	{
		[ProtoMember(1)]
		public int type;
	}

	[ProtoContract]
	public class Guild_Info_rsp
	{
		[ProtoMember(1)]
		public string @params;
		[ProtoMember(2)]
		public List<int> param = new List<int>();
		[ProtoMember(3)]
		public int type;
	}

	/// <summary>
	/// Each Mem entry carries a uint role_id and a string role_name. jobs is the only signed int
	/// member.
	/// </summary>
	[ProtoContract]
	public class Guild_Mem_Data_rsp
	{
		[ProtoMember(1)]
		public int data_type;
		[ProtoMember(2)]
		public List<Guild_Mem_Data_rsp.Mem> mem = new List<Guild_Mem_Data_rsp.Mem>();
		[ProtoMember(3)]
		public int type;

		[ProtoContract]
		public class Mem
		{
			[ProtoMember(1)]
			public uint battle_power;
			[ProtoMember(2)]
			public uint career;
			[ProtoMember(3)]
			public uint fortune;
			[ProtoMember(4)]
			public int jobs;
			[ProtoMember(5)]
			public uint join_time;
			[ProtoMember(6)]
			public uint level;
			[ProtoMember(7)]
			public uint off_line_time;
			[ProtoMember(8)]
			public uint role_id;
			[ProtoMember(9)]
			public string role_name;
		}
	}

	/// <summary>
	/// param is an unpacked repeated int at tag 1, followed by uint role_id and int type.
	/// </summary>
	[ProtoContract]
	public class Guild_Mem_Info_rsp
	{
		[ProtoMember(1)]
		public List<int> param = new List<int>();
		[ProtoMember(2)]
		public uint role_id;
		[ProtoMember(3)]
		public int type;
	}

	/// <summary>
	/// All three members are int, so mem_id is signed here even though role ids elsewhere in this
	/// file are uint.
	/// </summary>
	[ProtoContract]
	public class Guild_Mem_Operator_req
	{
		[ProtoMember(1)]
		public int mem_id;
		[ProtoMember(2)]
		public int param;
		[ProtoMember(3)]
		public int type;
	}

	/// <summary>
	/// param is a single int at tag 2. When this payload is read as Guild_Info_rsp, that value
	/// becomes the only element of its param list.
	/// </summary>
	[ProtoContract]
	public class Guild_Operator_req
	{
		[ProtoMember(1)]
		public string @params;
		[ProtoMember(2)]
		public int param;
		[ProtoMember(3)]
		public int type;
	}

	/// <summary>
	/// cur_page and max_page are plain ints, and no relation between them is enforced. page_data
	/// can arrive empty.
	/// </summary>
	[ProtoContract]
	public class Guild_Page_Data_rsp
	{
		[ProtoMember(1)]
		public int cur_page;
		[ProtoMember(2)]
		public int max_page;
		[ProtoMember(3)]
		public List<Guild_Page_Data_rsp.PageData> page_data = new List<Guild_Page_Data_rsp.PageData>();
		[ProtoMember(4)]
		public int page_type;

		[ProtoContract]
		public class PageData
		{
			[ProtoMember(1)]
			public int guild_altar_lv;
			[ProtoMember(2)]
			public int guild_camp_lv;
			[ProtoMember(3)]
			public int guild_id;
			[ProtoMember(4)]
			public int guild_level;
			[ProtoMember(5)]
			public string guild_name;
			[ProtoMember(6)]
			public int guild_palace_lv;
			[ProtoMember(7)]
			public int guild_president_id;
			[ProtoMember(8)]
			public string guild_president_name;
			[ProtoMember(9)]
			public int guild_rank_grade;
			[ProtoMember(10)]
			public int guild_rank_place;
			[ProtoMember(11)]
			public int guild_rank_point;
			[ProtoMember(12)]
			public int mem_cur;
			[ProtoMember(13)]
			public int mem_max;
		}
	}

	/// <summary>
	/// Guild_Page_Info_rsp and Guild_Role_Info_rsp share one layout, a repeated int param at tag 1
	/// and an int type at tag 2.
	/// </summary>
	[ProtoContract]
	public class Guild_Page_Info_rsp
	{
		[ProtoMember(1)]
		public List<int> param = new List<int>();
		[ProtoMember(2)]
		public int type;
	}

	[ProtoContract]
	public class Guild_ReName
	{
		[ProtoMember(1)]
		public string name;
	}

	/// <summary>
	/// Each RecordData carries time as a long varint. role_name is omitted when null.
	/// </summary>
	[ProtoContract]
	public class Guild_Record_Data_rsp
	{
		[ProtoMember(1)]
		public List<Guild_Record_Data_rsp.RecordData> record_data = new List<Guild_Record_Data_rsp.RecordData>();

		[ProtoContract]
		public class RecordData
		{
			[ProtoMember(1)]
			public int data_type;
			[ProtoMember(2)]
			public int data_value;
			[ProtoMember(3)]
			public int role_id;
			[ProtoMember(4)]
			public string role_name;
			[ProtoMember(5)]
			public long time;
			[ProtoMember(6)]
			public int type_id;
		}
	}

	[ProtoContract]
	public class Guild_Role_Info_rsp
	{
		[ProtoMember(1)]
		public List<int> param = new List<int>();
		[ProtoMember(2)]
		public int type;
	}

	/// <summary>
	/// request_join and skill_data are repeated ints, while Guild_Build_Data_rsp declares its own
	/// skill_data as a single int.
	/// </summary>
	[ProtoContract]
	public class Guild_Role_rsp
	{
		[ProtoMember(1)]
		public int fortune_value;
		[ProtoMember(2)]
		public int guild_id;
		[ProtoMember(3)]
		public int pary_times;
		[ProtoMember(4)]
		public int present_money_day;
		[ProtoMember(5)]
		public List<int> request_join = new List<int>();
		[ProtoMember(6)]
		public uint role_id;
		[ProtoMember(7)]
		public List<int> skill_data = new List<int>();
	}

	/// <summary>
	/// The values run from 1 to 7 with none at 0, so default(OP_GUILD_BUILD_TYPE) has no named
	/// member.
	/// </summary>
	public enum OP_GUILD_BUILD_TYPE
	{
		OP_GUILD_BUILD_UP_LVL = 1,
		OP_GUILD_BUILD_UP_SELF_SKILL = 2,
		OP_GUILD_BUILD_PARY = 3,
		OP_GUILD_BUILD_GET_TASK_REWARD = 4,
		OP_GUILD_BUILD_EXCHANGE = 5,
		OP_GUILD_BUILD_ALLOC = 6,
		OP_GUILD_BUILD_TYPE_PRESENTED = 7,
	}

	/// <summary>
	/// guild_alloc_item is the element type of Guild_Build_Data_rsp.alloc_item, holding two uint
	/// varints.
	/// </summary>
	[ProtoContract]
	public class guild_alloc_item
	{
		[ProtoMember(1)]
		public uint amount;
		[ProtoMember(2)]
		public uint itemid;
	}

	/// <summary>
	/// guild_alloc_record pairs two nick strings with a uint item, amount and time. A null nick is
	/// omitted.
	/// </summary>
	[ProtoContract]
	public class guild_alloc_record
	{
		[ProtoMember(1)]
		public string alcnick;
		[ProtoMember(2)]
		public uint amount;
		[ProtoMember(3)]
		public uint itemid;
		[ProtoMember(4)]
		public string memnick;
		[ProtoMember(5)]
		public uint time;
	}
}
