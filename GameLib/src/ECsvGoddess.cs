/*
 * Holds one row of a goddess table. SetField receives each column by name, converts the raw value
 * with an ECsvBase helper and stores it in a private field. The read-only properties and the
 * string indexer read those fields back. SetField and the indexer accept the same seven names, so
 * a value stored under a name is read back under that name. SetFieldArray and SetFieldDict match
 * no names and leave the row unchanged.
 */
using System.Collections.Generic;
public class ECsvGoddess : ECsvBase
{
    //private data
    private uint m_id;
    private string m_name;
    private int m_icon;
    private int m_model;
    private int m_friend;
    private int m_gift_diamond;
    private int m_goodmen_diamond;

    //accessor    
    public override uint id
    {
        get { return m_id; }
    }
    public string name
    {
        get { return m_name; }
    }
    public int icon
    {
        get { return m_icon; }
    }
    public int model
    {
        get { return m_model; }
    }
    public int friend
    {
        get { return m_friend; }
    }
    public int gift_diamond
    {
        get { return m_gift_diamond; }
    }
    public int goodmen_diamond
    {
        get { return m_goodmen_diamond; }
    }

    //override function
    public override void SetField(string field, object obj)
    {
    
    // Matching is exact and case-sensitive. An unknown column name falls to default and is dropped
    // without error. Setting the same name twice keeps the later value.
    switch (field)
        {
        case "id":m_id = ECsvBase.ToUInt32(obj);break;
        case "name":m_name = ECsvBase.ToString(obj);break;
        case "icon":m_icon = ECsvBase.ToInt32(obj);break;
        case "model":m_model = ECsvBase.ToInt32(obj);break;
        case "friend":m_friend = ECsvBase.ToInt32(obj);break;
        case "gift_diamond":m_gift_diamond = ECsvBase.ToInt32(obj);break;
        case "goodmen_diamond":m_goodmen_diamond = ECsvBase.ToInt32(obj);break;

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
            // Each call builds a new ECsvData around the current field value. A key outside the
            // seven names returns null, so callers must check the result before using it.
            switch (key)
            {
        case "id":return new ECsvData(m_id);
        case "name":return new ECsvData(m_name);
        case "icon":return new ECsvData(m_icon);
        case "model":return new ECsvData(m_model);
        case "friend":return new ECsvData(m_friend);
        case "gift_diamond":return new ECsvData(m_gift_diamond);
        case "goodmen_diamond":return new ECsvData(m_goodmen_diamond);
            default:return null;
            }
        }
    }
}
