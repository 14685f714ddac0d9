/// <summary>
/// Holds one NPC table row as read-only typed values. SetField receives each column by name,
/// converts the raw object with an ECsvBase helper and stores it, and the string indexer later
/// wraps the stored value in a new ECsvData so it can be read by name. The typed properties and the
/// indexer read the same private fields, so the two views agree once loading is done. Only SetField
/// writes the fields. A column that is never passed keeps its default: 0, false, null or a zero
/// vector.
/// </summary>
public class ECsvNpc : ECsvBase
{
    private uint m_id;
    /// <summary>
    /// Overrides the base class's id property, so code that holds only an ECsvBase reference still
    /// reads this row's converted id.
    /// </summary>
    public override uint id { get { return m_id; } }
    private ENpcType m_type;
    public ENpcType type { get { return m_type; } }
    private int m_level_limit;
    public int level_limit { get { return m_level_limit; } }
    private string m_name;
    public string name { get { return m_name; } }
    private int m_scene_id;
    public int scene_id { get { return m_scene_id; } }
    /// <summary>
    /// The story getter hands out this same array, not a copy, so a caller that writes into its
    /// elements changes the row for every later reader. It stays null until a "story" column is
    /// set.
    /// </summary>
    private int[] m_story;
    public int[] story { get { return m_story; } }
    /// <summary>
    /// bornPos and bornRot are Vector3 structs, so their getters return copies, and editing the
    /// result leaves the row unchanged.
    /// </summary>
    private UnityEngine.Vector3 m_bornPos;
    public UnityEngine.Vector3 bornPos { get { return m_bornPos; } }
    private UnityEngine.Vector3 m_bornRot;
    public UnityEngine.Vector3 bornRot { get { return m_bornRot; } }
    private uint m_asset;
    public uint asset { get { return m_asset; } }
    private int m_icon;
    public int icon { get { return m_icon; } }
    /// <summary>
    /// Converted with ToBoolean, and false for a row that never supplies this column.
    /// </summary>
    private bool m_start_load;
    public bool start_load { get { return m_start_load; } }
    private int m_showAfterTask;
    public int showAfterTask { get { return m_showAfterTask; } }
    private int m_showBeforeTask;
    public int showBeforeTask { get { return m_showBeforeTask; } }
    private uint m_endRow;
    public uint endRow { get { return m_endRow; } }
    /// <summary>
    /// Matching is exact and case-sensitive. A name with no case, such as "Name" or "level", falls
    /// through the switch and is dropped without error. Passing the same field twice keeps the last
    /// converted value.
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
            case "type":
            {
                m_type = ToEnum<ENpcType>(obj);
            }
            break;
            case "level_limit":
            {
                m_level_limit = ToInt32(obj);
            }
            break;
            case "name":
            {
                m_name = ToString(obj);
            }
            break;
            case "scene_id":
            {
                m_scene_id = ToInt32(obj);
            }
            break;
            case "story":
            {
                m_story = ToArray_Int32(obj);
            }
            break;
            case "bornPos":
            {
                m_bornPos = ToVector3(obj);
            }
            break;
            case "bornRot":
            {
                m_bornRot = ToVector3(obj);
            }
            break;
            case "asset":
            {
                m_asset = ToUInt32(obj);
            }
            break;
            case "icon":
            {
                m_icon = ToInt32(obj);
            }
            break;
            case "start_load":
            {
                m_start_load = ToBoolean(obj);
            }
            break;
            case "showAfterTask":
            {
                m_showAfterTask = ToInt32(obj);
            }
            break;
            case "showBeforeTask":
            {
                m_showBeforeTask = ToInt32(obj);
            }
            break;
            case "endRow":
            {
                m_endRow = ToUInt32(obj);
            }
            break;
        }
    }
    /// <summary>
    /// Accepts the same keys as SetField, so this["scene_id"] after SetField("scene_id", obj) wraps
    /// the converted int. Each matched read builds a new ECsvData.
    /// </summary>
    public override ECsvData this[string key]
    {
        get
        {
            switch(key)
            {
                case "id":
                    return new ECsvData(m_id);
                case "type":
                    return new ECsvData(m_type);
                case "level_limit":
                    return new ECsvData(m_level_limit);
                case "name":
                    return new ECsvData(m_name);
                case "scene_id":
                    return new ECsvData(m_scene_id);
                case "story":
                    return new ECsvData(m_story);
                case "bornPos":
                    return new ECsvData(m_bornPos);
                case "bornRot":
                    return new ECsvData(m_bornRot);
                case "asset":
                    return new ECsvData(m_asset);
                case "icon":
                    return new ECsvData(m_icon);
                case "start_load":
                    return new ECsvData(m_start_load);
                case "showAfterTask":
                    return new ECsvData(m_showAfterTask);
                case "showBeforeTask":
                    return new ECsvData(m_showBeforeTask);
                case "endRow":
                    return new ECsvData(m_endRow);
                default:
                    // Unknown or misspelled keys yield null, so callers must check the result
                    // before using it.
                    return null;
            }
        }
    }
}
