/*
 * One row of the skill table. SetField converts each named column, turning type and castType into
 * enums through ToEnum, and the indexer returns the values by the same names. stageIds and
 * stageLvMaxs gather the stage 2 and stage 3 columns into two-element arrays. Those arrays are
 * built on first read and cached, so the row should be fully loaded before either one is read.
 */
using LitJson;

public class ECsvSkill : ECsvBase{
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
	//2	ico	number	图标
	int m_ico;
	public int ico{
		get { 
			return m_ico;
		}
	}
	//3	type	SkillType	类型
	SkillType m_type;
	public SkillType type{
		get { 
			return m_type;
		}
	}
	//4	job	number	ID
	uint m_job;
	public uint job{
		get { 
			return m_job;
		}
	}
	//5	kind	number	种类
	int m_kind;
	public int kind{
		get { 
			return m_kind;
		}
	}
	//6	priority	number	计算顺序
	uint m_priority;
	public uint priority{
		get { 
			return m_priority;
		}
	}
	//7	castType	SkillCastType	使用方式
	SkillCastType m_castType;
	public SkillCastType castType{
		get { 
			return m_castType;
		}
	}
	//8	lvMax	number	满级等级
	uint m_lvMax;
	public uint lvMax{
		get { 
			return m_lvMax;
		}
	}
	//9	stage2Id	number	效果2技能ID
	uint m_stage2Id;
	public uint stage2Id{
		get { 
			return m_stage2Id;
		}
	}
	//10	stage2LvMax	number	效果2技能上限
	uint m_stage2LvMax;
	public uint stage2LvMax{
		get { 
			return m_stage2LvMax;
		}
	}
	//11	stage3Id	number	效果3技能ID
	uint m_stage3Id;
	public uint stage3Id{
		get { 
			return m_stage3Id;
		}
	}
	//12	stage3LvMax	number	效果3技能上限
	uint m_stage3LvMax;
	public uint stage3LvMax{
		get { 
			return m_stage3LvMax;
		}
	}

	/// <summary>
	/// Names outside the thirteen cases are ignored. A later call for the same name overwrites the
	/// earlier value.
	/// </summary>
	public override void SetField(string field, object obj) {
		switch(field) {
		case "id":
			m_id = ToUInt32(obj);
			break;
		case "title":
			m_title = ToString(obj);
			break;
		case "ico":
			m_ico = ToInt32(obj);
			break;
		case "type":
			m_type = ToEnum<SkillType>(obj);
			break;
		case "job":
			m_job = ToUInt32(obj);
			break;
		case "kind":
			m_kind = ToInt32(obj);
			break;
		case "priority":
			m_priority = ToUInt32(obj);
			break;
		case "castType":
			m_castType = ToEnum<SkillCastType>(obj);
			break;
		case "lvMax":
			m_lvMax = ToUInt32(obj);
			break;
		case "stage2Id":
			m_stage2Id = ToUInt32(obj);
			break;
		case "stage2LvMax":
			m_stage2LvMax = ToUInt32(obj);
			break;
		case "stage3Id":
			m_stage3Id = ToUInt32(obj);
			break;
		case "stage3LvMax":
			m_stage3LvMax = ToUInt32(obj);
			break;
	  default:
	break;
		}
	}

	/// <summary>
	/// Returns a fresh ECsvData on every call, or null for an unknown key. stageIds and stageLvMaxs
	/// cannot be reached by key.
	/// </summary>
	public override ECsvData							this[string key] {
		get {
			switch(key) {
			case "id":
				return new ECsvData(m_id);
			case "title":
				return new ECsvData(m_title);
			case "ico":
				return new ECsvData(m_ico);
			case "type":
				return new ECsvData(m_type);
			case "job":
				return new ECsvData(m_job);
			case "kind":
				return new ECsvData(m_kind);
			case "priority":
				return new ECsvData(m_priority);
			case "castType":
				return new ECsvData(m_castType);
			case "lvMax":
				return new ECsvData(m_lvMax);
			case "stage2Id":
				return new ECsvData(m_stage2Id);
			case "stage2LvMax":
				return new ECsvData(m_stage2LvMax);
			case "stage3Id":
				return new ECsvData(m_stage3Id);
			case "stage3LvMax":
				return new ECsvData(m_stage3LvMax);
			  default:
				return null; }
        }
    }

	/// <summary>
	/// Cache for stageIds; it stays null until the first read.
	/// </summary>
	uint[] m_stageIds;
	public uint[] stageIds {
		get { 
			// Built only once. Index 0 takes stage2Id and index 1 takes stage3Id as they are at
			// that moment, so a later SetField call is not reflected. Example: stage2Id 501 and
			// stage3Id 0 give {501, 0}, and the zero entry stays in the array.
			if (m_stageIds == null) {
				m_stageIds = new uint[2];
				m_stageIds[0] = m_stage2Id;
				m_stageIds[1] = m_stage3Id;
			}
			return m_stageIds;
		}
	}

	uint[] m_stageLvMaxs;
	public uint[] stageLvMaxs {
		get { 
			// Same lazy rule as stageIds: stage2LvMax goes to index 0 and stage3LvMax to index 1.
			// Every caller shares the one cached array, so writing into it affects all readers.
			if (m_stageLvMaxs == null) {
				m_stageLvMaxs = new uint[2];
				m_stageLvMaxs[0] = m_stage2LvMax;
				m_stageLvMaxs[1] = m_stage3LvMax;
			}
			return m_stageLvMaxs;
		}
	}
}
