/*
 * Builds the server selection window. OnCreateUI lays out the fixed parts: labels, page arrows,
 * the most recent server and a back button. It then switches to the select-server scene. OnRefresh
 * rebuilds the current page's server buttons from MCenterServer.pageList. The arrow buttons move
 * currentPage within 1..maxPage and request that page from CCenterServer. Each server button
 * carries a code whose thousands digit names the source list and whose remainder names the index.
 * Pressing one stores that server as current and reopens the login window.
 */
using System;
using System.Collections.Generic;
using CYDATO;
using UILandingCommon;

public class UISelectedServer : UISingleton<UISelectedServer>
{
    /// <summary>
    /// Parent of the page's server buttons; it is destroyed and recreated on each refresh, so
    /// buttons from the previous page do not remain.
    /// </summary>
    UnityEngine.GameObject pageListObj;

    /// <summary>
    /// Write-only: this is how outside code sets maxPage, which stops forward paging and hides the
    /// next arrow.
    /// </summary>
    public int MaxPage
    {
        set { maxPage = value; }
    }

    protected override uint OnActiveTween()
    {
        return 3;
    }

    protected override void OnRefresh()
    {
        DoCreateServers(LSingleton<MCenterServer>.Instance.pageList);
    }

    private void DoCreateServers(List<EServerInfo> pageList)
    {
        if (null != pageListObj)
            UnityEngine.Object.Destroy(pageListObj);

		pageListObj = FUITool.AddEmptyObject (WindowParent, "page list");

        float rowHeight = 85f;
		// Buttons fill two columns, at x = -174 and x = 174, with rows 85 apart. i=0 is at
		// (-174,3) and i=1 at (174,3). After i=1 the position resets to (-174, 3-85*2/2) =
		// (-174,-82), and after i=3 to (-174,-167).
		UnityEngine.Vector3 pos = new UnityEngine.Vector3(-150-24, 3, 0);	//按位置左面一列的中心位置排滚动条
        for (int i = 0; i < pageList.Count; ++i)
        {
            EServerInfo curInfo = pageList[i];
            FUIButton serverBtn = new FUIButton(pageListObj, 7035, curInfo.title, 10102315);
            serverBtn.BackSprite.LocalScal = new UnityEngine.Vector3(304, 65, 1);
            serverBtn.LocalPosition = pos;
            
            //增加行列计算
            if ((i + 1) % 2 == 0)
                pos = new UnityEngine.Vector3(-150 - 24, 3 - rowHeight * (i + 1) / 2f, 0); //换行
            else pos += new UnityEngine.Vector3(348, 0, 0);//加x列

            // Adding 3000 tags the button as coming from pageList; the decoder divides by 1000, so
            // this works only while i is below 1000.
            serverBtn.AddEvent(FEventType.OnPress, selectedOtherServerOnPress, i + 3000);
            
            if (1 == curInfo.hasRole)
                FUISprite.Create(serverBtn.GameObj, 7033, new FVector2(110, 0), UIWidget.Pivot.TopLeft);
            
            // Statuses 1 to 5 each get their own badge sprite and a label rotated 45 degrees; any
            // other status gets no badge.
            switch (curInfo.status)
	        {
                case 1:
                    FUISprite sprite1 = FUISprite.Create(serverBtn.GameObj, 2077, new FVector2(-110, 1), UIWidget.Pivot.TopLeft);
                    sprite1.transform.localScale = new UnityEngine.Vector3(84, 63);
                    FUILabel stateLabel1 = FUI.Label(serverBtn.GameObj, LSingleton<MCsv>.Instance.Str("fluency"), 11101415, UIWidget.Pivot.TopLeft, new FVector2(-121, 8));
                    stateLabel1.transform.localRotation = UnityEngine.Quaternion.Euler(0, 0, 45);
                    stateLabel1.transform.localScale = new UnityEngine.Vector3(19, 19);
                    break;
		        case 2:
                    FUISprite sprite2 = FUISprite.Create(serverBtn.GameObj, 2078, new FVector2(-110, 1), UIWidget.Pivot.TopLeft);
                    sprite2.transform.localScale = new UnityEngine.Vector3(84, 63);
			        FUILabel stateLabel2 = FUI.Label(serverBtn.GameObj, LSingleton<MCsv>.Instance.Str("recommend"), 11101415, UIWidget.Pivot.TopLeft, new FVector2(-121, 8));
				    stateLabel2.transform.localRotation = UnityEngine.Quaternion.Euler(0, 0, 45);
				    stateLabel2.transform.localScale = new UnityEngine.Vector3(19, 19);
				    break;
		        case 3:
                    FUISprite sprite3 = FUISprite.Create(serverBtn.GameObj, 2089, new FVector2(-110, 1), UIWidget.Pivot.TopLeft);
                    sprite3.transform.localScale = new UnityEngine.Vector3(84, 63);
                    FUILabel stateLabel3 = FUI.Label(serverBtn.GameObj, LSingleton<MCsv>.Instance.Str("hot"), 11101415, UIWidget.Pivot.TopLeft, new FVector2(-121, 8));
                    stateLabel3.transform.localRotation = UnityEngine.Quaternion.Euler(0, 0, 45);
                    stateLabel3.transform.localScale = new UnityEngine.Vector3(19, 19);
			        break;
		        case 4:
                    FUISprite sprite4 = FUISprite.Create(serverBtn.GameObj, 2079, new FVector2(-110, 1), UIWidget.Pivot.TopLeft);
                    sprite4.transform.localScale = new UnityEngine.Vector3(84, 63);
			        FUILabel stateLabel4 = FUI.Label(serverBtn.GameObj, LSingleton<MCsv>.Instance.Str("crowded"), 11101415, UIWidget.Pivot.TopLeft, new FVector2(-121, 8));
			        stateLabel4.transform.localRotation = UnityEngine.Quaternion.Euler(0, 0, 45);
			        stateLabel4.transform.localScale = new UnityEngine.Vector3(19, 19);
			        break;
		        case 5:
                    FUISprite sprite5 = FUISprite.Create(serverBtn.GameObj, 2090, new FVector2(-110, 1), UIWidget.Pivot.TopLeft);
                    sprite5.transform.localScale = new UnityEngine.Vector3(84, 63);
			        FUILabel stateLabel5 = FUI.Label(serverBtn.GameObj, LSingleton<MCsv>.Instance.Str("maintain"), 11101415, UIWidget.Pivot.TopLeft, new FVector2(-121, 8));
			        stateLabel5.transform.localRotation = UnityEngine.Quaternion.Euler(0, 0, 45);
			        stateLabel5.transform.localScale = new UnityEngine.Vector3(19, 19);
			        break;
	        }
        }
    }

