/// <summary>
/// Holds one RoadLine row, largely lists of ids. SetField converts each named column with an
/// ECsvBase helper (string arrays, uint arrays, ints or a Vector3) and stores it, and the indexer
/// reads the same fields back inside a new ECsvData. The getters are read-only, but the array
/// getters return the stored arrays themselves. Columns that are never set stay at their defaults,
/// so their array fields remain null.
/// </summary>
public class ECsvRoadLine : ECsvBase
{
    private uint m_id;
    public override uint id { get { return m_id; } }
    /// <summary>
    /// The four id lists declared here are string arrays, while spawn_ids and story_spawn_ids are
    /// uint arrays, so values from one group can't be compared with the other without conversion.
    /// </summary>
    private string[] m_init_open_ids;
    public string[] init_open_ids { get { return m_init_open_ids; } }
    /// <summary>
    /// The field and column name is spelled "tigger_enter_id". SetField and the indexer match
    /// exactly that spelling, so a column named any other way is ignored.
    /// </summary>
    private string[] m_tigger_enter_id;
    public string[] tigger_enter_id { get { return m_tigger_enter_id; } }
    private string[] m_enter_close_ids;
    public string[] enter_close_ids { get { return m_enter_close_ids; } }
    private string[] m_finish_open_ids;
    public string[] finish_open_ids { get { return m_finish_open_ids; } }
    private int m_ready_time;
    public int ready_time { get { return m_ready_time; } }
    private int m_spawn_interval;
    public int spawn_interval { get { return m_spawn_interval; } }
    private UnityEngine.Vector3 m_pos;
    public UnityEngine.Vector3 pos { get { return m_pos; } }
    /// <summary>
    /// Callers receive this same array, so writing to an element alters the row for every later
    /// lookup.
    /// </summary>
    private uint[] m_spawn_ids;
    public uint[] spawn_ids { get { return m_spawn_ids; } }
    private uint[] m_story_spawn_ids;
    public uint[] story_spawn_ids { get { return m_story_spawn_ids; } }
    private uint m_next_zone;
    public uint next_zone { get { return m_next_zone; } }
    /// <summary>
    /// Also matched only under this exact spelling, "movieTriger".
    /// </summary>
    private int m_movieTriger;
    public int movieTriger { get { return m_movieTriger; } }
    /// <summary>
    /// Each name maps to one field. Repeating a name overwrites the earlier value, and unknown
    /// names are skipped silently.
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
            case "init_open_ids":
            {
                m_init_open_ids = ToArray_String(obj);
            }
            break;
            case "tigger_enter_id":
            {
                m_tigger_enter_id = ToArray_String(obj);
            }
            break;
            case "enter_close_ids":
            {
                m_enter_close_ids = ToArray_String(obj);
            }
            break;
            case "finish_open_ids":
            {
                m_finish_open_ids = ToArray_String(obj);
            }
            break;
            case "ready_time":
            {
                m_ready_time = ToInt32(obj);
            }
            break;
            case "spawn_interval":
            {
                m_spawn_interval = ToInt32(obj);
            }
            break;
            case "pos":
            {
                // ToVector3 fills the whole struct from one column value; there are no separate
                // coordinate columns.
                m_pos = ToVector3(obj);
            }
            break;
            case "spawn_ids":
            {
                m_spawn_ids = ToArray_UInt32(obj);
            }
            break;
            case "story_spawn_ids":
            {
                m_story_spawn_ids = ToArray_UInt32(obj);
            }
            break;
            case "next_zone":
            {
                m_next_zone = ToUInt32(obj);
            }
            break;
            case "movieTriger":
            {
                m_movieTriger = ToInt32(obj);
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
                case "init_open_ids":
                    return new ECsvData(m_init_open_ids);
                case "tigger_enter_id":
                    return new ECsvData(m_tigger_enter_id);
                case "enter_close_ids":
                    return new ECsvData(m_enter_close_ids);
                case "finish_open_ids":
                    return new ECsvData(m_finish_open_ids);
                case "ready_time":
                    return new ECsvData(m_ready_time);
                case "spawn_interval":
                    return new ECsvData(m_spawn_interval);
                case "pos":
                    return new ECsvData(m_pos);
                case "spawn_ids":
                    return new ECsvData(m_spawn_ids);
                case "story_spawn_ids":
                    return new ECsvData(m_story_spawn_ids);
                case "next_zone":
                    return new ECsvData(m_next_zone);
                case "movieTriger":
                    return new ECsvData(m_movieTriger);
                default:
                    // Keys are matched exactly as in SetField; anything else returns null.
                    return null;
            }
        }
    }
}
