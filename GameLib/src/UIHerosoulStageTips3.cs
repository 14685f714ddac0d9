/*
 * Builds a fixed information window: a dimmed full-screen cover, a 700 by 450 panel with a
 * collider, a title and five text lines from the string table. It keeps no state, has no buttons,
 * and its destroy and press handlers do nothing.
 */
using UnityEngine;

using CYDATO;


public class UIHerosoulStageTips3 : TipsSingleton<UIHerosoulStageTips3> {
    protected override void OnCreateUI() {
        FUITool.AddEvent(WindowParent, FEventType.OnPress, OnPressDestory, null);
        Vector3 scal = FUITool.GetScreenScal();
        FUISprite cover1 = FUI.SpriteWithId(Center, 5010, UIWidget.Pivot.Center, new FVector4(scal.x, scal.y, 0, 0));
        cover1.Alpha = 0.7f;
        FUIPanel panel = new FUIPanel(Center, "tips", 3070);
        panel.LocalScal = new Vector3(700, 450);
        panel.AddCollider();
        new FUILabel(panel.GameObj, LSingleton<MCsv>.Instance.Str("soul_stage1"), 11101715,
            new FVector2(0, 132), UIWidget.Pivot.Center);
        // All body lines share this left edge and wrap at 570, stepping down from y 70 to -138.
        float xa = -285;
        new FUILabel(panel.GameObj, LSingleton<MCsv>.Instance.Str("soul_stage38"), 10102315,
            new FVector2(xa, 70), UIWidget.Pivot.Left).MaxWidth = 570;
        new FUILabel(panel.GameObj, LSingleton<MCsv>.Instance.Str("soul_stage2"), 10102315,
            new FVector2(xa, 18), UIWidget.Pivot.Left).MaxWidth = 570;
        new FUILabel(panel.GameObj, LSingleton<MCsv>.Instance.Str("soul_stage3"), 10102315,
            new FVector2(xa, -18), UIWidget.Pivot.Left).MaxWidth = 570;
        new FUILabel(panel.GameObj, LSingleton<MCsv>.Instance.Str("soul_stage4"), 10102315,
            new FVector2(xa, -70), UIWidget.Pivot.Left).MaxWidth = 570;
        new FUILabel(panel.GameObj, LSingleton<MCsv>.Instance.Str("soul_stage5"), 10102315,
            new FVector2(xa, -138), UIWidget.Pivot.Left).MaxWidth = 570;
    }

    protected override void OnDestoryUI() {
    }

    void OnPressDestory(object obj, object args, object backargs) {
    }
}
