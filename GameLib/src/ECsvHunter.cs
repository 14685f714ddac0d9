/*
 * Holds one row of a boss hunt table. SetField converts each named CSV cell into a typed member,
 * including an enum boss type, two Unity vectors and a float scale. The members are then read
 * through getters, or by column name through the indexer. The indexer and SetField share the same
 * fourteen names; an unknown name is ignored on write and returns null on read.
 */
using LitJson;
using UnityEngine;

public class ECsvHunter : ECsvBase
{
	public override ECsvData this[string key]
	{
		get
		{
			// String switches match case-sensitively, so a key such as "Boss_Pos" is not found and
			// gives null.
			switch (key)
			{
				case "id":	{ return new ECsvData(m_id); }
				case "lv":	{ return new ECsvData(m_lv); }
				case "name":	{ return new ECsvData(m_name); }
				case "boss_model":	{ return new ECsvData(m_boss_model); }
				case "boss_type":	{ return new ECsvData(m_boss_type); }
				case "boss_pos":	{ return new ECsvData(m_boss_pos); }
				case "boss_rot":	{ return new ECsvData(m_boss_rot); }
				case "boss_scal":	{ return new ECsvData(m_boss_scal); }
				case "boss_scene":	{ return new ECsvData(m_boss_scene); }
				case "hunter_time":	{ return new ECsvData(m_hunter_time); }
				case "reward1":	{ return new ECsvData(m_reward1); }
				case "reward2":	{ return new ECsvData(m_reward2); }
				case "reward3":	{ return new ECsvData(m_reward3); }
				case "reward4":	{ return new ECsvData(m_reward4); }

			}
			return null;
		}
	}

	public override void SetField(string field, object obj)
	{
		switch (field)
		{
			case "id":	{ m_id=ToUInt32(obj); break; }
			case "lv":	{ m_lv=ToUInt32(obj); break; }
			case "name":	{ m_name=ToString(obj); break; }
			case "boss_model":	{ m_boss_model=ToUInt32(obj); break; }
			// boss_type is the only enum column here. ToEnum takes its target type from the
			// generic argument, so changing the field's type means changing this argument as well.
			case "boss_type":	{ m_boss_type=ToEnum<MHunter.HunterBossType>(obj); break; }
			// boss_pos and boss_rot both go through ToVector3, so the two columns share one cell
			// format. boss_scal is a single float, not a vector.
			case "boss_pos":	{ m_boss_pos=ToVector3(obj); break; }
			case "boss_rot":	{ m_boss_rot=ToVector3(obj); break; }
			case "boss_scal":	{ m_boss_scal=ToSingle(obj); break; }
			case "boss_scene":	{ m_boss_scene=ToUInt32(obj); break; }
			case "hunter_time":	{ m_hunter_time=ToUInt32(obj); break; }
			case "reward1":	{ m_reward1=ToUInt32(obj); break; }
			case "reward2":	{ m_reward2=ToUInt32(obj); break; }
			case "reward3":	{ m_reward3=ToUInt32(obj); break; }
			case "reward4":	{ m_reward4=ToUInt32(obj); break; }

		}
	}

	private uint m_id;
	private uint m_lv;
	private string m_name;
	private uint m_boss_model;
	private MHunter.HunterBossType m_boss_type;
	private Vector3 m_boss_pos;
	private Vector3 m_boss_rot;
	private float m_boss_scal;
	private uint m_boss_scene;
	private uint m_hunter_time;
	private uint m_reward1;
	private uint m_reward2;
	private uint m_reward3;
	private uint m_reward4;

	public override uint id
	{
		get { return m_id; }
	}

	public uint lv
	{
		get { return m_lv; }
	}

	public string name
	{
		get { return m_name; }
	}

	public uint boss_model
	{
		get { return m_boss_model; }
	}

	public MHunter.HunterBossType boss_type
	{
		get { return m_boss_type; }
	}

	/// <summary>
	/// Vector3 is a struct, so this getter returns a copy. Changing x, y or z on the result leaves
	/// the stored position untouched.
	/// </summary>
	public Vector3 boss_pos
	{
		get { return m_boss_pos; }
	}

	public Vector3 boss_rot
	{
		get { return m_boss_rot; }
	}

	public float boss_scal
	{
		get { return m_boss_scal; }
	}

	public uint boss_scene
	{
		get { return m_boss_scene; }
	}

	public uint hunter_time
	{
		get { return m_hunter_time; }
	}

	public uint reward1
	{
		get { return m_reward1; }
	}

	public uint reward2
	{
		get { return m_reward2; }
	}

	public uint reward3
	{
		get { return m_reward3; }
	}

	public uint reward4
	{
		get { return m_reward4; }
	}

}
