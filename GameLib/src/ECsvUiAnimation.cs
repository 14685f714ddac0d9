/*
 * Holds one row of UI tween settings. SetField converts each named column into a typed field, and
 * the string indexer reads those fields back wrapped in ECsvData. The underscore-prefixed
 * properties turn the JSON columns into FVector2, FVector3 or Keyframe arrays. Position, scale and
 * rotation each have from and to values, a curve, a time and a delay, while alpha keeps its from
 * and to as plain floats. The derived properties build their value on first read and keep it in
 * the matching _m_ field, so every column should be set before any derived property is read.
 */
using LitJson;
using UnityEngine;
using CYDATO;

public class ECsvUiAnimation : ECsvBase
{
	public override uint id
	{
		get
		{
			return m_id;
		}
	}
	public UITweener.Style style
	{
		get
		{
			return m_style;
		}
	}
	public UITweener.Method method
	{
		get
		{
			return m_method;
		}
	}
	public bool useCenter
	{
		get
		{
			return m_useCenter;
		}
	}
	public bool add_from
	{
		get
		{
			return m_add_from;
		}
	}
	public JsonData from_pos
	{
		get
		{
			return m_from_pos;
		}
	}
	public JsonData to_pos
	{
		get
		{
			return m_to_pos;
		}
	}
	public JsonData pos_animation
	{
		get
		{
			return m_pos_animation;
		}
	}
	public float pos_time
	{
		get
		{
			return m_pos_time;
		}
	}
	public float pos_delay
	{
		get
		{
			return m_pos_delay;
		}
	}
	public JsonData from_scal
	{
		get
		{
			return m_from_scal;
		}
	}
	public JsonData to_scal
	{
		get
		{
			return m_to_scal;
		}
	}
	public JsonData scal_animation
	{
		get
		{
			return m_scal_animation;
		}
	}
	public float scal_time
	{
		get
		{
			return m_scal_time;
		}
	}
	public float scal_delay
	{
		get
		{
			return m_scal_delay;
		}
	}
	public float from_alpha
	{
		get
		{
			return m_from_alpha;
		}
	}
	public float to_alpha
	{
		get
		{
			return m_to_alpha;
		}
	}
	public JsonData alpha_animation
	{
		get
		{
			return m_alpha_animation;
		}
	}
	public float alpha_time
	{
		get
		{
			return m_alpha_time;
		}
	}
	public float alpha_delay
	{
		get
		{
			return m_alpha_delay;
		}
	}
	public JsonData from_rot
	{
		get
		{
			return m_from_rot;
		}
	}
	public JsonData to_rot
	{
		get
		{
			return m_to_rot;
		}
	}
	public JsonData rot_animation
	{
		get
		{
			return m_rot_animation;
		}
	}
	public float rot_time
	{
		get
		{
			return m_rot_time;
		}
	}
	public float rot_delay
	{
		get
		{
			return m_rot_delay;
		}
	}

	/// <summary>
	/// Routes one column by its exact, case-sensitive name to a converter from the base class. A
	/// name that matches no case is ignored, and a repeated name overwrites the earlier value.
	/// </summary>
	public override void SetField(string field, object obj)
	{
		switch (field)
		{
		case "id":					m_id = ToUInt32(obj);				break;
		// ToEnum<T> turns the cell into the given UITweener enum type, so style and method hold
		// enum values, not raw cell data.
		case "style":				m_style = ToEnum<UITweener.Style>(obj);			break;
		case "method":				m_method = ToEnum<UITweener.Method>(obj);			break;
		case "useCenter":				m_useCenter = ToBoolean(obj);			break;
		case "add_from":				m_add_from = ToBoolean(obj);			break;
		// The JSON columns are kept as raw JsonData here; they become vectors or keyframes only
		// later, through the underscore-prefixed properties.
		case "from_pos":				m_from_pos = ToJsonData(obj);			break;
		case "to_pos":				m_to_pos = ToJsonData(obj);			break;
		case "pos_animation":				m_pos_animation = ToJsonData(obj);			break;
		case "pos_time":				m_pos_time = ToSingle(obj);			break;
		case "pos_delay":				m_pos_delay = ToSingle(obj);			break;
		case "from_scal":				m_from_scal = ToJsonData(obj);			break;
		case "to_scal":				m_to_scal = ToJsonData(obj);			break;
		case "scal_animation":				m_scal_animation = ToJsonData(obj);			break;
		case "scal_time":				m_scal_time = ToSingle(obj);			break;
		case "scal_delay":				m_scal_delay = ToSingle(obj);			break;
		case "from_alpha":				m_from_alpha = ToSingle(obj);			break;
		case "to_alpha":				m_to_alpha = ToSingle(obj);			break;
		case "alpha_animation":				m_alpha_animation = ToJsonData(obj);			break;
		case "alpha_time":				m_alpha_time = ToSingle(obj);			break;
		case "alpha_delay":				m_alpha_delay = ToSingle(obj);			break;
		case "from_rot":				m_from_rot = ToJsonData(obj);			break;
		case "to_rot":				m_to_rot = ToJsonData(obj);			break;
		case "rot_animation":				m_rot_animation = ToJsonData(obj);			break;
		case "rot_time":				m_rot_time = ToSingle(obj);			break;
		case "rot_delay":				m_rot_delay = ToSingle(obj);			break;
		}
	}

