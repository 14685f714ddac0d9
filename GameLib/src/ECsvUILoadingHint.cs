
/// <summary>
/// UILoading加载界面提示数据csv对象
/// </summary>
public class ECsvUILoadingHint : ECsvBase
{
    private uint m_id; //!< 编号
    /// <summary>
    /// The level range is stored exactly as given. Nothing here checks the order of level_start and
    /// level_end or decides whether the ends are inclusive.
    /// </summary>
    private int m_level_start; //!< 等级起始
    private int m_level_end; //!< 等级结束
    private string m_hint_detail; //!< 提示内容

    //!< 编号
    public override uint id { get { return m_id; } }
    public int level_start { get { return m_level_start; } } //!< 等级起始
    public int level_end { get { return m_level_end; } } //!< 等级结束
    public string hint_detail { get { return m_hint_detail; } } //!< 提示内容

    /// <summary>
    /// 更具字段赋值
    /// </summary>
    public override void SetField(string field, object obj)
    {
        // Unmatched names are ignored, and hint_detail stays null until its column arrives.
        switch (field)
        {
            case "id": m_id = ECsvBase.ToUInt32(obj); break;
            case "level_start": m_level_start = ECsvBase.ToInt32(obj); break;
            case "level_end": m_level_end = ECsvBase.ToInt32(obj); break;
            case "hint_detail": m_hint_detail = ECsvBase.ToString(obj); break;

        }
    }

    public override ECsvData this[string key]
    {
        get
        {
            switch(key)
            {
                case "id": return new ECsvData(m_id);
                case "level_start": return new ECsvData(m_level_start);
                case "level_end": return new ECsvData(m_level_end);
                case "hint_detail": return new ECsvData(m_hint_detail);

                default: return null;
            }
        }
    }

    public override string ToString()
    {
        // A null hint_detail concatenates as empty text. For example, id 3, levels 1 to 20 and
        // hint "Tip" give "3;lv:1;lvE:20;s:Tip".
        return id + ";lv:" + level_start + ";lvE:" + level_end + ";s:" + hint_detail;
    }
}
