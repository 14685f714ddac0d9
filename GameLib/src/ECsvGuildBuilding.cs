/// <summary>
/// Holds one row of a guild-building table in twenty-three private fields: one unsigned id,
/// twenty-one integers and one unsigned-integer array. SetField turns each named column into its
/// field through an ECsvBase converter. The read-only properties and the string indexer return the
/// stored values under the same names. The class overrides only SetField, the indexer and id, so
/// array and dictionary column calls reach whatever ECsvBase defines for them.
/// </summary>
public class ECsvGuildBuilding : ECsvBase
{
    //private data
    private uint m_id;
    private int m_up_castle_dev_max;
    private int m_up_castle_cost;
    private int m_castle_point;
    private int m_castle_member_max;
    private int m_present_max;
    private int m_up_camp_dev_max;
    private int m_up_camp_cost;
    private int m_camp_point;
    private int m_up_alter_dev_max;
    private int m_task_num;
    private int m_up_alter_cost;
    private int m_alter_point;
    private int m_pray_times;
    private int m_cd_time;
    private int m_fortune_value;
    /// <summary>
    /// Filled by ToArray_UInt32 from the open_buff column and null until then. The property hands
    /// out this same array, not a copy.
    /// </summary>
    private uint[] m_open_buff;
    private int m_up_palace_dev_max;
    private int m_up_palace_cost;
    private int m_palace_point;
    private int m_skill_lv;
    private int m_rank_level_point;
    private int m_rank_limit;

    //accessor    
    public override uint id
    {
        // Overrides the base id, so code holding the row as an ECsvBase reads this value. It is 0
        // until the id column is set.
        get { return m_id; }
    }
    public int up_castle_dev_max
    {
        get { return m_up_castle_dev_max; }
    }
    public int up_castle_cost
    {
        get { return m_up_castle_cost; }
    }
    public int castle_point
    {
        get { return m_castle_point; }
    }
    public int castle_member_max
    {
        get { return m_castle_member_max; }
    }
    public int present_max
    {
        get { return m_present_max; }
    }
    public int up_camp_dev_max
    {
        get { return m_up_camp_dev_max; }
    }
    public int up_camp_cost
    {
        get { return m_up_camp_cost; }
    }
    public int camp_point
    {
        get { return m_camp_point; }
    }
    public int up_alter_dev_max
    {
        get { return m_up_alter_dev_max; }
    }
    public int task_num
    {
        get { return m_task_num; }
    }
    public int up_alter_cost
    {
        get { return m_up_alter_cost; }
    }
    public int alter_point
    {
        get { return m_alter_point; }
    }
    public int pray_times
    {
        get { return m_pray_times; }
    }
    public int cd_time
    {
        get { return m_cd_time; }
    }
    public int fortune_value
    {
        get { return m_fortune_value; }
    }
    public uint[] open_buff
    {
        get { return m_open_buff; }
    }
    public int up_palace_dev_max
    {
        get { return m_up_palace_dev_max; }
    }
    public int up_palace_cost
    {
        get { return m_up_palace_cost; }
    }
    public int palace_point
    {
        get { return m_palace_point; }
    }
    public int skill_lv
    {
        get { return m_skill_lv; }
    }
    public int rank_level_point
    {
        get { return m_rank_level_point; }
    }
    public int rank_limit
    {
        get { return m_rank_limit; }
    }

