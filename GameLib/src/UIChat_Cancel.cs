/*
 * Shows a cancel tip made of a background sprite, a localized hint label and an icon on Center,
 * then starts an alpha tween on Center.
 */
using UnityEngine;
using CYDATO;

public class UIChat_Cancel : TipsSingleton<UIChat_Cancel>
{
    //---------------------------------------------------------
    protected override void OnCreateUI()
    {  
        FUI.SpriteWithId(Center, 5009, FUI.Pivot.LeftTop, new FVector4(426, 190, 0, 0));
        FUI.Label(Center, LSingleton<MCsv>.Instance.Str("chat_cancel_tip"), 10101610, FUI.Pivot.LeftTop, new FVector2(41, -7));
        FUI.SpriteWithId(Center, 1060, FUI.Pivot.LeftTop, new FVector4(47, 62, -125, 0));

        UITweener.BeginTweenAlpha(Center, 6.0f, 0.0f, false, null, null, 1.0f);
    }
}
