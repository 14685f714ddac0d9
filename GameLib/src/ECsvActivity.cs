/*
 * Holds one row of the activity table. The loader hands each column to SetField by name, which
 * converts the raw value with the base-class helpers and stores it. Read-only properties and the
 * string indexer then return the stored values. Column names that match no case are ignored, so a
 * renamed column leaves its field at the default value.
 */
using System;
using LitJson;
using UnityEngine;
using Object = UnityEngine.Object;
using UObject = UnityEngine.Object;

//活动表(client)，对应activity.csv
public class ECsvActivity : ECsvBase
{
	private uint m_id;												//ID
	private string m_des;												//描述
	private int m_panelType;													//面板布局类型
	private int m_sort;													//一级页签排序
	private EActivityType m_showType;													//类型
	private string m_actTimeTips;												//活动时间提示
	private string m_actRuleTips;												//规则提示
	private int m_rule;													//对应的活动ID
	/// <summary>
	/// Parsed with ToJsonData. The gift getter returns this stored object itself, so a caller that
	/// edits it changes the row for every other reader.
	/// </summary>
	private JsonData m_gift;

	public override uint id
	{
		get { return m_id; }
	}

	public string des
	{
		get { return m_des; }
	}

	public int panelType
	{
		get { return m_panelType; }
	}

	public int sort
	{
		get { return m_sort; }
	}

	public EActivityType showType
	{
		get { return m_showType; }
	}

	public string actTimeTips
	{
		get { return m_actTimeTips; }
	}

	public string actRuleTips
	{
		get { return m_actRuleTips; }
	}

	public int rule
	{
		get { return m_rule; }
	}

	public JsonData gift
	{
		get { return m_gift; }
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
			case "des":
				{
					m_des = ToString(obj);
					break;
				}
			case "panelType":
				{
					m_panelType = ToInt32(obj);
					break;
				}
			case "sort":
				{
					m_sort = ToInt32(obj);
					break;
				}
			case "showType":
				{
					m_showType = ToEnum<EActivityType>(obj);
					break;
				}
			case "actTimeTips":
				{
					m_actTimeTips = ToString(obj);
					break;
				}
			case "actRuleTips":
				{
					m_actRuleTips = ToString(obj);
					break;
				}
			case "rule":
				{
					m_rule = ToInt32(obj);
					break;
				}
			case "gift":
				{
					m_gift = ToJsonData(obj);
					break;
				}
		}
	}

	/// <summary>
	/// Accepts the same names as SetField and wraps the current value in a new ECsvData on every
	/// call. Any other key returns null, so callers must check the result before use.
	/// </summary>
	public override ECsvData this[string key]
	{
		get
		{
			switch (key)
			{
				case "id":
					return new ECsvData(m_id);
				case "des":
					return new ECsvData(m_des);
				case "panelType":
					return new ECsvData(m_panelType);
				case "sort":
					return new ECsvData(m_sort);
				case "showType":
					return new ECsvData(m_showType);
				case "actTimeTips":
					return new ECsvData(m_actTimeTips);
				case "actRuleTips":
					return new ECsvData(m_actRuleTips);
				case "rule":
					return new ECsvData(m_rule);
				case "gift":
					return new ECsvData(m_gift);
				default:
					return null;
			}
		}
	}
}
