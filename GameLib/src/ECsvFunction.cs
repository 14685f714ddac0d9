/*
 * Holds one row whose columns are loaded by name through SetField, plus a public isOpen flag that
 * SetField never writes and the indexer never returns. The open_type column is converted with
 * ToEnum and open_info with ToArray_ECsvTime. The properties hand out the fx and open_info arrays
 * by reference. The array and dictionary callbacks leave the row unchanged.
 */
using System.Collections.Generic;

public class ECsvFunction : ECsvBase
{
    /// <summary>
    /// Starts false and changes only when outside code assigns it. Loading columns through SetField
    /// does not reset it, and this["isOpen"] returns null.
    /// </summary>
    public bool isOpen = false;

	private uint m_id;
	private string m_title;
	private int m_icon;
	private uint[] m_fx;
	private int m_parent;
	/// <summary>
	/// Stored as the int that ToInt32 returns, not as a bool, so callers compare it as a number.
	/// </summary>
	private int m_isInitOpen;
	private int m_main_pos;
	private EFunctionOpenType m_open_type;
	private int m_battle_times;
	/// <summary>
	/// Null when the column is absent. Otherwise the property returns the stored array itself, so
	/// edits made through it are seen by every reader.
	/// </summary>
	private ECsvTime[] m_open_info;
	private int m_progress_time;
	private string m_tips;

	public override uint id { get {return m_id;} }
	public string title { get {return m_title;} }
	public int icon { get {return m_icon;} }
	public uint[] fx { get {return m_fx;} }
	public int parent { get {return m_parent;} }
	public int isInitOpen { get {return m_isInitOpen;} }
	public int main_pos { get {return m_main_pos;} }
	public EFunctionOpenType open_type { get {return m_open_type;} }
	public int battle_times { get {return m_battle_times;} }
	public ECsvTime[] open_info { get {return m_open_info;} }
	public int progress_time { get {return m_progress_time;} }
	public string tips { get {return m_tips;} }

	public override void SetField(string field, object obj)
	{
		switch (field)
		{
			case "id":
				m_id = ToUInt32(obj);
				break;
			case "title":
				m_title = ToString(obj);
				break;
			case "icon":
				m_icon = ToInt32(obj);
				break;
			case "fx":
				m_fx = ToArray_UInt32(obj);
				break;
			case "parent":
				m_parent = ToInt32(obj);
				break;
			case "isInitOpen":
				m_isInitOpen = ToInt32(obj);
				break;
			case "main_pos":
				m_main_pos = ToInt32(obj);
				break;
			case "open_type":
				m_open_type = ToEnum<EFunctionOpenType>(obj);
				break;
			case "battle_times":
				m_battle_times = ToInt32(obj);
				break;
			case "open_info":
				m_open_info = ToArray_ECsvTime(obj);
				break;
			case "progress_time":
				m_progress_time = ToInt32(obj);
				break;
			case "tips":
				m_tips = ToString(obj);
				break;
		}
	}

	public override void SetFieldArray(string field, List<object> objs)
	{
	}

	public override void SetFieldDict(string field, List<object> keys, List<object> values)
	{
	}

	public override ECsvData this[string key]
	{
		get
		{
			// Keys mirror SetField's cases one for one, so a column name is readable exactly when
			// it is settable.
			switch (key)
			{
				case "id": return new ECsvData(m_id);
				case "title": return new ECsvData(m_title);
				case "icon": return new ECsvData(m_icon);
				case "fx": return new ECsvData(m_fx);
				case "parent": return new ECsvData(m_parent);
				case "isInitOpen": return new ECsvData(m_isInitOpen);
				case "main_pos": return new ECsvData(m_main_pos);
				case "open_type": return new ECsvData(m_open_type);
				case "battle_times": return new ECsvData(m_battle_times);
				case "open_info": return new ECsvData(m_open_info);
				case "progress_time": return new ECsvData(m_progress_time);
				case "tips": return new ECsvData(m_tips);
			}
			return null;
		}
	}
}
