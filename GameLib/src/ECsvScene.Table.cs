/// <summary>
/// Holds one Scene row. SetField converts each named column with an ECsvBase helper, including two
/// enum columns through ToEnum and one Vector3 array, and stores it. The indexer returns the stored
/// value in a fresh ECsvData, or null for an unknown key, and the read-only properties expose the
/// same fields. Column names are matched exactly, so a source column named differently is silently
/// dropped and its field keeps its default.
/// </summary>
public class ECsvScene : ECsvBase
{
    private uint m_id;
    public override uint id { get { return m_id; } }
    private string m_name;
    public string name { get { return m_name; } }
    private uint m_downloadLevel;
    public uint downloadLevel { get { return m_downloadLevel; } }
    /// <summary>
    /// level_limit is uint here but int in ECsvNpc, so code that moves values between the two needs
    /// an explicit conversion.
    /// </summary>
    private uint m_level_limit;
    public uint level_limit { get { return m_level_limit; } }
    /// <summary>
    /// type and stage_color are enums filled through ToEnum with their own enum types. Before
    /// SetField runs they hold the enum's zero value, which need not be a named member.
    /// </summary>
    private ESceneType m_type;
    public ESceneType type { get { return m_type; } }
    private uint m_enter_id;
    public uint enter_id { get { return m_enter_id; } }
    private uint m_next_scene;
    public uint next_scene { get { return m_next_scene; } }
    private uint m_stage_no;
    public uint stage_no { get { return m_stage_no; } }
    private EStageColor m_stage_color;
    public EStageColor stage_color { get { return m_stage_color; } }
    private int m_icon;
    public int icon { get { return m_icon; } }
    /// <summary>
    /// width and height are signed ints stored as converted; this class does not require them to be
    /// positive.
    /// </summary>
    private int m_width;
    public int width { get { return m_width; } }
    private int m_height;
    public int height { get { return m_height; } }
    private uint m_fId;
    public uint fId { get { return m_fId; } }
    private string m_resource;
    public string resource { get { return m_resource; } }
    private uint m_music;
    public uint music { get { return m_music; } }
    /// <summary>
    /// born is the one array column in this row. Its getter hands back the stored array itself, and
    /// the field stays null unless a "born" column arrives.
    /// </summary>
    private UnityEngine.Vector3[] m_born;
    public UnityEngine.Vector3[] born { get { return m_born; } }
    /// <summary>
    /// resource and world_resources are both kept as raw strings via ToString.
    /// </summary>
    private string m_world_resources;
    public string world_resources { get { return m_world_resources; } }
    private int m_loading_bg;
    public int loading_bg { get { return m_loading_bg; } }
    private int m_min_map;
    public int min_map { get { return m_min_map; } }
    /// <summary>
    /// Any column name not among these cases falls through with no effect, and a repeated name
    /// overwrites the earlier value.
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
            case "name":
            {
                m_name = ToString(obj);
            }
            break;
            case "downloadLevel":
            {
                m_downloadLevel = ToUInt32(obj);
            }
            break;
            case "level_limit":
            {
                m_level_limit = ToUInt32(obj);
            }
            break;
            case "type":
            {
                m_type = ToEnum<ESceneType>(obj);
            }
            break;
            case "enter_id":
            {
                m_enter_id = ToUInt32(obj);
            }
            break;
            case "next_scene":
            {
                m_next_scene = ToUInt32(obj);
            }
            break;
            case "stage_no":
            {
                m_stage_no = ToUInt32(obj);
            }
            break;
            case "stage_color":
            {
                // Converted with the EStageColor type argument, which is separate from the
                // ESceneType used for the type column above.
                m_stage_color = ToEnum<EStageColor>(obj);
            }
            break;
            case "icon":
            {
                m_icon = ToInt32(obj);
            }
            break;
            case "width":
            {
                m_width = ToInt32(obj);
            }
            break;
            case "height":
            {
                m_height = ToInt32(obj);
            }
            break;
            case "fId":
            {
                m_fId = ToUInt32(obj);
            }
            break;
            case "resource":
            {
                m_resource = ToString(obj);
            }
            break;
            case "music":
            {
                m_music = ToUInt32(obj);
            }
            break;
            case "born":
            {
                // ToArray_Vector3 produces the whole array in one call, so a later "born" column
                // replaces the array rather than adding to it.
                m_born = ToArray_Vector3(obj);
            }
            break;
            case "world_resources":
            {
                m_world_resources = ToString(obj);
            }
            break;
            case "loading_bg":
            {
                m_loading_bg = ToInt32(obj);
            }
            break;
            case "min_map":
            {
                m_min_map = ToInt32(obj);
            }
            break;
        }
    }
    /// <summary>
    /// Mirrors the SetField cases key for key, so adding a column means adding a case to both
    /// switches.
    /// </summary>
    public override ECsvData this[string key]
    {
        get
        {
            switch(key)
            {
                case "id":
                    return new ECsvData(m_id);
                case "name":
                    return new ECsvData(m_name);
                case "downloadLevel":
                    return new ECsvData(m_downloadLevel);
                case "level_limit":
                    return new ECsvData(m_level_limit);
                case "type":
                    return new ECsvData(m_type);
                case "enter_id":
                    return new ECsvData(m_enter_id);
                case "next_scene":
                    return new ECsvData(m_next_scene);
                case "stage_no":
                    return new ECsvData(m_stage_no);
                case "stage_color":
                    return new ECsvData(m_stage_color);
                case "icon":
                    return new ECsvData(m_icon);
                case "width":
                    return new ECsvData(m_width);
                case "height":
                    return new ECsvData(m_height);
                case "fId":
                    return new ECsvData(m_fId);
                case "resource":
                    return new ECsvData(m_resource);
                case "music":
                    return new ECsvData(m_music);
                case "born":
                    return new ECsvData(m_born);
                case "world_resources":
                    return new ECsvData(m_world_resources);
                case "loading_bg":
                    return new ECsvData(m_loading_bg);
                case "min_map":
                    return new ECsvData(m_min_map);
                default:
                    // Returns null, not an exception, for an unknown key.
                    return null;
            }
        }
    }
}
