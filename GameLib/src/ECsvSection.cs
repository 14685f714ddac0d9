/*
 * Holds one row of a story-section table. SetField fills each private field from a named column
 * value using the ECsvBase converters, and read-only properties expose the stored values. The
 * string indexer wraps a value in a new ECsvData by column name, for generic lookups. Both
 * switches match the same nine names, so any column that loads can also be read back by key.
 */
using LitJson;

public class ECsvSection : ECsvBase{
	//0	id	string	剧情id				
	uint m_id;
	public override uint id{
		get { 
			return m_id;
		}
	}
	//1	title	string	标题				
	string m_title;
	public string title{
		get { 
			return m_title;
		}
	}
	//2	lock_desc	string	锁定信息描述				
	string m_lock_desc;
	public string lock_desc{
		get { 
			return m_lock_desc;
		}
	}
	//3	open_desc	string	打开文件的表述				
	string m_open_desc;
	public string open_desc{
		get { 
			return m_open_desc;
		}
	}
	//4	treasure	string	是否有宝箱
	string m_treasure;
	public string treasure{
		get { 
			return m_treasure;
		}
	}
	//5	icon	number	图标地址
	int m_icon;
	public int icon{
		get { 
			return m_icon;
		}
	}
	//6	enter_id	string	开始关卡
	uint m_enter_id;
	public uint enter_id{
		get { 
			return m_enter_id;
		}
	}
	//7	stars	string	关卡通关标准列表
	int[] m_stars;
	public int[] stars{
		get { 
			return m_stars;
		}
	}
	//8	rewards	string	奖励列表
	uint[] m_rewards;
	public uint[] rewards{
		get { 
			return m_rewards;
		}
	}

	/// <summary>
	/// A field name outside the nine cases falls to the empty default branch and is ignored,
	/// leaving that field at its earlier value (zero or null if never set).
	/// </summary>
	public override void SetField(string field, object obj) {
		switch(field) {
		case "id":
			m_id = ToUInt32(obj);
			break;
		case "title":
			m_title = ToString(obj);
			break;
		case "lock_desc":
			m_lock_desc = ToString(obj);
			break;
		case "open_desc":
			m_open_desc = ToString(obj);
			break;
		case "treasure":
			m_treasure = ToString(obj);
			break;
		case "icon":
			m_icon = ToInt32(obj);
			break;
		case "enter_id":
			m_enter_id = ToUInt32(obj);
			break;
		case "stars":
			m_stars = ToArray_Int32(obj);
			break;
		case "rewards":
			m_rewards = ToArray_UInt32(obj);
			break;
	  default:
	break;
		}
	}

	/// <summary>
	/// Each call allocates a new ECsvData. A key not in the list returns null, so callers must
	/// check before use.
	/// </summary>
	public override ECsvData							this[string key] {
		get {
			switch(key) {
			case "id":
				return new ECsvData(m_id);
			case "title":
				return new ECsvData(m_title);
			case "lock_desc":
				return new ECsvData(m_lock_desc);
			case "open_desc":
				return new ECsvData(m_open_desc);
			case "treasure":
				return new ECsvData(m_treasure);
			case "icon":
				return new ECsvData(m_icon);
			case "enter_id":
				return new ECsvData(m_enter_id);
			case "stars":
				return new ECsvData(m_stars);
			case "rewards":
				return new ECsvData(m_rewards);
			  default:
				return null; }
        }
    }
}
