/*
 * Builds a guild rank rules tip showing the guild's current grade title, its points split into a
 * base part and an extra part, and a block of rule text. OnCreateUI reads the rank titles and
 * guild data, then places a half-transparent backdrop, a panel of `size` and the labels under one
 * root node. GetSize hands the same `size` to callers, and OnClose tears the tip down through
 * DestoryUI.
 */
using UnityEngine;
using CYDATO;
using FUIWidget = UIWidget;

public class UIGuildRankRule : TipsSingleton<UIGuildRankRule>
{
    protected GameObject m_rootNode = null;
    protected FUISprite m_spBlcakBg = null;
    protected FUISprite m_spBg = null;
    protected FUILabel m_lbRuleTile = null;
    protected FUILabel m_lbCurLvl = null;
    protected FUILabel m_lbCurLvlText = null;
    protected FUILabel m_lbCurPoint = null;
    protected FUILabel m_lbCurPointText = null;
    protected FUILabel m_lbRuleText = null;
    /// <summary>
    /// Used both as the panel background's width and height and as the value GetSize returns, so
    /// changing it resizes both together.
    /// </summary>
    protected Vector2 size = new Vector2(668, 385);
    /// <summary>
    /// One title per rank grade, in grade order; grade N is shown from entry N-1.
    /// </summary>
    protected string[] m_strRankLv = null;
    protected override void OnCreateUI()
    {
        // The titles come as one '/'-separated string, so a grade only gets a title if the string
        // has at least that many entries.
        m_strRankLv = MCsv.Instance.Str("Guild_Rank_Lvl_Title", null).Split('/');
        m_rootNode = FUITool.AddEmptyObject(Center, "Guild_Rank_Rule");
        EGuild data = MGuild.Instance.GetGuildData();
        if (null == m_rootNode)
        {
            return;
        }
        Vector3 scal = FUITool.GetScreenScal();
        // Sized by the screen scale and later set to half alpha, so it dims the whole view behind
        // the panel.
        m_spBlcakBg = FUI.SpriteWithId(m_rootNode, 5010, FUIWidget.Pivot.Center, new FVector4(scal.x, scal.y, -scal.x / 2, scal.y / 2));
        m_spBlcakBg.Alpha = 0.5f;
        m_spBg = FUI.SpriteWithId(m_rootNode, 3070, FUIWidget.Pivot.TopLeft, new FVector4(size.x, size.y, 0, 0));
        m_lbRuleTile = new FUILabel(m_rootNode, MCsv.Instance.Str("Guild_Rank_Rule", null), 11111710, FUIWidget.Pivot.Center, new FVector2(-74, 131));
        m_lbCurLvl = new FUILabel(m_rootNode, MCsv.Instance.Str("Guild_Rank_Cur_Grade", null), 10101510, FUIWidget.Pivot.Center, new FVector2(-282, 77));
        m_lbCurPoint = new FUILabel(m_rootNode, MCsv.Instance.Str("Guild_Rank_Cur_Point", null), 10101510, FUIWidget.Pivot.Center, new FVector2(-282, 44));
        int basePoint = MGuild.Instance.GetGuildBasePoint();

        // The extra part is whatever the guild's rank points exceed the base by; for example 1500
        // rank points with a base of 1000 gives 500, shown as "1000" + base label + "+500" + extra
        // label.
        int addPoint = data.guild_rank_point - basePoint;
        m_lbCurPointText = new FUILabel(m_rootNode, basePoint.ToString() + MCsv.Instance.Str("Guild_Rank_Base_Point",null) +"+" +addPoint.ToString()+ MCsv.Instance.Str("Guild_Rank_Brisk_Point",null) , 10111810, FUIWidget.Pivot.Center, new FVector2(-132, 37));
        // Grades outside 1 to the title count get no grade label at all; grade 0 is skipped rather
        // than reading index -1.
        if (data.guild_rank_grade > 0 && data.guild_rank_grade <= m_strRankLv.Length)
        {
            m_lbCurLvlText = new FUILabel(m_rootNode, m_strRankLv[data.guild_rank_grade - 1], 10111810, FUIWidget.Pivot.Center, new FVector2(-135, 71));
        }
        m_lbRuleText = new FUILabel(m_rootNode, MCsv.Instance.Str("Guild_Rank_Rule_Text", null), 10131610, FUIWidget.Pivot.Center, new FVector2(-282, 2));
    }

    /// <summary>
    /// Matches the (obj, arg, isPress) event-callback shape used by the UI events, ignoring all
    /// three arguments.
    /// </summary>
    protected void OnClose(object obj, object arg, object isPress)
    {
        DestoryUI();
    }
    public Vector2 GetSize()
    {
        return size;
    }

}
