/*
 * Keeps a floating wait button with an effect on the cached UI base. Its timer label is driven by
 * UIWarFameWait.Instance.OnUpdateTime, a click sends the enter request, and the button's destroy
 * event sends the not-waiting request. Destory asks for confirmation before it tears down the
 * button and the wait screen.
 */
using System;
using UnityEngine;

using CYDATO;

//竞技场等待主界面
public class UIWarFameMainWait : LSingleton<UIWarFameMainWait>
{

    public void Create()
    {
        // Does nothing while a live button exists, so repeated calls never stack buttons.
        if (mMainButton != null && mMainButton.GameObj != null) return;

        mMainButton = FUI.OneSpriteButtonWidthId(FUITool.CacheBase, 1703007, new FVector4(100, 100, -460, -250));
        mFx = AssetManager<FxManager>.Instance.ReqEasySpawn(68, new Vector3(0, 0, -20), Vector3.zero, mMainButton.transform);

        FUI.Label(mMainButton.GameObj, LSingleton<MCsv>.Instance.Str("QualifyingText4"), 10102315, UIWidget.Pivot.Center, new FVector2(-60, -50));
        FUILabel tmpLabel = FUI.Label(mMainButton.GameObj, "00:00", 10131810, UIWidget.Pivot.Center, new FVector2(12, -50));
        tmpLabel.AddEvent(FEventType.OnUpdate, UIWarFameWait.Instance.OnUpdateTime);

        mMainButton.AddEvent(FEventType.OnClick, OnOpenUI);
        mMainButton.AddEvent(FEventType.OnDestroy, OnDestory);
    }

    private AssetHandler mFx = null;
    private FUIButton mMainButton = null;

    //是否是排队界面出现
    public bool IsWaiting()
    {
        // Returns false with no message when there is no live button; otherwise it shows the
        // message and returns true.
        if (mMainButton == null || mMainButton.GameObj == null) return false;
        LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("war_fame_43"), true, 1.5f);
        return true;
    }

    //别处原因被关闭
    public void Destory()
    {
        // With a live button the player must confirm first through OnSoureExit; with none, the
        // not-waiting request is sent at once.
        if (mMainButton != null && mMainButton.GameObj != null)
        {
            ErrorSingleton<UIHintWindow>.Instance.CreateHintWindow(LSingleton<MCsv>.Instance.Str("war_fame_24"), OnSoureExit);
        }
        else
        {
            LSingleton<CWarFame>.Instance.WarFameNotWaitReq();
        }
    }

    private void OnSoureExit(System.Object obj, System.Object arg, System.Object isPress)
    {
        // A null isPress is treated as a release too.
        if (isPress == null || (bool)isPress == false)
        {
            doDestory();
            UIWarFameWait.Instance.DestoryUI();
        }
    }

    public void doDestory()
    {
        if (mFx != null)
        {
            AssetManager<FxManager>.Instance.ReqDespawn(mFx, 0);
        }

        if (mMainButton != null && mMainButton.GameObj != null)
        {
            GameObject.DestroyImmediate(mMainButton.GameObj);
        }
        // Cleared so that Create builds a new button next time.
        mMainButton = null;
    }

    private void OnOpenUI(System.Object obj, System.Object arg, System.Object isPress)
    {
        LSingleton<CWarFame>.Instance.WarFameEnterReq();
    }

    private void OnDestory(System.Object obj, System.Object arg, System.Object n)
    {
        LSingleton<CWarFame>.Instance.WarFameNotWaitReq();
    }
}