	/// <summary>
	/// Looks a field up by the same names SetField accepts and wraps its current value in a new
	/// ECsvData on each call. Any other key gives null, so callers should check the result.
	/// </summary>
	public override ECsvData this[string key]
	{
		get
		{
			switch (key)
			{
			case "id":
				return new ECsvData(m_id);				
			case "style":
				return new ECsvData(m_style);				
			case "method":
				return new ECsvData(m_method);				
			case "useCenter":
				return new ECsvData(m_useCenter);				
			case "add_from":
				return new ECsvData(m_add_from);				
			case "from_pos":
				return new ECsvData(m_from_pos);				
			case "to_pos":
				return new ECsvData(m_to_pos);				
			case "pos_animation":
				return new ECsvData(m_pos_animation);				
			case "pos_time":
				return new ECsvData(m_pos_time);				
			case "pos_delay":
				return new ECsvData(m_pos_delay);				
			case "from_scal":
				return new ECsvData(m_from_scal);				
			case "to_scal":
				return new ECsvData(m_to_scal);				
			case "scal_animation":
				return new ECsvData(m_scal_animation);				
			case "scal_time":
				return new ECsvData(m_scal_time);				
			case "scal_delay":
				return new ECsvData(m_scal_delay);				
			case "from_alpha":
				return new ECsvData(m_from_alpha);				
			case "to_alpha":
				return new ECsvData(m_to_alpha);				
			case "alpha_animation":
				return new ECsvData(m_alpha_animation);				
			case "alpha_time":
				return new ECsvData(m_alpha_time);				
			case "alpha_delay":
				return new ECsvData(m_alpha_delay);				
			case "from_rot":
				return new ECsvData(m_from_rot);				
			case "to_rot":
				return new ECsvData(m_to_rot);				
			case "rot_animation":
				return new ECsvData(m_rot_animation);				
			case "rot_time":
				return new ECsvData(m_rot_time);				
			case "rot_delay":
				return new ECsvData(m_rot_delay);				
			}
			return null;
		}
	}

	/// <summary>
	/// Builds a Keyframe array from a JSON array, one key per element, reading time, value,
	/// inTangent and outTangent in the order Unity's Keyframe constructor takes them. A null or
	/// empty array gives null rather than an empty array. For example, two elements give a two-key
	/// array whose first key comes from json[0].
	/// </summary>
	private Keyframe[] GetKeys(JsonData json)
	{
		if (json != null)
		{
			int count = json.Count;
			if (count > 0)
			{
				Keyframe[] keys = new Keyframe[count];
				for (int i = 0; i < count; ++i)
				{
					JsonData data = json[i];
					keys[i] = new Keyframe(data["time"].ToFloat(), data["value"].ToFloat(), data["inTangent"].ToFloat(), data["outTangent"].ToFloat());
				}
				return keys;
			}
		}
		return null;
	}

