using UnityEngine;
using LitJson;
using System;
using System.Collections.Generic;


/// <summary>
/// 节点触发todocsv对象
/// </summary>
public class ECsvTodo : ECsvBase
{
    private uint m_id; //!< 编号
    private JsonData m_todo; //!< 触发行为

    /// <summary>
    /// Built on the first read of c_todo and then reused; it is never rebuilt in this class, so it
    /// reflects m_todo as it was at that first read.
    /// </summary>
    private Dictionary<ETodoType, JsonData> m_c_todo;

    //!< 编号
    public override uint id { get { return m_id; } }
    //!< 触发行为
    public JsonData todo { get { return m_todo; } }

    /// <summary>
    /// 更具字段赋值
    /// </summary>
    public override void SetField(string field, object obj)
    {
        switch(field)
        {
            case "id": m_id = ECsvBase.ToUInt32(obj); break;
            case "todo": m_todo = ECsvBase.ToJsonData(obj); break;

        }
    }

    public override ECsvData this[string key]
    {
        get
        {
            switch(key)
            {
                case "id": return new ECsvData(m_id);
                case "todo": return new ECsvData(m_todo);

                // An unknown key gives null.
                default: return null;
            }
        }
    }

    public Dictionary<ETodoType, JsonData> c_todo
    {
        get
        {
            if (m_c_todo == null)
            {
                m_c_todo = new Dictionary<ETodoType, JsonData>();
                foreach (KeyValuePair<string, JsonData> a in m_todo.Inst_Object)
                {
                    // Enum.Parse throws on a key that is not an ETodoType name; names are
                    // case-sensitive.
                    m_c_todo[(ETodoType)Enum.Parse(typeof(ETodoType), a.Key)] = a.Value;
                }
            };
            return m_c_todo;
        }
    }
}
