/*
 * Holds one row of a hero-soul-stage table in nineteen fields: an id, a scene, four numbered
 * groups of soul, pos and lv, plus gold, item, itemamount, box and name. SetField converts each
 * named column into its field through an ECsvBase helper. The read-only properties and the string
 * indexer return the values under the same names. SetFieldArray and SetFieldDict have only a
 * default case, so they leave the row as it was.
 */
using System.Collections.Generic;
public class ECsvHerosoulStage : ECsvBase
{
    //private data
    private uint m_id;
    private uint m_scene;
    private uint m_soul1;
    /// <summary>
    /// The pos arrays and itemamount are null until their columns are set. Their properties hand
    /// out the stored arrays, not copies, so writes through them change this row.
    /// </summary>
    private uint[] m_pos1;
    private uint m_lv1;
    private uint m_soul2;
    private uint[] m_pos2;
    private uint m_lv2;
    private uint m_soul3;
    private uint[] m_pos3;
    private uint m_lv3;
    private uint m_soul4;
    private uint[] m_pos4;
    private uint m_lv4;
    private uint m_gold;
    private uint m_item;
    private uint[] m_itemamount;
    private uint m_box;
    private string m_name;

    //accessor    
    public override uint id
    {
        get { return m_id; }
    }
    public uint scene
    {
        get { return m_scene; }
    }
    public uint soul1
    {
        get { return m_soul1; }
    }
    public uint[] pos1
    {
        get { return m_pos1; }
    }
    public uint lv1
    {
        get { return m_lv1; }
    }
    public uint soul2
    {
        get { return m_soul2; }
    }
    public uint[] pos2
    {
        get { return m_pos2; }
    }
    public uint lv2
    {
        get { return m_lv2; }
    }
    public uint soul3
    {
        get { return m_soul3; }
    }
    public uint[] pos3
    {
        get { return m_pos3; }
    }
    public uint lv3
    {
        get { return m_lv3; }
    }
    public uint soul4
    {
        get { return m_soul4; }
    }
    public uint[] pos4
    {
        get { return m_pos4; }
    }
    public uint lv4
    {
        get { return m_lv4; }
    }
    public uint gold
    {
        get { return m_gold; }
    }
    public uint item
    {
        get { return m_item; }
    }
    public uint[] itemamount
    {
        get { return m_itemamount; }
    }
    public uint box
    {
        get { return m_box; }
    }
    public string name
    {
        get { return m_name; }
    }

    //override function
    public override void SetField(string field, object obj)
    {
    
    // The numbered groups follow one pattern: soulN and lvN use ToUInt32 and posN uses
    // ToArray_UInt32, so "pos3" fills m_pos3. A new column needs its field, a property, a case
    // here and a matching case in the indexer. Without the case here its value is silently dropped
    // on load, and without the indexer case it cannot be read by name.
    switch (field)
        {
        case "id":m_id = ECsvBase.ToUInt32(obj);break;
        case "scene":m_scene = ECsvBase.ToUInt32(obj);break;
        case "soul1":m_soul1 = ECsvBase.ToUInt32(obj);break;
        case "pos1":m_pos1 = ECsvBase.ToArray_UInt32(obj);break;
        case "lv1":m_lv1 = ECsvBase.ToUInt32(obj);break;
        case "soul2":m_soul2 = ECsvBase.ToUInt32(obj);break;
        case "pos2":m_pos2 = ECsvBase.ToArray_UInt32(obj);break;
        case "lv2":m_lv2 = ECsvBase.ToUInt32(obj);break;
        case "soul3":m_soul3 = ECsvBase.ToUInt32(obj);break;
        case "pos3":m_pos3 = ECsvBase.ToArray_UInt32(obj);break;
        case "lv3":m_lv3 = ECsvBase.ToUInt32(obj);break;
        case "soul4":m_soul4 = ECsvBase.ToUInt32(obj);break;
        case "pos4":m_pos4 = ECsvBase.ToArray_UInt32(obj);break;
        case "lv4":m_lv4 = ECsvBase.ToUInt32(obj);break;
        case "gold":m_gold = ECsvBase.ToUInt32(obj);break;
        case "item":m_item = ECsvBase.ToUInt32(obj);break;
        case "itemamount":m_itemamount = ECsvBase.ToArray_UInt32(obj);break;
        case "box":m_box = ECsvBase.ToUInt32(obj);break;
        case "name":m_name = ECsvBase.ToString(obj);break;

        default:break;
        }
    }
    
    public override void SetFieldArray(string field, List<object> objs)
    {
    
    // No column is treated as array-valued here, so every call reaches default.
    switch (field)
        {

        default:break;
        }
    }
    
    public override void SetFieldDict(string field, List<object> keys, List<object> values)
    {
    
    switch (field)
        {

        default:break;
        }
    }

    public override ECsvData this[string key]
    {
        get
        {
            // Looks up the exact name and wraps the current value in a new ECsvData. Unset numeric
            // fields give 0, unset arrays and name wrap null, and an unknown key returns null.
            switch (key)
            {
        case "id":return new ECsvData(m_id);
        case "scene":return new ECsvData(m_scene);
        case "soul1":return new ECsvData(m_soul1);
        case "pos1":return new ECsvData(m_pos1);
        case "lv1":return new ECsvData(m_lv1);
        case "soul2":return new ECsvData(m_soul2);
        case "pos2":return new ECsvData(m_pos2);
        case "lv2":return new ECsvData(m_lv2);
        case "soul3":return new ECsvData(m_soul3);
        case "pos3":return new ECsvData(m_pos3);
        case "lv3":return new ECsvData(m_lv3);
        case "soul4":return new ECsvData(m_soul4);
        case "pos4":return new ECsvData(m_pos4);
        case "lv4":return new ECsvData(m_lv4);
        case "gold":return new ECsvData(m_gold);
        case "item":return new ECsvData(m_item);
        case "itemamount":return new ECsvData(m_itemamount);
        case "box":return new ECsvData(m_box);
        case "name":return new ECsvData(m_name);
            default:return null;
            }
        }
    }
}