    //创建服务器列表界面
    protected override void OnCreateUI()
    {
        FUI.SpriteWithId(WindowParent, 7049, UIWidget.Pivot.TopLeft, new FVector4(834, 516.7f, 0, 0));

        new FUILabel(WindowParent, LSingleton<MCsv>.Instance.Str("lastServer"), 10102315, new FVector2(0, 191.4f), UIWidget.Pivot.TopLeft);
        new FUILabel(WindowParent, LSingleton<MCsv>.Instance.Str("moreServer"), 10102315, new FVector2(0, 62.5f), UIWidget.Pivot.TopLeft);

        FUIButton PreviousPageBtn = new FUIButton(WindowParent, 3062, "", -1);
        PreviousPageBtn.LocalPosition = new UnityEngine.Vector3(-396, -94);
        // The arrows start hidden when the window opens on the first or last page.
        if (currentPage == 1) PreviousPageBtn.Active = false;

        FUIButton NextPageBtn = new FUIButton(WindowParent, 3063, "", -1);
        NextPageBtn.LocalPosition = new UnityEngine.Vector3(393, -94);
        if (currentPage == maxPage) NextPageBtn.Active = false;

        // Each arrow's argument holds the opposite arrow, so moving away from one end can show the
        // arrow that end had hidden.
        UIPageChangeArg arg = new UIPageChangeArg();
        arg.oppositeBtn = NextPageBtn;
        arg.pageStep = -1;
        PreviousPageBtn.AddEvent(FEventType.OnPress, PageChangeOnPress, arg);

        arg = new UIPageChangeArg();
        arg.oppositeBtn = PreviousPageBtn;
        arg.pageStep = 1;
        NextPageBtn.AddEvent(FEventType.OnPress, PageChangeOnPress, arg);
        
        //创建列表
        if (LSingleton<MCenterServer>.Instance.lastList.Count > 0)
        {
            EServerInfo curInfo = LSingleton<MCenterServer>.Instance.lastList[0];
            FUIButton serverBtn = new FUIButton(WindowParent, 7035, curInfo.title, 10102315);
            serverBtn.BackSprite.LocalScal = new UnityEngine.Vector3(304, 65, 1);
            serverBtn.SetVector2Pos(0, 132.6f);
            serverBtn.AddEvent(FEventType.OnPress, selectedOtherServerOnPress, 1000);

            if (1 == curInfo.hasRole)
                FUISprite.Create(serverBtn.GameObj, 7033, new FVector2(110, 0), UIWidget.Pivot.TopLeft);
        }

        //返回按钮
        FUIButton CloseBtn = FUI.OneSpriteButtonWidthId(WindowParent, 3059, new FVector4(220, 56, -500, -300));
        FUISprite sprite = FUI.SpriteWithId(CloseBtn.GameObj, 7037, UIWidget.Pivot.TopLeft, null);
        sprite.transform.localPosition = new UnityEngine.Vector3(-50, 0, CloseBtn.BackSprite.transform.localPosition.z - 1);
        FUI.Label(CloseBtn.GameObj, LSingleton<MCsv>.Instance.Str("back"), 12102315, UIWidget.Pivot.Center, null);

        // The back button goes through the shared changePanelOnPress with handles that create the
        // login window and destroy this one.
        UIChangePanelArg argChange = new UIChangePanelArg();
        argChange.createPanelHandle = UILogin.Instance.CreateUI;
        argChange.destroyPanelHandle = DestoryUI;
        CloseBtn.AddEvent(FEventType.OnPress, UILandingCommon.UILandingLogic.changePanelOnPress, argChange);

        CScene.Change2SelectServerScene();
    }

