/*
 * Holds one row of ExpLvl data: the id and the role, aide, five pet and reel experience values,
 * all unsigned, plus an aide name and integer image and model values. SetField stores a column by
 * its exact name, and the indexer wraps the stored field in ECsvData, giving null for names it
 * does not list.
 */
using LitJson;

public class ECsvExpLvl : ECsvBase
{
	private uint m_id;
	public override uint id
	{
		get { return m_id; }
	}
	private uint m_role_exp;
	public uint role_exp
	{
		get { return m_role_exp; }
	}
	private uint m_aide_exp;
	public uint aide_exp
	{
		get { return m_aide_exp; }
	}
	private string m_aide_name;
	public string aide_name
	{
		get { return m_aide_name; }
	}
	private int m_image;
	public int image
	{
		get { return m_image; }
	}
	private int m_model;
	public int model
	{
		get { return m_model; }
	}
	/// <summary>
	/// The five pet columns are separate fields rather than an array, so each needs its own case in
	/// SetField and in the indexer; "pet6_exp", for example, would match neither.
	/// </summary>
	private uint m_pet1_exp;
	public uint pet1_exp
	{
		get { return m_pet1_exp; }
	}
	private uint m_pet2_exp;
	public uint pet2_exp
	{
		get { return m_pet2_exp; }
	}
	private uint m_pet3_exp;
	public uint pet3_exp
	{
		get { return m_pet3_exp; }
	}
	private uint m_pet4_exp;
	public uint pet4_exp
	{
		get { return m_pet4_exp; }
	}
	private uint m_pet5_exp;
	public uint pet5_exp
	{
		get { return m_pet5_exp; }
	}
	private uint m_reel_exp;
	public uint reel_exp
	{
		get { return m_reel_exp; }
	}
	/// <summary>
	/// Unsigned columns go through ToUInt32, image and model through ToInt32, and aide_name through
	/// ToString. A repeated column name overwrites the earlier value.
	/// </summary>
	public override void SetField (string field, object obj)
	{
		switch(field)
		{
		case "id":
			 m_id= ToUInt32 (obj);
			break;
		case "role_exp":
			 m_role_exp= ToUInt32 (obj);
			break;
		case "aide_exp":
			 m_aide_exp= ToUInt32 (obj);
			break;
		case "aide_name":
			 m_aide_name= ToString (obj);
			break;
		case "image":
			 m_image= ToInt32 (obj);
			break;
		case "model":
			 m_model= ToInt32 (obj);
			break;
		case "pet1_exp":
			 m_pet1_exp= ToUInt32 (obj);
			break;
		case "pet2_exp":
			 m_pet2_exp= ToUInt32 (obj);
			break;
		case "pet3_exp":
			 m_pet3_exp= ToUInt32 (obj);
			break;
		case "pet4_exp":
			 m_pet4_exp= ToUInt32 (obj);
			break;
		case "pet5_exp":
			 m_pet5_exp= ToUInt32 (obj);
			break;
		case "reel_exp":
			 m_reel_exp= ToUInt32 (obj);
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
			case "role_exp":
				return new ECsvData(m_role_exp);
			case "aide_exp":
				return new ECsvData(m_aide_exp);
			case "aide_name":
				return new ECsvData(m_aide_name);
			case "image":
				return new ECsvData(m_image);
			case "model":
				return new ECsvData(m_model);
			case "pet1_exp":
				return new ECsvData(m_pet1_exp);
			case "pet2_exp":
				return new ECsvData(m_pet2_exp);
			case "pet3_exp":
				return new ECsvData(m_pet3_exp);
			case "pet4_exp":
				return new ECsvData(m_pet4_exp);
			case "pet5_exp":
				return new ECsvData(m_pet5_exp);
			case "reel_exp":
				return new ECsvData(m_reel_exp);
			}
			// A key outside the twelve listed names, or one differing only in case, ends here with
			// null.
			return null;
		}
	}
}
