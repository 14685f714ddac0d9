/*
 * Builds a tabbed goddess window and switches between its pages. OnCreateUI first resets state,
 * then draws the frame, the close and help buttons, one tab button per EN_PAGE value and the
 * resource bar. It then creates the stage page hidden and selects it through SetPage. SetPage is
 * the only place that changes mCurPage and the tab sprites. DoJumpUi opens the window and forwards
 * a goddess id to the stage page.
 */
using UnityEngine;
using CYDATO;

public class UIGoddess : CYDATO.UISingleton<UIGoddess>
{
    public enum EN_PAGE
    {
        STAGE,
        SIZE
    }

    /// <summary>
    /// Both arrays are indexed by (int)EN_PAGE, and SIZE is the page count, so with only STAGE
    /// defined each array holds one slot.
    /// </summary>
    UIGoddessPageBase[] mUIPages = new UIGoddessPageBase[(int)EN_PAGE.SIZE];
    FUIButton[] mBtnTabs = new FUIButton[(int)EN_PAGE.SIZE];
    UIGoddessPageBase mCurPage;

    /// <summary>
    /// Reallocating the arrays and nulling mCurPage stops a recreated window from reusing pages or
    /// buttons that belonged to a destroyed one.
    /// </summary>
    void Clear()
    {
        mUIPages = new UIGoddessPageBase[(int)EN_PAGE.SIZE];
        mBtnTabs = new FUIButton[(int)EN_PAGE.SIZE];
        mCurPage = null;
    }

    override protected void OnCreateUI()
    {
        Clear();

        //创建UI框
        CreateUiFrame();

        //窗口背景
        {
            FUI.SpriteWithId(WindowParent,100001, UIWidget.Pivot.Center, new FVector4(1280, 720, 0, 0));
        }
        //窗口底图
        {
            FUI.SpriteWithId(WindowParent,100002, UIWidget.Pivot.Bottom, new FVector4(1280, 84, 0, 360));
        }
        //标题栏
        {
            FUI.SpriteWithId(WindowParent, 5003, UIWidget.Pivot.Center, new FVector4(1241, 619, 0, -53));
        }
        //标题
        {
            FUI.SpriteWithId(WindowParent, 5005, UIWidget.Pivot.Center, new FVector4(1180, 46, 0, 234));
        }
        //关闭按钮
        {
            FUIButton btn = new FUIButton(WindowParent, 3056, "", -1);
            btn.SetVector2Pos(596, 315);
            btn.AddEvent(FEventType.OnClick, OnClose);
        }
        //提示按钮
        {
            FUIButton btn = new FUIButton(WindowParent, 3224, "", -1);
            btn.AddEvent(FEventType.OnClick, OnReadme);
            btn.SetVector2Pos(-565, -295);
        }
        //标签页按钮
        for (int i = 0; i < (int)EN_PAGE.SIZE; i++)
        {
            FUIButton btn = new FUIButton(WindowParent, 3014, LSingleton<MCsv>.Instance.Str("gd_tab_" + i), 13102315);
            // Tabs are spaced 175 apart, so tab 0 sits at x -552 and tab 1 would sit at -377.
            btn.SetVector2Pos(-552 + i * 175, 320);
            // The page enum is passed as the event argument, and OnClickTab casts it back.
            btn.AddEvent(FEventType.OnClick, OnClickTab, (EN_PAGE)i);
            mBtnTabs[i] = btn;
        }
        //资源
        new UIRes(WindowParent, new UIRes.EN_RES_TYPE[] { UIRes.EN_RES_TYPE.CREDIT, UIRes.EN_RES_TYPE.DIA,  }, new Vector2(280, 317));

        //唯一神界面
        mUIPages[(int)EN_PAGE.STAGE] = new UIGoddessStage(EN_PAGE.STAGE, WindowParent);
        // After Clear, mCurPage is null, so SetPage skips the hide branch and just shows this
        // page.
        mUIPages[(int)EN_PAGE.STAGE].Show(false);

        //默认显示第一页
        SetPage(EN_PAGE.STAGE);
    }

    override protected void OnDestoryUI()
    {
        base.OnDestoryUI();
        Clear();
    }

    public void DoRefresh()
    {
        if (mCurPage != null)
            mCurPage.Refresh();
    }

    public UIGoddessPageBase GetCurPage()
    {
        return mCurPage;
    }

    public void SetPage(EN_PAGE page)
    {
        //先隐藏当前页
        if (mCurPage != null)
        {
            // Clicking the tab that is already active does nothing.
            if (mCurPage.Page == page)
                return;

            mCurPage.Show(false);
            // This restores the tab sprite it was created with, 3014, while 3015 marks the active
            // tab.
            mBtnTabs[(int)mCurPage.Page].BackSprite.IconId = 3014;
        }

        //显示目标页
        mCurPage = mUIPages[(int)page];
        mCurPage.Show(true);
        mBtnTabs[(int)page].BackSprite.IconId = 3015;
    }

    void OnClickTab(object ReceiveObj, object Arguments, object backArg)
    {
        EN_PAGE eTag = (EN_PAGE)Arguments;
        SetPage(eTag);
    }

    void OnClose(object ReceiveObj, object Arguments, object backArg)
    {
        DestoryUI();
    }

    void OnReadme(object ReceiveObj, object Arguments, object backArg)
    {
        //说明
        TipsSingleton<UIReadMe>.Instance.CreateReadMe(LSingleton<MCsv>.Instance.Str("gd_rm_title"), LSingleton<MCsv>.Instance.Str("gd_rm_text"), 0);
    }

    override public void DoJumpUi(object arg)
    {
        // arg must be a boxed uint, or this unboxing cast throws.
        uint id = (uint)arg;
        CreateUI();
        // This assumes a page is current once CreateUI has run, or page.Page throws.
        UIGoddessPageBase page = GetCurPage();
        if (page.Page == EN_PAGE.STAGE)
        {
            UIGoddessStage tages = page as UIGoddessStage;
            tages.SelectGoddess(id);
        }
    }
}

/// <summary>
/// Page tells UIGoddess which tab owns this page, and Show toggles the GameObject passed in at
/// construction.
/// </summary>
public abstract class UIGoddessPageBase
{
    public UIGoddess.EN_PAGE Page;
    protected GameObject WindowParent;

    public abstract void Refresh();

    public UIGoddessPageBase(UIGoddess.EN_PAGE _page, GameObject _WindowParent)
    {
        Page = _page;
        WindowParent = _WindowParent;
    }

    public virtual void Show(bool isShow)
    {
        WindowParent.SetActive(isShow);
    }

}
