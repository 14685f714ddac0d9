/*
 * Base for main windows: every FUIManage subclass that derives from it reports MainPanel as its
 * panel type without overriding it.
 */
using UnityEngine;

#pragma warning disable CS0618
#pragma warning disable CS0626
#pragma warning disable CS0114
#pragma warning disable UNT0014
namespace CYDATO
{
    /// <summary>
    /// 主窗口
    /// </summary>
    public abstract class UIMainWindowBase : FUIManage
    {
        /// <summary>
        /// 主窗体
        /// </summary>
        protected override FUITool.PanelType PanType
        {
            get
            {
                return FUITool.PanelType.MainPanel;
            }
        }
    }
}
