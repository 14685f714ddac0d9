/*
 * Holds one talent-level row: its level, the requirements on character level, spirit points and
 * another talent, an item cost, and the attribute bonus it grants. SetField receives columns one
 * at a time and converts them into the private fields through the ECsvBase helpers. The read-only
 * properties and the string indexer read those fields back. Fields whose column never arrives keep
 * 0 or null.
 */
using UnityEngine;


/// <summary>
/// 天赋数据csv对象
/// </summary>
public class ECsvTalentLv : ECsvBase
{
    private uint m_id; //!< 编号
    private string m_title; //!< 名字
    private int m_level; //!< 等级
    private int m_needLv; //!< 需要人物至少这么高等级
    private int m_needSpirit; //!< 需要的人物精粹点数
    /// <summary>
    /// needSkillId is a signed int while id is unsigned, so comparing one against the other needs
    /// an explicit conversion.
    /// </summary>
    private int m_needSkillId; //!< 被依赖天赋编号，相当于需要某个技能至少这么高等级
    private int m_needSkillLv; //!< 被依赖天赋的等级
    /// <summary>
    /// Item cost is two separate columns. needItemNum is read as-is, with no check that it is
    /// positive when needItemId is set.
    /// </summary>
    private int m_needItemId; //!< 需要消耗的物品编号，0代表不需要消耗
    private int m_needItemNum; //!< 消耗物品的数量
    private int m_addAttr; //!< 作用属性编号
    private int m_addAttrVal; //!< 属性加成数值
    private string m_desc; //!< 天赋属性加成说明

    //!< 编号
    public override uint id { get { return m_id; } }
    public string title { get { return m_title; } } //!< 名字
    public int level { get { return m_level; } } //!< 等级
    public int needLv { get { return m_needLv; } } //!< 需要人物至少这么高等级
    public int needSpirit { get { return m_needSpirit; } } //!< 需要的人物精粹点数
    public int needSkillId { get { return m_needSkillId; } } //!< 被依赖天赋编号，相当于需要某个技能至少这么高等级
    public int needSkillLv { get { return m_needSkillLv; } } //!< 被依赖天赋的等级
    public int needItemId { get { return m_needItemId; } } //!< 需要消耗的物品编号，0代表不需要消耗
    public int needItemNum { get { return m_needItemNum; } } //!< 消耗物品的数量
    public int addAttr { get { return m_addAttr; } } //!< 作用属性编号
    public int addAttrVal { get { return m_addAttrVal; } } //!< 属性加成数值
    public string desc { get { return m_desc; } }//!< 天赋属性加成说明

    /// <summary>
    /// 更具字段赋值
    /// </summary>
    public override void SetField(string field, object obj)
    {
        // Unmatched column names fall through silently. A misspelled header leaves its field at 0
        // or null and does not fail the load.
        switch (field)
        {
            case "id": m_id = ECsvBase.ToUInt32(obj); break;
            case "title": m_title = ECsvBase.ToString(obj); break;
            case "level": m_level = ECsvBase.ToInt32(obj); break;
            case "needLv": m_needLv = ECsvBase.ToInt32(obj); break;
            case "needSpirit": m_needSpirit = ECsvBase.ToInt32(obj); break;
            case "needSkillId": m_needSkillId = ECsvBase.ToInt32(obj); break;
            case "needSkillLv": m_needSkillLv = ECsvBase.ToInt32(obj); break;
            case "needItemId": m_needItemId = ECsvBase.ToInt32(obj); break;
            case "needItemNum": m_needItemNum = ECsvBase.ToInt32(obj); break;
            case "addAttr": m_addAttr = ECsvBase.ToInt32(obj); break;
            case "addAttrVal": m_addAttrVal = ECsvBase.ToInt32(obj); break;
            case "desc": m_desc = ECsvBase.ToString(obj); break;
        }
    }

    public override ECsvData this[string key]
    {
        get
        {
            // Each known key returns a new ECsvData wrapping the field's current value. Keys
            // outside this list, including differently cased ones, return null, so callers must
            // check for null.
            switch(key)
            {
                case "id":          return new ECsvData(m_id);
                case "title":       return new ECsvData(m_title);
                case "level":       return new ECsvData(m_level);
                case "needLv":      return new ECsvData(m_needLv);
                case "needSpirit":  return new ECsvData(m_needSpirit);
                case "needSkillId": return new ECsvData(m_needSkillId);
                case "needSkillLv": return new ECsvData(m_needSkillLv);
                case "needItemId":  return new ECsvData(m_needItemId);
                case "needItemNum": return new ECsvData(m_needItemNum);
                case "addAttr":     return new ECsvData(m_addAttr);
                case "addAttrVal":  return new ECsvData(m_addAttrVal);
                case "desc":  return new ECsvData(m_desc);

                default: return null;
            }
        }
    }
}
