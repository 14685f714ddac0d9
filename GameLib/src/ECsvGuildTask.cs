/// <summary>
/// Holds one row of a guild-task table, twelve columns in all. SetField converts each column by
/// name into its private field, using ToJsonData for task_reward, ToString for title and integer
/// converters for the rest. The properties and the string indexer read the stored values back by
/// the same names. Only SetField, the indexer and id are overridden, so array and dictionary column
/// calls go to ECsvBase.
/// </summary>
public class ECsvGuildTask : ECsvBase
{
    //private data
    private uint m_id;
    private string m_title;
    private int m_type;
    private int m_target_id;
    private int m_target_num;
    private int m_task_dev_value;
    private int m_task_money;
    private int m_task_fortune_value;
    /// <summary>
    /// Stores the JsonData produced for task_reward and stays null until that column is set. The
    /// property returns this same object, so changes made through it show up in later reads.
    /// </summary>
    private LitJson.JsonData m_task_reward;
    private int m_rank_point;
    private int m_start_level;
    private int m_end_level;

    //accessor    
    public override uint id
    {
        get { return m_id; }
    }
    public string title
    {
        get { return m_title; }
    }
    public int type
    {
        get { return m_type; }
    }
    public int target_id
    {
        get { return m_target_id; }
    }
    public int target_num
    {
        get { return m_target_num; }
    }
    public int task_dev_value
    {
        get { return m_task_dev_value; }
    }
    public int task_money
    {
        get { return m_task_money; }
    }
    public int task_fortune_value
    {
        get { return m_task_fortune_value; }
    }
    public LitJson.JsonData task_reward
    {
        get { return m_task_reward; }
    }
    public int rank_point
    {
        get { return m_rank_point; }
    }
    public int start_level
    {
        get { return m_start_level; }
    }
    public int end_level
    {
        get { return m_end_level; }
    }

    //override function
    public override void SetField(string field, object obj)
    {
    
    // Column names must match exactly. An unmatched name is dropped with no error, and setting a
    // column again replaces the earlier value.
    switch (field)
        {
        case "id":m_id = ECsvBase.ToUInt32(obj);break;
        case "title":m_title = ECsvBase.ToString(obj);break;
        case "type":m_type = ECsvBase.ToInt32(obj);break;
        case "target_id":m_target_id = ECsvBase.ToInt32(obj);break;
        case "target_num":m_target_num = ECsvBase.ToInt32(obj);break;
        case "task_dev_value":m_task_dev_value = ECsvBase.ToInt32(obj);break;
        case "task_money":m_task_money = ECsvBase.ToInt32(obj);break;
        case "task_fortune_value":m_task_fortune_value = ECsvBase.ToInt32(obj);break;
        case "task_reward":m_task_reward = ECsvBase.ToJsonData(obj);break;
        case "rank_point":m_rank_point = ECsvBase.ToInt32(obj);break;
        case "start_level":m_start_level = ECsvBase.ToInt32(obj);break;
        case "end_level":m_end_level = ECsvBase.ToInt32(obj);break;

        default:break;
        }
    }

    public override ECsvData this[string key]
    {
        get
        {
            // Builds a new ECsvData around the current value on each call. A field that was never
            // set is wrapped at its default, 0 or null, and an unknown key gives null.
            switch (key)
            {
        case "id":return new ECsvData(m_id);
        case "title":return new ECsvData(m_title);
        case "type":return new ECsvData(m_type);
        case "target_id":return new ECsvData(m_target_id);
        case "target_num":return new ECsvData(m_target_num);
        case "task_dev_value":return new ECsvData(m_task_dev_value);
        case "task_money":return new ECsvData(m_task_money);
        case "task_fortune_value":return new ECsvData(m_task_fortune_value);
        case "task_reward":return new ECsvData(m_task_reward);
        case "rank_point":return new ECsvData(m_rank_point);
        case "start_level":return new ECsvData(m_start_level);
        case "end_level":return new ECsvData(m_end_level);
            default:return null;
            }
        }
    }
}
