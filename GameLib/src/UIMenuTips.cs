/*
 * Shows a vertical popup menu with one button per string at a given position. A click passes the
 * caller's stored argument and the event arguments to the callback and then closes the menu.
 */
using UnityEngine;
using CYDATO;

class UIMenuTips : TipsSingleton<UIMenuTips>
{
    public void Create(string[] menuStrings, FEventHandle onButton, object onButtonArg, FVector2 pos, float menuWidth)
    {

        // These are stored first because OnCreateUI reads all of them.
        this.menuStrings_ = menuStrings;
        this.onButton_ = onButton;
        this.pos_ = pos;
        this.menuWidth_ = menuWidth;
        this.onButtonArg_ = onButtonArg;
        CreateUI();
    }
    protected override void OnCreateUI()
    {
        GameObject tipsTop = FUITool.AddEmptyObject(Center, "tips");
        tipsTop.transform.localPosition = new Vector3(pos_.X, pos_.Y, tipsTop.transform.localPosition.z);

        FUISprite back = FUISprite.Create(tipsTop, 3057, new FVector2(0, 0), UIWidget.Pivot.Top);

        for (int i = 0; i < menuStrings_.Length; i++)
        {
            string name = menuStrings_[i];
            FUIButton button = new FUIButton(tipsTop, 3058, name, 11111710);
            button.Pivot = UIWidget.Pivot.Top;
            // Buttons step down 63 units from y = -37: index 0 at -37, index 2 at -163. Each
            // button is given its index as the click argument.
            button.transform.localPosition = new Vector3(92, -37 - 63 * i, button.transform.localPosition.z);
            button.BackSprite.LocalScal = new Vector3(menuWidth_ - 6, itemHeight_, 1);
            button.AddEvent(FEventType.OnClick, OnButton, i);
        }

        // Background height is 14 + 60 × count; three items give 194. It is 6 units wider than the
        // menu, and each button is 6 units narrower.
        back.transform.localScale = new Vector3(menuWidth_ + 6, 14 + itemHeight_ * menuStrings_.Length, back.transform.localScale.z);


    }

    void OnButton(object ReceiveCaller, object Arguments, object backArg)
    {
        if (onButton_ != null)
            onButton_(ReceiveCaller, onButtonArg_, Arguments);
        DestoryUI();
    }

    string[] menuStrings_ = null;
    FEventHandle onButton_ = null;
    FVector2 pos_ = null;
    float menuWidth_ = 0;
    object onButtonArg_ = null;

    const float itemHeight_ = 60;
}
