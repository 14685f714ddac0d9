/*
 * Converts raw table cell values into typed values for the row classes that derive from it. Static
 * flag characters and the predicates built on them classify header and cell strings by their first
 * characters. The ToXxx converters turn a cell object or a LitJson JsonData into scalars, enums,
 * vectors, arrays and dictionaries. The JSON-based collection converters need the cell to be a
 * JsonData instance and return null otherwise. The List-based overloads build from column values
 * and stop at the first null entry. Subclasses override SetField, the indexer and id; the base
 * versions do nothing, return null or log an error.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class ECsvBase
{
	private static char Flag_SkipField = '$'; //忽略的段的标识
	private static char Flag_LineTitle = '#'; //标题行的标识
	public static char Flag_LineType = '*'; //类型行的标识
	private static char Flag_Json1 = '{'; //json数据结构的标识，但只判断第一个是不是 '{' 即可
	private static char Flag_Json2 = '['; //json数据结构的标识，但只判断第一个是不是 '[' 即可
	private static char Flag_Enum = '!'; //枚举类型的标识，标识后就是枚举字符串
	/// <summary>
	/// Only the first two characters of these prefixes are compared, in LineArray, LineDictKey and
	/// LineDictValue.
	/// </summary>
	private static string Flag_Array = "a_"; //表示是容器
	private static string Flag_DictKey = "k_"; //表示是字典的主键
	private static string Flag_DictValue = "v_"; //表示是字典的值

	/// <summary>
	/// Each property name of the JSON object is wrapped as a JsonData and converted to a uint key.
	/// Each value is converted to a uint. Two names that convert to the same key, such as "01" and
	/// "1", collapse into one entry, and the later one wins.
	/// </summary>
	public static Dictionary<uint, uint> ToDictionary_UInt32_UInt32(System.Object obj)
	{
		if (obj != null)
		{
			JsonData arr = ToJsonData(obj);
			if (arr != null)
			{
				Dictionary<string, JsonData> temps = arr.Inst_Object;
				Dictionary<uint, uint> dict = new Dictionary<uint, uint>(temps.Count);
				foreach (KeyValuePair<string, JsonData> pair in temps)
				{
					// The cast wraps the string property name in a JsonData so that the JsonData
					// overload of ToUInt32 is chosen.
					uint key = ECsvBase.ToUInt32((JsonData)pair.Key);
					dict[key] = ECsvBase.ToUInt32(pair.Value);
				}
				return dict;
			}
		}
		return null;
	}

	/// <summary>
	/// The pattern matches the uint dictionary, but property names become float keys through
	/// ToSingle.
	/// </summary>
	public static Dictionary<float, uint> ToDictionary_Single_UInt32(System.Object obj)
	{
		if (obj != null)
		{
			JsonData arr = ToJsonData(obj);
			if (arr != null)
			{
				Dictionary<string, JsonData> temps = arr.Inst_Object;
				Dictionary<float, uint> dict = new Dictionary<float, uint>(temps.Count);
				foreach (KeyValuePair<string, JsonData> pair in temps)
				{
					float key = ECsvBase.ToSingle((JsonData)pair.Key);
					dict[key] = ECsvBase.ToUInt32(pair.Value);
				}
				return dict;
			}
		}
		return null;
	}

	/// <summary>
	/// Property names are parsed as CsvKey members, and values become floats. Enum.Parse throws on
	/// a name that is not a member.
	/// </summary>
	public static Dictionary<CsvKey, float> ToDictionary_CsvKey_Single(System.Object obj)
	{
		if (obj != null)
		{
			JsonData arr = ToJsonData(obj);
			if (arr != null)
			{
				Dictionary<string, JsonData> temps = arr.Inst_Object;
				Dictionary<CsvKey, float> dict = new Dictionary<CsvKey, float>(temps.Count);
				foreach (KeyValuePair<string, JsonData> pair in temps)
				{
					CsvKey key = ECsvBase.ToEnum<CsvKey>(pair.Key);
					dict[key] = ECsvBase.ToSingle(pair.Value);
				}
				return dict;
			}
		}
		return null;
	}

	/// <summary>
	/// Each value must be a two-element JSON array, which ToECsvPelx reads as an int and a float.
	/// </summary>
	public static Dictionary<CsvKey, ECsvPelx> ToDictionary_CsvKey_ECsvPelx(System.Object obj)
	{
		if (obj != null)
		{
			JsonData arr = ToJsonData(obj);
			if (arr != null)
			{
				Dictionary<string, JsonData> temps = arr.Inst_Object;
				Dictionary<CsvKey, ECsvPelx> dict = new Dictionary<CsvKey, ECsvPelx>(temps.Count);
				foreach (KeyValuePair<string, JsonData> pair in temps)
				{
					CsvKey key = ECsvBase.ToEnum<CsvKey>(pair.Key);
					dict[key] = ECsvBase.ToECsvPelx(pair.Value);
				}
				return dict;
			}
		}
		return null;
	}

	public static Dictionary<CsvKey, int> ToDictionary_CsvKey_Int32(System.Object obj)
	{
		if (obj != null)
		{
			JsonData arr = ToJsonData(obj);
			if (arr != null)
			{
				Dictionary<string, JsonData> temps = arr.Inst_Object;
				Dictionary<CsvKey, int> dict = new Dictionary<CsvKey, int>(temps.Count);
				foreach (KeyValuePair<string, JsonData> pair in temps)
				{
					CsvKey key = ECsvBase.ToEnum<CsvKey>(pair.Key);
					dict[key] = ECsvBase.ToInt32(pair.Value);
				}
				return dict;
			}
		}
		return null;
	}

	/// <summary>
	/// Keys are Bind member names parsed by ToEnum; values are converted to uint.
	/// </summary>
	public static Dictionary<Bind, uint> ToDictionary_Bind_UInt32(System.Object obj)
	{
		if (obj != null)
		{
			JsonData arr = ToJsonData(obj);
			if (arr != null)
			{
				Dictionary<string, JsonData> temps = arr.Inst_Object;
				Dictionary<Bind, uint> dict = new Dictionary<Bind, uint>(temps.Count);
				foreach (KeyValuePair<string, JsonData> pair in temps)
				{
					Bind key = ECsvBase.ToEnum<Bind>(pair.Key);
					dict[key] = ECsvBase.ToUInt32(pair.Value);
				}
				return dict;
			}
		}
		return null;
	}

	public static Dictionary<uint, string> ToDictionary_UInt32_String(System.Object obj)
	{
		if (obj != null)
		{
			JsonData arr = ToJsonData(obj);
			if (arr != null)
			{
				Dictionary<string, JsonData> temps = arr.Inst_Object;
				Dictionary<uint, string> dict = new Dictionary<uint, string>(temps.Count);
				foreach (KeyValuePair<string, JsonData> pair in temps)
				{
					uint key = ECsvBase.ToUInt32((JsonData)pair.Key);
					dict[key] = ECsvBase.ToString(pair.Value);
				}
				return dict;
			}
		}
		return null;
	}

	/// <summary>
	/// Values are kept as the JsonData nodes themselves, because pair.Value binds to the
	/// ToJsonData(JsonData) overload, which returns its argument.
	/// </summary>
	public static Dictionary<uint, JsonData> ToDictionary_UInt32_JsonData(System.Object obj)
	{
		if (obj != null)
		{
			JsonData arr = ToJsonData(obj);
			if (arr != null)
			{
				Dictionary<string, JsonData> temps = arr.Inst_Object;
				Dictionary<uint, JsonData> dict = new Dictionary<uint, JsonData>(temps.Count);
				foreach (KeyValuePair<string, JsonData> pair in temps)
				{
					uint key = ECsvBase.ToUInt32((JsonData)pair.Key);
					dict[key] = ECsvBase.ToJsonData(pair.Value);
				}
				return dict;
			}
		}
		return null;
	}

	public static Dictionary<uint, float> ToDictionary_UInt32_Single(System.Object obj)
	{
		if (obj != null)
		{
			JsonData arr = ToJsonData(obj);
			if (arr != null)
			{
				Dictionary<string, JsonData> temps = arr.Inst_Object;
				Dictionary<uint, float> dict = new Dictionary<uint, float>(temps.Count);
				foreach (KeyValuePair<string, JsonData> pair in temps)
				{
					uint key = ECsvBase.ToUInt32((JsonData)pair.Key);
					dict[key] = ECsvBase.ToSingle(pair.Value);
				}
				return dict;
			}
		}
		return null;
	}

	public static Dictionary<int, int> ToDictionary_Int32_Int32(System.Object obj)
	{
		if (obj != null)
		{
			JsonData arr = ToJsonData(obj);
			if (arr != null)
			{
				Dictionary<string, JsonData> temps = arr.Inst_Object;
				Dictionary<int, int> dict = new Dictionary<int, int>(temps.Count);
				foreach (KeyValuePair<string, JsonData> pair in temps)
				{
					int key = ECsvBase.ToInt32((JsonData)pair.Key);
					dict[key] = ECsvBase.ToInt32(pair.Value);
				}
				return dict;
			}
		}
		return null;
	}

	//用数组生成字典
	public static Dictionary<uint, string> ToDictionary_UInt32_String(List<System.Object> keys, List<System.Object> values)
	{
		if (keys != null && values != null)
		{
			Dictionary<uint, string> dict = new Dictionary<uint, string>(keys.Count);
			for (int i = 0; i < keys.Count; i++)
			{
				if (keys[i] == null) break;
				uint k = ECsvBase.ToUInt32(keys[i]);
				dict[k] = ECsvBase.ToString(values[i]);
			}
			return dict;
		}
		return null;
	}
	/// <summary>
	/// Works like the uint-to-string version, but keys are parsed as CsvKey names and a null value
	/// becomes 0.
	/// </summary>
	public static Dictionary<CsvKey, int> ToDictionary_CsvKey_Int32(List<System.Object> keys, List<System.Object> values)
	{
		if (keys != null && values != null)
		{
			Dictionary<CsvKey, int> dict = new Dictionary<CsvKey, int>(keys.Count);
			for (int i = 0; i < keys.Count; i++)
			{
				if (keys[i] == null) break;
				CsvKey k = ECsvBase.ToEnum<CsvKey>(keys[i]);
				dict[k] = ECsvBase.ToInt32(values[i]);
			}
			return dict;
		}
		return null;
	}


	/// <summary>
	/// arr[i] is a JsonData, so the JsonData overload of ToUInt32 is chosen, which casts the result
	/// of ToLong to uint.
	/// </summary>
	public static uint[] ToArray_UInt32(System.Object obj)
	{
		if (obj != null)
		{
			JsonData arr = ToJsonData(obj);
			if (arr != null)
			{
				List<uint> list = new List<uint>(arr.Count);
				for (int i = 0; i < arr.Count; i++)
				{
					list.Add(ECsvBase.ToUInt32(arr[i]));
				}
				return list.ToArray();
			}
		}
		return null;
	}

	public static int[] ToArray_Int32(System.Object obj)
	{
		if (obj != null)
		{
			JsonData arr = ToJsonData(obj);
			if (arr != null)
			{
				List<int> list = new List<int>(arr.Count);
				for (int i = 0; i < arr.Count; i++)
				{
					list.Add(ECsvBase.ToInt32(arr[i]));
				}
				return list.ToArray();
			}
		}
		return null;
	}

	/// <summary>
	/// Each element may be either an [x, y, z] array or an object with x, y and z keys; ToVector3
	/// decides which.
	/// </summary>
	public static Vector3[] ToArray_Vector3(System.Object obj)
	{
		if (obj != null)
		{
			JsonData arr = ToJsonData(obj);
			if (arr != null)
			{
				List<Vector3> list = new List<Vector3>(arr.Count);
				for (int i = 0; i < arr.Count; i++)
				{
					list.Add(ToVector3(arr[i]));
				}
				return list.ToArray();
			}
		}
		return null;
	}

	public static string[] ToArray_String(System.Object obj)
	{
		if (obj != null)
		{
			JsonData arr = ToJsonData(obj);
			if (arr != null)
			{
				List<string> list = new List<string>(arr.Count);
				for (int i = 0; i < arr.Count; i++)
				{
					list.Add(ECsvBase.ToString(arr[i]));
				}
				return list.ToArray();
			}
		}
		return null;
	}

	public static ECsvWItems[] ToArray_ECsvWItems(System.Object obj)
	{
		if (obj != null)
		{
			JsonData arr = ToJsonData(obj);
			if (arr != null)
			{
				List<ECsvWItems> list = new List<ECsvWItems>(arr.Count);
				for (int i = 0; i < arr.Count; i++)
				{
					list.Add(ECsvBase.ToECsvWItems(arr[i]));
				}
				return list.ToArray();
			}
		}
		return null;
	}

	public static ECsvCenter[] ToArray_ECsvCenter(System.Object obj)
	{
		if (obj != null)
		{
			JsonData arr = ToJsonData(obj);
			if (arr != null)
			{
				List<ECsvCenter> list = new List<ECsvCenter>(arr.Count);
				for (int i = 0; i < arr.Count; i++)
				{
					list.Add(ECsvBase.ToECsvCenter(arr[i]));
				}
				return list.ToArray();
			}
		}
		return null;
	}

	/// <summary>
	/// Each element of the outer JSON array is converted by ToArray_UInt32 into its own uint array,
	/// giving a jagged result.
	/// </summary>
	public static uint[][] ToArray_Array_UInt32(System.Object obj)
	{
		if (obj != null)
		{
			JsonData arr = ToJsonData(obj);
			if (arr != null)
			{
				List<uint[]> list = new List<uint[]>(arr.Count);
				for (int i = 0; i < arr.Count; i++)
				{
					list.Add(ToArray_UInt32(arr[i]));
				}
				return list.ToArray();
			}
		}
		return null;
	}

	/// <summary>
	/// Each element is read as text and split on ':' by ToECsvTime.
	/// </summary>
	public static ECsvTime[] ToArray_ECsvTime(System.Object obj)
	{
		if (obj != null)
		{
			JsonData arr = ToJsonData(obj);
			if (arr != null)
			{
				List<ECsvTime> list = new List<ECsvTime>(arr.Count);
				for (int i = 0; i < arr.Count; i++)
				{
					list.Add(ToECsvTime(arr[i]));
				}
				return list.ToArray();
			}
		}
		return null;
	}

	/// <summary>
	/// Each element's text must be a CsvKey member name, or Enum.Parse throws.
	/// </summary>
	public static CsvKey[] ToArray_CsvKey(System.Object obj)
	{
		if (obj != null)
		{
			JsonData arr = ToJsonData(obj);
			if (arr != null)
			{
				List<CsvKey> list = new List<CsvKey>(arr.Count);
				for (int i = 0; i < arr.Count; i++)
				{
					list.Add(ECsvBase.ToEnum<CsvKey>(arr[i]));
				}
				return list.ToArray();
			}
		}
		return null;
	}

	public static float[] ToArray_Single(System.Object obj)
	{
		if (obj != null)
		{
			JsonData arr = ToJsonData(obj);
			if (arr != null)
			{
				List<float> list = new List<float>(arr.Count);
				for (int i = 0; i < arr.Count; i++)
				{
					list.Add(ToSingle(arr[i]));
				}
				return list.ToArray();
			}
		}
		return null;
	}

	public static Bind[] ToArray_Bind(System.Object obj)
	{
		if (obj != null)
		{
			JsonData arr = ToJsonData(obj);
			if (arr != null)
			{
				List<Bind> list = new List<Bind>(arr.Count);
				for (int i = 0; i < arr.Count; i++)
				{
					list.Add(ToEnum<Bind>(arr[i]));
				}
				return list.ToArray();
			}
		}
		return null;
	}

	//用数组生成数组
	public static string[] ToArray_String(List<System.Object> objs)
	{
		if (objs != null)
		{
			List<string> list = new List<string>(objs.Count);
			for (int i = 0; i < objs.Count; i++)
			{
				if (objs[i] == null) break;
				list.Add(ECsvBase.ToString(objs[i]));
			}
			return list.ToArray();
		}
		return null;
	}
	public static int[] ToArray_Int32(List<System.Object> objs)
	{
		if (objs != null)
		{
			List<int> list = new List<int>(objs.Count);
			for (int i = 0; i < objs.Count; i++)
			{
				if (objs[i] == null) break;
				list.Add(ECsvBase.ToInt32(objs[i]));
			}
			return list.ToArray();
		}
		return null;
	}
	public static uint[] ToArray_UInt32(List<System.Object> objs)
	{
		if (objs != null)
		{
			List<uint> list = new List<uint>(objs.Count);
			for (int i = 0; i < objs.Count; i++)
			{
				if (objs[i] == null) break;
				list.Add(ECsvBase.ToUInt32(objs[i]));
			}
			return list.ToArray();
		}
		return null;
	}

	/// <summary>
	/// Each entry is passed as object, so the JSON overload of ToArray_UInt32 is chosen. An entry
	/// that is not a JsonData becomes a null inner array.
	/// </summary>
	public static uint[][] ToArray_Array_UInt32(List<System.Object> objs)
	{
		if (objs != null)
		{
			List<uint[]> list = new List<uint[]>(objs.Count);
			for (int i = 0; i < objs.Count; i++)
			{
				if (objs[i] == null) break;
				list.Add(ToArray_UInt32(objs[i]));
			}
			return list.ToArray();
		}
		return null;
	}

	public static CsvKey[] ToArray_CsvKey(List<System.Object> objs)
	{
		if (objs != null)
		{
			List<CsvKey> list = new List<CsvKey>(objs.Count);
			for (int i = 0; i < objs.Count; i++)
			{
				if (objs[i] == null) break;
				list.Add(ECsvBase.ToEnum<CsvKey>(objs[i]));
			}
			return list.ToArray();
		}
		return null;
	}

	public static float[] ToArray_Single(List<System.Object> objs)
	{
		if (objs != null)
		{
			List<float> list = new List<float>(objs.Count);
			for (int i = 0; i < objs.Count; i++)
			{
				if (objs[i] == null) break;
				list.Add(ECsvBase.ToSingle(objs[i]));
			}
			return list.ToArray();
		}
		return null;
	}

	public static Bind[] ToArray_Bind(List<System.Object> objs)
	{
		if (objs != null)
		{
			List<Bind> list = new List<Bind>(objs.Count);
			for (int i = 0; i < objs.Count; i++)
			{
				if (objs[i] == null) break;
				list.Add(ECsvBase.ToEnum<Bind>(objs[i]));
			}
			return list.ToArray();
		}
		return null;
	}

	/// <summary>
	/// An entry that is not a JsonData becomes a zero vector, because ToJsonData returns null and
	/// ToVector3(JsonData) maps null to new Vector3().
	/// </summary>
	public static Vector3[] ToArray_Vector3(List<System.Object> objs)
	{
		if (objs != null)
		{
			List<Vector3> list = new List<Vector3>(objs.Count);
			for (int i = 0; i < objs.Count; i++)
			{
				if (objs[i] == null) break;
				list.Add(ECsvBase.ToVector3(objs[i]));
			}
			return list.ToArray();
		}
		return null;
	}

	/// <summary>
	/// A null or empty header counts as skipped, as does any header starting with '$'.
	/// </summary>
	public static bool SkipField(string header)
	{
		if (string.IsNullOrEmpty(header) || header[0] == Flag_SkipField)
		{
			return true;
		}
		return false;
	}

	public static bool LineTitle(string header)
	{
		if (!string.IsNullOrEmpty(header))
		{
			if (header[0] == Flag_LineTitle)
				return true;
		}
		return false;
	}

	public static bool LineType(string header)
	{
		if (!string.IsNullOrEmpty(header))
		{
			if (header[0] == Flag_LineType)
				return true;
		}
		return false;
	}

	public static bool JsonValue(string value)
	{
		if (!string.IsNullOrEmpty(value))
		{
			if (value[0] == Flag_Json1 || value[0] == Flag_Json2)
				return true;
		}
		return false;
	}

	public static bool EnumValue(string value)
	{
		if (!string.IsNullOrEmpty(value))
		{
			if (value[0] == Flag_Enum)
				return true;
		}
		return false;
	}

	/// <summary>
	/// The minimum length of 4 means "a_x" is not treated as an array header, while "a_xy" is. The
	/// same rule applies to the k_ and v_ checks below.
	/// </summary>
	public static bool LineArray(string header)
	{
		if (!string.IsNullOrEmpty(header) && header.Length >= 4)
		{
			if (header[0] == Flag_Array[0] && header[1] == Flag_Array[1])
				return true;
		}
		return false;
	}

	public static bool LineDictKey(string header)
	{
		if (!string.IsNullOrEmpty(header) && header.Length >= 4)
		{
			if (header[0] == Flag_DictKey[0] && header[1] == Flag_DictKey[1])
				return true;
		}
		return false;
	}

	public static bool LineDictValue(string header)
	{
		if (!string.IsNullOrEmpty(header) && header.Length >= 4)
		{
			if (header[0] == Flag_DictValue[0] && header[1] == Flag_DictValue[1])
				return true;
		}
		return false;
	}

	/// <summary>
	/// The base getter logs an error and returns 0, so each row type that is looked up by id must
	/// override it. A subclass that overrides only the getter keeps this logging setter.
	/// </summary>
	public virtual uint id
	{
		get
		{
			UnityEngine.Debug.LogError("csvbase id property unimplemented");
			return 0;
		}
		set { UnityEngine.Debug.LogError("csvbase id property can't set"); }
	}

	/// <summary>
	/// Null by default; rows with a string key override it.
	/// </summary>
	public virtual string sid
	{
		get { return null; }
	}

	/// <summary>
	/// These base versions ignore their input, so a row type receives only the fields it overrides
	/// a setter for.
	/// </summary>
	public virtual void SetField(string field, System.Object obj)
	{
	}
	public virtual void SetFieldArray(string field, List<System.Object> objs)
	{
	}
	public virtual void SetFieldDict(string field, List<System.Object> keys, List<System.Object> values)
	{
	}

	/// <summary>
	/// Any nonzero number is true. A string cell must hold numeric text such as "1", because
	/// Convert.ToInt32 throws FormatException on "true".
	/// </summary>
	public static bool ToBoolean(System.Object obj)
	{
		if (obj == null) return false;
		return !(Convert.ToInt32(obj) == 0);
	}
	public static bool ToBoolean(JsonData obj)
	{
		if (obj == null) return false;
		return !(obj.ToInt32() == 0);
	}

	/// <summary>
	/// Null maps to 0. Convert.ToUInt32 throws OverflowException for a negative such as "-1".
	/// </summary>
	public static uint ToUInt32(System.Object obj)
	{
		if (obj == null) return 0;
		return Convert.ToUInt32(obj);
	}
	/// <summary>
	/// Reads the node as a long and casts it down to uint.
	/// </summary>
	public static uint ToUInt32(JsonData obj)
	{
		if (obj == null) return 0;
		return (uint)obj.ToLong();
	}

	public static ulong ToUInt64(System.Object obj)
	{
		if (obj == null) return 0;
		return Convert.ToUInt64(obj);
	}
	public static ulong ToUInt64(JsonData obj)
	{
		// Instead of returning early, a null node is replaced by a JsonData built from 0. The same
		// pattern appears in ToInt64 and ToSingle.
		if (obj == null) obj = 0;
		return (ulong)obj.ToLong();
	}

	public static int ToInt32(System.Object obj)
	{
		if (obj == null) return 0;
		return Convert.ToInt32(obj);
	}
	public static int ToInt32(JsonData obj)
	{
		if (obj == null) return 0;
		return obj.ToInt32();
	}

	public static long ToInt64(System.Object obj)
	{
		if (obj == null) return 0;
		return Convert.ToInt64(obj);
	}
	public static long ToInt64(JsonData obj)
	{
		if (obj == null) obj = 0;
		return obj.ToLong();
	}

	public static float ToSingle(System.Object obj)
	{
		if (obj == null) return 0;
		return Convert.ToSingle(obj);
	}
	public static float ToSingle(JsonData obj)
	{
		if (obj == null) obj = 0;
		return obj.ToFloat();
	}

	public static double ToDouble(System.Object obj)
	{
		if (obj == null) return 0;
		return Convert.ToDouble(obj);
	}
	public static double ToDouble(JsonData obj)
	{
		if (obj == null) return 0;
		return obj.ToDouble();
	}

	/// <summary>
	/// Null becomes "". Every other object, JsonData included, uses its own ToString.
	/// </summary>
	public static string ToString(System.Object obj)
	{
		if (obj == null) obj = "";
		return obj.ToString();
	}

	/// <summary>
	/// The text is parsed case-sensitively by Enum.Parse, which throws on an unknown name. A '!'
	/// marker detected by EnumValue is not stripped here, so the caller must pass the bare name.
	/// Null yields default(T).
	/// </summary>
	public static T ToEnum<T>(System.Object obj)
	{
		if (obj == null)
			return default(T);
		return (T)Enum.Parse(typeof(T), obj.ToString());
	}

	/// <summary>
	/// Only an object whose exact type is JsonData is returned. Any other object, such as a string
	/// or a boxed number, gives null, and that null is what makes the JSON-based converters return
	/// null.
	/// </summary>
	public static JsonData ToJsonData(System.Object obj)
	{
		if (obj == null)
		{
			return null;
		}
		else
		{
			try
			{
				if (obj.GetType() == typeof(JsonData))
				{
					return (JsonData)obj;
				}
			}
			catch (System.Exception e)
			{
				string sss = e.ToString();
				LUtil.LogError(sss);
			}
		}
		return null;
	}
	/// <summary>
	/// A compile-time JsonData argument binds here and comes back unchanged.
	/// </summary>
	public static JsonData ToJsonData(JsonData obj)
	{
		return obj;
	}

	public static ECsvPelx ToECsvPelx(System.Object obj)
	{
		if (obj == null)
		{
			return null;
		}
		else
		{
			return ToECsvPelx(ToJsonData(obj));
		}
	}

	/// <summary>
	/// Reads a two-element array: index 0 as an int and index 1 as a float.
	/// </summary>
	public static ECsvPelx ToECsvPelx(JsonData dict)
	{
		if (dict == null)
		{
			return null;
		}
		else
		{
			return new ECsvPelx(dict[0].ToInt32(), dict[1].ToFloat());
		}
	}

	public static ECsvWItems ToECsvWItems(System.Object obj)
	{
		if (obj == null)
		{
			return null;
		}
		else
		{
			return ToECsvWItems(ToJsonData(obj));
		}
	}
	/// <summary>
	/// Reads an object with "id", "w" and "num" keys, each as an int.
	/// </summary>
	public static ECsvWItems ToECsvWItems(JsonData obj)
	{
		if (obj == null)
		{
			return null;
		}
		else
		{
			return new ECsvWItems(obj["id"].ToInt32(), obj["w"].ToInt32(), obj["num"].ToInt32());
		}
	}

	public static CYDATO.FVector3 ToFVector3(System.Object obj)
	{
		if (obj == null)
		{
			return null;
		}
		else
		{
			return ToFVector3(ToJsonData(obj));
		}
	}
	/// <summary>
	/// Reads a three-element array as x, y and z floats.
	/// </summary>
	public static CYDATO.FVector3 ToFVector3(JsonData dict)
	{
		if (dict == null)
		{
			return null;
		}
		else
		{
			return new CYDATO.FVector3(dict[0].ToFloat(), dict[1].ToFloat(), dict[2].ToFloat());
		}
	}

	public static Vector3 ToVector3(System.Object obj)
	{
		if (obj == null)
		{
			return new Vector3();
		}
		else
		{
			return ToVector3(ToJsonData(obj));
		}
	}
	/// <summary>
	/// Accepts two shapes: [1, 2, 3] and {"x": 1, "y": 2, "z": 3} both give (1, 2, 3). A null node
	/// gives the zero vector.
	/// </summary>
	public static Vector3 ToVector3(JsonData dict)
	{
		if (dict == null)
		{
			return new Vector3();
		}
		else if (dict.IsArray)
		{
			return new Vector3(dict[0].ToFloat(), dict[1].ToFloat(), dict[2].ToFloat());
		}
		else
		{
			return new Vector3(dict["x"].ToFloat(), dict["y"].ToFloat(), dict["z"].ToFloat());
		}
	}

	public static ECsvCenter ToECsvCenter(System.Object obj)
	{
		if (obj == null)
		{
			return null;
		}
		else
		{
			return ToECsvCenter(ToJsonData(obj));
		}
	}
	/// <summary>
	/// Reads only the "x", "z" and "r" keys; there is no y component.
	/// </summary>
	public static ECsvCenter ToECsvCenter(JsonData dict)
	{
		if (dict == null)
		{
			return null;
		}
		else
		{
			return new ECsvCenter(dict["x"].ToFloat(), dict["z"].ToFloat(), dict["r"].ToFloat());
		}
	}

	public static ECsvTime ToECsvTime(System.Object obj)
	{
		if (obj == null)
		{
			return null;
		}
		else
		{
			return ToECsvTime(ToJsonData(obj));
		}
	}
	/// <summary>
	/// Takes the text form of the node and splits it on ':'. For example, "12:30" gives ["12",
	/// "30"], which is handed to ECsvTime.
	/// </summary>
	public static ECsvTime ToECsvTime(JsonData dict)
	{
		if (dict == null)
		{
			return null;
		}
		else
		{
			string text = ToString(dict);
			string[] array = text.Split(':');
			return new ECsvTime(array);
		}
	}

	/// <summary>
	/// The base indexer knows no keys; subclasses map column names to ECsvData.
	/// </summary>
	public virtual ECsvData this[string key]
	{
		get { return null; }
	}
};
