/*
 * Builds a static rules tip panel from the string table: a dimmed screen-sized backdrop, a
 * background sprite, a title label and a detail label. Everything is created once in OnCreateUI
 * under a single root node, and no member is read back or changed after creation.
 */
using UnityEngine;

public class UIGuildCampRule : CYDATO.TipsSingleton<UIGuildCampRule> {

    #region override method

    //创建UI
    protected override void OnCreateUI()
    {
        m_rootNode = CYDATO.FUITool.AddEmptyObject(Center, "Guild_Camp_Rule");

        Vector3 nScreenScal = CYDATO.FUITool.GetScreenScal();
        // The backdrop takes the full screen size from GetScreenScal and is offset by minus half
        // the width and plus half the height; a 1280x720 scale gives an offset of (-640, 360).
        m_ScreenBg = CYDATO.FUI.SpriteWithId(m_rootNode, 5010, UIWidget.Pivot.Top, new CYDATO.FVector4(nScreenScal.x, nScreenScal.y, -(nScreenScal.x / 2), nScreenScal.y / 2));
        m_ScreenBg.Alpha = 0.5f;

        //创建组件					需要装载的文字				 设置文字大小		装载图片父节点					设置位置和大小
        m_spBg = CYDATO.FUI.SpriteWithId(m_rootNode, 3070, UIWidget.Pivot.TopLeft, new CYDATO.FVector4(580, 402, 0, 0));
        m_lbRuleTitle = new CYDATO.FUILabel(m_rootNode, LSingleton<MCsv>.Instance.Str("Guild_Camp_Rule"), 11111710, UIWidget.Pivot.TopLeft, new CYDATO.FVector2(0, 128));
        m_lbDetail = new CYDATO.FUILabel(m_rootNode, LSingleton<MCsv>.Instance.Str("Guild_Camp_Rule_Texr"), 10101610, UIWidget.Pivot.Top, new CYDATO.FVector2(-247, 96));
        m_lbDetail.MaxWidth = 500;
    }

    #endregion

    #region member

    //消息显示面板
    protected GameObject m_rootNode = null;
    //界面的底图
    protected CYDATO.FUISprite m_ScreenBg = null;
    //界面的背景图
    protected CYDATO.FUISprite m_spBg = null;
    //界面的标题
    protected CYDATO.FUILabel m_lbRuleTitle = null;
    //规则说明
    protected CYDATO.FUILabel m_lbDetail = null;
    #endregion
}
