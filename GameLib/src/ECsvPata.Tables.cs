/*
 * Holds one row of five scalar columns, filled by name through SetField and read back either by
 * typed property or by the string indexer. The List import is used only by the empty array and
 * dictionary overrides.
 */
using System.Collections.Generic;
public class ECsvPata : ECsvBase
{
    private uint m_id;
    public override uint id { get { return m_id; } }
    private uint m_time;
    public uint time { get { return m_time; } }
    private int m_force;
    public int force { get { return m_force; } }
    private uint m_reward;
    public uint reward { get { return m_reward; } }
    private uint m_target;
    public uint target { get { return m_target; } }
    /// <summary>
    /// Each case converts the raw value with a base-class helper. Names outside the five listed are
    /// ignored, and a repeated name overwrites the earlier value.
    /// </summary>
    public override void SetField(string field, object obj)
    {
        switch(field)
        {
            case "id":
                m_id = ToUInt32(obj);
                break;
            case "time":
                m_time = ToUInt32(obj);
                break;
            case "force":
                m_force = ToInt32(obj);
                break;
            case "reward":
                m_reward = ToUInt32(obj);
                break;
            case "target":
                m_target = ToUInt32(obj);
                break;
        }
    }
    /// <summary>
    /// The body is empty, so any array-valued column passed here is discarded; none of this row's
    /// fields is an array.
    /// </summary>
    public override void SetFieldArray(string field, List<object> objs)
    {
    }
    /// <summary>
    /// Likewise discards dictionary-valued columns: neither keys nor values are read.
    /// </summary>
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
                case "time":
                    return new ECsvData(m_time);
                case "force":
                    return new ECsvData(m_force);
                case "reward":
                    return new ECsvData(m_reward);
                case "target":
                    return new ECsvData(m_target);
                default:
                    // Any key other than the five column names gives null.
                    return null;
            }
        }
    }
}
