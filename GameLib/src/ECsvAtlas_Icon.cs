/*
 * Holds one row of the atlas icon table: the icon name, the atlas and directory it belongs to,
 * four unsigned edge values and a packing flag. SetField converts each named column and stores it.
 * The indexer returns the stored value wrapped in ECsvData, or null for an unknown key.
 */
using System;
using LitJson;
using UnityEngine;
using Object = UnityEngine.Object;
using UObject = UnityEngine.Object;

//图集icon(client)，对应atlas_icon.csv
public class ECsvAtlas_Icon : ECsvBase
{
	private uint m_id;													//ID
	private string m_icon;													//icon名称
	private string m_atlas;													//所属图集名称
	private string m_directory;												//目录
	/// <summary>
	/// left, right, top and bottom are unsigned, so each stored edge value is zero or more.
	/// </summary>
	private uint m_left;													//left
	private uint m_right;													//right
	private uint m_top;														//top
	private uint m_bottom;													//bottom

	/// <summary>
	/// Read with ToBoolean; stays false for a row without the column.
	/// </summary>
	private bool m_packToLarger;//texture packer --trim模式下track模式会导致贴图变化

	public override uint id
	{
		get { return m_id; }
	}

	public string icon
	{
		get { return m_icon; }
	}

	public string atlas
	{
		get { return m_atlas; }
	}

	public string directory
	{
		get { return m_directory; }
	}

	public uint left
	{
		get { return m_left; }
	}

	public uint right
	{
		get { return m_right; }
	}

	public uint top
	{
		get { return m_top; }
	}

	public uint bottom
	{
		get { return m_bottom; }
	}

	public bool packToLarger
	{
		get { return m_packToLarger; }
	}


	/// <summary>
	/// An unrecognised field name leaves the row unchanged, so a column missing from this switch
	/// silently keeps its default.
	/// </summary>
	public override void SetField(string field, object obj)
	{
		switch (field)
		{
			case "id":
				{
					m_id = ToUInt32(obj);
					break;
				}
			case "icon":
				{
					m_icon = ToString(obj);
					break;
				}
			case "atlas":
				{
					m_atlas = ToString(obj);
					break;
				}
			case "directory":
				{
					m_directory = ToString(obj);
					break;
				}
			case "left":
				{
					m_left = ToUInt32(obj);
					break;
				}
			case "right":
				{
					m_right = ToUInt32(obj);
					break;
				}
			case "top":
				{
					m_top = ToUInt32(obj);
					break;
				}
			case "bottom":
				{
					m_bottom = ToUInt32(obj);
					break;
				}
			case "packToLarger":
			{
				m_packToLarger = ToBoolean(obj);
				break;
			}
		}
	}

	public override ECsvData this[string key]
	{
		get
		{
			switch (key)
			{
				case "id":
					return new ECsvData(m_id);
				case "icon":
					return new ECsvData(m_icon);
				case "atlas":
					return new ECsvData(m_atlas);
				case "directory":
					return new ECsvData(m_directory);
				case "left":
					return new ECsvData(m_left);
				case "right":
					return new ECsvData(m_right);
				case "top":
					return new ECsvData(m_top);
				case "bottom":
					return new ECsvData(m_bottom);
				// packToLarger is exposed through the indexer like the other columns, as a
				// boolean.
				case "packToLarger":
					return new ECsvData(m_packToLarger);
				default:
					return null;
			}
		}
	}
}
