/*
 * Base for ordinary windows, which report the UIPanel type; CreateUiFrame surrounds the screen
 * area with dark sprites.
 */
using UnityEngine;

#pragma warning disable CS0618
#pragma warning disable CS0626
#pragma warning disable CS0414
#pragma warning disable UNT0014
namespace CYDATO
{
    /// <summary>
    /// 通常窗口UI框架
    /// </summary>
    public abstract class UIWindowBase : FUIManage
    {
        /// <summary>
        /// 黑色背景格子
        /// </summary>
        const int blackIcon = 5010;
        
        /// <summary>
        /// 窗口类型为常规窗口
        /// </summary>
        protected override FUITool.PanelType PanType
        {
            get
            {
                return FUITool.PanelType.UIPanel;
            }
        }
        
        /// <summary>
        /// 创建窗口UI框架
        /// </summary>
        public void CreateUiFrame()
        {
            
            Vector3 scal = FUITool.GetScreenScal();

            // Each sprite attaches to its edge anchor by its inner side, so it extends outward. It
            // is 10 units longer than the screen scale along the edge and 500 deep across it,
            // covering the area beyond that edge.
            FUISprite.Create(Top, blackIcon, UIWidget.Pivot.Bottom).LocalScal = new Vector3(scal.x + 10, 500, 1);
            FUISprite.Create(Bottom, blackIcon, UIWidget.Pivot.Top).LocalScal = new Vector3(scal.x + 10, 500, 1);
            FUISprite.Create(Left, blackIcon, UIWidget.Pivot.Right).LocalScal = new Vector3(500, scal.y + 10, 1);
            FUISprite.Create(Right, blackIcon, UIWidget.Pivot.Left).LocalScal = new Vector3(500, scal.y + 10, 1);

            isCloseCamera = true;

        }

        
    }
}