    //override function
    public override void SetField(string field, object obj)
    {
    
    // Dispatches on the exact column name. A name not listed here, including one that differs only
    // in letter case, hits default and is silently ignored. A repeated column overwrites the
    // earlier value: if cd_time is set to 30 and then to 60, it ends at 60.
    switch (field)
        {
        case "id":m_id = ECsvBase.ToUInt32(obj);break;
        case "up_castle_dev_max":m_up_castle_dev_max = ECsvBase.ToInt32(obj);break;
        case "up_castle_cost":m_up_castle_cost = ECsvBase.ToInt32(obj);break;
        case "castle_point":m_castle_point = ECsvBase.ToInt32(obj);break;
        case "castle_member_max":m_castle_member_max = ECsvBase.ToInt32(obj);break;
        case "present_max":m_present_max = ECsvBase.ToInt32(obj);break;
        case "up_camp_dev_max":m_up_camp_dev_max = ECsvBase.ToInt32(obj);break;
        case "up_camp_cost":m_up_camp_cost = ECsvBase.ToInt32(obj);break;
        case "camp_point":m_camp_point = ECsvBase.ToInt32(obj);break;
        case "up_alter_dev_max":m_up_alter_dev_max = ECsvBase.ToInt32(obj);break;
        case "task_num":m_task_num = ECsvBase.ToInt32(obj);break;
        case "up_alter_cost":m_up_alter_cost = ECsvBase.ToInt32(obj);break;
        case "alter_point":m_alter_point = ECsvBase.ToInt32(obj);break;
        case "pray_times":m_pray_times = ECsvBase.ToInt32(obj);break;
        case "cd_time":m_cd_time = ECsvBase.ToInt32(obj);break;
        case "fortune_value":m_fortune_value = ECsvBase.ToInt32(obj);break;
        // This is the only array column in the row. It uses ToArray_UInt32 rather than ToUInt32 to
        // match the uint[] field.
        case "open_buff":m_open_buff = ECsvBase.ToArray_UInt32(obj);break;
        case "up_palace_dev_max":m_up_palace_dev_max = ECsvBase.ToInt32(obj);break;
        case "up_palace_cost":m_up_palace_cost = ECsvBase.ToInt32(obj);break;
        case "palace_point":m_palace_point = ECsvBase.ToInt32(obj);break;
        case "skill_lv":m_skill_lv = ECsvBase.ToInt32(obj);break;
        case "rank_level_point":m_rank_level_point = ECsvBase.ToInt32(obj);break;
        case "rank_limit":m_rank_limit = ECsvBase.ToInt32(obj);break;

        default:break;
        }
    }

    /// <summary>
    /// The indexer has no setter, so among this class's public members SetField is the only way to
    /// change a stored value.
    /// </summary>
    public override ECsvData this[string key]
    {
        get
        {
            // Every listed key yields a newly built ECsvData that wraps the current field. Any
            // other key returns null rather than throwing, so callers reading by name must test
            // the result.
            switch (key)
            {
        case "id":return new ECsvData(m_id);
        case "up_castle_dev_max":return new ECsvData(m_up_castle_dev_max);
        case "up_castle_cost":return new ECsvData(m_up_castle_cost);
        case "castle_point":return new ECsvData(m_castle_point);
        case "castle_member_max":return new ECsvData(m_castle_member_max);
        case "present_max":return new ECsvData(m_present_max);
        case "up_camp_dev_max":return new ECsvData(m_up_camp_dev_max);
        case "up_camp_cost":return new ECsvData(m_up_camp_cost);
        case "camp_point":return new ECsvData(m_camp_point);
        case "up_alter_dev_max":return new ECsvData(m_up_alter_dev_max);
        case "task_num":return new ECsvData(m_task_num);
        case "up_alter_cost":return new ECsvData(m_up_alter_cost);
        case "alter_point":return new ECsvData(m_alter_point);
        case "pray_times":return new ECsvData(m_pray_times);
        case "cd_time":return new ECsvData(m_cd_time);
        case "fortune_value":return new ECsvData(m_fortune_value);
        case "open_buff":return new ECsvData(m_open_buff);
        case "up_palace_dev_max":return new ECsvData(m_up_palace_dev_max);
        case "up_palace_cost":return new ECsvData(m_up_palace_cost);
        case "palace_point":return new ECsvData(m_palace_point);
        case "skill_lv":return new ECsvData(m_skill_lv);
        case "rank_level_point":return new ECsvData(m_rank_level_point);
        case "rank_limit":return new ECsvData(m_rank_limit);
            default:return null;
            }
        }
    }
}
