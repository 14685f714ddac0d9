/*
 * Holds one row of a hero-soul-altar table in fourteen typed fields: a bool, integers, floats and
 * four JsonData values. SetField picks the ECsvBase converter that matches each named column's
 * field type. The read-only properties and the string indexer return the values under the same
 * names. SetFieldArray and SetFieldDict have no named cases, so they change nothing.
 */
using System.Collections.Generic;
public class ECsvHeroSoulAltar : ECsvBase
{
    //private data
    private uint m_id;
    /// <summary>
    /// Set through ToBoolean. A row with no isRaidAltar column keeps the default value, false.
    /// </summary>
    private bool m_isRaidAltar;
    private int m_activateLevel;
    private int m_activateGoldCost;
    private int m_activateDiamondCost;
    private int m_altarGradeWhenActivateInDiamond;
    private int m_maxGrade;
    private float m_CDHour;
    private float m_raidPercent;
    private int m_raidMaxCount;
    /// <summary>
    /// The four JsonData fields stay null until their columns arrive. Their properties return the
    /// stored objects themselves, so edits made through them alter this row.
    /// </summary>
    private LitJson.JsonData m_upgradeLevelRequirement;
    private LitJson.JsonData m_upgradeGold;
    private LitJson.JsonData m_expPerHourOrExpMax;
    private LitJson.JsonData m_iconIDPerGrade;

    //accessor    
    public override uint id
    {
        get { return m_id; }
    }
    public bool isRaidAltar
    {
        get { return m_isRaidAltar; }
    }
    public int activateLevel
    {
        get { return m_activateLevel; }
    }
    public int activateGoldCost
    {
        get { return m_activateGoldCost; }
    }
    public int activateDiamondCost
    {
        get { return m_activateDiamondCost; }
    }
    public int altarGradeWhenActivateInDiamond
    {
        get { return m_altarGradeWhenActivateInDiamond; }
    }
    public int maxGrade
    {
        get { return m_maxGrade; }
    }
    public float CDHour
    {
        get { return m_CDHour; }
    }
    public float raidPercent
    {
        get { return m_raidPercent; }
    }
    public int raidMaxCount
    {
        get { return m_raidMaxCount; }
    }
    public LitJson.JsonData upgradeLevelRequirement
    {
        get { return m_upgradeLevelRequirement; }
    }
    public LitJson.JsonData upgradeGold
    {
        get { return m_upgradeGold; }
    }
    public LitJson.JsonData expPerHourOrExpMax
    {
        get { return m_expPerHourOrExpMax; }
    }
    public LitJson.JsonData iconIDPerGrade
    {
        get { return m_iconIDPerGrade; }
    }

    //override function
    public override void SetField(string field, object obj)
    {
    
    // Each column name maps to one field; for example, "CDHour" goes through ToSingle into a float
    // and "maxGrade" goes through ToInt32. Names are matched exactly, so an unknown or differently
    // cased column is skipped.
    switch (field)
        {
        case "id":m_id = ECsvBase.ToUInt32(obj);break;
        case "isRaidAltar":m_isRaidAltar = ECsvBase.ToBoolean(obj);break;
        case "activateLevel":m_activateLevel = ECsvBase.ToInt32(obj);break;
        case "activateGoldCost":m_activateGoldCost = ECsvBase.ToInt32(obj);break;
        case "activateDiamondCost":m_activateDiamondCost = ECsvBase.ToInt32(obj);break;
        case "altarGradeWhenActivateInDiamond":m_altarGradeWhenActivateInDiamond = ECsvBase.ToInt32(obj);break;
        case "maxGrade":m_maxGrade = ECsvBase.ToInt32(obj);break;
        case "CDHour":m_CDHour = ECsvBase.ToSingle(obj);break;
        case "raidPercent":m_raidPercent = ECsvBase.ToSingle(obj);break;
        case "raidMaxCount":m_raidMaxCount = ECsvBase.ToInt32(obj);break;
        // These four columns are kept as JsonData rather than converted into scalar fields, so
        // callers read their contents through the LitJson API.
        case "upgradeLevelRequirement":m_upgradeLevelRequirement = ECsvBase.ToJsonData(obj);break;
        case "upgradeGold":m_upgradeGold = ECsvBase.ToJsonData(obj);break;
        case "expPerHourOrExpMax":m_expPerHourOrExpMax = ECsvBase.ToJsonData(obj);break;
        case "iconIDPerGrade":m_iconIDPerGrade = ECsvBase.ToJsonData(obj);break;

        default:break;
        }
    }
    
    public override void SetFieldArray(string field, List<object> objs)
    {
    
    // No array columns are mapped, so every field name reaches default.
    switch (field)
        {

        default:break;
        }
    }
    
    public override void SetFieldDict(string field, List<object> keys, List<object> values)
    {
    
    // Dictionary columns are likewise ignored for every name.
    switch (field)
        {

        default:break;
        }
    }

    public override ECsvData this[string key]
    {
        get
        {
            // Returns a new ECsvData on each call. For a column not yet set it wraps the default
            // (false, 0 or null). An unknown key returns null.
            switch (key)
            {
        case "id":return new ECsvData(m_id);
        case "isRaidAltar":return new ECsvData(m_isRaidAltar);
        case "activateLevel":return new ECsvData(m_activateLevel);
        case "activateGoldCost":return new ECsvData(m_activateGoldCost);
        case "activateDiamondCost":return new ECsvData(m_activateDiamondCost);
        case "altarGradeWhenActivateInDiamond":return new ECsvData(m_altarGradeWhenActivateInDiamond);
        case "maxGrade":return new ECsvData(m_maxGrade);
        case "CDHour":return new ECsvData(m_CDHour);
        case "raidPercent":return new ECsvData(m_raidPercent);
        case "raidMaxCount":return new ECsvData(m_raidMaxCount);
        case "upgradeLevelRequirement":return new ECsvData(m_upgradeLevelRequirement);
        case "upgradeGold":return new ECsvData(m_upgradeGold);
        case "expPerHourOrExpMax":return new ECsvData(m_expPerHourOrExpMax);
        case "iconIDPerGrade":return new ECsvData(m_iconIDPerGrade);
            default:return null;
            }
        }
    }
}
