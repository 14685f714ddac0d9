/// <summary>
/// Holds one RoleAttr row: a name, a few integer columns, then a run of stat columns where each
/// base value X is paired with an X_step value (all floats except hpmax), and finally two integer
/// ids. SetField converts each named column with the matching ECsvBase helper and stores it. The
/// string indexer returns the same fields wrapped in a new ECsvData, so a column written as
/// SetField("crit", obj) reads back as this["crit"]. Both paths share the private fields and
/// nothing else writes them, so the row stays fixed once loading ends.
/// </summary>
public class ECsvRoleAttr : ECsvBase
{
    private uint m_id;
    public override uint id { get { return m_id; } }
    private string m_name;
    public string name { get { return m_name; } }
    /// <summary>
    /// star is an int, and since the switch has no default case, a row that never supplies it keeps
    /// 0.
    /// </summary>
    private int m_star;
    public int star { get { return m_star; } }
    /// <summary>
    /// The column is "Lvl_limit" with a capital L. SetField("level_limit", obj), which works on
    /// ECsvNpc, is ignored here, and this["level_limit"] returns null.
    /// </summary>
    private int m_Lvl_limit;
    public int Lvl_limit { get { return m_Lvl_limit; } }
    /// <summary>
    /// skill and skill1 are separate int columns, each set and read under its own name.
    /// </summary>
    private int m_skill;
    public int skill { get { return m_skill; } }
    private int m_skill1;
    public int skill1 { get { return m_skill1; } }
    private int m_merge_exp;
    public int merge_exp { get { return m_merge_exp; } }
    /// <summary>
    /// hpmax is the only base stat read with ToInt32. Its hpmax_step partner and every other stat
    /// column use ToSingle, so the property types differ (int versus float).
    /// </summary>
    private int m_hpmax;
    public int hpmax { get { return m_hpmax; } }
    /// <summary>
    /// From here to darkdef_step every field is a float. Each base column has a partner named with
    /// "_step" added, and each of the two has its own SetField case and indexer key.
    /// </summary>
    private float m_hpmax_step;
    public float hpmax_step { get { return m_hpmax_step; } }
    private float m_mpmax;
    public float mpmax { get { return m_mpmax; } }
    private float m_mpmax_step;
    public float mpmax_step { get { return m_mpmax_step; } }
    private float m_spmax;
    public float spmax { get { return m_spmax; } }
    private float m_spmax_step;
    public float spmax_step { get { return m_spmax_step; } }
    private float m_patk;
    public float patk { get { return m_patk; } }
    private float m_patk_step;
    public float patk_step { get { return m_patk_step; } }
    private float m_pdef;
    public float pdef { get { return m_pdef; } }
    private float m_pdef_step;
    public float pdef_step { get { return m_pdef_step; } }
    private float m_matk;
    public float matk { get { return m_matk; } }
    private float m_matk_step;
    public float matk_step { get { return m_matk_step; } }
    private float m_mdef;
    public float mdef { get { return m_mdef; } }
    private float m_mdef_step;
    public float mdef_step { get { return m_mdef_step; } }
    /// <summary>
    /// crit, parry, hit and dodge are plain floats like the rest; this class applies no range to
    /// them and keeps whatever ToSingle returns.
    /// </summary>
    private float m_crit;
    public float crit { get { return m_crit; } }
    private float m_crit_step;
    public float crit_step { get { return m_crit_step; } }
    private float m_parry;
    public float parry { get { return m_parry; } }
    private float m_parry_step;
    public float parry_step { get { return m_parry_step; } }
    private float m_weakdef;
    public float weakdef { get { return m_weakdef; } }
    private float m_weakdef_step;
    public float weakdef_step { get { return m_weakdef_step; } }
    private float m_weakatk;
    public float weakatk { get { return m_weakatk; } }
    private float m_weakatk_step;
    public float weakatk_step { get { return m_weakatk_step; } }
    private float m_hit;
    public float hit { get { return m_hit; } }
    private float m_hit_step;
    public float hit_step { get { return m_hit_step; } }
    private float m_dodge;
    public float dodge { get { return m_dodge; } }
    private float m_dodge_step;
    public float dodge_step { get { return m_dodge_step; } }
    /// <summary>
    /// The nature, holy and dark columns each come as an atk/def pair, and each of those has its
    /// own _step column, giving four columns per group.
    /// </summary>
    private float m_natureatk;
    public float natureatk { get { return m_natureatk; } }
    private float m_natureatk_step;
    public float natureatk_step { get { return m_natureatk_step; } }
    private float m_naturedef;
    public float naturedef { get { return m_naturedef; } }
    private float m_naturedef_step;
    public float naturedef_step { get { return m_naturedef_step; } }
    private float m_holyatk;
    public float holyatk { get { return m_holyatk; } }
    private float m_holyatk_step;
    public float holyatk_step { get { return m_holyatk_step; } }
    private float m_holydef;
    public float holydef { get { return m_holydef; } }
    private float m_holydef_step;
    public float holydef_step { get { return m_holydef_step; } }
    private float m_darkatk;
    public float darkatk { get { return m_darkatk; } }
    private float m_darkatk_step;
    public float darkatk_step { get { return m_darkatk_step; } }
    private float m_darkdef;
    public float darkdef { get { return m_darkdef; } }
    private float m_darkdef_step;
    public float darkdef_step { get { return m_darkdef_step; } }
    /// <summary>
    /// head2d and image3d are stored as ints exactly as converted; nothing here resolves them.
    /// </summary>
    private int m_head2d;
    public int head2d { get { return m_head2d; } }
    private int m_image3d;
    public int image3d { get { return m_image3d; } }
    /// <summary>
    /// The switch lists every column once. A name missing from it, such as a typo or a change of
    /// case like "HpMax", leaves every field untouched. Setting the same name again replaces the
    /// earlier value.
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
            case "star":
            {
                m_star = ToInt32(obj);
            }
            break;
            case "Lvl_limit":
            {
                m_Lvl_limit = ToInt32(obj);
            }
            break;
            case "skill":
            {
                m_skill = ToInt32(obj);
            }
            break;
            case "skill1":
            {
                m_skill1 = ToInt32(obj);
            }
            break;
            case "merge_exp":
            {
                m_merge_exp = ToInt32(obj);
            }
            break;
            case "hpmax":
            {
                // hpmax goes through ToInt32, unlike the ToSingle used for hpmax_step just below.
                // Changing one column's type means changing the field, the property and this case
                // together.
                m_hpmax = ToInt32(obj);
            }
            break;
            case "hpmax_step":
            {
                m_hpmax_step = ToSingle(obj);
            }
            break;
            case "mpmax":
            {
                m_mpmax = ToSingle(obj);
            }
            break;
            case "mpmax_step":
            {
                m_mpmax_step = ToSingle(obj);
            }
            break;
            case "spmax":
            {
                m_spmax = ToSingle(obj);
            }
            break;
            case "spmax_step":
            {
                m_spmax_step = ToSingle(obj);
            }
            break;
            case "patk":
            {
                m_patk = ToSingle(obj);
            }
            break;
            case "patk_step":
            {
                m_patk_step = ToSingle(obj);
            }
            break;
            case "pdef":
            {
                m_pdef = ToSingle(obj);
            }
            break;
            case "pdef_step":
            {
                m_pdef_step = ToSingle(obj);
            }
            break;
            case "matk":
            {
                m_matk = ToSingle(obj);
            }
            break;
            case "matk_step":
            {
                m_matk_step = ToSingle(obj);
            }
            break;
            case "mdef":
            {
                m_mdef = ToSingle(obj);
            }
            break;
            case "mdef_step":
            {
                m_mdef_step = ToSingle(obj);
            }
            break;
            case "crit":
            {
                m_crit = ToSingle(obj);
            }
            break;
            case "crit_step":
            {
                m_crit_step = ToSingle(obj);
            }
            break;
            case "parry":
            {
                m_parry = ToSingle(obj);
            }
            break;
            case "parry_step":
            {
                m_parry_step = ToSingle(obj);
            }
            break;
            case "weakdef":
            {
                m_weakdef = ToSingle(obj);
            }
            break;
            case "weakdef_step":
            {
                m_weakdef_step = ToSingle(obj);
            }
            break;
            case "weakatk":
            {
                m_weakatk = ToSingle(obj);
            }
            break;
            case "weakatk_step":
            {
                m_weakatk_step = ToSingle(obj);
            }
            break;
            case "hit":
            {
                m_hit = ToSingle(obj);
            }
            break;
            case "hit_step":
            {
                m_hit_step = ToSingle(obj);
            }
            break;
            case "dodge":
            {
                m_dodge = ToSingle(obj);
            }
            break;
            case "dodge_step":
            {
                m_dodge_step = ToSingle(obj);
            }
            break;
            case "natureatk":
            {
                m_natureatk = ToSingle(obj);
            }
            break;
            case "natureatk_step":
            {
                m_natureatk_step = ToSingle(obj);
            }
            break;
            case "naturedef":
            {
                m_naturedef = ToSingle(obj);
            }
            break;
            case "naturedef_step":
            {
                m_naturedef_step = ToSingle(obj);
            }
            break;
            case "holyatk":
            {
                m_holyatk = ToSingle(obj);
            }
            break;
            case "holyatk_step":
            {
                m_holyatk_step = ToSingle(obj);
            }
            break;
            case "holydef":
            {
                m_holydef = ToSingle(obj);
            }
            break;
            case "holydef_step":
            {
                m_holydef_step = ToSingle(obj);
            }
            break;
            case "darkatk":
            {
                m_darkatk = ToSingle(obj);
            }
            break;
            case "darkatk_step":
            {
                m_darkatk_step = ToSingle(obj);
            }
            break;
            case "darkdef":
            {
                m_darkdef = ToSingle(obj);
            }
            break;
            case "darkdef_step":
            {
                m_darkdef_step = ToSingle(obj);
            }
            break;
            case "head2d":
            {
                m_head2d = ToInt32(obj);
            }
            break;
            case "image3d":
            {
                m_image3d = ToInt32(obj);
            }
            break;
        }
    }
    /// <summary>
    /// The keys here must stay in step with the SetField cases. A column added to only one of the
    /// two switches could be written but not read by name, or the reverse.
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
                case "star":
                    return new ECsvData(m_star);
                case "Lvl_limit":
                    return new ECsvData(m_Lvl_limit);
                case "skill":
                    return new ECsvData(m_skill);
                case "skill1":
                    return new ECsvData(m_skill1);
                case "merge_exp":
                    return new ECsvData(m_merge_exp);
                case "hpmax":
                    // Wraps the int hpmax, while every other stat key wraps a float.
                    return new ECsvData(m_hpmax);
                case "hpmax_step":
                    return new ECsvData(m_hpmax_step);
                case "mpmax":
                    return new ECsvData(m_mpmax);
                case "mpmax_step":
                    return new ECsvData(m_mpmax_step);
                case "spmax":
                    return new ECsvData(m_spmax);
                case "spmax_step":
                    return new ECsvData(m_spmax_step);
                case "patk":
                    return new ECsvData(m_patk);
                case "patk_step":
                    return new ECsvData(m_patk_step);
                case "pdef":
                    return new ECsvData(m_pdef);
                case "pdef_step":
                    return new ECsvData(m_pdef_step);
                case "matk":
                    return new ECsvData(m_matk);
                case "matk_step":
                    return new ECsvData(m_matk_step);
                case "mdef":
                    return new ECsvData(m_mdef);
                case "mdef_step":
                    return new ECsvData(m_mdef_step);
                case "crit":
                    return new ECsvData(m_crit);
                case "crit_step":
                    return new ECsvData(m_crit_step);
                case "parry":
                    return new ECsvData(m_parry);
                case "parry_step":
                    return new ECsvData(m_parry_step);
                case "weakdef":
                    return new ECsvData(m_weakdef);
                case "weakdef_step":
                    return new ECsvData(m_weakdef_step);
                case "weakatk":
                    return new ECsvData(m_weakatk);
                case "weakatk_step":
                    return new ECsvData(m_weakatk_step);
                case "hit":
                    return new ECsvData(m_hit);
                case "hit_step":
                    return new ECsvData(m_hit_step);
                case "dodge":
                    return new ECsvData(m_dodge);
                case "dodge_step":
                    return new ECsvData(m_dodge_step);
                case "natureatk":
                    return new ECsvData(m_natureatk);
                case "natureatk_step":
                    return new ECsvData(m_natureatk_step);
                case "naturedef":
                    return new ECsvData(m_naturedef);
                case "naturedef_step":
                    return new ECsvData(m_naturedef_step);
                case "holyatk":
                    return new ECsvData(m_holyatk);
                case "holyatk_step":
                    return new ECsvData(m_holyatk_step);
                case "holydef":
                    return new ECsvData(m_holydef);
                case "holydef_step":
                    return new ECsvData(m_holydef_step);
                case "darkatk":
                    return new ECsvData(m_darkatk);
                case "darkatk_step":
                    return new ECsvData(m_darkatk_step);
                case "darkdef":
                    return new ECsvData(m_darkdef);
                case "darkdef_step":
                    return new ECsvData(m_darkdef_step);
                case "head2d":
                    return new ECsvData(m_head2d);
                case "image3d":
                    return new ECsvData(m_image3d);
                default:
                    // Unknown keys give null, so callers reading by name should check for it.
                    return null;
            }
        }
    }
}
