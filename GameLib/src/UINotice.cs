/*
 * Shows a version-gated notice window once per server and role, then hands off to sign-in or the
 * city entry trigger. Show skips the notice when SConfig.IsFirstForSDK is set. Otherwise it reads
 * notice row 1 from MCsv and compares its version with the one stored in PlayerPrefs. On a new or
 * changed version it stores the version and calls CreateUI, which builds the window in OnCreateUI.
 * Closing the window destroys it, re-enables the main UI and calls doShowNextUI. That same call is
 * reached directly whenever no notice is shown.
 */
using UnityEngine;
using CYDATO;

public class UINotice : UISingleton<UINotice>
{
    /// <summary>
    /// Every path that does not leave the notice open ends here, so the login flow continues
    /// whether or not a notice appeared.
    /// </summary>
    private void doShowNextUI()
    {
        //检查是否有SDK签到需要显示
        if (LSingleton<CSignin>.Instance.IsNeed2Show())
            LSingleton<CSignin>.Instance.MustOpen(true, true);
        //检查剧情
        else
            LSingleton<CScene>.Instance.OnEnterCityTrriger();
    }
    
    public void Show() 
    {
        if (!SConfig.IsFirstForSDK)
        {
            // The do/while(false) block lets each failed lookup break out to doShowNextUI, while
            // showing the notice returns early instead.
            do
            {
                ECsvNotice nowNotice = null;
                if (LSingleton<MCsv>.Instance.TryGetValue((uint)1, out nowNotice) == false)
                    break;
                if (nowNotice == null)
                    break;
                EServerInfo nowSever = LSingleton<MCenterServer>.Instance.GetCurServerInfo();
                string nowKeyString = "";
                if (nowSever != null)
                    nowKeyString = nowSever.id.ToString();
                // Example: server id 3 and role id 1005 give "31005_notice"; with no current
                // server info the key is just "1005_notice".
                nowKeyString = nowKeyString + LSingleton<MRole>.Instance.eRole.id.ToString() + "_notice";
                if (PlayerPrefs.HasKey(nowKeyString))
                {
                    // An equal stored version means this role already saw this notice, so control
                    // drops out of the block to doShowNextUI.
                    if (PlayerPrefs.GetInt(nowKeyString) != (int)nowNotice.version)
                    {
                        PlayerPrefs.SetInt(nowKeyString, (int)nowNotice.version);
                        CreateUI();
                        return;
                    }
                }
                else
                {
                    PlayerPrefs.SetInt(nowKeyString, (int)nowNotice.version);
                    CreateUI();
                    return;
                }
            } while (false);
            doShowNextUI();
        }
        else
        {
            doShowNextUI();
        }
    }
	
	void OnClose(System.Object obj, System.Object arg, System.Object isPress)
	{
        // The press-down event only animates the button; teardown and the next step run on the
        // release event.
        if((bool)isPress)
        {
            FUITool.UIAnimation(((FUIButton)obj).transform, 7);
        }
        else
        {
            DestoryUI();
            // Undoes the hiding done in OnCreateUI.
            MainSingleton<UIMain>.Instance.RealActive = true;
            doShowNextUI();
        }
		
	}

	protected override void  OnCreateUI()
	{
		ECsvNotice nowNotice = null;
		do
		{
            if (LSingleton<MCsv>.Instance.TryGetValue((uint)1, out nowNotice) == false)
				break;
			if(nowNotice == null)
				break;
			
			// The main UI stays hidden until OnClose turns it back on.
			MainSingleton<UIMain>.Instance.RealActive = false;
					
			FUI.SpriteWithId(WindowParent, 5009, UIWidget.Pivot.TopLeft,new FVector4(1000,540,0,-30));			
			FUI.Label(WindowParent, nowNotice.title, 12102315, UIWidget.Pivot.TopLeft, new FVector2(0,203));
		
			FUIButton closeBt = FUI.OneSpriteButtonWidthId(WindowParent, 3222, new FVector4(0,0,468,198));
			// Enlarges the button's hit area beyond its sprite.
			closeBt.BoxCollider.size = new Vector3(80,80,0);
			closeBt.AddEvent(FEventType.OnPress, OnClose);
			
			FUIScrollGroup nowScroll = new FUIScrollGroup(WindowParent, new Vector2(0f, -50f), new Vector4(0f, 0f, 1000f, 420f),
                                                          new Vector2(1f, 1f), FUIScrollGroup.STYLE.VERTICLE);
            FUILabel ibtTitle = FUI.Label(nowScroll.GameObj, nowNotice.content, 10101815, UIWidget.Pivot.Top, new FVector2(-410f, 240f));
            // The content label wraps at 826 units inside the vertical scroll area.
            ibtTitle.MaxWidth = 416*2 - 6;
			return;
		}while(false);
		
		// Reached only when notice row 1 is absent or null, so a window without content is torn
		// down.
		DestoryUI();
	}
}
