/*
 * Builds the modal dialog shown for each reason listed in Why, and decides what happens once the
 * player confirms it. Relogin records the justOpen flag, the reason and any extra text, stops the
 * player's movement, then calls CreateUI. OnCreateUI pauses the game, picks the message for the
 * reason and sizes the panel around it. Releasing the button closes the dialog and runs
 * OnReLoginFunc. Depending on the reason and the current scene, it quits the app, reopens the
 * login screen, asks the center server to log in again, or reloads the level through ReLogin.
 * Waitting instead shows a 10-second loading indicator and pauses networking.
 */
using System.Collections.Generic;
using UnityEngine;
using CYDATO;

public class UIRelogin : ErrorSingleton<UIRelogin>
{
	#region MENBER
	private FUIPanel mTipsPanel = null;
	private Dictionary<string, ModelClearFunc> mModelClearFuncs = new Dictionary<string, ModelClearFunc>();
	public delegate void ModelClearFunc();

	//是不是刚刚打开的， 因为由好多地方可以打开到
    public bool mJustOpen = false;
    /// <summary>
    /// OnCreateUI reads this to pick the message, and OnReLoginFunc reads it to pick the recovery
    /// path. Relogin must therefore set it before CreateUI runs.
    /// </summary>
    private Why mWhy = Why.LinkErr;
    public string mText = "";
	public enum Why
    {
        Relogin = 1,
        LinkErr = 2,		//断线
		DataError = 3,	//数据解析错误
		DelayError = 4,	//断线时间过长
		ServerClose = 5, // 服务器关闭
		TokenError= 6, //Token过期
        TimeOut = 7, // 连接超时
        ServerStop = 8, //强制停服通知
        WaittingNet = 9, //等待网络中，连接服务器，发送协议
    }
	#endregion


    public void Relogin(bool justOpen, Why why, string text = "")
    {
        mJustOpen = justOpen;
        mWhy = why;
        mText = text;

        if (MRole.Instance.eRole != null && MRole.Instance.eRole.ctrl != null)
        {
            MRole.Instance.eRole.ctrl.StopMove(true);
        }

        CreateUI();
    }

    public void Waitting()
    {
        UIMomentLoad.Instance.Create(10.0f);
        CGameNetManager.Instance.SetPause(true);
    }

	protected override void OnCreateUI()
	{
        WindowParent.transform.localPosition = new Vector3(0.0f, 0.0f, -2050f);
        if (FUITool.UICamera.enabled == false)
        {
            FUITool.UICamera.enabled = true;
        }

        // The game stays paused until OnReLoginFunc or ReLogin calls SetPause(false).
        Main.Instance.SetPause(true);

        //屏幕背景框
        var vScreenScal = FUITool.GetScreenScal();
        var vMask = FUI.SpriteWithId(Center, 5010, UIWidget.Pivot.Center, new FVector4(vScreenScal.x, vScreenScal.y, 0, 0));
        vMask.Alpha = 0.7f;
        vMask.AddCollider();

        //重登录提示框
        mTipsPanel = new FUIPanel(Center, "tips", 3070);
        mTipsPanel.LocalScal = new Vector3(380.0f, 150.0f);
        mTipsPanel.AddCollider();

        GameObject objIp = FUITool.AddEmptyObject(mTipsPanel.GameObj, "rootobj");
        GameObject oLabel = FUITool.AddEmptyObject(objIp, "textobj");
        // The default branch returns before the button, the panel sizing and the PlayerPrefs flag
        // below, so a reason with no case gets only the mask and an empty panel.
        switch (mWhy)
        {
            //提示断线
            case Why.LinkErr:
                new FUILabel(oLabel, MCsv.Instance.Str("LinkError"), 10101614, new FVector2(0, 0), UIWidget.Pivot.Center);
                break;

            case Why.Relogin:
                new FUILabel(oLabel, MCsv.Instance.Str("LinkRelogin1"), 10101614, new FVector2(0, -10), UIWidget.Pivot.Center).MaxWidth = 400;
                new FUILabel(oLabel, MCsv.Instance.Str("LinkRelogin2"), 10101614, new FVector2(0, -75), UIWidget.Pivot.Center).MaxWidth = 400;
                break;

                //数据版本过旧
            case Why.DataError:
                new FUILabel(oLabel, MCsv.Instance.Str("DataError"), 10101614, new FVector2(0, 0), UIWidget.Pivot.Center).MaxWidth = 400;
                break;

            //断线时间过长
            case Why.DelayError:
                new FUILabel(oLabel, MCsv.Instance.Str("LinkDelay1"), 10101614, new FVector2(0, -10), UIWidget.Pivot.Center).MaxWidth = 400;
                new FUILabel(oLabel, MCsv.Instance.Str("LinkDelay2"), 10101614, new FVector2(0, -75), UIWidget.Pivot.Center).MaxWidth = 400;
                break;

            //服务器关闭
            case Why.ServerClose:
                CCenterServer.Instance.GetServerStatus(MCenterServer.Instance.GetCurServerInfo().id, false);
                new FUILabel(oLabel, MCsv.Instance.Str("serverClose"), 10101614, new FVector2(0, -10), UIWidget.Pivot.Center).MaxWidth = 400;
                break;

            case Why.ServerStop:
				// ServerStop closes the gate connection here, before the player answers, and then
				// queries the server status as ServerClose does.
				CGateServer.Instance.Close();
                CCenterServer.Instance.GetServerStatus(MCenterServer.Instance.GetCurServerInfo().id, false);

                // mText is shown only for this reason, on its own line under the stop message.
                new FUILabel(oLabel, MCsv.Instance.Str("StopServer") + "\n" + mText, 10101614, new FVector2(0, -10), UIWidget.Pivot.Center).MaxWidth = 400;
                break;
            //TOKEN过期
            case Why.TokenError:
                new FUILabel(oLabel, MCsv.Instance.Str("tokenError"), 10101614, new FVector2(0, -10), UIWidget.Pivot.Center).MaxWidth = 400;
                break;

            case Why.TimeOut:
                new FUILabel(oLabel, MCsv.Instance.Str("connectTimeOut"), 10101614, new FVector2(0, -10), UIWidget.Pivot.Center).MaxWidth = 400;
                break;

            case Why.WaittingNet:
                new FUILabel(oLabel, "WaittingNet", 10101614, new FVector2(0, -10), UIWidget.Pivot.Center).MaxWidth = 400;
                break;

            default:
                return;
        }

        // The measured text height places the button 45 units below it. For example, a label 100
        // high puts the button at y = -145, so two-line messages push the button lower.
        Vector3 vLabScal = FUITool.GetObjScal(oLabel);
        string szReLogin = "";

        if(mWhy != Why.ServerStop)
        {
            szReLogin = MCsv.Instance.Str("reLogin");
        }
        else
        {
            // ServerStop gets a plain confirm caption because confirming quits the application
            // instead of logging in again.
            szReLogin = MCsv.Instance.Str("sure_qr");
        }
        
        FUIButton vrelogin = new FUIButton(objIp, 3072, szReLogin, 12101612);
        vrelogin.LocalPosition = new Vector3(0.0f, -vLabScal.y - 45.0f);
        vrelogin.AddEvent(FEventType.OnPress, OnRelogin);

        //计算tips大小
        Vector3 vTipsScal = FUITool.GetObjScal(objIp);
        objIp.transform.localPosition = new Vector3(0.0f, vTipsScal.y / 2.0f - 20.0f);
        mTipsPanel.LocalScal = new Vector3(vTipsScal.x, vTipsScal.y) + new Vector3(100.0f, 100.0f);
        Main.Instance.SetFingerActive(true);
        // 做个标记，把是否是重登录期间掉线这种情况记录下来
        PlayerPrefs.SetInt("IsRelogin", 1);
	}

