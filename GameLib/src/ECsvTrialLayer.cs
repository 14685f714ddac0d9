
/// <summary>
/// 试炼挑战层数数据csv对象
/// </summary>
public class ECsvTrialLayer : ECsvBase
{
    private uint m_id; //!< 编号
    /// <summary>
    /// t_id is a signed int while ids are unsigned, so matching a layer to a row keyed by a uint id
    /// needs a conversion.
    /// </summary>
    private int m_t_id; //!< 对应试炼挑战id
    private int m_layer; //!< 当前层数
    private LitJson.JsonData m_rewards; //!< 通关后对应获得奖励
    private int m_time; //!< 通关时间
    private int m_spawn_id;
    /// <summary>
    /// type is a plain int rather than an enum, so values other than 0 and 1 load without error.
    /// </summary>
    private int m_type; //!< 类型 0底层 1挑战层
    /// <summary>
    /// exp is loaded the same way for every row, and no check here ties it to type.
    /// </summary>
    private int m_exp; //!< 经验奖励 底层类型才需要填写

    //!< 编号
    public override uint id { get { return m_id; } }
    public int t_id { get { return m_t_id; } } //!< 对应试炼挑战id
    public int layer { get { return m_layer; } } //!< 当前层数
    public LitJson.JsonData rewards { get { return m_rewards; } } //!< 通关后对应获得奖励
    public int time { get { return m_time; } } //!< 通关时间
    public int spawn_id { get { return m_spawn_id; } }
    public int type { get { return m_type; } } //!< 类型 0底层 1挑战层
    public int exp { get { return m_exp; } } //!< 经验奖励 底层类型才需要填写

    /// <summary>
    /// 更具字段赋值
    /// </summary>
    public override void SetField(string field, object obj)
    {
        // Unmatched column names are ignored. Fields left unset keep 0 or null, including spawn_id
        // and rewards.
        switch (field)
        {
            case "id": m_id = ECsvBase.ToUInt32(obj); break;
            case "t_id": m_t_id = ECsvBase.ToInt32(obj); break;
            case "layer": m_layer = ECsvBase.ToInt32(obj); break;
            case "rewards": m_rewards = ECsvBase.ToJsonData(obj); break;
            case "time": m_time = ECsvBase.ToInt32(obj); break;
            case "spawn_id": m_spawn_id = ECsvBase.ToInt32(obj); break;
            case "type": m_type = ECsvBase.ToInt32(obj); break;
            case "exp": m_exp = ECsvBase.ToInt32(obj); break;

        }
    }

    public override ECsvData this[string key]
    {
        get
        {
            // Keys mirror the SetField names. rewards comes back as the JsonData itself, and
            // unknown keys return null.
            switch(key)
            {
                case "id": return new ECsvData(m_id);
                case "t_id": return new ECsvData(m_t_id);
                case "layer": return new ECsvData(m_layer);
                case "rewards": return new ECsvData(m_rewards);
                case "time": return new ECsvData(m_time);
                case "spawn_id": return new ECsvData(m_spawn_id);
                case "type": return new ECsvData(m_type);
                case "exp": return new ECsvData(m_exp);

                default: return null;
            }
        }
    }
}
