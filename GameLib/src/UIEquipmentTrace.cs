/*
 * Tips window whose OnCreateUI draws only a 480 by 600 background panel.
 */
using CYDATO;

using UnityEngine;

public class UIEquipmentTrace : TipsSingleton<UIEquipmentTrace>
{


    protected override void OnCreateUI()
    {
        // 窗口背景
        FUI.SpriteWithId(WindowParent, 5016, UIWidget.Pivot.TopLeft, new FVector4(480, 600, 0, 0));
    }

    class SingleTarget
    {

    }
}
