/*
 * Holds one row of camera table data: an id, three value/gap float pairs, timing values, a zoom
 * factor, a blur flag and two stage numbers. SetField fills a field by column name, and the string
 * indexer returns that field wrapped in ECsvData, or null for an unknown name. Every field here is
 * scalar, and only SetField is overridden to store values.
 */
using LitJson;

public class ECsvCamera : ECsvBase
{
	private uint m_id;
	public override uint id
	{
		get { return m_id; }
	}
	private float m_xVal;
	public float xVal
	{
		get { return m_xVal; }
	}
	private float m_xGap;
	public float xGap
	{
		get { return m_xGap; }
	}
	private float m_yVal;
	public float yVal
	{
		get { return m_yVal; }
	}
	private float m_yGap;
	public float yGap
	{
		get { return m_yGap; }
	}
	private float m_zVal;
	public float zVal
	{
		get { return m_zVal; }
	}
	private float m_zGap;
	public float zGap
	{
		get { return m_zGap; }
	}
	private float m_dura;
	public float dura
	{
		get { return m_dura; }
	}
	/// <summary>
	/// Converted with ToInt32, while dura above goes through ToSingle, so the two similarly named
	/// columns carry different types into ECsvData.
	/// </summary>
	private int m_mDura;
	public int mDura
	{
		get { return m_mDura; }
	}
	private float m_delay;
	public float delay
	{
		get { return m_delay; }
	}
	private float m_zoom;
	public float zoom
	{
		get { return m_zoom; }
	}
	private bool m_blur;
	public bool blur
	{
		get { return m_blur; }
	}
	private int m_zoomStage;
	public int zoomStage
	{
		get { return m_zoomStage; }
	}
	private int m_darkStage;
	public int darkStage
	{
		get { return m_darkStage; }
	}
	/// <summary>
	/// A name with no matching case, such as "x" or "XVal", leaves every field unchanged. Calling
	/// again with the same name replaces the earlier value.
	/// </summary>
	public override void SetField (string field, object obj)
	{
		switch(field)
		{
		case "id":
			 m_id= ToUInt32 (obj);
			break;
		case "xVal":
			 m_xVal= ToSingle (obj);
			break;
		case "xGap":
			 m_xGap= ToSingle (obj);
			break;
		case "yVal":
			 m_yVal= ToSingle (obj);
			break;
		case "yGap":
			 m_yGap= ToSingle (obj);
			break;
		case "zVal":
			 m_zVal= ToSingle (obj);
			break;
		case "zGap":
			 m_zGap= ToSingle (obj);
			break;
		case "dura":
			 m_dura= ToSingle (obj);
			break;
		case "mDura":
			 m_mDura= ToInt32 (obj);
			break;
		case "delay":
			 m_delay= ToSingle (obj);
			break;
		case "zoom":
			 m_zoom= ToSingle (obj);
			break;
		case "blur":
			 m_blur= ToBoolean (obj);
			break;
		case "zoomStage":
			 m_zoomStage= ToInt32 (obj);
			break;
		case "darkStage":
			 m_darkStage= ToInt32 (obj);
			break;
		}
	}
	/// <summary>
	/// Each read builds a new ECsvData from the current field value; if SetField never ran for that
	/// column, the wrapper holds its default of 0 or false.
	/// </summary>
	public override ECsvData this[string key]
	{
		get 
		{ 
			switch(key)
			{
			case "id":
				return new ECsvData(m_id);
			case "xVal":
				return new ECsvData(m_xVal);
			case "xGap":
				return new ECsvData(m_xGap);
			case "yVal":
				return new ECsvData(m_yVal);
			case "yGap":
				return new ECsvData(m_yGap);
			case "zVal":
				return new ECsvData(m_zVal);
			case "zGap":
				return new ECsvData(m_zGap);
			case "dura":
				return new ECsvData(m_dura);
			case "mDura":
				return new ECsvData(m_mDura);
			case "delay":
				return new ECsvData(m_delay);
			case "zoom":
				return new ECsvData(m_zoom);
			case "blur":
				return new ECsvData(m_blur);
			case "zoomStage":
				return new ECsvData(m_zoomStage);
			case "darkStage":
				return new ECsvData(m_darkStage);
			}
			return null;
		}
	}
}
