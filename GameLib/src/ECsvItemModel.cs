/*
 * Holds one row of an avatar model table and works out which row's id each model shares through
 * its asset. Single-cell columns arrive through SetField, while bind, pos, dir and level arrive as
 * lists through SetFieldArray. A column sent to the wrong method is ignored. The fid property is
 * filled lazily: the first read on a row whose fid is 0 runs the static InitFid. InitFid walks the
 * whole ECsvItemModel table from MCsv and sets fid on every row it can resolve at once, so rows
 * not yet in the table are not covered.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class ECsvItemModel : ECsvBase
{
	public override ECsvData this[string key]
	{
		get
		{
			switch (key)
			{
				case "id":	{ return new ECsvData(m_id); }
				case "type":	{ return new ECsvData(m_type); }
				case "asset":	{ return new ECsvData(m_asset); }
				case "material":	{ return new ECsvData(m_material); }
				case "downloadLevel":	{ return new ECsvData(m_downloadLevel); }
				case "bind":	{ return new ECsvData(m_bind); }
				case "pos":	{ return new ECsvData(m_pos); }
				case "dir":	{ return new ECsvData(m_dir); }
				case "bornFx":	{ return new ECsvData(m_bornFx); }
				case "level":	{ return new ECsvData(m_level); }
			}
			return null;
		}
	}

	public override void SetField(string field, object obj)
	{
		switch (field)
		{
			case "id":	{ m_id=ToUInt32(obj); break; }
			case "type":	{ m_type=ToEnum<EAvatar.Type>(obj); break; }
			case "asset":	{ m_asset=ToString(obj); break; }
			case "material":	{ m_material=ToString(obj); break; }
			case "downloadLevel":	{ m_downloadLevel=ToUInt32(obj); break; }
			case "bornFx":	{ m_bornFx=ToArray_UInt32(obj); break; }
		}
	}

	public override void SetFieldArray(string field, List<object> objs)
	{
		switch (field)
		{
			case "bind":	{ m_bind = ToArray_Bind(objs); break; }
			case "pos":	{ m_pos = ToArray_Vector3(objs); break; }
			case "dir":	{ m_dir = ToArray_Vector3(objs); break; }
			case "level":	{ m_level = ToArray_Array_UInt32(objs); break; }
		}
	}

	public override void SetFieldDict(string field, List<object> keys, List<object> values)
	{
	}

	private uint m_id;
	private EAvatar.Type m_type;
	private string m_asset;
	private string m_material;
	private uint m_downloadLevel;
	private Bind[] m_bind;
	private Vector3[] m_pos;
	private Vector3[] m_dir;
	private uint[] m_bornFx;
	private uint[][] m_level;

	public override uint id
	{
		get { return m_id; }
	}

	public EAvatar.Type type
	{
		get { return m_type; }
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

	public Bind[] bind
	{
		get { return m_bind; }
	}

	public Vector3[] pos
	{
		get { return m_pos; }
	}

	public Vector3[] dir
	{
		get { return m_dir; }
	}

	public uint[] bornFx
	{
		get { return m_bornFx; }
	}

	public uint[][] level
	{
		get { return m_level; }
	}

	private uint m_fid;
	public uint fid
	{
		get
		{
			// Zero doubles as "not computed". A row that InitFid could not resolve keeps 0, so
			// each read of its fid runs the full table scan again.
			if(m_fid == 0) InitFid();
			return m_fid;
		}
		private set
		{
			m_fid = value;
		}
	}

	/// <summary>
	/// Ids listed here skip asset grouping and the duplicate check, and InitFid gives each of them
	/// its own id as fid.
	/// </summary>
	static uint[] ExceptionIds = new uint[]
	{
		20000,
		20010,
		20020,
		20030,
		20040,
		20050,
		20060,
		20070,
		20080,
		20090,
		20100,
		20110,
		25040,
		25050,
		25060,
		25070,
		25100,
		25110,
	};
	static bool CheckException(uint id)
	{
		for(int i=0; i<ExceptionIds.Length; ++i)
		{
			if(id == ExceptionIds[i])
			{
				return true;
			}
		}
		return false;
	}

	static void InitFid()
	{
		// asset_fid maps an asset to the id of its base row, meaning the first row with that asset
		// and an empty material. asset_material collects the materials seen per asset so repeated
		// asset/material pairs can be spotted.
		Dictionary<string, uint> asset_fid = new Dictionary<string, uint>();
		Dictionary<string, List<string>> asset_material = new Dictionary<string, List<string>>();

		Dictionary<uint, ECsvBase> model_table = LSingleton<MCsv>.Instance.GetDict<ECsvItemModel>(null, null);
		ECsvItemModel avatarInfo;
		foreach(var v in model_table.Values)
		{
			avatarInfo = (ECsvItemModel)v;
			if(CheckException(avatarInfo.id))
			{
				continue;
			}
			// Take rows 101 (asset "a", no material) and 102 (asset "a", material "red").
			// asset_fid["a"] becomes 101 in either order, because 102 has a material and is never
			// stored. If two rows both lack a material, the one enumerated first is kept.
			if(!asset_fid.ContainsKey(avatarInfo.asset))
			{
				if(string.IsNullOrEmpty(avatarInfo.m_material))
				{
					asset_fid[avatarInfo.asset] = avatarInfo.id;
				}
			}
			List<string> materials;
			if(!asset_material.TryGetValue(avatarInfo.asset, out materials))
			{
				asset_material[avatarInfo.asset] = materials = new List<string>();
			}
			// A repeated asset/material pair, including two rows with empty material, is only
			// logged. The row still takes part in the second pass.
			if(materials.Contains(avatarInfo.m_material))
			{
				LUtil.LogError("ECsvActorModel duplicate asset:"+avatarInfo.id, false);
			}
			else
			{
				materials.Add(avatarInfo.m_material);
			}
			asset_material[avatarInfo.asset] = materials;
		}

		// This pass runs only after every base row is known, so a variant enumerated before its
		// base row still gets the base id. In the example, both 101 and 102 end with fid 101.
		uint fid;
		foreach(var v in model_table.Values)
		{
			avatarInfo = (ECsvItemModel)v;
			if(CheckException(avatarInfo.id))
			{
				avatarInfo.fid = avatarInfo.id;
			}
			else if(asset_fid.TryGetValue(avatarInfo.asset, out fid))
			{
				avatarInfo.fid = fid;
			}
			else
			{
				// No material-free row exists for this asset, so the row is logged and its fid
				// stays 0.
				LUtil.LogError("ECsvActorModel missing asset:"+avatarInfo.id, false);
			}
		}
	}
}