	/// <summary>
	/// This is bound to OnPress. backargs is true on press, which only plays the button animation,
	/// and false on release, which closes the dialog and starts recovery.
	/// </summary>
	public void OnRelogin(object obj, object args, object backargs)
	{
        if ((bool)backargs)
            FUITool.UIAnimation(((FUIButton)obj).transform, 7);
        else
        {
            DestoryUI();
            OnReLoginFunc();
		}
	}

	public void OnReLoginFunc()
	{
        // Undoes the network pause from Waitting and removes any loading indicator before choosing
        // a path. IsReConnect is cleared here and set again only on the DelayError and TimeOut
        // branch.
        CGameNetManager.Instance.SetPause(false);
        UIMomentLoad.Instance.DestoryUI();
        MRole.Instance.IsReConnect = false;
        // ServerStop ends the application whatever scene is loaded.
        if (mWhy == Why.ServerStop)
        {
            Application.Quit();
        }
        // 如果是在登录场景，因为没有没有实际发送登录协议，所以不能发送重登录协议，只能打开登录界面。
        else if (MScene.Instance.SceneType == ESceneType.Login)
        {
            LUtil.Log("===============MScene.Instance.SceneType == ESceneType.Login===============");
            Main.Instance.SetPause(false);
            CGateServer.Instance.Close();
            UILogin.Instance.CreateUI();
        }
		//剧情中不飘
		else if (MScene.Instance.SceneType == ESceneType.Story) 
		{
			Main.Instance.SetPause(false);
			ReLogin(false);
		}
		//延时错误和超时（illegalconnection）走ReloginResult成功回调逻辑
		// 断线重连和重登录服务器，统一使用ReLogin，不关闭socket
		else
		{
			// These two reasons keep the current level and show a 10-second loading indicator
			// while the center server logs in again. Every other reason reloads the level without
			// closing the socket.
			if(mWhy == Why.DelayError || mWhy == Why.TimeOut)
			{
				UIMomentLoad.Instance.Create(10.0f);
				MRole.Instance.IsReConnect = true;
                CCenterServer.Instance.ReLogin();
                Main.Instance.SetPause(false);
			}
			else
			{
				ReLogin(false);
			}
        }
	}

	/// <summary>
	/// Unpauses the game, shows the scene-change download screen and asks the scene loader to clear
	/// the level. The default of true closes the gate socket first; both calls in OnReLoginFunc
	/// pass false.
	/// </summary>
	public void ReLogin(bool isCloseSocket = true)
	{
        Main.Instance.SetPause(false);
        if (isCloseSocket)
        {
            CGateServer.Instance.Close();
        }

        UIDownLoad.Instance.Create(UIDownLoad.ProgressState.ChangingScene, 0, DownLoadEx.Instance());
        Main.Instance.SceneLoader.ClearLevelOnRelogin();
    }

    public void RegModelClearFunc(string key, ModelClearFunc func)
    {
        // The indexer replaces any function already stored under the same key instead of throwing
        // as Add would.
        mModelClearFuncs[key] = func;
    }
	
	protected override void OnDestoryUI()
	{
        // Clearing the flag here means the next Relogin call sets it again.
        mJustOpen = false;
    }
}
