// SoulProtocol messages: Task
using System.Collections.Generic;
using ProtoBuf;

namespace SoulProtocol
{
	[ProtoContract]
	public class CityArrived
	{
		/// <summary>
		/// A repeated uint with IsPacked not set, so protobuf-net writes each id as its own tagged
		/// entry.
		/// </summary>
		[ProtoMember(1)]
		public List<uint> ids = new List<uint>();
	}

	[ProtoContract]
	public class DailyInfoMsg
	{
		[ProtoMember(1)]
		public List<DailyInfoMsg.Task> task = new List<DailyInfoMsg.Task>();

		/// <summary>
		/// DailyInfoMsg.Task, DailyNotifyMsg.Task and DailyUpdateMsg.Task share the same four tags
		/// and types, so their bytes match, but each is a distinct C# type.
		/// </summary>
		[ProtoContract]
		public class Task
		{
			[ProtoMember(1)]
			public uint count;
			[ProtoMember(2)]
			public uint id;
			[ProtoMember(3)]
			public uint state;
			[ProtoMember(4)]
			public uint total;
		}
	}

	[ProtoContract]
	public class DailyInfoReq
	{
	}

	[ProtoContract]
	public class DailyNotifyMsg
	{
		[ProtoMember(1)]
		public List<DailyNotifyMsg.Task> task = new List<DailyNotifyMsg.Task>();

		[ProtoContract]
		public class Task
		{
			[ProtoMember(1)]
			public uint count;
			[ProtoMember(2)]
			public uint id;
			[ProtoMember(3)]
			public uint state;
			[ProtoMember(4)]
			public uint total;
		}
	}

	[ProtoContract]
	public class DailyRewardMsg
	{
		[ProtoMember(1)]
		public List<DailyRewardMsg.Reward> reward = new List<DailyRewardMsg.Reward>();

		[ProtoContract]
		public class Reward
		{
			[ProtoMember(1)]
			public uint reward_id;
			[ProtoMember(2)]
			public int reward_num;
			[ProtoMember(3)]
			public int reward_type;
		}
	}

	[ProtoContract]
	public class DailyRewardReq
	{
		[ProtoMember(1)]
		public uint type_id;
	}

	[ProtoContract]
	public class DailyTaskInfoMsg
	{
		[ProtoMember(1)]
		public uint currenttime;
		/// <summary>
		/// The exchange items arrive as a single string; its format is not parsed in these files.
		/// </summary>
		[ProtoMember(2)]
		public string exchange_items;
		[ProtoMember(3)]
		public uint lastloginday;
		[ProtoMember(4)]
		public uint lefttimes;
		[ProtoMember(5)]
		public uint medal;
		[ProtoMember(6)]
		public uint opentime;
		/// <summary>
		/// Named retCode here but retcode in the other daily task replies; the tag number, not the
		/// name, is what crosses the wire.
		/// </summary>
		[ProtoMember(7)]
		public int retCode;
		[ProtoMember(8)]
		public uint times;
	}

	[ProtoContract]
	public class DailyTaskInfoReq
	{
		[ProtoMember(1)]
		public int id;
	}

	[ProtoContract]
	public class DailyTaskItemMsg
	{
		[ProtoMember(1)]
		public string exchange_items;
		[ProtoMember(2)]
		public int retcode;
	}

	[ProtoContract]
	public class DailyTaskItemReq
	{
		/// <summary>
		/// cost and itemid are both uint at tags 1 and 2, the same types and tag numbers that
		/// DailyRewardMsg.Reward uses for reward_id.
		/// </summary>
		[ProtoMember(1)]
		public uint cost;
		[ProtoMember(2)]
		public uint itemid;
	}

	[ProtoContract]
	public class DailyTaskReturnMsg
	{
		[ProtoMember(1)]
		public int retcode;
	}

	[ProtoContract]
	public class DailyTaskTreasureMsg
	{
		[ProtoMember(1)]
		public uint lefttimes;
		[ProtoMember(2)]
		public uint medal;
		[ProtoMember(3)]
		public int retcode;
	}

	[ProtoContract]
	public class DailyUpdateMsg
	{
		[ProtoMember(1)]
		public List<DailyUpdateMsg.Task> task = new List<DailyUpdateMsg.Task>();

		[ProtoContract]
		public class Task
		{
			[ProtoMember(1)]
			public uint count;
			[ProtoMember(2)]
			public uint id;
			[ProtoMember(3)]
			public uint state;
			[ProtoMember(4)]
			public uint total;
		}
	}

	[ProtoContract]
	public class DoneGuideReq
	{
		/// <summary>
		/// The same shape as CityArrived: one repeated uint list at tag 1.
		/// </summary>
		[ProtoMember(1)]
		public List<uint> ids = new List<uint>();
	}

	[ProtoContract]
	public class EventRsp
	{
		[ProtoMember(1)]
		public int id;
	}

	[ProtoContract]
	public class FuncOpenMsg
	{
		[ProtoMember(1)]
		public int state;
	}

