/*
 * Holds one row pairing a score with a time and a multiplier column. SetField fills the row column
 * by column, and the properties or the string indexer read it back; the indexer returns null for
 * any other key.
 */
using UnityEngine;
using LitJson;


/// <summary>
/// 评分时间赋值csv对象
/// </summary>
public class ECsvTimesPrice : ECsvBase
{
    private uint m_id; //!< 编号
    private int m_score; //!< 评分
    private int m_time; //!< 过关所需时间
    private int m_zones; //!< 经验加成倍数

    //!< 编号
    public override uint id { get { return m_id; } }
    public int score { get { return m_score; } } //!< 评分
    public int time { get { return m_time; } } //!< 过关所需时间
    public int zones { get { return m_zones; } } //!< 经验加成倍数

    /// <summary>
    /// 更具字段赋值
    /// </summary>
    public override void SetField(string field, object obj)
    {
        // Only id, score, time and zones are recognized. Other columns are dropped, and unset
        // fields stay 0.
        switch (field)
        {
            case "id": m_id = ECsvBase.ToUInt32(obj); break;
            case "score": m_score = ECsvBase.ToInt32(obj); break;
            case "time": m_time = ECsvBase.ToInt32(obj); break;
            case "zones": m_zones = ECsvBase.ToInt32(obj); break;

        }
    }

    public override ECsvData this[string key]
    {
        get
        {
            switch(key)
            {
                case "id": return new ECsvData(m_id);
                case "score": return new ECsvData(m_score);
                case "time": return new ECsvData(m_time);
                case "zones": return new ECsvData(m_zones);

                default: return null;
            }
        }
    }
}
