/*
 * Shows the star soul task rules as a tip window. It draws a half-transparent backdrop the size of
 * the screen, a 670 by 400 panel and the localized rule text wrapped at 600 units, all under a
 * single root node.
 */
using UnityEngine;
using CYDATO;

public class UIStarSoulTaskRule : CYDATO.TipsSingleton<UIStarSoulTaskRule>
{
    protected GameObject m_rootNode = null;
    protected CYDATO.FUISprite m_ScreenBg = null;
    protected CYDATO.FUISprite m_spBg = null;
    protected CYDATO.FUILabel m_lbRuleTitle = null;
    protected CYDATO.FUILabel m_lbDetail = null;

    protected override void OnCreateUI()
    {
        m_rootNode = FUITool.AddEmptyObject(Center, "Guild_Camp_Rule");

        Vector3 screenSize = FUITool.GetScreenScal();
        // The backdrop is offset by half the screen width and height so that, with its top pivot,
        // it covers the whole screen.
        m_ScreenBg = CYDATO.FUI.SpriteWithId(m_rootNode, 5010, UIWidget.Pivot.Top, new CYDATO.FVector4(screenSize.x, screenSize.y, -(screenSize.x / 2), (screenSize.y / 2)));
        m_ScreenBg.Alpha = 0.5f;

        m_spBg = CYDATO.FUI.SpriteWithId(m_rootNode, 3070, UIWidget.Pivot.TopLeft, new CYDATO.FVector4(670, 400));
        m_lbDetail = new CYDATO.FUILabel(m_rootNode, MCsv.Instance.Str("starsoultask_rule"), 11102315, UIWidget.Pivot.Top, new CYDATO.FVector2(-290, 138));
        m_lbDetail.MaxWidth = 600;
    }
}
