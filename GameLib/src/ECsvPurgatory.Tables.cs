/// <summary>
/// Holds one Purgatory row. SetField receives each column by name, converts it with the matching
/// ECsvBase helper and stores it, and the indexer returns the stored value wrapped in a fresh
/// ECsvData, or null for an unknown key. Typed getters expose the same fields read-only. Text
/// columns stay as raw strings, and the scene coordinates are two separate floats rather than a
/// vector.
/// </summary>
public class ECsvPurgatory : ECsvBase
{
    private uint m_id;
    public override uint id { get { return m_id; } }
    private string m_title;
    public string title { get { return m_title; } }
    /// <summary>
    /// scene_id is uint here, while ECsvNpc stores its scene_id as int, so code that compares the
    /// two needs a cast.
    /// </summary>
    private uint m_scene_id;
    public uint scene_id { get { return m_scene_id; } }
    /// <summary>
    /// limit_lv is read with ToString rather than a numeric helper, so callers get the raw text and
    /// do any parsing themselves.
    /// </summary>
    private string m_limit_lv;
    public string limit_lv { get { return m_limit_lv; } }
    private uint m_limit_scene;
    public uint limit_scene { get { return m_limit_scene; } }
    private uint m_relive_times;
    public uint relive_times { get { return m_relive_times; } }
    private uint m_icon_id;
    public uint icon_id { get { return m_icon_id; } }
    private uint m_reward_win;
    public uint reward_win { get { return m_reward_win; } }
    private uint m_reward_fail;
    public uint reward_fail { get { return m_reward_fail; } }
    /// <summary>
    /// reward_id is likewise stored as text, unlike the uint reward_win and reward_fail beside it.
    /// </summary>
    private string m_reward_id;
    public string reward_id { get { return m_reward_id; } }
    /// <summary>
    /// scene_pos_x and scene_pos_y arrive as two separate columns, each converted with ToSingle;
    /// there is no third coordinate.
    /// </summary>
    private float m_scene_pos_x;
    public float scene_pos_x { get { return m_scene_pos_x; } }
    private float m_scene_pos_y;
    public float scene_pos_y { get { return m_scene_pos_y; } }
    private int m_limit_time;
    public int limit_time { get { return m_limit_time; } }
    /// <summary>
    /// Columns not listed here, including names that differ only in case, fall through without any
    /// effect. Repeating a column replaces the earlier value.
    /// </summary>
    public override void SetField(string field, object obj)
    {
        switch(field)
        {
            case "id":
            {
                m_id = ToUInt32(obj);
            }
            break;
            case "title":
            {
                m_title = ToString(obj);
            }
            break;
            case "scene_id":
            {
                m_scene_id = ToUInt32(obj);
            }
            break;
            case "limit_lv":
            {
                m_limit_lv = ToString(obj);
            }
            break;
            case "limit_scene":
            {
                m_limit_scene = ToUInt32(obj);
            }
            break;
            case "relive_times":
            {
                m_relive_times = ToUInt32(obj);
            }
            break;
            case "icon_id":
            {
                m_icon_id = ToUInt32(obj);
            }
            break;
            case "reward_win":
            {
                m_reward_win = ToUInt32(obj);
            }
            break;
            case "reward_fail":
            {
                m_reward_fail = ToUInt32(obj);
            }
            break;
            case "reward_id":
            {
                m_reward_id = ToString(obj);
            }
            break;
            case "scene_pos_x":
            {
                m_scene_pos_x = ToSingle(obj);
            }
            break;
            case "scene_pos_y":
            {
                m_scene_pos_y = ToSingle(obj);
            }
            break;
            case "limit_time":
            {
                m_limit_time = ToInt32(obj);
            }
            break;
        }
    }
    public override ECsvData this[string key]
    {
        get
        {
            switch(key)
            {
                case "id":
                    return new ECsvData(m_id);
                case "title":
                    return new ECsvData(m_title);
                case "scene_id":
                    return new ECsvData(m_scene_id);
                case "limit_lv":
                    return new ECsvData(m_limit_lv);
                case "limit_scene":
                    return new ECsvData(m_limit_scene);
                case "relive_times":
                    return new ECsvData(m_relive_times);
                case "icon_id":
                    return new ECsvData(m_icon_id);
                case "reward_win":
                    return new ECsvData(m_reward_win);
                case "reward_fail":
                    return new ECsvData(m_reward_fail);
                case "reward_id":
                    return new ECsvData(m_reward_id);
                case "scene_pos_x":
                    return new ECsvData(m_scene_pos_x);
                case "scene_pos_y":
                    return new ECsvData(m_scene_pos_y);
                case "limit_time":
                    return new ECsvData(m_limit_time);
                default:
                    // Any other key gives null rather than an exception.
                    return null;
            }
        }
    }
}