	[ProtoContract]
	public class FuncTipMsg
	{
		[ProtoMember(1)]
		public int func_id;
	}

	/// <summary>
	/// PSection is shared by SectionInfoMsg and TaskMsg, so a change to its tags affects both
	/// messages.
	/// </summary>
	[ProtoContract]
	public class PSection
	{
		[ProtoMember(1)]
		public int cur;
		[ProtoMember(2)]
		public int get;
		[ProtoMember(3)]
		public int id;
		[ProtoMember(4)]
		public int state;
	}

	[ProtoContract]
	public class PTask
	{
		[ProtoMember(1)]
		public int id;
		[ProtoMember(2)]
		public int num;
		/// <summary>
		/// pro is a nested list of id and num pairs, separate from the task's own id and num at
		/// tags 1 and 2.
		/// </summary>
		[ProtoMember(3)]
		public List<PTask.Pro> pro = new List<PTask.Pro>();
		[ProtoMember(4)]
		public int state;
		[ProtoMember(5)]
		public uint time;

		[ProtoContract]
		public class Pro
		{
			[ProtoMember(1)]
			public int id;
			[ProtoMember(2)]
			public int num;
		}
	}

	/// <summary>
	/// Carries the same b_is and str_type at tags 1 and 2 as TipRsp.Tip, so the bytes of a Tip
	/// parse as a ReqSetTip.
	/// </summary>
	[ProtoContract]
	public class ReqSetTip
	{
		/// <summary>
		/// A false bool is the protobuf default and is not written on the wire, so an absent field
		/// and false read the same.
		/// </summary>
		[ProtoMember(1)]
		public bool b_is;
		[ProtoMember(2)]
		public string str_type;
	}

	[ProtoContract]
	public class SectionInfoMsg
	{
		[ProtoMember(1)]
		public List<PSection> section = new List<PSection>();
	}

	[ProtoContract]
	public class SectionRewardMsg
	{
		[ProtoMember(1)]
		public uint id;
		/// <summary>
		/// SectionRewardReq sends id and offset at the same tags, and the reply adds ret at tag 3.
		/// </summary>
		[ProtoMember(2)]
		public int offset;
		[ProtoMember(3)]
		public int ret;
	}

	[ProtoContract]
	public class SectionRewardReq
	{
		[ProtoMember(1)]
		public uint id;
		[ProtoMember(2)]
		public int offset;
	}

	[ProtoContract]
	public class TaskAcceptMsg
	{
		[ProtoMember(1)]
		public int id;
		[ProtoMember(2)]
		public uint time;
	}

	[ProtoContract]
	public class TaskDoneMsg
	{
		[ProtoMember(1)]
		public int id;
	}

	[ProtoContract]
	public class TaskFailMsg
	{
		[ProtoMember(1)]
		public int id;
		[ProtoMember(2)]
		public int state;
		[ProtoMember(3)]
		public uint time;
	}

	[ProtoContract]
	public class TaskMsg
	{
		[ProtoMember(1)]
		public int cur_level;
		[ProtoMember(2)]
		public List<int> func = new List<int>();
		[ProtoMember(3)]
		public List<int> guide = new List<int>();
		[ProtoMember(4)]
		public int level_state;
		/// <summary>
		/// main and target_task are single PTask members and stay null when absent from the bytes;
		/// the lists around them start empty instead.
		/// </summary>
		[ProtoMember(5)]
		public PTask main;
		[ProtoMember(6)]
		public List<PSection> section = new List<PSection>();
		[ProtoMember(7)]
		public List<PTask> side = new List<PTask>();
		[ProtoMember(8)]
		public PTask target_task;
		[ProtoMember(9)]
		public List<PTask> today = new List<PTask>();
	}

	[ProtoContract]
	public class TaskReq
	{
		[ProtoMember(1)]
		public int id;
	}

	[ProtoContract]
	public class TipListRsp
	{
		/// <summary>
		/// Holds a list of the nested TipRsp.Tip type rather than a type of its own.
		/// </summary>
		[ProtoMember(1)]
		public List<TipRsp.Tip> tips = new List<TipRsp.Tip>();
	}

	[ProtoContract]
	public class TipRsp
	{
		[ProtoMember(1)]
		public TipRsp.Tip tip;

		[ProtoContract]
		public class Tip
		{
			[ProtoMember(1)]
			public bool b_is;
			[ProtoMember(2)]
			public string str_type;
		}
	}

	[ProtoContract]
	public class UpdateLevelMsg
	{
		[ProtoMember(1)]
		public int id;
		[ProtoMember(2)]
		public int level_state;
	}

	[ProtoContract]
	public class UpdateTaskProgress
	{
		[ProtoMember(1)]
		public uint id;
		/// <summary>
		/// t is signed while id and val are uint, so the three fields cannot be copied between each
		/// other without casts.
		/// </summary>
		[ProtoMember(2)]
		public int t;
		[ProtoMember(3)]
		public uint val;
	}
}
