
/// <summary>
/// 试炼挑战对战boss数据csv对象
/// </summary>
public class ECsvTrial : ECsvBase
{
    private uint m_id; //!< 编号
    private string m_name; //!< 名字
    private int m_bossId; //!< 对应boss的角色ID
    /// <summary>
    /// rewards is kept as raw JSON with no cached dictionary, so each consumer reads its structure
    /// itself.
    /// </summary>
    private LitJson.JsonData m_rewards; //!< 战胜boss后对应获得奖励
    private string m_boss_story1; //!< 点击后对话
    private string m_boss_story2; //!< boss出现时对话

    //!< 编号
    public override uint id { get { return m_id; } }
    /// <summary>
    /// Each getter returns its field directly. The string fields stay null until SetField receives
    /// the matching column.
    /// </summary>
    public string name { get { return m_name; } } //!< 名字
    public int bossId { get { return m_bossId; } } //!< 对应boss的角色ID
    public LitJson.JsonData rewards { get { return m_rewards; } } //!< 战胜boss后对应获得奖励
    public string boss_story1 { get { return m_boss_story1; } } //!< 点击后对话
    public string boss_story2 { get { return m_boss_story2; } } //!< boss出现时对话

    /// <summary>
    /// 更具字段赋值
    /// </summary>
    public override void SetField(string field, object obj)
    {
        // Matches the six column names exactly. Unmatched names are ignored, so a misspelled
        // header leaves its field at 0 or null.
        switch (field)
        {
            case "id": m_id = ECsvBase.ToUInt32(obj); break;
            case "name": m_name = ECsvBase.ToString(obj); break;
            case "bossId": m_bossId = ECsvBase.ToInt32(obj); break;
            case "rewards": m_rewards = ECsvBase.ToJsonData(obj); break;
            case "boss_story1": m_boss_story1 = ECsvBase.ToString(obj); break;
            case "boss_story2": m_boss_story2 = ECsvBase.ToString(obj); break;

        }
    }

    public override ECsvData this[string key]
    {
        get
        {
            // Returns a new ECsvData on each call for the six known keys and null for anything
            // else, which callers must handle.
            switch(key)
            {
                case "id": return new ECsvData(m_id);
                case "name": return new ECsvData(m_name);
                case "bossId": return new ECsvData(m_bossId);
                case "rewards": return new ECsvData(m_rewards);
                case "boss_story1": return new ECsvData(m_boss_story1);
                case "boss_story2": return new ECsvData(m_boss_story2);

                default: return null;
            }
        }
    }
}
