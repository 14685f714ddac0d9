using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// The JsonData members the launcher and the game call that the LitJson package does not have.
/// </summary>
public static class JsonDataEx
{
	extension(JsonData data)
	{
		// The members of a JSON object, by key.
		public Dictionary<string, JsonData> Inst_Object
		{
			get
			{
				Dictionary<string, JsonData> members = new Dictionary<string, JsonData>();
				if (data.IsObject)
				{
					foreach (string key in data.Keys)
					{
						members[key] = data[key];
					}
				}
				return members;
			}
		}

		public bool Contains(string key)
		{
			return data.IsObject && data.ContainsKey(key);
		}

		public void RemoveAt(int index)
		{
			((System.Collections.IList)data).RemoveAt(index);
		}

		public int ToInt32() { return Convert.ToInt32(Value(data)); }
		public int ToInt() { return Convert.ToInt32(Value(data)); }
		public uint ToUInt32() { return Convert.ToUInt32(Value(data)); }
		public long ToLong() { return Convert.ToInt64(Value(data)); }
		public float ToFloat() { return Convert.ToSingle(Value(data)); }
		public double ToDouble() { return Convert.ToDouble(Value(data)); }
		public bool ToBool() { return Convert.ToBoolean(Value(data)); }
	}

	// The scalar a JsonData holds; numbers in strings are read as numbers by Convert.
	static object Value(JsonData data)
	{
		IJsonWrapper w = data;
		if (w.IsInt) return w.GetInt();
		if (w.IsLong) return w.GetLong();
		if (w.IsDouble) return w.GetDouble();
		if (w.IsBoolean) return w.GetBoolean();
		if (w.IsString) return w.GetString();
		throw new InvalidCastException("JsonData holds no scalar: " + data.ToJson());
	}
}
