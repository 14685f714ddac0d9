/*
 * Builds a tabbed page frame: a full-size background, a title bar, a close button, and a
 * horizontal row of tab buttons made from icons or text labels. Each tab's click passes its index
 * to OnChange, which calls Chacge to move the highlight sprite from the old tab to the new one and
 * then notify the caller's callback. Create must run before Chacge, because Chacge indexes the tab
 * array that Create fills.
 */
using UnityEngine;
using CYDATO;
public class UILabelPage 
{
    private CYDATO.FUIButton[] tableButton;
    /// <summary>
    /// -1 means no tab is selected yet.
    /// </summary>
    private int CurrentChooseIndex=-1;

    private const int defaultIcon = 3014;
    private const float offset = 175f;
    private const float initPosx = -552.5f;
    private const float initPosy = 318.5f;
    private const float topPosy = 360f;
    private const float closePosx = 596f;
    private const float closePosy = 315f;
    private const int backIcon = 100001;
    private const int backTitle = 100002;
    private const int closeIcon = 3056;
    private const int lableNameFont = 13102315;

    private void CreateBackAndCloseButton(GameObject parent,CYDATO.FEventHandle onClose)
    {
        FUI.SpriteWithId(parent, backIcon, UIWidget.Pivot.Center, new FVector4(1280, 720, 0, 0));
        FUI.SpriteWithId(parent, backTitle, UIWidget.Pivot.Top, new FVector4(1280, 84, 0, topPosy));

        // The close button is hit-tested over a 90x90 area and fires on press instead of click.
        FUIButton close = FUI.OneSpriteButtonWidthId(parent, closeIcon, new FVector4(0, 0, closePosx, closePosy));
        close.BoxCollider.size = new Vector3(90, 90, 0);
        close.AddEvent(FEventType.OnPress, onClose, null);
    }
    public FUIButton[] Create(GameObject parent, int[] wordIcon, OnChangeCall call, CYDATO.FEventHandle onClose)
    {
        mCall = call;
        // Reset so the first selection does not try to un-highlight a tab from an earlier array.
        CurrentChooseIndex = -1;
        //底图
        GameObject mTable = FUITool.AddEmptyObject(parent, "table base");
        CreateBackAndCloseButton(mTable, onClose);

        int wordCount = wordIcon.Length;
        tableButton = new FUIButton[wordCount];
        FVector4 pos = new FVector4(0, 0, initPosx, initPosy);
        //选择图标
        for (int i = 0; i < wordCount; i++)
        {
            tableButton[i] = FUI.TwoSpriteButtonWidthId(mTable, defaultIcon, wordIcon[i], pos);
            tableButton[i].AddEvent(FEventType.OnClick,new CYDATO.FEventHandle(OnChange),i);
            // Tabs step 175 to the right, e.g. the fourth tab (i = 3) sits at -552.5 + 525 =
            // -27.5.
            pos.Z += offset;
        }
        return tableButton;
    }

    public CYDATO.FUIButton[] Create(GameObject parent, string[] tableNames, OnChangeCall call, CYDATO.FEventHandle onClose)
    {
        mCall = call;
        CurrentChooseIndex = -1;
        //底图
        GameObject mTable = FUITool.AddEmptyObject(parent, "table base");
        CreateBackAndCloseButton(mTable, onClose);

        int wordCount = tableNames.Length;
        tableButton = new FUIButton[wordCount];
        FVector4 pos = new FVector4(0, 0, initPosx, initPosy);
        //选择图标
        for (int i = 0; i < wordCount; i++)
        {
            tableButton[i] = FUI.OneSpriteButtonWidthId(mTable, defaultIcon, pos);

            FUI.AddLabelToButton(tableButton[i], tableNames[i], lableNameFont, null);
            tableButton[i].AddEvent(FEventType.OnClick, new CYDATO.FEventHandle(OnChange), i);
            pos.Z += offset;
        }

        return tableButton;
    }

    public void Chacge(int index)
    {
        // Choosing the current tab again does nothing, and the callback is not repeated.
        if (index == CurrentChooseIndex)
        {
            return;
        }
        if (CurrentChooseIndex >= 0)
        {
            tableButton[CurrentChooseIndex].BackSprite.IconId = defaultIcon;
        }
        CurrentChooseIndex = index;
        // The selected tab shows sprite 3015; the others go back to defaultIcon.
        tableButton[CurrentChooseIndex].BackSprite.IconId = 3015;


        if (mCall != null)
        {
            mCall.Invoke(CurrentChooseIndex);
        }
    }

    void OnChange( object obj,object arg,object isPress)
    {
        // arg is the tab index boxed when the event was registered in Create.
        int index=(int)arg;
        Chacge(index);
        
    }

    public delegate void OnChangeCall(int index);

    OnChangeCall mCall;
}
