/*
 * One row of the skill-level table. SetField converts each named column: ToSingle for aiCastDist,
 * cd and subCd, ToEnum for aiCastType, and ToDictionary_CsvKey_ECsvPelx for cost. The indexer
 * returns the same seventeen columns by name. fid is not a column; it is computed from id on each
 * read.
 */
using System.Collections.Generic;
using LitJson;

public class ECsvSkillLv : ECsvBase{
	//0	id	string	id				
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
	//2	level	number	等级
	uint m_level;
	public uint level{
		get { 
			return m_level;
		}
	}
	//3	stageMax	number	技能效果数量
	uint m_stageMax;
	public uint stageMax{
		get { 
			return m_stageMax;
		}
	}
	//4	aiCastType	SkillAiCastType	AI释放方式
	SkillAiCastType m_aiCastType;
	public SkillAiCastType aiCastType{
		get { 
			return m_aiCastType;
		}
	}
	//5	aiCastDist	number	AI生效距离
	float m_aiCastDist;
	/// <summary>
	/// Read through ToSingle, so fractional values from the table are kept.
	/// </summary>
	public float aiCastDist{
		get { 
			return m_aiCastDist;
		}
	}
	//6	cost	Dictionary<CsvKey, ECsvPelx>	消耗
	Dictionary<CsvKey, ECsvPelx> m_cost;
	/// <summary>
	/// Maps CsvKey to ECsvPelx entries. It is null until SetField receives the cost column. The
	/// property returns the stored dictionary itself, so a caller that edits it changes this row
	/// for everyone.
	/// </summary>
	public Dictionary<CsvKey, ECsvPelx> cost{
		get { 
			return m_cost;
		}
	}
	//7	cd	number	cd
	float m_cd;
	public float cd{
		get { 
			return m_cd;
		}
	}
	//8	subCd	number	cd相关技能id
	float m_subCd;
	public float subCd{
		get { 
			return m_subCd;
		}
	}
	//9	stack	number	叠加层数
	uint m_stack;
	/// <summary>
	/// Unsigned like the other requirement columns below. Each is converted with ToUInt32.
	/// </summary>
	public uint stack{
		get { 
			return m_stack;
		}
	}
	//10	needLv	number	等级限制
	uint m_needLv;
	public uint needLv{
		get { 
			return m_needLv;
		}
	}
	//11	needSpirit	number	灵刃等级限制
	uint m_needSpirit;
	public uint needSpirit{
		get { 
			return m_needSpirit;
		}
	}
	//12	needSkillId	number	需要先学习的技能
	uint m_needSkillId;
	public uint needSkillId{
		get { 
			return m_needSkillId;
		}
	}
	//13	needSkillLv	number	需要先学习的技能等级
	uint m_needSkillLv;
	public uint needSkillLv{
		get { 
			return m_needSkillLv;
		}
	}
	//14	needItemId	number	物品解锁类型
	uint m_needItemId;
	public uint needItemId{
		get { 
			return m_needItemId;
		}
	}
	//15	needItemNum	number	需要物品数量
	uint m_needItemNum;
	public uint needItemNum{
		get { 
			return m_needItemNum;
		}
	}
	//16	desc	string	描述				
	string m_desc;
	public string desc{
		get { 
			return m_desc;
		}
	}
	//17	fid	number	技能组号	uint	
	public uint fid{
		// Integer division drops the last two digits of id. Example: id 10305 gives fid 103, and
		// every id from 10300 through 10399 shares that group. fid has no setter, is not loaded by
		// SetField and is not reachable through the indexer.
		get { return id / 100; }
	}

	/// <summary>
	/// Field names outside the seventeen cases are ignored. A repeated name overwrites the earlier
	/// value.
	/// </summary>
	public override void SetField(string field, object obj) {
		switch(field) {
		case "id":
			m_id = ToUInt32(obj);
			break;
		case "title":
			m_title = ToString(obj);
			break;
		case "level":
			m_level = ToUInt32(obj);
			break;
		case "stageMax":
			m_stageMax = ToUInt32(obj);
			break;
		case "aiCastType":
			m_aiCastType = ToEnum<SkillAiCastType>(obj);
			break;
		case "aiCastDist":
			m_aiCastDist = ToSingle(obj);
			break;
		case "cost":
			m_cost = ToDictionary_CsvKey_ECsvPelx(obj);
			break;
		case "cd":
			m_cd = ToSingle(obj);
			break;
		case "subCd":
			m_subCd = ToSingle(obj);
			break;
		case "stack":
			m_stack = ToUInt32(obj);
			break;
		case "needLv":
			m_needLv = ToUInt32(obj);
			break;
		case "needSpirit":
			m_needSpirit = ToUInt32(obj);
			break;
		case "needSkillId":
			m_needSkillId = ToUInt32(obj);
			break;
		case "needSkillLv":
			m_needSkillLv = ToUInt32(obj);
			break;
		case "needItemId":
			m_needItemId = ToUInt32(obj);
			break;
		case "needItemNum":
			m_needItemNum = ToUInt32(obj);
			break;
		case "desc":
			m_desc = ToString(obj);
			break;
	  default:
	break;
		}
	}

	/// <summary>
	/// Returns a new ECsvData per call. Unknown keys, including "fid", return null.
	/// </summary>
	public override ECsvData							this[string key] {
		get {
			switch(key) {
			case "id":
				return new ECsvData(m_id);
			case "title":
				return new ECsvData(m_title);
			case "level":
				return new ECsvData(m_level);
			case "stageMax":
				return new ECsvData(m_stageMax);
			case "aiCastType":
				return new ECsvData(m_aiCastType);
			case "aiCastDist":
				return new ECsvData(m_aiCastDist);
			case "cost":
				return new ECsvData(m_cost);
			case "cd":
				return new ECsvData(m_cd);
			case "subCd":
				return new ECsvData(m_subCd);
			case "stack":
				return new ECsvData(m_stack);
			case "needLv":
				return new ECsvData(m_needLv);
			case "needSpirit":
				return new ECsvData(m_needSpirit);
			case "needSkillId":
				return new ECsvData(m_needSkillId);
			case "needSkillLv":
				return new ECsvData(m_needSkillLv);
			case "needItemId":
				return new ECsvData(m_needItemId);
			case "needItemNum":
				return new ECsvData(m_needItemNum);
			case "desc":
				return new ECsvData(m_desc);
			  default:
				return null; }
        }
    }
}
