/// <summary>
/// Holds one row of a guild-skill table with eleven columns, including a float att_value and two
/// strings, name and fun_detail. SetField converts each named column with the ECsvBase helper for
/// its field type. The read-only properties and the string indexer return the values under the same
/// names. Array and dictionary column calls are not overridden here and go to ECsvBase.
/// </summary>
public class ECsvGuildSkill : ECsvBase
{
    //private data
    private uint m_id;
    private int m_open_level;
    private int m_att_id;
    private int m_att_init;
    private float m_att_value;
    private int m_att_fun;
    private int m_learn_init;
    private int m_learn_cost;
    private string m_name;
    private int m_icon;
    private string m_fun_detail;

    //accessor    
    public override uint id
    {
        get { return m_id; }
    }
    public int open_level
    {
        get { return m_open_level; }
    }
    public int att_id
    {
        get { return m_att_id; }
    }
    public int att_init
    {
        get { return m_att_init; }
    }
    public float att_value
    {
        get { return m_att_value; }
    }
    public int att_fun
    {
        get { return m_att_fun; }
    }
    public int learn_init
    {
        get { return m_learn_init; }
    }
    public int learn_cost
    {
        get { return m_learn_cost; }
    }
    public string name
    {
        get { return m_name; }
    }
    public int icon
    {
        get { return m_icon; }
    }
    public string fun_detail
    {
        get { return m_fun_detail; }
    }

    //override function
    public override void SetField(string field, object obj)
    {
    
    // The strings pass through ECsvBase.ToString, att_value goes through ToSingle, id goes through
    // ToUInt32 and the rest go through ToInt32. An unrecognised column name is ignored, and a
    // repeated one overwrites the earlier value.
    switch (field)
        {
        case "id":m_id = ECsvBase.ToUInt32(obj);break;
        case "open_level":m_open_level = ECsvBase.ToInt32(obj);break;
        case "att_id":m_att_id = ECsvBase.ToInt32(obj);break;
        case "att_init":m_att_init = ECsvBase.ToInt32(obj);break;
        case "att_value":m_att_value = ECsvBase.ToSingle(obj);break;
        case "att_fun":m_att_fun = ECsvBase.ToInt32(obj);break;
        case "learn_init":m_learn_init = ECsvBase.ToInt32(obj);break;
        case "learn_cost":m_learn_cost = ECsvBase.ToInt32(obj);break;
        case "name":m_name = ECsvBase.ToString(obj);break;
        case "icon":m_icon = ECsvBase.ToInt32(obj);break;
        case "fun_detail":m_fun_detail = ECsvBase.ToString(obj);break;

        default:break;
        }
    }

    public override ECsvData this[string key]
    {
        get
        {
            // Fields that were never set come back wrapped at their defaults: 0 for numbers and
            // null for name and fun_detail. An unknown key returns null instead of an ECsvData.
            switch (key)
            {
        case "id":return new ECsvData(m_id);
        case "open_level":return new ECsvData(m_open_level);
        case "att_id":return new ECsvData(m_att_id);
        case "att_init":return new ECsvData(m_att_init);
        case "att_value":return new ECsvData(m_att_value);
        case "att_fun":return new ECsvData(m_att_fun);
        case "learn_init":return new ECsvData(m_learn_init);
        case "learn_cost":return new ECsvData(m_learn_cost);
        case "name":return new ECsvData(m_name);
        case "icon":return new ECsvData(m_icon);
        case "fun_detail":return new ECsvData(m_fun_detail);
            default:return null;
            }
        }
    }
}
