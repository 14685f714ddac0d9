/*
 * Shows the cut-boss combo and coin popups and the closing coin fly-in. The two popup methods
 * follow the same path: get a left-side anchor, destroy its children and the popup the field still
 * holds, build an icon plus font digits under a new base object, center them, and start a tween
 * whose end callback destroys that base. The fields keep only the newest combo and coin popup.
 * ShowCoinAnimation works apart from them, building fly-in sprites under a new base object on each
 * call.
 */
using UnityEngine;
using CYDATO;

/// <summary>
/// 切割boss 屏幕上提示积分 铜钱的界面
/// </summary>
public class UICutBossTips : LSingleton<UICutBossTips>
{
    GameObject comboBase_Static = null;
    GameObject coinBase_Static = null;

    /// <summary>
    /// 显示连击数
    /// </summary>
    /// <param name="value"></param>
    public void showCombo_Static(string value)
    {
        GameObject AnchorObj = FUITool.MakeAnchor(UIAnchor.Side.Left,
                                                  FUITool.CacheBase, FUITool.GetScreenScal());

        // Without an anchor nothing is shown, and comboBase_Static keeps whatever popup it held
        // before.
        if (AnchorObj == null)
        {
            return;
        }

        // 清空Ancher下所有的GameObject
        int num = AnchorObj.transform.childCount;
        // Unity defers Destroy to the end of the frame, so childCount and the GetChild indices
        // stay valid for the whole loop.
        for (int i = 0; i < num; i++)
        {
            GameObject.Destroy(AnchorObj.transform.GetChild(i).gameObject, 0);
        }

        // Replaces a combo popup whose tween has not ended yet, so only the newest one stays on
        // screen.
        if (comboBase_Static != null)
        {
            GameObject.Destroy(comboBase_Static, 0);
        }

        comboBase_Static = FUITool.AddEmptyObject(AnchorObj, "comboBase_Static");

        comboBase_Static.transform.localPosition = new Vector3(200, -100, 0);

        GameObject comboShow = FUITool.AddEmptyObject(comboBase_Static, "show");

        FUISprite sprite_hit = FUI.SpriteWithId(comboShow, (int)EFrontSprite.ComboWord,
                                                UIWidget.Pivot.Center, null);

        UIFontSprite comboNum = new UIFontSprite(comboShow, value,
                                                 EFontSpriteStyle.Combo, EFrontSprite.None, 0f);

        comboNum.Pivot = UIWidget.Pivot.Center;
        // The digits sit 5 units past the width of the combo word sprite.
        comboNum.LocalPosition = new Vector3(sprite_hit.LocalScal.x + 5f, 0f, 0f);

        // Shifting left by half the group's width centers the word and digits on comboBase_Static.
        comboShow.transform.localPosition = new Vector3(-FUITool.GetObjScal(comboShow).x / 2, 0, 0);

        // The popup destroys itself when its tween ends. comboBase_Static then refers to a
        // destroyed object, which Unity's null check treats as null.
        FUITool.UIAnimation(comboBase_Static.transform, 25, OnComboTweenDone_Static, null);
    }

    private void OnComboTweenDone_Static(UITweener tween, object arg)
    {
        GameObject.Destroy(comboBase_Static);
    }

    /// <summary>
    /// 显示铜钱数
    /// </summary>
    /// <param name="value"></param>
    public void showCoin_Static(string value)
    {
        GameObject AnchorObj = FUITool.MakeAnchor(UIAnchor.Side.Left,
                                                  FUITool.CacheBase, FUITool.GetScreenScal());

        if (AnchorObj == null)
        {
            return;
        }

        // 清空Ancher下所有的GameObject
        int num = AnchorObj.transform.childCount;
        for (int i = 0; i < num; i++)
        {
            GameObject.Destroy(AnchorObj.transform.GetChild(i).gameObject, 0);
        }

        if (coinBase_Static != null)
        {
            GameObject.Destroy(coinBase_Static, 0);
        }

        coinBase_Static = FUITool.AddEmptyObject(AnchorObj, "coinBase_Static");

        // The coin popup sits lower than the combo popup, which uses -100 for y.
        coinBase_Static.transform.localPosition = new Vector3(170, -220, 0);

        GameObject coinShow = FUITool.AddEmptyObject(coinBase_Static, "show");

        FUISprite coinIcon = FUI.SpriteWithId(coinShow, (int)EFrontSprite.Coin3,
                                             UIWidget.Pivot.Center, null);

        FUISprite icon = FUI.SpriteWithId(coinShow, (int)EFrontSprite.CutBossCoin,
                                          UIWidget.Pivot.Center, null);

        // The second icon sits 4 units past the first icon's width.
        icon.LocalPosition = new Vector3(coinIcon.LocalScal.x + 4, 0f, 0f);

        UIFontSprite coinNum = new UIFontSprite(coinShow, value,
                                                EFontSpriteStyle.Combo, EFrontSprite.None, 0f);

        coinNum.Pivot = UIWidget.Pivot.Center;
        // The digits start 65 units past the first icon's width, which leaves room for the second
        // icon.
        coinNum.LocalPosition = new Vector3(coinIcon.LocalScal.x + 65, 0f, 0f);

        coinShow.transform.localPosition = new Vector3(-FUITool.GetObjScal(coinShow).x / 2, 0, 0);

        FUITool.UIAnimation(coinBase_Static.transform, 25, OnCoinTweenDone_Static, null);
    }

    private void OnCoinTweenDone_Static(UITweener tween, object arg)
    {
        GameObject.Destroy(coinBase_Static);
    }

    /// <summary>
    /// 显示恭喜获得的铜钱数
    /// </summary>
    /// <param name="num"></param>
    public void ShowCoinAnimation(uint num)
    {
        // The base is not kept in a field, so nothing in this class destroys it later.
        GameObject coinObj = FUITool.AddEmptyObject(FUITool.CacheBase, "base");

        // Offsets push the fly-in group toward the right and up from the base coordinates.
        int offsetX = 300 + 300;
        int offsetY = 100 + 100;

        // With these offsets the coin sprites start at x 380 and y 70.
        LSingleton<CFlyObj>.Instance.FlyObj(coinObj, (int)EFrontSprite.Coin3, 10, -220 + offsetX, -130 + offsetY, 26, true);
        LSingleton<CFlyObj>.Instance.FlyObj(coinObj, (int)EFrontSprite.CutBossCoin, 1, -170 + offsetX, -100 + offsetY, 26, true);

        string cutBossCoin = num.ToString();

        // Each decimal digit of num is drawn as its own sprite, with ids 3000048 plus the digit,
        // spaced 18 units apart.
        for (int i = 0; i < cutBossCoin.Length; i++)
        {
            // For example, num 205 gives sprite ids 3000050, 3000048 and 3000053 at x 460, 478 and
            // 496.
            LSingleton<CFlyObj>.Instance.FlyObj(coinObj, 3000048 + int.Parse(cutBossCoin.Substring(i, 1)), 1, -140 + 18 * i + offsetX, -100 + offsetY, 26, true);
        }
    }
}