    ///<summary>
    ///page切换
    ///</summary>
    public void PageChangeOnPress(object ReceiveObj, object Arguments, object backArg)
    {
        // A backArg that is not a bool counts as false.
        bool isBack = backArg is bool ? (bool)backArg : false;
        if (!isBack)
        {
            UIPageChangeArg arg = Arguments as UIPageChangeArg;
            FUIButton btn = ReceiveObj as FUIButton;

            if (null != arg)
            {
                // These guards keep currentPage within 1..maxPage even if a hidden arrow still
                // receives a press.
                if (currentPage == 1 && arg.pageStep < 0)
                    return;
                else if (currentPage == maxPage && arg.pageStep > 0)
                    return;

				currentPage += arg.pageStep;
                if (!arg.oppositeBtn.Active)
                    arg.oppositeBtn.Active = true;
                // The pressed arrow hides itself when it reaches an end. With maxPage 3, pressing
                // next on page 2 gives page 3, so next hides and previous is shown.
                if (currentPage == 1 || currentPage == maxPage)
                    btn.Active = false;

				// Only a request is sent here; the buttons change when OnRefresh rebuilds them
				// from pageList.
				LSingleton<CCenterServer>.Instance.GetServerList(currentPage);
            }
        }
        else
        {
            FUIButton btn = (FUIButton)ReceiveObj;
            FUITool.UIAnimation(btn.transform, uiAnimationType.LaterDestroy, null, null);
        }
    }
    
    ///<summary>
    ///关闭列表 返回UILogin
    ///</summary>
    public void CloseServerListOnPress(object ReceiveObj, object Arguments, object backArg)
    {
        // Does the same as the back button, but calls DestoryUI and UILogin.CreateUI directly
        // instead of going through changePanelOnPress.
        bool isBack = backArg is bool ? (bool)backArg : false;
        if (!isBack)
        {
			DestoryUI();
            UILogin.Instance.CreateUI();
		}
        else
        {
            FUIButton btn = (FUIButton)ReceiveObj;
            FUITool.UIAnimation(btn.transform, uiAnimationType.LaterDestroy, null, null);
        }
    }
    
    ///<summary>
    ///选择其余服务端的某个
    ///</summary>
    public void selectedOtherServerOnPress(object ReceiveObj, object Arguments, object backArg)
    {
        bool isBack = backArg is bool ? (bool)backArg : false;
        if (!isBack)
        {
            // A non-int argument becomes -1 and the press is ignored.
            int index = Arguments is int ? (int)Arguments : -1;
            if (index != -1)
            {
                EServerInfo info = null;

                // Decoding: 3005 gives 3 and 5, so pageList[5]; 1000 gives lastList[0]; 2xxx reads
                // hotList. Any other thousands value leaves info null, and nothing happens.
                switch (index / 1000)
                {
                    case 1:
                        info = LSingleton<MCenterServer>.Instance.lastList[index % 1000];
                        break;
                    case 2:
                        info = LSingleton<MCenterServer>.Instance.hotList[index % 1000];
                        break;
                    case 3:
                        info = LSingleton<MCenterServer>.Instance.pageList[index % 1000];
                        break;
                }

                if (null != info)
                {
                    // The window is closed and the chosen server stored before the login window is
                    // created.
                    DestoryUI();
                    LSingleton<MCenterServer>.Instance.SetCurServerInfo(info);
			        UILogin.Instance.CreateUI();
		        }
			}
        }
    }

    /// <summary>
    /// Starts at 1; among the members here, only PageChangeOnPress changes it, by one step at a
    /// time.
    /// </summary>
    public int currentPage = 1;     //当前显示页面
    int maxPage = 0;     //最大页数
}
