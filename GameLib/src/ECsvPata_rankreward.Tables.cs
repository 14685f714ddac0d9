/*
 * Holds one row of min, max and reward values keyed by id, set column by column through SetField
 * and read back by typed property or by the string indexer.
 */
using System.Collections.Generic;
public class ECsvPata_rankreward : ECsvBase
{
    private uint m_id;
    public override uint id { get { return m_id; } }
    /// <summary>
    /// min and max are converted and stored independently of each other; any relation between them
    /// comes from the table data.
    /// </summary>
    private int m_min;
    public int min { get { return m_min; } }
    private int m_max;
    public int max { get { return m_max; } }
    private uint m_reward;
    public uint reward { get { return m_reward; } }
    public override void SetField(string field, object obj)
    {
        switch(field)
        {
            case "id":
                m_id = ToUInt32(obj);
                break;
            case "min":
                m_min = ToInt32(obj);
                break;
            case "max":
                m_max = ToInt32(obj);
                break;
            case "reward":
                m_reward = ToUInt32(obj);
                break;
        }
    }
    /// <summary>
    /// This override and the dictionary one below have empty bodies, so array and dictionary
    /// columns are dropped; every field here is a scalar.
    /// </summary>
    public override void SetFieldArray(string field, List<object> objs)
    {
    }
    public override void SetFieldDict(string field, List<object> keys, List<object> values)
    {
    }
    public override ECsvData this[string key]
    {
        get
        {
            switch(key)
            {
                case "id":
                    return new ECsvData(m_id);
                case "min":
                    return new ECsvData(m_min);
                case "max":
                    return new ECsvData(m_max);
                case "reward":
                    return new ECsvData(m_reward);
                default:
                    // Returns null for keys other than id, min, max and reward.
                    return null;
            }
        }
    }
}
