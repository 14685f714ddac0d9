/*
 * Shows the current scene name in a framed centre panel, which destroys itself after the Default
 * animation. Nothing is shown while UIScreenLabel.isSharding is set.
 */
using UnityEngine;
using CYDATO;

//切场景的界面名字的面板
public class UISceneName : TipsSingleton<UISceneName>
{
    public void Show()
    {
        if (UIScreenLabel.Instance.isSharding == true)
            return;

        CreateUI();
    }

    protected override void OnDestoryUI()
    {
        base.OnDestoryUI();
    }

    protected override void OnRefresh()
    {
        base.OnRefresh();
    }

    protected override void OnCreateUI()
    {
        BoxCollider.enabled = false;

        FUISprite back = FUI.SpriteWithId(Center, 3059, UIWidget.Pivot.Center, null);

        FUILabel label = FUI.Label(Center, MScene.Instance.CurScene.name, 16141710, UIWidget.Pivot.Center);

        // The frame is the label size plus 100 by 50. Frame and label both start at alpha 0 before
        // the animation runs on Center.
        back.LocalScal = label.LocalScal + new Vector3(100.0f, 50.0f);

        back.Alpha = 0f;

        label.Alpha = 0f;

        FUITool.UIAnimation(Center.transform, (uint)eUIAnimation.Default, onTweenDone);
    }

    void onTweenDone(UITweener tween, object arg)
    {
        DestoryUI();
    }
}
