/*
 * Fixes the panel layer to TipsPanel, so derived windows replace each other and close on release.
 */
namespace CYDATO
{
    using UnityEngine;

    public abstract class UITipsWindowBase : FUIManage
    {
        protected UITipsWindowBase()
        {
        }

        protected override FUITool.PanelType PanType
        {
            get
            {
                return FUITool.PanelType.TipsPanel;
            }
        }
    }
}
