/*
 * Holds one row of the avatar table: four attribute and value pairs, the access, cost and time
 * columns, and uint values for the head, body and hand columns. SetField converts each named
 * column with ToUInt32, ToInt32 or ToSingle and stores it. The properties and the name-based
 * indexer read the stored values back. Names outside the switch are ignored on write and return
 * null on read.
 */
using System;
using LitJson;
using UnityEngine;
using Object = UnityEngine.Object;
using UObject = UnityEngine.Object;
using ProtoBuf;

//动作别名(client)，对应avatar.csv
public class ECsvAvatar : ECsvBase
{
	private uint m_id;													//ID
	/// <summary>
	/// The slots pair up by index: attrN is an int and valueN the float that goes with it.
	/// </summary>
	private int m_attr0;													//属性1
	private float m_value0;													//值1
	private int m_attr1;													//属性2
	private float m_value1;													//值2
	private int m_attr2;													//属性3
	private float m_value2;													//值3
	private int m_attr3;													//属性4
	private float m_value3;													//值4
	/// <summary>
	/// access, cost and time are stored unsigned and are not checked against any other table here.
	/// </summary>
	private uint m_access;													//解锁活动
	private uint m_cost;													//兑换价格
	private uint m_time;													//有效期天数，0为永久
	private uint m_head;													//头部动作表现
	private uint m_body;													//身体部位动作表现
	private uint m_lefthand;												//左手动作表现
	private uint m_righthand;												//右手动作表现

	public override uint id
	{
		get { return m_id; }
	}

	public int attr0
	{
		get { return m_attr0; }
	}

	public float value0
	{
		get { return m_value0; }
	}

	public int attr1
	{
		get { return m_attr1; }
	}

	public float value1
	{
		get { return m_value1; }
	}

	public int attr2
	{
		get { return m_attr2; }
	}

	public float value2
	{
		get { return m_value2; }
	}

	public int attr3
	{
		get { return m_attr3; }
	}

	public float value3
	{
		get { return m_value3; }
	}

	public uint access
	{
		get { return m_access; }
	}

	public uint cost
	{
		get { return m_cost; }
	}

	public uint time
	{
		get { return m_time; }
	}

	public uint head
	{
		get { return m_head; }
	}

	public uint body
	{
		get { return m_body; }
	}

	public uint lefthand
	{
		get { return m_lefthand; }
	}

	public uint righthand
	{
		get { return m_righthand; }
	}

	/// <summary>
	/// Each pair is written by two separate cases, attrN with ToInt32 and valueN with ToSingle. A
	/// missing value column therefore leaves that amount at 0 while its attribute is set.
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
			case "attr0":
				{
					m_attr0 = ToInt32(obj);
					break;
				}
			case "value0":
				{
					m_value0 = ToSingle(obj);
					break;
				}
			case "attr1":
				{
					m_attr1 = ToInt32(obj);
					break;
				}
			case "value1":
				{
					m_value1 = ToSingle(obj);
					break;
				}
			case "attr2":
				{
					m_attr2 = ToInt32(obj);
					break;
				}
			case "value2":
				{
					m_value2 = ToSingle(obj);
					break;
				}
			case "attr3":
				{
					m_attr3 = ToInt32(obj);
					break;
				}
			case "value3":
				{
					m_value3 = ToSingle(obj);
					break;
				}
			case "access":
				{
					m_access = ToUInt32(obj);
					break;
				}
			case "cost":
				{
					m_cost = ToUInt32(obj);
					break;
				}
			case "time":
				{
					m_time = ToUInt32(obj);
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
			case "lefthand":
				{
					m_lefthand = ToUInt32(obj);
					break;
				}
			case "righthand":
				{
					m_righthand = ToUInt32(obj);
					break;
				}
		}
	}

	/// <summary>
	/// Keys mirror the SetField cases one for one, and each call builds a new ECsvData. For
	/// example, this["value2"] wraps m_value2 as a float, while "value4" returns null because only
	/// slots 0 to 3 exist.
	/// </summary>
	public override ECsvData this[string key]
	{
		get
		{
			switch (key)
			{
				case "id":
					return new ECsvData(m_id);
				case "attr0":
					return new ECsvData(m_attr0);
				case "value0":
					return new ECsvData(m_value0);
				case "attr1":
					return new ECsvData(m_attr1);
				case "value1":
					return new ECsvData(m_value1);
				case "attr2":
					return new ECsvData(m_attr2);
				case "value2":
					return new ECsvData(m_value2);
				case "attr3":
					return new ECsvData(m_attr3);
				case "value3":
					return new ECsvData(m_value3);
				case "access":
					return new ECsvData(m_access);
				case "cost":
					return new ECsvData(m_cost);
				case "time":
					return new ECsvData(m_time);
				case "head":
					return new ECsvData(m_head);
				case "body":
					return new ECsvData(m_body);
				case "lefthand":
					return new ECsvData(m_lefthand);
				case "righthand":
					return new ECsvData(m_righthand);
				default:
					return null;
			}
		}
	}
}
