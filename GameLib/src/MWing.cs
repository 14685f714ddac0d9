/// <summary>
/// Holds one EWing that Init creates. The update methods change its fields in place and do nothing
/// before Init has run. UpdateLevel keeps times when given 0, and UpdateStage ignores a stage of 0,
/// leaving days unchanged too.
/// </summary>
public class MWing : LSingleton<MWing>
{
    private EWing m_EWing;

    public EWing TheEWing
    {
        get
        {
            return m_EWing;
        }
    }

    public void Init(uint level, uint exp, uint stage, uint showPro, uint days, uint times)
    {
        m_EWing = new EWing(level, exp, stage, showPro, days, times);
    }

    public void UpdateLevel(uint level, uint exp, uint times)
    {
        if (m_EWing == null)
            return;
        m_EWing.level = level;
        m_EWing.exp = exp;
        if (times != 0)
        {
            m_EWing.times = times;
        }
    }

    public void UpdateShowPro(uint showPro)
    {
        if (m_EWing == null)
            return;
        m_EWing.showPro = showPro;
    }

    public void UpdateStage(uint stage, uint days)
    {
        if (m_EWing == null)
            return;
        if (stage != 0)
        {
            m_EWing.stage = stage;
            m_EWing.days = days;
        }
    }

    public static uint WingLevelID(uint stage, uint level)
    {
        // Packs stage and level into one id, for example stage 3 and level 25 give 3025; this
        // stays unique only while level is below 1000.
        return stage * 1000 + level;
    }
}
