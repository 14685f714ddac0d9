using LitJson;
using System;
using System.Collections.Generic;


/// <summary>
/// 副本战斗信息触发csv对象
/// </summary>
public class ECsvTrigger : ECsvBase
{
    private uint m_id; //!< 编号
    private JsonData m_trigger; //!< 触发数据
    private JsonData m_condition; //!< 触发条件
    private JsonData m_todo; //!< 触发行为

    /// <summary>
    /// Filled lazily by c_condition and c_trigger and never cleared here, so a later SetField does
    /// not reach them.
    /// </summary>
    private Dictionary<EConditionType, JsonData> m_c_condition;
    private Dictionary<ETriggerType, int> m_c_trigger;

    //!< 编号
    public override uint id { get { return m_id; } }
    //!< 触发数据
    public JsonData trigger { get { return m_trigger; } }
    //!< 触发条件
    public JsonData condition { get { return m_condition; } }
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
            case "trigger": m_trigger = ECsvBase.ToJsonData(obj); break;
            case "condition": m_condition = ECsvBase.ToJsonData(obj); break;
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
                case "trigger": return new ECsvData(m_trigger);
                case "condition": return new ECsvData(m_condition);
                case "todo": return new ECsvData(m_todo);

                default: return null;
            }
        }
    }

    public Dictionary<EConditionType, JsonData> c_condition
    {
        get
        {
            if (m_c_condition == null)
            {
                m_c_condition = new Dictionary<EConditionType, JsonData>();
                // A null condition column gives an empty dictionary.
                if (condition != null)
                {
                    foreach (KeyValuePair<string, JsonData> a in condition.Inst_Object)
                    {
                        // Enum.Parse here is case-sensitive and throws on a key that names no
                        // member. The dictionary is already stored, so the next read returns it
                        // partly filled. Values stay as raw JSON.
                        m_c_condition[(EConditionType)Enum.Parse(typeof(EConditionType), a.Key)] = a.Value;
                    }
                }
            };
            return m_c_condition;
        }
    }

    public Dictionary<ETriggerType, int> c_trigger
    {
        get
        {
            if (m_c_trigger == null)
            {
                m_c_trigger = new Dictionary<ETriggerType, int>();
                // m_trigger is expected to be a JSON object whose keys are ETriggerType names and
                // whose values convert with ToInt32. An unknown name throws from Enum.Parse and
                // leaves the cached dictionary partly filled.
                foreach (KeyValuePair<string, JsonData> a in m_trigger.Inst_Object)
                {
                    m_c_trigger[(ETriggerType)Enum.Parse(typeof(ETriggerType), a.Key)] = a.Value.ToInt32();
                }
            };
            return m_c_trigger;
        }
    }
}