	/// <summary>
	/// Built from the x and y members of from_pos on first read and cached in _m_from_pos. While
	/// from_pos is null the result is null and the check repeats on every read. Setting from_pos
	/// after the first successful read leaves the cached vector unchanged.
	/// </summary>
	public FVector2 _from_pos
	{
		get
		{
			if (_m_from_pos == null)
			{
				if (from_pos != null)
				{
					_m_from_pos = new FVector2(from_pos["x"].ToFloat(), from_pos["y"].ToFloat());
				}
			}
			return _m_from_pos;
		}
	}
	public FVector2 _to_pos
	{
		get
		{
			if (_m_to_pos == null)
			{
				if (to_pos != null)
				{
					_m_to_pos = new FVector2(to_pos["x"].ToFloat(), to_pos["y"].ToFloat());
				}
			}
			return _m_to_pos;
		}
	}
	/// <summary>
	/// Cached like the vectors. GetKeys returns null for a missing or empty curve, so such a curve
	/// is rebuilt on every read and still yields null.
	/// </summary>
	public Keyframe[] _pos_animation
	{
		get
		{
			if (_m_pos_animation == null)
			{
				_m_pos_animation = GetKeys(pos_animation);
			}
			return _m_pos_animation;
		}
	}
	public FVector2 _from_scal
	{
		get
		{
			if (_m_from_scal == null)
			{
				if (from_scal != null)
				{
					_m_from_scal = new FVector2(from_scal["x"].ToFloat(), from_scal["y"].ToFloat());
				}
			}
			return _m_from_scal;
		}
	}
	public FVector2 _to_scal
	{
		get
		{
			if (_m_to_scal == null)
			{
				if (to_scal != null)
				{
					_m_to_scal = new FVector2(to_scal["x"].ToFloat(), to_scal["y"].ToFloat());
				}
			}
			return _m_to_scal;
		}
	}
	public Keyframe[] _scal_animation
	{
		get
		{
			if (_m_scal_animation == null)
			{
				_m_scal_animation = GetKeys(scal_animation);
			}
			return _m_scal_animation;
		}
	}
	/// <summary>
	/// Only the alpha curve is derived; from_alpha and to_alpha are already floats and need no
	/// conversion.
	/// </summary>
	public Keyframe[] _alpha_animation
	{
		get
		{
			if (_m_alpha_animation == null)
			{
				_m_alpha_animation = GetKeys(alpha_animation);
			}
			return _m_alpha_animation;
		}
	}
	/// <summary>
	/// Unlike position and scale, rotation reads three members, x, y and z, into an FVector3.
	/// </summary>
	public FVector3 _from_rot
	{
		get
		{
			if (_m_from_rot == null)
			{
				if (from_rot != null)
				{
					_m_from_rot = new FVector3(from_rot["x"].ToFloat(), from_rot["y"].ToFloat(), from_rot["z"].ToFloat());
				}
			}
			return _m_from_rot;
		}
	}
	public FVector3 _to_rot
	{
		get
		{
			if (_m_to_rot == null)
			{
				if (to_rot != null)
				{
					_m_to_rot = new FVector3(to_rot["x"].ToFloat(), to_rot["y"].ToFloat(), to_rot["z"].ToFloat());
				}
			}
			return _m_to_rot;
		}
	}
	public Keyframe[] _rot_animation
	{
		get
		{
			if (_m_rot_animation == null)
			{
				_m_rot_animation = GetKeys(rot_animation);
			}
			return _m_rot_animation;
		}
	}

	/// <summary>
	/// These backing fields are written only by SetField. They keep their defaults (0, false, null
	/// or the zero-valued enum) for any column that was never set.
	/// </summary>
	private uint m_id;
	private UITweener.Style m_style;
	private UITweener.Method m_method;
	private bool m_useCenter;
	private bool m_add_from;
	private JsonData m_from_pos;
	private JsonData m_to_pos;
	private JsonData m_pos_animation;
	private float m_pos_time;
	private float m_pos_delay;
	private JsonData m_from_scal;
	private JsonData m_to_scal;
	private JsonData m_scal_animation;
	private float m_scal_time;
	private float m_scal_delay;
	private float m_from_alpha;
	private float m_to_alpha;
	private JsonData m_alpha_animation;
	private float m_alpha_time;
	private float m_alpha_delay;
	private JsonData m_from_rot;
	private JsonData m_to_rot;
	private JsonData m_rot_animation;
	private float m_rot_time;
	private float m_rot_delay;

	/// <summary>
	/// Caches for the derived properties; null means not built yet, or that the source column was
	/// null or empty.
	/// </summary>
	FVector2 _m_from_pos = null;
	FVector2 _m_to_pos = null;
	Keyframe[] _m_pos_animation = null;
	FVector2 _m_from_scal = null;
	FVector2 _m_to_scal = null;
	Keyframe[] _m_scal_animation = null;
	Keyframe[] _m_alpha_animation = null;
	FVector3 _m_from_rot = null;
	FVector3 _m_to_rot = null;
	Keyframe[] _m_rot_animation = null;
}
