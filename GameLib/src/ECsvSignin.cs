/*
 * One row of a sign-in table, filled by SetField from named column values and read back through
 * the properties or the string indexer.
 */
using System.Collections.Generic;
using LitJson;

public class ECsvSignin : ECsvBase{
	//0	id	string	序号				
	uint m_id;
	public override uint id{
		get { 
			return m_id;
		}
	}
	//1	cycle	string	昔日
	uint m_cycle;
	public uint cycle{
		get { 
			return m_cycle;
		}
	}
	//2	item	string	签到菜单
	JsonData m_item;
	/// <summary>
	/// Holds the LitJson JsonData tree built by ToJsonData. Callers walk its layout themselves.
	/// </summary>
	public JsonData item{
		get { 
			return m_item;
		}
	}
	//3	vip	string	vip等级
	uint m_vip;
	public uint vip{
		get { 
			return m_vip;
		}
	}

	public override void SetField(string field, object obj) {
		switch(field) {
		case "id":
			m_id = ToUInt32(obj);
			break;
		case "cycle":
			m_cycle = ToUInt32(obj);
			break;
		case "item":
			m_item = ToJsonData(obj);
			break;
		case "vip":
			m_vip = ToUInt32(obj);
			break;
	  default:
	break;
		}
	}

	/// <summary>
	/// No array or dictionary columns are handled for this table: every field name reaches the
	/// empty default branch and is ignored, here and in SetFieldDict.
	/// </summary>
	public override void SetFieldArray(string field, List<object> objs) {
	  switch (field) {
	default:
	break;
	 }
	}

	public override void SetFieldDict(string field, List<object> keys, List<object> values) {
	  switch (field) {
	default:
	break;
	 }
	}

	public override ECsvData							this[string key] {
		get {
			switch(key) {
			case "id":
				return new ECsvData(m_id);
			case "cycle":
				return new ECsvData(m_cycle);
			case "item":
				return new ECsvData(m_item);
			case "vip":
				return new ECsvData(m_vip);
			  default:
				return null; }
        }
    }
}
