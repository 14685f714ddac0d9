/*
 * Stores one row of a goddess-stage table as typed private fields. SetField maps each column name
 * to a field and picks the ECsvBase converter by that field's type: integers, unsigned integers,
 * floats, a JsonData value for expPro and an int array for upstage_pro. The properties and the
 * string indexer expose those values read-only under the same eighteen names. Array and dictionary
 * column calls are accepted but change nothing, because both switches hold only a default case.
 */
using System.Collections.Generic;
public class ECsvGoddessStage : ECsvBase
{
    //private data
    private uint m_id;
    private int m_credit;
    private int m_ml;
    private int m_ml_once;
    /// <summary>
    /// Holds whatever ToJsonData produces for the expPro column and stays null until that column is
    /// set. The property returns this same JsonData object, so edits made through it change this
    /// row.
    /// </summary>
    private LitJson.JsonData m_expPro;
    private int m_key_1;
    private float m_value_1;
    private float m_star_step_1;
    private int m_key_2;
    private float m_value_2;
    private float m_star_step_2;
    private int m_star_exp;
    private uint m_upstage_item;
    private int m_upstage_item_num;
    private uint m_upstage_cost;
    private int m_upstage_value;
    private int m_upstage_once;
    /// <summary>
    /// The upstage_pro getter returns this array itself rather than a copy, so a caller writing
    /// into it changes the stored row.
    /// </summary>
    private int[] m_upstage_pro;

    //accessor    
    public override uint id
    {
        get { return m_id; }
    }
    public int credit
    {
        get { return m_credit; }
    }
    public int ml
    {
        get { return m_ml; }
    }
    public int ml_once
    {
        get { return m_ml_once; }
    }
    public LitJson.JsonData expPro
    {
        get { return m_expPro; }
    }
    public int key_1
    {
        get { return m_key_1; }
    }
    public float value_1
    {
        get { return m_value_1; }
    }
    public float star_step_1
    {
        get { return m_star_step_1; }
    }
    public int key_2
    {
        get { return m_key_2; }
    }
    public float value_2
    {
        get { return m_value_2; }
    }
    public float star_step_2
    {
        get { return m_star_step_2; }
    }
    public int star_exp
    {
        get { return m_star_exp; }
    }
    public uint upstage_item
    {
        get { return m_upstage_item; }
    }
    public int upstage_item_num
    {
        get { return m_upstage_item_num; }
    }
    public uint upstage_cost
    {
        get { return m_upstage_cost; }
    }
    public int upstage_value
    {
        get { return m_upstage_value; }
    }
    public int upstage_once
    {
        get { return m_upstage_once; }
    }
    public int[] upstage_pro
    {
        get { return m_upstage_pro; }
    }

    //override function
    public override void SetField(string field, object obj)
    {
    
    // Each case converts obj with the helper that matches the field's declared type. For example,
    // "value_1" goes through ToSingle into a float, while "key_1" goes through ToInt32 into an
    // int. Any change to a converter here must still match the field type. Unknown names are
    // ignored.
    switch (field)
        {
        case "id":m_id = ECsvBase.ToUInt32(obj);break;
        case "credit":m_credit = ECsvBase.ToInt32(obj);break;
        case "ml":m_ml = ECsvBase.ToInt32(obj);break;
        case "ml_once":m_ml_once = ECsvBase.ToInt32(obj);break;
        case "expPro":m_expPro = ECsvBase.ToJsonData(obj);break;
        case "key_1":m_key_1 = ECsvBase.ToInt32(obj);break;
        case "value_1":m_value_1 = ECsvBase.ToSingle(obj);break;
        case "star_step_1":m_star_step_1 = ECsvBase.ToSingle(obj);break;
        case "key_2":m_key_2 = ECsvBase.ToInt32(obj);break;
        case "value_2":m_value_2 = ECsvBase.ToSingle(obj);break;
        case "star_step_2":m_star_step_2 = ECsvBase.ToSingle(obj);break;
        case "star_exp":m_star_exp = ECsvBase.ToInt32(obj);break;
        case "upstage_item":m_upstage_item = ECsvBase.ToUInt32(obj);break;
        case "upstage_item_num":m_upstage_item_num = ECsvBase.ToInt32(obj);break;
        case "upstage_cost":m_upstage_cost = ECsvBase.ToUInt32(obj);break;
        case "upstage_value":m_upstage_value = ECsvBase.ToInt32(obj);break;
        case "upstage_once":m_upstage_once = ECsvBase.ToInt32(obj);break;
        case "upstage_pro":m_upstage_pro = ECsvBase.ToArray_Int32(obj);break;

        default:break;
        }
    }
    
    public override void SetFieldArray(string field, List<object> objs)
    {
    
    // No array-valued columns are mapped, so every call falls through to default and the row stays
    // as it was.
    switch (field)
        {

        default:break;
        }
    }
    
    public override void SetFieldDict(string field, List<object> keys, List<object> values)
    {
    
    // Dictionary-valued columns are likewise ignored for every field name.
    switch (field)
        {

        default:break;
        }
    }

    public override ECsvData this[string key]
    {
        get
        {
            // Returns a fresh ECsvData for each lookup. For a column that was never set it wraps
            // the field's default, such as 0 for ml or null for expPro. An unknown key gives null.
            switch (key)
            {
        case "id":return new ECsvData(m_id);
        case "credit":return new ECsvData(m_credit);
        case "ml":return new ECsvData(m_ml);
        case "ml_once":return new ECsvData(m_ml_once);
        case "expPro":return new ECsvData(m_expPro);
        case "key_1":return new ECsvData(m_key_1);
        case "value_1":return new ECsvData(m_value_1);
        case "star_step_1":return new ECsvData(m_star_step_1);
        case "key_2":return new ECsvData(m_key_2);
        case "value_2":return new ECsvData(m_value_2);
        case "star_step_2":return new ECsvData(m_star_step_2);
        case "star_exp":return new ECsvData(m_star_exp);
        case "upstage_item":return new ECsvData(m_upstage_item);
        case "upstage_item_num":return new ECsvData(m_upstage_item_num);
        case "upstage_cost":return new ECsvData(m_upstage_cost);
        case "upstage_value":return new ECsvData(m_upstage_value);
        case "upstage_once":return new ECsvData(m_upstage_once);
        case "upstage_pro":return new ECsvData(m_upstage_pro);
            default:return null;
            }
        }
    }
}
