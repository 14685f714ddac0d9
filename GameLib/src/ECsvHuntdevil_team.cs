/*
 * Holds one row of a team table read from CSV. A loader passes each column name and its raw cell
 * to SetField, which converts the cell and stores it in a typed field. Afterwards the row is read
 * through the typed getters, or by name through the string indexer. Both switches use the same
 * column names, so a column added to one must also be added to the other.
 */
using LitJson;

public class ECsvHuntdevil_team : ECsvBase
{
	public override ECsvData this[string key]
	{
		get
		{
			// Each lookup builds a fresh ECsvData around the current value. A name outside the
			// listed columns gives null rather than an error.
			switch (key)
			{
				case "id":	{ return new ECsvData(m_id); }
				case "limit_lv":	{ return new ECsvData(m_limit_lv); }
				case "combat_limit":	{ return new ECsvData(m_combat_limit); }
				case "team_name":	{ return new ECsvData(m_team_name); }
				case "weight":	{ return new ECsvData(m_weight); }
				case "scene_id":	{ return new ECsvData(m_scene_id); }
				case "reward":	{ return new ECsvData(m_reward); }
				case "model":	{ return new ECsvData(m_model); }

			}
			return null;
		}
	}

	public override void SetField(string field, object obj)
	{
		// A field name that matches no case is ignored, and that member keeps its default of 0 or
		// null.
		switch (field)
		{
			case "id":	{ m_id=ToUInt32(obj); break; }
			case "limit_lv":	{ m_limit_lv=ToInt32(obj); break; }
			case "combat_limit":	{ m_combat_limit=ToInt32(obj); break; }
			case "team_name":	{ m_team_name=ToString(obj); break; }
			case "weight":	{ m_weight=ToInt32(obj); break; }
			case "scene_id":	{ m_scene_id=ToInt32(obj); break; }
			case "reward":	{ m_reward=ToJsonData(obj); break; }
			case "model":	{ m_model=ToUInt32(obj); break; }

		}
	}

	private uint m_id;
	private int m_limit_lv;
	private int m_combat_limit;
	private string m_team_name;
	private int m_weight;
	private int m_scene_id;
	private JsonData m_reward;
	private uint m_model;

	public override uint id
	{
		get { return m_id; }
	}

	public int limit_lv
	{
		get { return m_limit_lv; }
	}

	public int combat_limit
	{
		get { return m_combat_limit; }
	}

	public string team_name
	{
		get { return m_team_name; }
	}

	public int weight
	{
		get { return m_weight; }
	}

	public int scene_id
	{
		get { return m_scene_id; }
	}

	public JsonData reward
	{
		get { return m_reward; }
	}

	public uint model
	{
		get { return m_model; }
	}

}
