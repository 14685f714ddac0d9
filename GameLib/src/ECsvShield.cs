/*
 * One row of a blocked-term table: SetField stores sid as text and end as an integer, and the
 * indexer returns them by column name, or null for any other key.
 */
using LitJson;

public class ECsvShield : ECsvBase{
	//0	sid	string	屏蔽词条				
	string m_sid;
	public override string sid{
		get { 
			return m_sid;
		}
	}
	//1	end	number	结束
	int m_end;
	public int end{
		get { 
			return m_end;
		}
	}

	public override void SetField(string field, object obj) {
		switch(field) {
		case "sid":
			m_sid = ToString(obj);
			break;
		case "end":
			m_end = ToInt32(obj);
			break;
	  default:
	break;
		}
	}

	public override ECsvData							this[string key] {
		get {
			switch(key) {
			case "sid":
				return new ECsvData(m_sid);
			case "end":
				return new ECsvData(m_end);
			  default:
				return null; }
        }
    }
}
