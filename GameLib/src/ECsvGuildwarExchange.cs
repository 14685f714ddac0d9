/*
 * Holds one four-column row in which every value is an unsigned integer. SetField converts each
 * named column with ToUInt32 into its field, and the properties and string indexer read the values
 * back by the same names. Array and dictionary column calls match no name and leave the row
 * unchanged.
 */
using System.Collections.Generic;
public class ECsvGuildwarExchange : ECsvBase
{
    //private data
    private uint m_id;
    private uint m_itemid;
    private uint m_count;
    private uint m_point;

    //accessor    
    public override uint id
    {
        get { return m_id; }
    }
    public uint itemid
    {
        get { return m_itemid; }
    }
    public uint count
    {
        get { return m_count; }
    }
    public uint point
    {
        get { return m_point; }
    }

    //override function
    public override void SetField(string field, object obj)
    {
    
    // A column name other than id, itemid, count or point is ignored. A column set twice keeps its
    // later value.
    switch (field)
        {
        case "id":m_id = ECsvBase.ToUInt32(obj);break;
        case "itemid":m_itemid = ECsvBase.ToUInt32(obj);break;
        case "count":m_count = ECsvBase.ToUInt32(obj);break;
        case "point":m_point = ECsvBase.ToUInt32(obj);break;

        default:break;
        }
    }
    
    public override void SetFieldArray(string field, List<object> objs)
    {
    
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
            // Unknown keys return null, and unset columns are wrapped as 0.
            switch (key)
            {
        case "id":return new ECsvData(m_id);
        case "itemid":return new ECsvData(m_itemid);
        case "count":return new ECsvData(m_count);
        case "point":return new ECsvData(m_point);
            default:return null;
            }
        }
    }
}
