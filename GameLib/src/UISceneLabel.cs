/*
 * Shows a text banner near the top of the screen and hides it when its animation ends. The Show
 * overloads turn a string key, an int id or an error number into text through MCsv. All of them
 * end in ShowSceneName, which builds the banner once and reuses it afterward.
 */
using UnityEngine;

public class UISceneLabel : LSingleton<UISceneLabel>
{
    private GameObject sceneNameBase = null;
    private CYDATO.FUILabel sceneNameLabel = null;
    private CYDATO.FUISprite back = null;

    public void Show(string text, string[] replace = null)
    {
        string str = LSingleton<MCsv>.Instance.Str(text, replace);
        ShowSceneName(str);
    }

    public void ShowByIntId(int intId, params string[] replace)
    {
        string str = LSingleton<MCsv>.Instance.StrByIntId(intId, replace);
        ShowSceneName(str);
    }

    public void Show(int errorNo)
    {
        string text = LSingleton<MCsv>.Instance.ErrorStr(errorNo.ToString());
        ShowSceneName(text);
    }

    public void ShowSceneName(string showCon = "", CYDATO.FVector3 pos = null)
    {
        // Empty or null text falls back to the current scene name.
        if (showCon == null || showCon == "")
            showCon = LSingleton<MScene>.Instance.CurScene.name;

        if (sceneNameBase == null)
        {
            sceneNameBase = CYDATO.FUITool.AddEmptyObject(CYDATO.FUITool.CacheBase, "scene name");

            //内框
            back = CYDATO.FUI.SpriteWithId(sceneNameBase, 1056, UIWidget.Pivot.Top, null);

            //字体颜色
            int nFontId = 12111014;
            // The font is chosen by scene type only when the banner is first built. Later calls
            // keep that label and its font.
            if (LSingleton<MScene>.Instance.SceneType == ESceneType.City)
                nFontId = 12111014;
            else
                nFontId = 12111714;

            sceneNameLabel = CYDATO.FUI.Label(sceneNameBase, showCon, nFontId, UIWidget.Pivot.Center, new CYDATO.FVector2(0, -back.LocalScal.y / 2));
        }
        else
        {
            // A banner from an earlier call is reactivated, and its alphas are reset to 1 before
            // it animates again.
            sceneNameBase.SetActive(true);

            sceneNameLabel.Alpha = 1;

            back.Alpha = 1f;
        }

        if (pos == null)
        {
            // Default placement is 100 units below the top anchor. Both branches use z -1500.
            sceneNameBase.transform.localPosition = new Vector3(0.0f, CYDATO.FUITool.GetAnchorPos(UIAnchor.Side.Top, CYDATO.FUITool.GetScreenScal()).y - 100.0f, -1500.0f);
        }
        else
        {
            sceneNameBase.transform.localPosition = new Vector3(pos.X, pos.Y, -1500.0f);
        }

        sceneNameLabel.Label.text = showCon;

        CYDATO.FUITool.UIAnimation(sceneNameBase.transform, (uint)CYDATO.eUIAnimation.Default, OnSceneNameDone, sceneNameBase);
    }

    void OnSceneNameDone(UITweener tween, object arg)
    {
        if (sceneNameBase != null)
        {
            // The banner is hidden rather than destroyed, so the next call can reuse it.
            sceneNameBase.SetActive(false);
        }
    }
}
