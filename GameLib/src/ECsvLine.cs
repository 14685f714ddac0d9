/*
 * Holds the data types that the game's tables and JSON configs are read into. ECsvLine is a
 * generic row: SetField stores each named value except id and sid in a dictionary, wrapped in
 * ECsvData, and the string indexer hands back an ECsvData for callers to convert. ECsvData's ToX
 * methods turn a missing value into zero or an empty string rather than failing. Many of the
 * config classes below are built from one ECsvLine or one JsonData object in their constructors,
 * reading columns by name. The rest are plain holders for time, weights, fonts, daily tasks,
 * economy and guild state.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Generic row that keeps every column by name. Columns with no value are never stored, so the
/// indexer's empty fallback covers both absent and null cells.
/// </summary>
public class ECsvLine : ECsvBase
{
	/// <summary>
	/// Column name to wrapped value, for every column except id and sid, which live in their own
	/// fields and are not counted by Count.
	/// </summary>
	private Dictionary<string, ECsvData> datas = new Dictionary<string, ECsvData>();
	private uint m_id = 0;
	private string m_sid;

	public override uint id
	{
		get { return m_id; }
	}

	public override string sid
	{
		get { return m_sid; }
	}

	/// <summary>
	/// A null param is dropped before any branch runs, so a null cell leaves id at 0, leaves sid
	/// unset and adds no dictionary entry. Field names are matched case-sensitively.
	/// </summary>
	public override void SetField(string field, object param)
	{
		if (param != null)
		{
			if (field == "id")
			{
				m_id = ToUInt32(param);
			}
			else if (field == "sid")
			{
				m_sid = ToString(param);
			}
			else
			{
				var v = new ECsvData();
				v.obj = param;
				// Assigning by key means a repeated column name replaces the earlier value instead
				// of throwing.
				this.datas[field] = v;
			}
		}
	}

	/// <summary>
	/// Never returns null: a missing key yields a fresh empty ECsvData, so line["x"].ToInt32()
	/// gives 0 and line["x"].ToString() gives "". The fresh object is not stored, so Contains still
	/// reports the key as absent.
	/// </summary>
	public override ECsvData this[string key]
	{
		get
		{
			ECsvData value = null;
			if (!datas.TryGetValue(key, out value))
			{
				return new ECsvData();
			}
			else
				return value;
		}
	}

	/// <summary>
	/// Looks a column up by the decimal text of a number, so this[5] reads the column named "5".
	/// The result is the same as the string indexer, including the empty fallback.
	/// </summary>
	public ECsvData this[uint key]
	{
		get
		{
			return this[key.ToString()];
		}
	}

	/// <summary>
	/// Tests for a column named by the number's decimal text. It checks only the dictionary, so
	/// Contains("id") and Contains("sid") are false even after those fields are set.
	/// </summary>
	public bool Contains(uint id)
	{
		return Contains(id.ToString());
	}

	public bool Contains(string id)
	{
		return datas.ContainsKey(id);
	}

	/// <summary>
	/// Unlike the indexer, this reports a miss: it returns false and leaves value null.
	/// </summary>
	public bool TryGetValue(string key, out ECsvData value)
	{
		return datas.TryGetValue(key, out value);
	}

	public int Count
	{
		get { return datas.Count; }
	}
}

/// <summary>
/// Boxed cell value with conversions through System.Convert. The conversions write a default back
/// into obj when it is null, so a read can change what IsNull reports later.
/// </summary>
public class ECsvData
{
	public object obj = null;

	public ECsvData()
	{
	}

	public ECsvData(object pobj)
	{
		this.obj = pobj;
	}

	public bool IsNull()
	{
		return obj == null;
	}

	/// <summary>
	/// Each numeric conversion stores a boxed int 0 in place of null before converting. After such
	/// a call IsNull returns false, and an out-of-range value such as 300 makes Convert.ToByte
	/// throw OverflowException.
	/// </summary>
	public byte ToByte()
	{
		if (obj == null) obj = 0;
		return Convert.ToByte(obj);
	}

	public char ToChar()
	{
		// A null value becomes 0, which Convert.ToChar turns into the character with code 0.
		if (obj == null) obj = 0;
		return Convert.ToChar(obj);
	}

	public uint ToUInt32()
	{
		if (obj == null) obj = 0;
		return Convert.ToUInt32(obj);
	}

	public ulong ToUInt64()
	{
		if (obj == null) obj = 0;
		return Convert.ToUInt64(obj);
	}

	public short ToInt16()
	{
		if (obj == null) obj = 0;
		return Convert.ToInt16(obj);
	}

	public int ToInt()
	{
		if (obj == null) obj = 0;
		return Convert.ToInt32(obj);
	}

	public int ToInt32()
	{
		if (obj == null) obj = 0;
		return Convert.ToInt32(obj);
	}

	public long ToInt64()
	{
		if (obj == null) obj = 0;
		return Convert.ToInt64(obj);
	}

	public float ToFloat()
	{
		if (obj == null) obj = 0;
		return Convert.ToSingle(obj);
	}

	public double ToDouble()
	{
		if (obj == null) obj = 0;
		return Convert.ToDouble(obj);
	}

	/// <summary>
	/// A null value is replaced by "", so later numeric conversions on the same instance see ""
	/// rather than null.
	/// </summary>
	public override string ToString()
	{
		if (obj == null) obj = "";
		return obj.ToString();
	}

	/// <summary>
	/// Casts directly, so a non-null value that is not a JsonData throws InvalidCastException. Null
	/// is passed through as null and is not overwritten.
	/// </summary>
	public JsonData ToJsonData()
	{
		if (obj != null)
		{
			return (JsonData)obj;
		}
		else
			return null;
	}

	public void ToJsonData(out JsonData jd)
	{
		if (obj != null)
			jd = (JsonData)obj;
		else
			jd = null;
	}
}

#region 角色属性
/// <summary>
/// 批量处理属性
/// </summary>
public class ECsvPelx
{
	public int basis = 0;
	public float mult = 0;

	public ECsvPelx(int _b, float _m)
	{
		basis = _b;
		mult = _m;
	}

	/// <summary>
	/// Copies both numbers, so Add on the copy leaves the source unchanged.
	/// </summary>
	public ECsvPelx(ECsvPelx other)
	{
		basis = other.basis;
		mult = other.mult;
	}

	/// <summary>
	/// Adds both parts in place: (10, 0.5f) plus (5, 0.2f) gives (15, 0.7f).
	/// </summary>
	public void Add(ECsvPelx other)
	{
		basis += other.basis;
		mult += other.mult;
	}
}

#endregion

#region 军队配置
/// <summary>
/// Immutable triple: x, z and r are set only by the constructor and read through getters.
/// </summary>
public class ECsvCenter
{
	public ECsvCenter(float x, float z, float r)
	{
		m_x = x;
		m_z = z;
		m_r = r;
	}

	public float x
	{
		get { return m_x; }
	}

	public float z
	{
		get { return m_z; }
	}

	public float r
	{
		get { return m_r; }
	}

	private float m_x = 0;
	private float m_z = 0;
	private float m_r = 0;
}

#endregion

#region 时间配置
/// <summary>
/// 时间配置
/// <para>obj = Time</para>
/// <para>var = Day, Hour, Minute, Second</para>
/// </summary>
public class ECsvTime
{
	/// <summary>
	/// Slots 0 to 3 hold day, hour, minute and second, in that order.
	/// </summary>
	private int[] m_time = new int[4];

	public ECsvTime()
	{
		for (int i = 0; i < m_time.Length; i++)
		{
			m_time[i] = 0;
		}
	}

	/// <summary>
	/// Parses at most the first four strings and sets missing slots to 0, so {"1","2"} gives 1 day
	/// 2 hours 0 minutes 0 seconds. Extra entries are ignored, and text that is not an integer
	/// makes int.Parse throw.
	/// </summary>
	public ECsvTime(string[] timeStrs)
	{
		for (int i = 0; i < m_time.Length; i++)
		{
			if (i < timeStrs.Length)
			{
				m_time[i] = int.Parse(timeStrs[i]);
			}
			else
			{
				m_time[i] = 0;
			}
		}
	}

	public ECsvTime(int dd, int hh = 0, int mm = 0, int ss = 0)
	{
		m_time[0] = dd;
		m_time[1] = hh;
		m_time[2] = mm;
		m_time[3] = ss;
	}

	/// <summary>
	/// Returns the backing array itself, so writes through it change Day, Hour, Minute and Second
	/// of this instance.
	/// </summary>
	public int[] Time
	{
		get { return m_time; }
	}

	public int Day
	{
		get { return m_time[0]; }
	}

	public int Hour
	{
		get { return m_time[1]; }
	}

	public int Minute
	{
		get { return m_time[2]; }
	}

	public int Second
	{
		get { return m_time[3]; }
	}
}

#endregion

#region 概率配置
public class ECsvWItems
{
	public ECsvWItems(int id, int weight, int num)
	{
		Id = id;
		Weight = weight;
		Num = num;
	}

	public int Id;
	public int Weight;
	public int Num;
}

#endregion
public class EOneStory
{
	public EStoryType Type;
	public int Obj;
	public string Story;

	public EOneStory(string story, EStoryType type, int obj)
	{
		this.Type = type;
		this.Obj = obj;
		this.Story = story;
	}
};

public class ETodoScreenLabel
{
	public string[] line = null;
	public float show_time = 0f;
	public float line_time = 0f;
	public bool can_move = false;
	public int toDoId = 0;

	public ETodoScreenLabel(JsonData json, int id)
	{
		// The timing and movement fields are read only when a non-null "line" entry exists.
		// Without one they keep their defaults and line stays null.
		if (json.Contains("line") != false && json["line"] != null)
		{
			line = new string[json["line"].Count];
			for (int i = 0; i < json["line"].Count; i++)
			{
				line[i] = json["line"][i].ToString();
			}
			show_time = json["show_time"].ToFloat();
			line_time = json["line_time"].ToFloat();
			can_move = json["can_move"].ToBool();
		}
		// Set whatever the JSON holds, so a label always knows its owner even when it has no text.
		toDoId = id;
	}
};

public class ETodoStory
{
	public EStoryType type = EStoryType.None;
	public int obj = 0;
	public int id = 0;
	public int toDoId = 0;

	public ETodoStory(JsonData json, int id)
	{
		type	= (EStoryType)json["type"].ToInt32();
		obj		= json["obj"].ToInt32();
		this.id	= json["id"].ToInt32();
		toDoId	= id;
	}
};

public class ETodoAddUseItemCollider
{
	public Vector3 pos;
	public Vector3 rot;
	public Vector3 size;
	public int toDoId = 0;
	public TaskButtonType sprite = TaskButtonType.HandsUp;
	public int taskId = 0;
	public string tips = null;

	public ETodoAddUseItemCollider(JsonData json, int id)
	{
		toDoId = id;
		// Position, rotation and size come from the flat keys px/py/pz, rx/ry/rz and sx/sy/sz.
		pos = new Vector3(json["px"].ToFloat(), json["py"].ToFloat(), json["pz"].ToFloat());
		rot = new Vector3(json["rx"].ToFloat(), json["ry"].ToFloat(), json["rz"].ToFloat());
		size = new Vector3(json["sx"].ToFloat(), json["sy"].ToFloat(), json["sz"].ToFloat());
		sprite = (TaskButtonType)json["sprite"].ToInt32();
		taskId = json["taskId"].ToInt32();
		tips = json["tips"].ToString();
	}
};

//-----------------------------
// 日常
//-----------------------------
public class EDailyTask
{
	/// <summary>
	/// Values are fixed explicitly, so they can be compared with raw numbers.
	/// </summary>
	public enum TaskState
	{
		FINISH = 0, // 完成
		UNOPEN = 1,
		ACCEPT = 2, // 领取
		DONE = 3,
	}

	public uint id = 0;
	public uint total = 0;
	public uint count = 0;
	public TaskState state = TaskState.FINISH;
	public uint type = 0;
	public uint icon = 0;
	public string name = "";
};

public class EDailyTask_ExchangeItem
{
	public uint m_itemID = 0;
	public uint m_itemNum = 0;
	public uint m_cost = 0;
	public uint m_exchangeTimes = 0;
	public uint m_itemHead = 0;
	/// <summary>
	/// The exchange count always starts at 0. It is not a constructor argument.
	/// </summary>
	public EDailyTask_ExchangeItem(uint itemID, uint itemNum, uint cost, uint itemHead)
	{
		m_itemID = itemID;
		m_itemNum = itemNum;
		m_cost = cost;
		m_exchangeTimes = 0;
		m_itemHead = itemHead;
	}
};

public class EDailyTask_Week
{
	public uint m_weekDay = 1;
	public uint m_taskID = 0;
	public uint m_degree = 1;
	public EDailyTask_Week(uint weekDay, uint taskID, uint degree)
	{
		m_weekDay = weekDay;
		m_taskID = taskID;
		m_degree = degree;
	}
};

//--------------------- 玩家属性部分 ---------------
public class EEconomy
{
	public uint gold = 0;
	public uint coupon = 0;
	public uint diamond = 0;
	public uint starsoul = 0;
	public uint spirit;
	public uint credit;
	public uint token; // 魂币
	public uint common; // 强化石
	public uint epCount = 0; // 体力购买次数
	public uint epCountMax = 0;
	public uint epTotal = 0; // 累计购买体力次数
	public uint mind; // 元治
	public uint cowwool = 0; // 牛魔元晶
	public uint goldcowwool = 0; // 金牛元晶
	public uint soulsp = 0; // 灵魂碎片
	public uint ep = 0;
	public uint epMax = 0;
	public EEconomy()
	{

	}
};

//--------------------- 3D文字相关数据 ---------------
public class EFont
{
	public int id;
	public Vector3 scal;
	public FontStyle style;
	public CYDATO.FVector2 spacing;
	public Color color;
	public UILabel.Effect effect;
	public Color effectColor;
	public Vector2 effectDistance;

	public EFont()
	{
		id = 0;
		scal = Vector3.one;
		style = FontStyle.Normal;
		spacing = new CYDATO.FVector2(0, 0);
		color = Color.white;
		effect = UILabel.Effect.None;
		effectColor = Color.white;
		effectDistance = Vector2.zero;
	}
};

public class EFontScal
{
	public uint id;
	public int scax;
	public int scay;

	public EFontScal(ECsvFont line)
	{
		id = line.id;
		scax = line.scalx;
		scay = line.scaly;
	}
};

public class EFontStyle
{
	public uint id;
	public FontStyle style;
	public int spacx;
	public int spacy;

	public EFontStyle(ECsvFont line)
	{
		id = line.id;
		style = line.style;
		spacx = line.spacx;
		spacy = line.spacy;
	}
};

public class EColor
{
	public uint id;
	public float r;
	public float g;
	public float b;
	public float a;

	public EColor(ECsvFont line)
	{
		id = line.id;
		// Channels stored as 0 to 255 are scaled to Unity's 0 to 1 range. For example, 128 becomes
		// 128 / 255f, about 0.502.
		r = line.r / 255f;
		g = line.g / 255f;
		b = line.b / 255f;
		a = line.a / 255f;
	}
};

public class EFontEffect
{
	public uint id;
	public UILabel.Effect effect;
	public int ecolor;
	public float disx;
	public float disy;

	public EFontEffect(ECsvFont line)
	{
		id = line.id;

		// Codes 1, 2 and 3 select None, Shadow and Outline. Any other code matches no case and
		// leaves effect at its default enum value.
		switch (line.effect)
		{
			case 1: effect = UILabel.Effect.None;
				break;
			case 2: effect = UILabel.Effect.Shadow;
				break;
			case 3: effect = UILabel.Effect.Outline;
				break;
		}

		ecolor = line.ecolor;
		disx = line.disx;
		disy = line.disy;
	}
};

#region 公会机关
public class EGoddess
{
	public uint ID;
	public int FriendValue;
	public int MlValue;
	public int Star;
	public int Stage;
	public int WishValue;

	public EGoddess(uint _id)
	{
		ID = _id;
	}

	/// <summary>
	/// A goddess counts as active only once Stage is above zero. Other fields do not affect this.
	/// </summary>
	public bool IsActive
	{
		get { return Stage > 0; }
	}
};
#endregion

#region 公会常数
public class Guild_Const_Data
{
	public const int CREATEGUILD_LEVEL = 18; //can create a guild level 
	public const int CREATEGUILD_GOLD_NUM = 5000; 
}
#endregion

#region 军团建设表
public class GuildBuildSet
{
	public int id = 0;

	public int up_castle_dev_max = 0; //max guildpoint request
	public int up_castle_cost = 0;	//gold
	public int castle_point = 0; //give num if it is successful
	public int castle_member_max = 0;  //extern member num

	public int up_camp_dev_max = 0;  // trans from castle num
	public int up_camp_cost = 0;	// gold
	public int camp_point = 0;		//give num if it is successful
	public int task_num = 0;		 // 每日任务数量

	public int up_alter_dev_max = 0; 
	public int up_alter_cost = 0;
	public int alter_point = 0;
	public int[] open_buff = new int[100];	//the buff index is point the building id

	public int up_palace_dev_max = 0;
	public int up_palace_cost = 0;
	public int palace_point = 0;

	public int skill_lv = 0;

	public int rank_level_point = 0;  //rank point who is a level member
	public int rank_limit = 0; //the max buff

	/// <summary>
	/// Every column is read through ECsvLine's indexer, so a missing column gives 0 for numbers and
	/// "" for strings instead of throwing.
	/// </summary>
	public GuildBuildSet(ECsvLine line)
	{
		this.id = line["id"].ToInt32();
		this.up_castle_dev_max = line["up_castle_dev_max"].ToInt32();
		this.up_castle_cost = line["up_castle_cost"].ToInt32();
		this.castle_point = line["castle_point"].ToInt32();
		this.castle_member_max = line["castle_member_max"].ToInt32();
		this.up_camp_dev_max = line["up_camp_dev_max"].ToInt32();
		this.up_camp_cost = line["up_camp_cost"].ToInt32();
		this.camp_point = line["camp_point"].ToInt32();
		this.task_num = line["task_num"].ToInt32();
		this.up_alter_dev_max = line["up_alter_dev_max"].ToInt32();
		this.up_alter_cost = line["up_alter_cost"].ToInt32();
		this.alter_point = line["alter_point"].ToInt32();
		this.up_palace_dev_max = line["up_palace_dev_max"].ToInt32();
		this.up_palace_cost = line["up_palace_cost"].ToInt32();
		this.palace_point = line["palace_point"].ToInt32();
		this.skill_lv = line["skill_lv"].ToInt32();
		this.rank_level_point = line["rank_level_point"].ToInt32();
		this.rank_limit = line["rank_limit"].ToInt32();
		// open_buff is a '|'-separated list. A missing column reads as "", which splits to one
		// empty entry and leaves slot 0 at 0.
		string open_buff_str = line["open_buff"].ToString();
		string[] temp = open_buff_str.Split('|');
		// Fills at most 100 slots. Slots past the number of entries keep their initial 0, and
		// entries past the 100th are ignored. For example, "3||x|7" gives 3, 0, 0, 7 in slots 0 to
		// 3.
		for (int i = 0; i < 100 && i < temp.Length; i++)
		{
			open_buff[i] = 0;
			// The slot was zeroed first, so an empty entry stays 0.
			if (temp[i] == null || temp[i].Length <= 0 || temp[i] == "")		//if a CESV is null then data is null
				continue;
			// Non-numeric text such as "x" makes Convert.ToInt32 throw FormatException, and the
			// catch keeps the slot at 0. Each value that parses is logged.
			try
			{
				open_buff[i] = System.Convert.ToInt32(temp[i]);
				LUtil.Log(open_buff[i].ToString(), LUtil.LogType.Normal);
			}
			catch (System.ArgumentNullException)
			{
				continue;
			}
			catch (System.FormatException)
			{
				continue;
			}
		}
	}
}
#endregion

#region 军团任务表
public class GuildTaskSet
{
	  public int id = 0;
	  public string title = "";
	  public int target_num = 0;
	  public int task_dev_value = 0;
	  public int task_fortune_value = 0;
	  public int rank_point = 0;
	  public int start_level = 0;
	  public int end_level = 0;
	  public GuildTaskSet(ECsvLine line)
	  {
		this.id = line["id"].ToInt32();
		this.title = line["title"].ToString();
		this.target_num = line["target_num"].ToInt32();
		this.task_dev_value = line["task_dev_value"].ToInt32();
		this.task_fortune_value = line["task_fortune_value"].ToInt32();
		this.rank_point = line["rank_point"].ToInt32();
		this.start_level = line["start_level"].ToInt32();
		this.end_level = line["end_level"].ToInt32();
	  }
}
#endregion

#region 军团技能表
public class GuildSkillSet
{
	public int id = 0;
	public int att_fun = 0;
	public int att_id = 0;
	public float att_value = 0;
	public int open_cost = 0;
	public int learn_cost = 0;
	public string name = "";
	public int icon = 0;
	public string fun_detail = "";
	public int att_init = 0;  //start num for the skill
	public int cal_type = 1; //action by num or percent
	public int learn_init = 0; //the learn init num by the skill
	public int open_level = 0; //open skill need level
	public GuildSkillSet(ECsvLine line)
	{
	  this.id = line["id"].ToInt32();
	  this.att_id = line["att_id"].ToInt32();
	  this.att_init = line["att_init"].ToInt32();
	  this.att_value = line["att_value"].ToFloat();
	  this.cal_type = line["cal_type"].ToInt32();
	  this.open_cost = line["open_cost"].ToInt32();
	  this.learn_init = line["learn_init"].ToInt32();
	  this.learn_cost = line["learn_cost"].ToInt32();
	  this.open_level = line["open_level"].ToInt32();
	  this.name = line["name"].ToString();
	  this.icon = line["icon"].ToInt32();
	  this.fun_detail = line["fun_detail"].ToString();
	}
}
#endregion

#region 军团祈祷
public class BuffData
{
	public uint buff_id = 0;
	public long buff_start_time = -1;
	public uint buff_dur_time = 0;
}

public class BUffCD
{
	//when a buff was push then start a CD
	public bool begin = false;
	public uint statr_time = 0;
	public uint last_time = 0;
}

public class EGuildRole
{
	public uint role_id = 0;				//the role id
	public int guild_id = 0;				//the guild id
	public int pary_times = 0;				//the pray times
	public int refresh_time = 0;			//the refresh time ,if is top level
	public int fortune_value = 0;			//the fortune
	public int present_money_day = 0; 		//the present num for money on this day
	/// <summary>
	/// Resets the counters and empties both dictionaries, but leaves tBuffData, tBuffCD and
	/// tBuffState as they are.
	/// </summary>
	public void clear()
	{
		role_id = 0;
		guild_id = 0;
		pary_times = 0;
		refresh_time = 0;
		fortune_value = 0;
		present_money_day = 0;
		request_join.Clear();
		dict_skill.Clear();
	}
	public BuffData tBuffData = new BuffData(); //do not chang
	public BUffCD tBuffCD = new BUffCD();  //do not chang
	public GuildBuffState tBuffState = GuildBuffState.Idle;
	/// <summary>
	/// 军团请求忽略的军团
	/// <para> id : 军团id </para>
	/// </summary>
	public Dictionary<int, int> request_join = new Dictionary<int, int>();
	/// <summary>
	/// 军团技能
	/// </summary>
	/// <para> id : 技能id </para>
	/// <para> level : 技能等级 </para>
	public Dictionary<int, int> dict_skill = new Dictionary<int, int>();
}
#endregion

#region 军团系统

/// <summary>
/// 军团成员数据
/// </summary>
public class EGuildMemData
{
	public uint role_id = 0;					// 角色ID
	public string role_name = "";				// 角色名
	public uint join_time = 0;					// 加入时间
	public GUILD_JOB_TYPE jobs = GUILD_JOB_TYPE.GUILD_JOB_COMMON_MEM;
	public uint fortune = 0;					// 军团贡献值
	public uint off_line_time = 0;				// 离线时间
	public uint career = 0;						// 职业
	public uint level = 0;						// 等级
	public uint battle_power = 0;				// 战力
}

/// <summary>
/// 分配的道具信息
/// </summary>
public class EGuildAllocItemData
{
	public uint itemID = 0;			// 道具ID
	public uint amount = 0;			// 数量
}

/// <summary>
/// 军团任务信息
/// </summary>
public class guild_task_data //could not change to LocalConst it has be used many place
{
	public int task_id  = 0;
	public int bGet = 0;
	public int target_num = 0;
};

/// <summary>
/// 军团Buff信息
/// </summary>
public class guild_buff_data
{
	public uint nId;					// Buff ID
	public uint nStartTime;				// Buff起始时间
	public uint nDurTime;				// Buff持续时间
};

/// <summary>
/// 军团Buff技能信息
/// </summary>
public class guild_skill_data
{
	public int id = 0;							// 技能ID
	public int level = 0;				//技能等级
};

/// <summary>
/// 军团记录信息
/// </summary>
public class guild_record_data
{
	public GUILD_RECORD_DATA type_id = GUILD_RECORD_DATA.RECORD_TYPE_PRESENT;
	public int data_type = 0;
	public int data_value = 0;
	public uint role_id = 0;
	public string role_name = "";
	public long time = 0;
};
#endregion
