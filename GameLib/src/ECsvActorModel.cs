/*
 * Holds one row of the actor model table and links rows that share a model asset. SetField and the
 * indexer map column names to fields, with the level lists read as uint arrays. fid is computed
 * lazily: a read that finds it 0 runs InitFid. InitFid scans every row returned by MCsv and writes
 * fid into each row whose asset also appears on a row without a material. All rows must therefore
 * be loaded before fid is first read.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Object = UnityEngine.Object;
using UObject = UnityEngine.Object;
using ProtoBuf;

//角色动作模型(client)，对应actormodel.csv
public class ECsvActorModel : ECsvBase
{
	private uint m_id;													//ID
	private EAvatar.Type m_type;													//动作类型
	private int m_kind;													//武器类型
	private Vector3 m_offset;													//动作位置偏移
	private string m_asset;												//模型资源路径
	private string m_material;												//模型材质路径
	private uint m_downloadLevel;													//下载自由度
	private uint[] m_level0;													//自由度0动作(minusTime)
	private uint[] m_level1;													//自由度1动作(minusTime)
	private uint[] m_level2;													//自由度2动作(minusTime)
	private uint[] m_level3;													//自由度3动作(minusTime)
	/// <summary>
	/// Set only by InitFid through the private setter. A value of 0 means either not yet computed
	/// or no match found.
	/// </summary>
	private uint m_fid;

	public override uint id
	{
		get { return m_id; }
	}

	public EAvatar.Type type
	{
		get { return m_type; }
	}

	public int kind
	{
		get { return m_kind; }
	}

	public Vector3 offset
	{
		get { return m_offset; }
	}

	public string asset
	{
		get { return m_asset; }
	}

	public string material
	{
		get { return m_material; }
	}

	public uint downloadLevel
	{
		get { return m_downloadLevel; }
	}

	public uint[] level0
	{
		get { return m_level0; }
	}

	public uint[] level1
	{
		get { return m_level1; }
	}

	public uint[] level2
	{
		get { return m_level2; }
	}

	public uint[] level3
	{
		get { return m_level3; }
	}

	public override void SetField(string field, object obj)
	{
		switch (field)
		{
			case "id":
				{
					m_id = ToUInt32(obj);
					break;
				}
			case "type":
				{
					m_type = ToEnum<EAvatar.Type>(obj);
					break;
				}
			case "kind":
				{
					m_kind = ToInt32(obj);
					break;
				}
			case "offset":
				{
					m_offset = ToVector3(obj);
					break;
				}
			case "asset":
				{
					m_asset = ToString(obj);
					break;
				}
			case "material":
				{
					m_material = ToString(obj);
					break;
				}
			case "downloadLevel":
				{
					m_downloadLevel = ToUInt32(obj);
					break;
				}
			case "level0":
				{
					m_level0 = ToArray_UInt32(obj);
					break;
				}
			case "level1":
				{
					m_level1 = ToArray_UInt32(obj);
					break;
				}
			case "level2":
				{
					m_level2 = ToArray_UInt32(obj);
					break;
				}
			case "level3":
				{
					m_level3 = ToArray_UInt32(obj);
					break;
				}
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
			switch (key)
			{
				case "id":
					return new ECsvData(m_id);
				case "type":
					return new ECsvData(m_type);
				case "kind":
					return new ECsvData(m_kind);
				case "offset":
					return new ECsvData(m_offset);
				case "asset":
					return new ECsvData(m_asset);
				case "material":
					return new ECsvData(m_material);
				case "downloadLevel":
					return new ECsvData(m_downloadLevel);
				case "level0":
					return new ECsvData(m_level0);
				case "level1":
					return new ECsvData(m_level1);
				case "level2":
					return new ECsvData(m_level2);
				case "level3":
					return new ECsvData(m_level3);
				default:
					return null;
			}
		}
	}

	public uint fid
	{
		get
		{
			// A value of 0 triggers a full rescan of the table. A row with no material-less match,
			// or whose match has id 0, keeps 0, so every read of its fid repeats the scan.
			if (m_fid == 0)
			{
				InitFid();
			}
			return m_fid;
		}
		private set { m_fid = value; }
	}

	private static void InitFid()
	{
		Dictionary<string, uint> map = new Dictionary<string, uint>();
		Dictionary<string, List<string>> materialMap = new Dictionary<string, List<string>>();
		// First pass. For each asset path, map keeps the id of the first row, in dictionary order,
		// that has no material; materialMap collects the materials seen per asset. Example: rows
		// 10 (asset a, no material), 11 (a, material m) and 12 (a, material m) give map a -> 10,
		// and row 12 is logged as a duplicate.
		Dictionary<uint, ECsvBase> dict = LSingleton<MCsv>.Instance.GetDict<ECsvActorModel>(null, null);
		foreach (ECsvActorModel indexCsv in dict.Values)
		{
			// asset is used as a dictionary key here, so a row with a null asset makes ContainsKey
			// throw.
			if (!map.ContainsKey(indexCsv.asset))
			{
				if (string.IsNullOrEmpty(indexCsv.m_material))
				{
					map[indexCsv.asset] = indexCsv.id;
				}
			}
			List<string> list;
			if (!materialMap.TryGetValue(indexCsv.asset, out list))
			{
				materialMap[indexCsv.asset] = list = new List<string>();
			}
			if (list.Contains(indexCsv.m_material))
			{
				LUtil.LogError("ECsvActorModel duplicate asset:" + indexCsv.id);
			}
			else
			{
				list.Add(indexCsv.m_material);
			}
			materialMap[indexCsv.asset] = list;
		}
		uint fid;
		// Second pass. Each row whose asset is in map gets that id as fid, so in the example rows
		// 10, 11 and 12 all get fid 10. A row whose asset has no material-less row is logged as
		// missing.
		foreach (ECsvActorModel indexCsv in dict.Values)
		{
			if (map.TryGetValue(indexCsv.asset, out fid))
			{
				indexCsv.fid = fid;
			}
			else
			{
				LUtil.LogError("ECsvActorModel missing asset:" + indexCsv.id);
			}
		}
	}
}
