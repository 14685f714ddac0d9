/*
 * Holds one row of talent data. SetField fills the private fields one column at a time, converting
 * each value through the ECsvBase helpers. The read-only properties and the string indexer then
 * expose those values. A column name that SetField does not match is ignored, so that field keeps
 * its default value.
 */
using UnityEngine;


/// <summary>
/// 天赋数据csv对象
/// </summary>
public class ECsvTalent : ECsvBase
{
    private uint m_id; //!< 编号
    private string m_title; //!< 名字
    private int m_ico; //!< 天赋图片
    private int m_job; //!< 适用职业类型
    private int m_lvMax; //!< 天赋技能等级上限
    private string m_desc; //!< 天赋说明

    //!< 编号
    public override uint id { get { return m_id; } }
    public string title { get { return m_title; } } //!< 名字
    public int ico { get { return m_ico; } } //!< 天赋图片
    public int job { get { return m_job; } } //!< 适用职业类型
    public int lvMax { get { return m_lvMax; } } //!< 天赋技能等级上限
    public string desc { get { return m_desc; } } //!< 技能说明

    /// <summary>
    /// 更具字段赋值
    /// </summary>
    public override void SetField(string field, object obj)
    {
        // Names match exactly and are case-sensitive. A field that never receives a column stays
        // at its default, so title and desc stay null and the numbers stay 0.
        switch (field)
        {
            case "id": m_id = ECsvBase.ToUInt32(obj); break;
            case "title": m_title = ECsvBase.ToString(obj); break;
            case "ico": m_ico = ECsvBase.ToInt32(obj); break;
            case "job": m_job = ECsvBase.ToInt32(obj); break;
            case "lvMax": m_lvMax = ECsvBase.ToInt32(obj); break;
            case "desc": m_desc = ECsvBase.ToString(obj); break;
        }
    }

    public override ECsvData this[string key]
    {
        get
        {
            // Keys mirror the SetField column names. Each match wraps the field's current value in
            // a new ECsvData, and any other key returns null instead of throwing.
            switch(key)
            {
                case "id": return new ECsvData(m_id);
                case "title": return new ECsvData(m_title);
                case "ico": return new ECsvData(m_ico);
                case "job": return new ECsvData(m_job);
                case "lvMax": return new ECsvData(m_lvMax);
                case "desc": return new ECsvData(m_desc);

                default: return null;
            }
        }
    }
}
