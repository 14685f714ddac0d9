/*
 * Holds one row of the actor avatar table: a model reference, several float size and scale values,
 * and uint values for the head, body, hand and pendant columns. SetField converts each named
 * column with ToUInt32, ToSingle or ToString and stores it. The properties return the stored
 * values, and the indexer returns the same values wrapped in ECsvData by column name. Names that
 * match no case are ignored by SetField and give null from the indexer.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Object = UnityEngine.Object;
using UObject = UnityEngine.Object;
using ProtoBuf;

//角色别名(client)，对应actoravatar.csv
public class ECsvActorAvatar : ECsvBase
{
	private uint m_id;													//ID
	private string m_title;												//角色标题
	/// <summary>
	/// Holds the id read from the model column; this class does not resolve it.
	/// </summary>
	private uint m_model;													//资源引用模型
	/// <summary>
	/// The five float columns are read with ToSingle. A row that lacks one keeps 0, so a missing
	/// scale yields 0 rather than 1.
	/// </summary>
	private float m_scale;													//模型缩放
	private float m_size;													//大小
	private float m_uiScale;													//UI缩放
	private float m_width;													//角色贴图宽度
	private float m_height;													//角色贴图高度
	private uint m_head;													//头部动作表现
	private uint m_body;													//身体部位动作表现
	private uint m_right;													//右手动作表现
	private uint m_left;													//左手动作表现
	private uint m_pendent;													//挂件动作表现

	public override uint id
	{
		get { return m_id; }
	}

	public string title
	{
		get { return m_title; }
	}

	public uint model
	{
		get { return m_model; }
	}

	public float scale
	{
		get { return m_scale; }
	}

	public float size
	{
		get { return m_size; }
	}

	public float uiScale
	{
		get { return m_uiScale; }
	}

	public float width
	{
		get { return m_width; }
	}

	public float height
	{
		get { return m_height; }
	}

	public uint head
	{
		get { return m_head; }
	}

	public uint body
	{
		get { return m_body; }
	}

	public uint right
	{
		get { return m_right; }
	}

	public uint left
	{
		get { return m_left; }
	}

	public uint pendent
	{
		get { return m_pendent; }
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
			case "title":
				{
					m_title = ToString(obj);
					break;
				}
			case "model":
				{
					m_model = ToUInt32(obj);
					break;
				}
			case "scale":
				{
					m_scale = ToSingle(obj);
					break;
				}
			case "size":
				{
					m_size = ToSingle(obj);
					break;
				}
			case "uiScale":
				{
					m_uiScale = ToSingle(obj);
					break;
				}
			case "width":
				{
					m_width = ToSingle(obj);
					break;
				}
			case "height":
				{
					m_height = ToSingle(obj);
					break;
				}
			case "head":
				{
					m_head = ToUInt32(obj);
					break;
				}
			case "body":
				{
					m_body = ToUInt32(obj);
					break;
				}
			case "right":
				{
					m_right = ToUInt32(obj);
					break;
				}
			case "left":
				{
					m_left = ToUInt32(obj);
					break;
				}
			case "pendent":
				{
					m_pendent = ToUInt32(obj);
					break;
				}
		}
	}

	/// <summary>
	/// Both overrides have empty bodies, so any array or dictionary value passed to them is
	/// dropped. Every field of this row is scalar and is filled through SetField.
	/// </summary>
	public override void SetFieldArray(string field, List<object> objs)
	{
	}

	public override void SetFieldDict(string field, List<object> keys, List<object> values)
	{
	}

	/// <summary>
	/// Each key names exactly one field and gets a fresh ECsvData per call, so keep this switch and
	/// the SetField switch in step when adding a column. Unknown keys return null.
	/// </summary>
	public override ECsvData this[string key]
	{
		get
		{
			switch (key)
			{
				case "id":
					return new ECsvData(m_id);
				case "title":
					return new ECsvData(m_title);
				case "model":
					return new ECsvData(m_model);
				case "scale":
					return new ECsvData(m_scale);
				case "size":
					return new ECsvData(m_size);
				case "uiScale":
					return new ECsvData(m_uiScale);
				case "width":
					return new ECsvData(m_width);
				case "height":
					return new ECsvData(m_height);
				case "head":
					return new ECsvData(m_head);
				case "body":
					return new ECsvData(m_body);
				case "right":
					return new ECsvData(m_right);
				case "left":
					return new ECsvData(m_left);
				case "pendent":
					return new ECsvData(m_pendent);
				default:
					return null;
			}
		}
	}
}
