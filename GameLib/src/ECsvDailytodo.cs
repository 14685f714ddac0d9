/*
 * Holds one row of daily task data: a numeric id and icon id, the Task text, a signed Time value,
 * two reward columns kept as JsonData, and a Do value. Each is filled by column name and read back
 * by name.
 */
using LitJson;

public class ECsvDailytodo : ECsvBase
{
	private uint m_id;
	public override uint id
	{
		get { return m_id; }
	}
	private uint m_IconId;
	public uint IconId
	{
		get { return m_IconId; }
	}
	private string m_Task;
	public string Task
	{
		get { return m_Task; }
	}
	private int m_Time;
	public int Time
	{
		get { return m_Time; }
	}
	/// <summary>
	/// Reward1 and Reward2 each go through ToJsonData separately; either stays null if its column
	/// never reaches SetField.
	/// </summary>
	private JsonData m_Reward1;
	public JsonData Reward1
	{
		get { return m_Reward1; }
	}
	private JsonData m_Reward2;
	public JsonData Reward2
	{
		get { return m_Reward2; }
	}
	private uint m_Do;
	public uint Do
	{
		get { return m_Do; }
	}
	public override void SetField (string field, object obj)
	{
		switch(field)
		{
		case "id":
			 m_id= ToUInt32 (obj);
			break;
		case "IconId":
			 m_IconId= ToUInt32 (obj);
			break;
		case "Task":
			 m_Task= ToString (obj);
			break;
		case "Time":
			 m_Time= ToInt32 (obj);
			break;
		case "Reward1":
			 m_Reward1= ToJsonData (obj);
			break;
		case "Reward2":
			 m_Reward2= ToJsonData (obj);
			break;
		case "Do":
			 m_Do= ToUInt32 (obj);
			break;
		}
	}
	public override ECsvData this[string key]
	{
		get 
		{ 
			switch(key)
			{
			case "id":
				return new ECsvData(m_id);
			case "IconId":
				return new ECsvData(m_IconId);
			case "Task":
				return new ECsvData(m_Task);
			case "Time":
				return new ECsvData(m_Time);
			case "Reward1":
				return new ECsvData(m_Reward1);
			case "Reward2":
				return new ECsvData(m_Reward2);
			case "Do":
				return new ECsvData(m_Do);
			}
			// Any key outside the seven listed names gives null.
			return null;
		}
	}
}
