
/// <summary>
/// 任务追踪截取物品csv对象
/// </summary>
public class ECsvTrackItem : ECsvBase
{
    private uint m_id; //!< 编号
    private uint[] m_merge; //!< 申请服务器分配资源
    private uint[] m_purgatory; //!< 释放服务器分配资源
    private uint[] m_instance; //!< 使用服务器分配资源

    //!< 编号
    public override uint id { get { return m_id; } }
    /// <summary>
    /// These getters return the stored arrays themselves, so a caller that writes to an element
    /// changes the row for every later reader.
    /// </summary>
    public uint[] merge { get { return m_merge; } } //!< 申请服务器分配资源
    public uint[] purgatory { get { return m_purgatory; } } //!< 释放服务器分配资源
    public uint[] instance { get { return m_instance; } } //!< 使用服务器分配资源

    /// <summary>
    /// 更具字段赋值
    /// </summary>
    public override void SetField(string field, object obj)
    {
        // Each array column is converted by ToArray_UInt32. A column that never arrives leaves its
        // array null, so callers should check before indexing.
        switch(field)
        {
            case "id": m_id = ECsvBase.ToUInt32(obj); break;
            case "merge": m_merge = ECsvBase.ToArray_UInt32(obj); break;
            case "purgatory": m_purgatory = ECsvBase.ToArray_UInt32(obj); break;
            case "instance": m_instance = ECsvBase.ToArray_UInt32(obj); break;

        }
    }

    public override ECsvData this[string key]
    {
        get
        {
            // The three array keys wrap the field's current array in a new ECsvData, and unknown
            // keys return null.
            switch(key)
            {
                case "id": return new ECsvData(m_id);
                case "merge": return new ECsvData(m_merge);
                case "purgatory": return new ECsvData(m_purgatory);
                case "instance": return new ECsvData(m_instance);

                default: return null;
            }
        }
    }
}
