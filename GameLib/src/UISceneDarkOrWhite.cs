/*
 * Shows one full-screen overlay at a time in front of the scene: a dimming sprite, a white flash
 * or a level-up label. Each kind ends through OnTweenFinish, which destroys the overlay and sets
 * showOver.
 */
using UnityEngine;

//场景变亮和变灰的类

public class UISceneDarkOrWhite : LSingleton<UISceneDarkOrWhite>
{
    GameObject showBase = null;
    public bool showOver = false;

    public enum ShowType
    {
        None = 0,
        DarkIcon = 1,   //淡入淡出
        WhiteIcon = 2,  //纯白
        Levelup = 3,    //升级提示
    };

    public void Show(ShowType type, object arg = null, float alpha = 1f)
    {
        // Any previous overlay is destroyed first, so only one exists at a time.
        if (showBase != null)
        {
            Object.DestroyImmediate(showBase);
        }

        showBase = CYDATO.FUITool.MakeAnchor(UIAnchor.Side.Center, CYDATO.FUITool.PanelBase, CYDATO.FUITool.GetScreenScal());
        showBase.AddComponent<UIPanel>();

        showBase.transform.localPosition = new Vector3(0, 0, -1500);

        switch (type)
        {
            case ShowType.DarkIcon:
                {
                    CYDATO.FUISprite sp = CYDATO.FUI.SpriteWithId(showBase, 5010, UIWidget.Pivot.Center, null);

                    // Scaling to twice the screen size leaves no screen edge uncovered.
                    sp.LocalScal = CYDATO.FUITool.GetScreenScal() * 2;

                    sp.Alpha = alpha;

                    // For DarkIcon, arg must be a boxed int. With 0 or less no animation runs, so
                    // the overlay stays and showOver remains false until the next Show.
                    int delay = (int)arg;

                    if (delay > 0)
                        CYDATO.FUITool.UIAnimation(sp.transform, (uint)delay, OnTweenFinish);
                }
                break;
            case ShowType.WhiteIcon:
                {
                    CYDATO.FUISprite sp = CYDATO.FUI.SpriteWithId(showBase, 5013, UIWidget.Pivot.Center, null);
                    sp.Alpha = 0.9f;
                    sp.LocalScal = CYDATO.FUITool.GetScreenScal() * 2;
                    sp.TweenAlpha(0.2f, 0.6f, 0, OnTweenFinish);
                }
                break;
            case ShowType.Levelup:
                {
                    CYDATO.FUI.Label(showBase, string.Format(LSingleton<MCsv>.Instance.Str("tip_level_up"), LSingleton<MRole>.Instance.eActor.level.ToString()), 11111513, UIWidget.Pivot.Center);

                    CYDATO.FUITool.UIAnimation(showBase.transform, (uint)CYDATO.eUIAnimation.Special1, OnTweenFinish);
                }
                break;
            // An unknown type returns with the new empty anchor left in place and showOver
            // unchanged.
            default:
                return;
        }

        showOver = false;
    }

    void OnTweenFinish(UITweener tween, object arg)
    {
        if (showBase != null)
        {
            Object.DestroyImmediate(showBase);
        }

        showOver = true;
    }
}
