/*
 * Loads CSV tables into typed row objects, caches them by table name, and builds derived lookups
 * for strings, NPCs, scenes, instances, talents and skills on top of them. getCsvReader fetches
 * the file bytes, convertToEntity walks the rows, and csvReaderToEntity turns each row into an
 * entity, collecting columns marked as array or dictionary parts before setting them. GetDict and
 * GetSIdDict cache each table per name, including an empty dictionary when loading fails, and the
 * Get, TryGetValue and ContainsKey overloads read through those caches. mSceneNpcList,
 * mJobToTalents, mJobKindToIds and id2String fill lazily on the first call that finds them empty,
 * mEnterDoorScene and mSceneInstance are filled by Init, and mIdAndLvToInfos fills per key in
 * IdAndLvToStages.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using LumenWorks.Framework.IO.Csv;
using System;

public class MCsv : LSingleton<MCsv>
{
	public const uint WorldSenceId = 1;

	// Ecsv的缓存
	Dictionary<string, object> mECsvDicUInt = new Dictionary<string, object>();
	/// <summary>
	/// Same as mECsvDicUInt but for tables keyed by the string sid, filled by GetSIdDict.
	/// </summary>
	Dictionary<string, object> mECsvDicStr = new Dictionary<string, object>();

	// id 缓存
	Dictionary<int, ECsvString> id2String = new Dictionary<int, ECsvString>();
	public static uint Cost_ShopGril = 1;
    public static uint Cost_Attack = 2;
    public static uint Cost_Defend = 3;

    public static uint Cost_Clear = 10016;
    public static uint Cost_Bless = 10017;

    /// <summary>
    /// Resets derived lookups so the lazy ones rebuild on their next call; mEnterDoorScene and
    /// mSceneInstance are refilled only by Init, so Init has to run again after this. Table caches,
    /// mJobToTalents and id2String are kept.
    /// </summary>
    public void Clear()
    {
        mIdAndLvToInfos.Clear();
        mJobKindToIds.Clear();

        mSceneNpcList.Clear();
        mSceneInstance.Clear();
        mEnterDoorScene.Clear();
    }

    public void CleanDictCache()
    {
    }

	/// <summary>
	/// 获取Csv文件流转换的对象
	/// </summary>
	/// <param name="name">csv文件名</param>
	/// <param name="location">文件夹</param>
	/// <returns>返回csvReader</returns>
	CsvReader getCsvReader(string name, string location)
	{
        // With a location the path is location + name + ".csv" and goes through
        // QueryResourceAndReportError; without one it is name + ".csv" through QueryCSV, e.g. name
        // "Npc" gives "Npc.csv". A failed query or null bytes yields null.
        byte[] bts = null;
        string path = null;
        if (location != null)
        {
            path = (string.Format("{0}{1}.csv", location, name));
            if (!FileList.QueryResourceAndReportError(path, out bts)) return null;
        }
        else
        {
            path = (string.Format("{0}.csv", name));
            if (!FileList.QueryCSV(path, out bts)) return null;
        }

		if (bts != null)
		{
            MemoryStream mstream = new MemoryStream(bts);
			StreamReader sreader = new StreamReader(mstream);
			// The true argument makes the reader treat the first record as field headers, which
			// convertToEntity reads with GetFieldHeaders.
			return new CsvReader(sreader, true);
		}
		else
		{
			LUtil.LogError("Csv read failed: " + name);
			return null;
		}
	}



	/// <summary>
	/// CSV转ECsvBase(类)
	/// </summary>
	/// <returns>转换的(类)</returns>
	/// <param name="csvReader">Csv读取器</param>
	/// <param name="name">对象的名称</param>
	/// <param name="headers">CSV文件的标题(第一行除值意外的值)</param>
	T csvReaderToEntity<T>(CsvReader csvReader, string name, string[] headers) where T : ECsvBase, new()
	{
        // Array and dictionary columns are grouped by the second '_'-separated part of their
        // header and applied only after the whole row is read; values are added in column order,
        // so the nth key column pairs with the nth value column of the same group.
        Dictionary<string, List<object>> lineAll = new Dictionary<string, List<object>>();
        Dictionary<string, List<object>> lineKeys = new Dictionary<string, List<object>>();
        Dictionary<string, List<object>> lineVals = new Dictionary<string, List<object>>();
		T entity = new T();
		//循环读取Csv Reader中的值
		for (int i = 0; i < csvReader.FieldCount; i++)
		{
            // headers comes from the same reader, so it has one entry per field and index i lines
            // up with csvReader[i].
            string str = headers[i];
			//要求跳过的列
            if (ECsvBase.SkipField(str)) continue;

            // An empty cell leaves value null, and that null is still passed on or added to a
            // group, which keeps list positions aligned with the columns.
            string csvField = csvReader[i];
			object value = null;
			//处理值不为空 要转json或者\开头的值
			if (!string.IsNullOrEmpty(csvField))
			{
                //json的值
                if (ECsvBase.JsonValue(csvField))
				{
					try
					{
						// On a parse failure the error names the table, the row's first column,
						// the header and the raw text, and value stays null.
						value = LitJson.JsonMapper.ToObject(csvField);
					}
					catch (System.Exception ex)
					{
						LUtil.LogError(ex.Message + "\n----" + name + "----id:" + csvReader[0] + "    " + headers[i] + ":" + csvField);
					}
				}
				else
				{
					// Only one leading backslash is removed, so "\\x" becomes "\x" and "\5"
					// becomes "5"; the rest is kept as a plain string.
					if (csvField[0] == '\\')
					{
						//去掉\开头字符
						csvField = csvField.Remove(0, 1);
					}
					value = csvField;
				}
			}
            // list
            if (ECsvBase.LineArray(str))
			{
                // 字符串的"_"划分->第一个加入字典
                string[] ss = str.Split('_');
				if (ss != null && ss.Length > 1)
				{
					string key = ss[1];
                    List<object> li;
                    if (!lineAll.TryGetValue(key, out li))
                    {
                        lineAll[key] = (li = new List<object>());
                    }
                    li.Add(value);
                }
            }
            // dict
            else if (ECsvBase.LineDictKey(str))
            {
                string[] ss = str.Split('_');
                if (ss != null && ss.Length > 1)
                {
                    string key = ss[1];
                    List<object> li;
                    if (!lineKeys.TryGetValue(key, out li))
                    {
                        lineKeys[key] = (li = new List<object>());
                    }
                    li.Add(value);
                }
            }
            // dict
            else if (ECsvBase.LineDictValue(str))
            {
                string[] ss = str.Split('_');
                if (ss != null && ss.Length > 1)
                {
                    string key = ss[1];
                    List<object> li;
                    if (!lineVals.TryGetValue(key, out li))
                    {
                        lineVals[key] = (li = new List<object>());
                    }
                    li.Add(value);
                }
            }
            else
            {
                //反射设置Value
                entity.SetField(str, value);
            }

        }

        // Each array group is set once with all of its values, after every column of the row has
        // been read.
        if (lineAll.Count > 0)
        {
            foreach (KeyValuePair<string, List<object>> item in lineAll)
            {
                entity.SetFieldArray(item.Key, item.Value);
            }
        }
        if (lineKeys.Count > 0)
        {
            // Only the group counts are compared, so lineVals must also hold each key group name
            // for the lookup below to succeed.
            if (lineKeys.Count == lineVals.Count)
            {
                foreach (KeyValuePair<string, List<object>> item in lineKeys)
                {
                    entity.SetFieldDict(item.Key, item.Value, lineVals[item.Key]);
                }
            }
            else // 数据出错
            {
                LUtil.LogError(name+"----Dict not Eq:"+ lineKeys.Count + " / " + lineVals.Count);
            }
        }


            return entity;
	}

	/// <summary>
	/// 转换ECsvBase(类)
	/// </summary>
	/// <returns>转换的数据.</returns>
	/// <param name="name">数据对象的名称</param>
	/// <param name="location">位置</param>
	object convertToEntity<T>(string name, string location) where T : ECsvBase, new()
	{
		// Returns a Dictionary<uint, ECsvBase> when any row had a null sid, else a
		// Dictionary<string, ECsvBase> when any row had a sid, else null (missing file, no columns
		// or no data rows). A table mixing both kinds of rows returns only the uint map.
		CsvReader csvReader = getCsvReader(name, location);
        if (csvReader == null)
        {
            return null;
        }
        if (csvReader.FieldCount > 0)
        {
            Dictionary<uint, ECsvBase> idDic = new Dictionary<uint,ECsvBase>();
            Dictionary<string, ECsvBase> idStrDic = new Dictionary<string, ECsvBase>();

            string[] headers = csvReader.GetFieldHeaders();
			while (csvReader.ReadNextRecord ())
            {
                // Column 0 decides whether a record is data: blank, title-marker and type-marker
                // rows are skipped.
                string name_header = csvReader[0];
                if (string.IsNullOrEmpty(name_header)
                   || ECsvBase.LineTitle(name_header)
                   || ECsvBase.LineType(name_header))
                {
                    continue;
                }

				T entity = csvReaderToEntity<T>(csvReader, name, headers);
                // A non-null sid puts the row in the string-keyed map; otherwise its uint id is
                // used. With a duplicate key the first row stays and the later one is only logged.
                if (entity.sid != null)
                {
                    if (!idStrDic.ContainsKey(entity.sid))
                    {
                        idStrDic[entity.sid] = entity;
                    }
                    else
                    {
                        LUtil.LogError(name + "  has same sid:" + entity.sid + " _ " + name_header);
                    }
                } else
                {
                    if (!idDic.ContainsKey(entity.id))
                    {
                        idDic[entity.id] = entity;
                    }
                    else
                    {
                        LUtil.LogError(name + "  has same id:" + entity.id + " _ " + name_header);
                    }
                }
      		}
            if (idDic.Count > 0) return idDic;
            if (idStrDic.Count > 0) return idStrDic;
        }
		return null;
	}

	/// <summary>
	/// 获取表名，如果表名不在C#又不想改变命名.就可以用带参数reflect.
	/// </summary>
	/// <returns>表名.</returns>
	/// <param name="tableName">原始表名.</param>
	/// <typeparam name="T">通过反射获取类型.</typeparam>
	static string getTableName<T>(string tableName) where T : ECsvBase, new()
	{
		// A null tableName falls back to the type name; ECsvLine is logged as an error there
		// because it is not bound to one table and needs an explicit name.
		string name = tableName;
		if (tableName == null)
		{
			Type type = typeof(T);
			name = type.Name;
			if (type == typeof(ECsvLine))
			{
				UnityEngine.Debug.LogError("error !!! tableName is null, ECsvLine Type please input tableName!!!");
			}
		}
		return name;
	}

	/// <summary>
	/// Gets the dict.
	/// </summary>
	/// <returns>The dict.</returns>
	/// <param name="tableName">Table name. Use sql style name, no "Ecsv".</param>
	/// <param name="location">Location. Only use file in res dir.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public Dictionary<uint, ECsvBase> GetDict<T>(string tableName = null, string location = null) where T : ECsvBase, new()
	{
		string name = getTableName<T>(tableName);
		//对象为空时候，先从缓存原始数据看看，没有的话.就插入<表名, 文件根据名称转换出来的Dictionary>
		object obj = null;
		if (!mECsvDicUInt.TryGetValue(name, out obj))
		{
			string fileName = name;
			if (tableName == null)
			{
				// The cache key keeps the full type name but the file name drops its first four
				// characters, e.g. type "ECsvNpc" reads "Npc"; an explicit tableName is used
				// unchanged for both.
				fileName = name.Substring(4, name.Length - 4);
			}
			// The as-cast yields null when the table is keyed by sid, so such a table is reported
			// as not found here.
			obj = convertToEntity<T>(fileName, location) as Dictionary<uint, ECsvBase>;
			if (obj != null)
			{
				mECsvDicUInt[name] = obj;
				return (Dictionary<uint, ECsvBase>)obj;
			}
			else
			{
				// Caching an empty dictionary on failure means the file is read and the error
				// logged only once per name; later calls get the empty map.
				obj = new Dictionary<uint, ECsvBase>();
				mECsvDicUInt[name] = obj;
				LUtil.LogError (" table " + (tableName == null ? name: tableName) + " not found!!!");
				//输出没有的东西，说明表格不存在
				return (Dictionary<uint, ECsvBase>)obj;
			}

		}
		else return (Dictionary<uint, ECsvBase>)obj;
	}

	/// <summary>
	/// Mirrors GetDict for sid-keyed tables, always reading without a location; an explicit name
	/// and the default name cache separately even when they load the same file.
	/// </summary>
	public Dictionary<string, ECsvBase> GetSIdDict<T>(string tableName = null) where T : ECsvBase, new()
	{
        string name = getTableName<T>(tableName);
        //对象为空时候，先从缓存原始数据看看，没有的话.就插入<表名, 文件根据名称转换出来的Dictionary>
        object obj = null;
        if (!mECsvDicStr.TryGetValue(name, out obj))
        {
            string fileName = name;
            if (tableName == null)
            {
                fileName = name.Substring(4, name.Length - 4);
            }
            obj = convertToEntity<T>(fileName, null) as Dictionary<string, ECsvBase>;
            if (obj != null)
            {
                mECsvDicStr[name] = obj;
                return (Dictionary<string, ECsvBase>)obj;
            }
            else
            {
                obj = new Dictionary<string, ECsvBase>();
                mECsvDicStr[name] = obj;
                LUtil.LogError(" table " + (tableName == null ? name : tableName) + " not found!!!");
                //输出没有的东西，说明表格不存在
                return (Dictionary<string, ECsvBase>)obj;
            }

        }
        else return (Dictionary<string, ECsvBase>)obj;
	}

    /// <summary>
    /// Uses the default table name for T; a missing id returns null and logs a warning unless
    /// warning is false.
    /// </summary>
    public T Get<T>(uint id, bool warning = true) where T : ECsvBase, new()
	{
		Dictionary<uint, ECsvBase> data = GetDict<T>();
        if (data == null)
            return new T();
        ECsvBase entity = null;
        if (data.TryGetValue(id, out entity))
        {
            return entity as T;
        }
        else
        {
            if (warning)
            {
                LUtil.LogWarning("" + typeof(T).Name + " Csv Can't Find ID:" + id);
            }
            return null;
        }
    }

    /// <summary>
    /// Reads the same cache as Get but never logs; value is null whenever false is returned.
    /// </summary>
    public bool TryGetValue<T>(uint id, out T value) where T : ECsvBase, new()
    {
        Dictionary<uint, ECsvBase> data = GetDict<T>();
        ECsvBase entity = null;
        if (data.TryGetValue(id, out entity))
        {
            value = entity as T;
            return true;
        }
        else
        {
            value = null;
            return false;
        }
    }

    public bool ContainsKey<T>(uint id) where T : ECsvBase, new()
    {
        Dictionary<uint, ECsvBase> data = GetDict<T>();
        if (data == null)
            return false;
        return data.ContainsKey(id);
    }

    /// <summary>
    /// Looks T up by string sid through GetSIdDict; a missing sid returns null, with a warning
    /// unless warning is false.
    /// </summary>
    public T Get<T>(string sid, bool warning = true) where T : ECsvBase, new()
    {
        Dictionary<string, ECsvBase> data = GetSIdDict<T>();
        ECsvBase entity = null;
        if (data.TryGetValue(sid, out entity))
        {
            return entity as T;
        }
        else
        {
            if (warning)
            {
                LUtil.LogWarning("" + typeof(T).Name + " Csv Can't Find ID:" + sid);
            }
            return null;
        }
    }

    public bool TryGetValue<T>(string sid, out T value) where T : ECsvBase, new()
    {
        Dictionary<string, ECsvBase> data = GetSIdDict<T>();
        ECsvBase entity = null;
        if (data.TryGetValue(sid, out entity))
        {
            value = entity as T;
            return true;
        }
        else
        {
            value = null;
            return false;
        }
    }

    public bool ContainsKey<T>(string id) where T : ECsvBase, new()
    {
        Dictionary<string, ECsvBase> data = GetSIdDict<T>();
        return data.ContainsKey(id);
    }

	/// <summary>
	/// Reads the value column of the Cost row; a missing row returns 0 after Get has logged its
	/// warning.
	/// </summary>
	public int Cost(uint id)
	{
		ECsvCost data = LSingleton<MCsv>.Instance.Get<ECsvCost>(id);
		if (data == null)
		{
			return 0;
		}
		return data.value;
	}

	//中文转成 id 查询字符串
	public string Str(string key, params string[] replace)
	{
		// Placeholders are replaced in index order: a value "Get {0} x{1}" with ("Gold", "5")
		// yields "Get Gold x5". A missing key returns "".
		string ret = "";
		ECsvString data = LSingleton<MCsv>.Instance.Get<ECsvString>(key);
		if (data == null)
		{
			LUtil.LogWarning("String Csv key not exist , key = " + key);
			return ret;
		}
		ret = data.value;
		if (replace != null && replace.Length > 0)
		{
			for(int i = 0; i < replace.Length; i++)
			{
				ret = ret.Replace ("{" + i + "}", replace [i]);
			}

		}
		return ret;
	}

	//IntToString
	public string StrByIntId(int id, string[] replace = null)
	{
		// The index is built only while it is empty, so a String table with no nonzero intId is
		// rescanned on every call.
		if (id2String.Count == 0)
		{
			var signs = LSingleton<MCsv>.Instance.GetSIdDict<ECsvString>("String");
			if (signs == null)
			{
				LUtil.LogError("can't find the string config");
				return "";
			}
			foreach (ECsvBase elem in signs.Values)
			{
				var data = (ECsvString)elem;
				if (data.intId != 0)
				{
					id2String[data.intId] = data;
				}
			}
		}

		ECsvString result = null;
		if (!id2String.TryGetValue(id, out result))
		{
			LUtil.LogError("can't find the string id " + id);
			return "";
		}

		string ret = result.value;
		// Same "{i}" substitution as Str; an unknown id logs an error and returns "".
		if (replace != null && replace.Length > 0)
		{
			for (int i = 0; i < replace.Length; i++)
			{
				ret = ret.Replace("{" + i + "}", replace[i]);
			}

		}
		return ret;
	}

	/// <summary>
	/// Looks up ECsvErrorStr by sid and returns "" after logging when the key is missing.
	/// </summary>
	public string ErrorStr(string key)
	{
		ECsvErrorStr result = LSingleton<MCsv>.Instance.Get<ECsvErrorStr>(key);
		if (result == null)
		{
			LUtil.LogError("can't find the string config");
			return "";
		}

		return result.value;
	}


    /// <summary>
    /// Scene id to NPC type to the ids of NPCs in that scene, built once from the Npc table.
    /// </summary>
    Dictionary<uint, Dictionary<ENpcType, List<uint>>> mSceneNpcList = 
        new Dictionary<uint, Dictionary<ENpcType, List<uint>>>();
    public Dictionary<ENpcType, List<uint>> GetNpc_BySence(uint senceId)
    {
        // Built on the first call and kept until Clear empties it.
        if (mSceneNpcList.Count == 0)
        {
            var npcs = LSingleton<MCsv>.Instance.GetDict<ECsvNpc>();
            if (npcs == null) return null;
            foreach (KeyValuePair<uint,ECsvBase> item in npcs)
            {
                ECsvNpc npc = (ECsvNpc)item.Value;
                if (!mSceneNpcList.ContainsKey((uint)npc.scene_id))
                {
                    mSceneNpcList[(uint)npc.scene_id] = new Dictionary<ENpcType, List<uint>>();
                }
                if(!mSceneNpcList[(uint)npc.scene_id].ContainsKey(npc.type))
                {
                    mSceneNpcList[(uint)npc.scene_id][npc.type] = new List<uint>();
                }
                mSceneNpcList[(uint)npc.scene_id][npc.type].Add(npc.id);
            }
        }
        Dictionary<ENpcType, List<uint>> ids = null;
        // An unknown scene returns null with a warning.
        if (!mSceneNpcList.TryGetValue(senceId, out ids))
        {
            LUtil.LogWarning("Npc Csv Can't Find Sence:" + senceId);
        }
        return ids;
    }

    /// <summary>
    /// Returns null when the scene is unknown, and null with an error when the scene has no NPC of
    /// that type.
    /// </summary>
    public List<uint> GetNpc_BySenceType(uint senceId , ENpcType type)
    {
        Dictionary<ENpcType, List<uint>> types = GetNpc_BySence(senceId);
        List<uint> ids = null;
        if (types == null)
            return null;
        if (!types.TryGetValue(type, out ids))
        {
            LUtil.LogError("Npc Csv senceId:" + senceId + " Can't Find type:" + type);
        }
        return ids;
    }

    // 场景 : 难度 : 副本id
    Dictionary<uint, Dictionary<EStageDegree, uint>> mSceneInstance = new Dictionary<uint, Dictionary<EStageDegree, uint>>();
    // 进入id : 场景列表
    Dictionary<uint, List<NoToScene>> mEnterDoorScene = new Dictionary<uint, List<NoToScene>>();

    /// <summary>
    /// Fills mEnterDoorScene and mSceneInstance, which GetEnterDoorScenes and GetSceneInstance
    /// read; it adds to the existing entries, so it is meant to run once after a Clear.
    /// </summary>
    public void Init()
    {
        // 场景对应进入列表  enter_id -> scene_id
        {
            var vals = LSingleton<MCsv>.Instance.GetDict<ECsvScene>();
            if (vals != null)
            {
                foreach (KeyValuePair<uint, ECsvBase> item in vals)
                {
                    ECsvScene csv = (ECsvScene)item.Value;
                    List<NoToScene> sceneEnterList;
                    if (!mEnterDoorScene.TryGetValue(csv.enter_id, out sceneEnterList))
                    {
                        sceneEnterList = new List<NoToScene>();
                        mEnterDoorScene[csv.enter_id] = sceneEnterList;
                    }
                    // Scenes are grouped by enter_id, each stored as its stage_no together with
                    // its scene id.
                    mEnterDoorScene[csv.enter_id].Add(new NoToScene(csv.stage_no, csv.id));
                }
            }
        }

        // 排序
        foreach (var item in mEnterDoorScene.Values)
        {
            // Orders each group ascending by stage_no; List.Sort is not stable, so scenes sharing
            // a stage_no may come out in any order.
            item.Sort((t1, t2) =>
            {
                return t1.No.CompareTo(t2.No);
            });
        }

        // 场景对应的难度
        {
            var vals = LSingleton<MCsv>.Instance.GetDict<ECsvInstance>();
            foreach (KeyValuePair<uint, ECsvBase> item in vals)
            {
                ECsvInstance csv = (ECsvInstance)item.Value;
                // The stage is the instance id without its last digit, e.g. 10023 gives stage
                // 1002; a later row with the same stage and degree overwrites the earlier id.
                uint stage_id = csv.id / 10;
                Dictionary<EStageDegree, uint> sceneInstanceDegree;
                if (!mSceneInstance.TryGetValue(stage_id, out sceneInstanceDegree))
                {
                    sceneInstanceDegree = new Dictionary<EStageDegree, uint>();
                    mSceneInstance[stage_id] = sceneInstanceDegree;
                }
                mSceneInstance[stage_id][csv.degree] = csv.id;
            }
        }
    }

    /// <summary>
    /// Keyed by enter_id; an unknown key logs an error and returns null.
    /// </summary>
    public List<NoToScene> GetEnterDoorScenes(uint npc_id)
    {
        List<NoToScene> ret = null;
        if (!mEnterDoorScene.TryGetValue(npc_id, out ret))
        {
            LUtil.LogError("GetEnterDoorScenes Fail!! " + npc_id);
        }
        return ret;
    }

    /// <summary>
    /// Keyed by the instance id divided by 10; an unknown stage logs an error and returns null.
    /// </summary>
    public Dictionary<EStageDegree, uint> GetSceneInstance(uint sceneId)
    {
        Dictionary<EStageDegree, uint> ret = null;
        if(!mSceneInstance.TryGetValue(sceneId, out ret))
        {
            LUtil.LogError("GetSceneInstance Fail!! " + sceneId);
        }
        return ret;
    }
    // 天赋表  (职业 : 天赋列表)
    Dictionary<int, List<ECsvTalent>> mJobToTalents = new Dictionary<int, List<ECsvTalent>>();
    /// <summary>
    /// A known job returns the cached list itself, so changes by a caller alter the cache; an
    /// unknown job gets a fresh empty list that is not stored.
    /// </summary>
    public List<ECsvTalent> JobToTalents(int job)
	{
		List<ECsvTalent> talentList;
		if (mJobToTalents.Count == 0)
		{
			foreach (ECsvTalent val in LSingleton<MCsv>.Instance.GetDict<ECsvTalent>().Values)
			{
				if (!mJobToTalents.TryGetValue(val.job, out talentList))
				{
					mJobToTalents[val.job] = talentList = new List<ECsvTalent>();
				}
				talentList.Add(val);
			}
		}
		if (!mJobToTalents.TryGetValue(job, out talentList))
		{
			talentList = new List<ECsvTalent>();
		}
		return talentList;
    }
    public uint GetSkillLvId(uint id , uint lv)
    {
        // A skill level row id is id * 100 + lv - 1, e.g. id 123 at level 1 gives 12300 and at
        // level 5 gives 12304; GetSkillLv uses the same formula.
        return id * 100 + lv - 1;
    }

    public ECsvSkillLv GetSkillLv(uint id , uint lv)
    {
        return LSingleton<MCsv>.Instance.Get<ECsvSkillLv>(id * 100 + lv - 1);
    }

    public ECsvSkillStage GetSkillStage(uint id , uint lv, uint stage)
    {
        // A stage row id is id * 1000 + (lv - 1) * 10 + stage - 1, e.g. id 12, level 2, stage 3
        // gives 12012; ids stay distinct only while stage is at most 10 and lv at most 100.
        ECsvSkillStage ss = LSingleton<MCsv>.Instance.Get<ECsvSkillStage>(id * 1000 + (lv-1) * 10 + stage - 1);
        if(ss != null)
        {
            // A fid of 0 marks a row not yet prepared: fid becomes id / 1000 (12012 gives 12) and
            // the animation names are hashed with the "Skill." prefix. The row is the cached
            // object, so this persists across calls.
            if(ss.fid == 0)
            {
                ss.fid = ss.id / 1000;
                if (!string.IsNullOrEmpty(ss.atkAnimName))
                {
                    ss.atkAnim = Animator.StringToHash("Skill." + ss.atkAnimName);
                }
                if (!string.IsNullOrEmpty(ss.atkAnimPost))
                {
                    ss.atkPost = Animator.StringToHash("Skill." + ss.atkAnimPost);
                }
            }
        }
        return ss;
    }

    /// <summary>
    /// Pairs a scene's stage_no, the sort key, with its scene id.
    /// </summary>
    public struct NoToScene
    {
        public uint No;
        public uint Id;
        public NoToScene(uint no , uint id)
        {
            No = no;
            Id = id;
        }
    }

    // 独立技能状态  天赋id --> 天赋lv
    public ESkill.SkillInfo GetState(ESkill eSkill, uint id)
    {
        // The inner map found under id must also map id to its level; the whole inner map goes to
        // IdAndLvToStages, so the stages merge every skill listed in it. A missing entry logs the
        // active map and returns null.
        uint lv;
        Dictionary<uint, uint> list;
        if (!eSkill.active.TryGetValue(id, out list) || !list.TryGetValue(id, out lv))
        {
            LUtil.LogError("skill active error!!! id:" + id + " list:" + LUtil.Dict2Str(eSkill.active));
            return null;
        }
        ESkill.SkillInfo info = new ESkill.SkillInfo()
        {
            skill = LSingleton<MCsv>.Instance.Get<ECsvSkill>(id),
            skillLv = LSingleton<MCsv>.Instance.GetSkillLv(id, lv),
            stages = IdAndLvToStages(list),
        };
        return info;
    }

    // 技能状态
    public ESkill.SkillInfo GetState(ESkill eSkill , uint id , uint lv)
    {
        ESkill.SkillInfo info = new ESkill.SkillInfo();
        info.skill = LSingleton<MCsv>.Instance.Get<ECsvSkill>(id);
        info.skillLv = GetSkillLv(id , lv);

        for(uint i = 0; i < info.skillLv.stageMax; i++)
        {
            ECsvSkillStage ss = GetSkillStage(id, lv, i + 1);
            ss.stage = (int)i + 1;
            info.stages.Add(new ECsvSkillStage(ss));
        }

        return info;
    }

    /// <summary>
    /// Merged stage lists keyed by the packed id and level combination built in IdAndLvToStages.
    /// </summary>
    Dictionary<long , List<ECsvSkillStage>> mIdAndLvToInfos = new Dictionary<long, List<ECsvSkillStage>>();
    // 天赋信息转化成列表
    public List<ECsvSkillStage> IdAndLvToStages(Dictionary<uint, uint> id2lv)
    {
        long tblv = 0;
        uint tid = 0;
        List<ECsvSkillStage> ret;
        // Sorting makes the same set of skills give the same key whatever the map's order.
        List<uint> ids = new List<uint>(id2lv.Keys);
        ids.Sort();
        // id & lv 合并成 长整形
        foreach(uint id in ids)
        {
            // tblv is zero only on the first pass, so tid is the smallest id. For {12:1, 15:3}: 0
            // * 100000 + 1201 = 1201, then 1201 * 100000 + 1503 = 120101503.
            if(tblv == 0)
            {
                tid = id;
            }
            tblv *= 100000;
            tblv += (id*100 + id2lv[id]); // id * 100 + lv
        }
        if (!mIdAndLvToInfos.TryGetValue(tblv, out ret))
        {
            // indexRefInfo maps a skill's 1-based position among found skills, then a stage's
            // 1-based position among its found stages, to that stage's index in the merged list;
            // missing levels and stages are skipped without advancing these counters.
            Dictionary<int, Dictionary<int, int>> indexRefInfo = new Dictionary<int, Dictionary<int, int>>();
            int bigIdx = 0, smIdx = 0;
            // The list is cached before it is filled, so a combination that yields no stages still
            // returns the same empty list later.
            mIdAndLvToInfos[tblv] = new List<ECsvSkillStage>();
            foreach (uint id in ids)
            {
                ECsvSkillLv skillLv = GetSkillLv(id, id2lv[id]);
                if (skillLv == null)
                {
                    LUtil.LogError("SkillLv Can't Find Id:" + id + " Lv:" + id2lv[id]);
                    continue;
                }
                bigIdx ++;
                smIdx = 0;
                indexRefInfo[bigIdx] = new Dictionary<int, int>();
                for (uint stage = 0; stage < skillLv.stageMax; stage++)
                {
                    var ss = GetSkillStage(id, id2lv[id], stage+1);
                    if(ss == null)
                    {
                        LUtil.LogError("SkillStage Can't Find Id:" + id + " Lv:" + id2lv[id] +  " stage:" + (stage+1));
                        continue;
                    }
                    smIdx++;
                    // Every stage row in the combination is tagged with the smallest skill id.
                    ss.fid = tid;
                    // An addTarget of 0 adds the stage as a new entry whose stage number is its
                    // 1-based position; otherwise the row is merged into the entry recorded for
                    // addTarget and addStage, which must already exist from an earlier skill or
                    // stage.
                    if (ss.addTarget == 0)
                    {
                        indexRefInfo[bigIdx][smIdx] = mIdAndLvToInfos[tblv].Count;
                        ss.stage = mIdAndLvToInfos[tblv].Count + 1;
                        mIdAndLvToInfos[tblv].Add(new ECsvSkillStage(ss));
                    }
                    else
                    {
                        int idx = 0;
                        Dictionary<int, int> tdict;
                        if (indexRefInfo.TryGetValue(ss.addTarget, out tdict) && tdict.TryGetValue(ss.addStage, out idx))
                        {
                            if(idx < mIdAndLvToInfos[tblv].Count)
                            {
                                mIdAndLvToInfos[tblv][idx].Add(ss);
                            }
                            else
                            {
                                LUtil.LogError("SkillStage " + ss.id + " Error addTarget:" + ss.addTarget + " addStage:"
                                    +ss.addStage+ " now:" + bigIdx + " " + smIdx + " idx:" + idx + " / " + mIdAndLvToInfos[tblv].Count);
                            }
                            
                        }
                        else
                        {
                            LUtil.LogError("SkillStage " + ss.id + " Error addTarget:" + ss.addTarget + " addStage:" + ss.addStage + " now:" + bigIdx + " " + smIdx);
                        }
                    }
                }
            }
            ret = mIdAndLvToInfos[tblv];
        }
        return ret;
    }

    // 从职业转技能       // 职业 : 技能类型 : id
    Dictionary<uint , Dictionary<SkillType , List<uint>>> mJobKindToIds = new Dictionary<uint, Dictionary<SkillType, List<uint>>>();
    /// <summary>
    /// Builds job to skill type to ids once from the Skill table. SkillType.All returns a new list
    /// joining every type for the job; any other type returns the cached list, or null with an
    /// error, and an unknown job returns null.
    /// </summary>
    public List<uint> GetSkill_ByJobType(uint job , SkillType type)
    {
        if(mJobKindToIds.Count == 0)
        {
            var skills = LSingleton<MCsv>.Instance.GetDict<ECsvSkill>();
            foreach (KeyValuePair<uint, ECsvBase> item in skills)
            {
                ECsvSkill csv = (ECsvSkill)item.Value;
                if (!mJobKindToIds.ContainsKey(csv.job))
                {
                    mJobKindToIds[csv.job] = new Dictionary<SkillType, List<uint>>();
                }
                if (!mJobKindToIds[csv.job].ContainsKey(csv.type))
                {
                    mJobKindToIds[csv.job][csv.type] = new List<uint>();
                }
                mJobKindToIds[csv.job][csv.type].Add(csv.id);
            }
        }
        Dictionary<SkillType, List<uint>> kinds = null;
        if (mJobKindToIds.TryGetValue(job, out kinds))
        {
            List<uint> ids = null;
            if (type != SkillType.All)
            {
                if (!mJobKindToIds[job].TryGetValue(type, out ids))
                {
                    LUtil.LogError("Skill Csv Job:" + job + " Can't Find type:" + type);
                }
            }
            else
            {
                ids = new List<uint>();
                foreach(List<uint> l in kinds.Values)
                {
                    ids.AddRange(l);
                }
            }
            return ids;
        }
        else
        {
            LUtil.LogError("Skill Csv Can't Find Job:" + job);
            return null;
        }
    }
}
