using System;
using UnityEngine;
using SoulProtocol;
using CYDATO;

/// <summary>
/// 名声竞技排队等待界面: opened by the server's PWarFameWaitRsp while the player is queued for a
/// tournament fight. It shows the time waited; the player can hide it (the floating button of
/// UIWarFameMainWait keeps the time) or leave the queue. CWarFame closes it when the fight ends.
/// </summary>
public class UIWarFameWait : UISingleton<UIWarFameWait>
{
    private float mWaitStart = -1f;
    private bool mHiding = false;
    private FUIPanel mTipsPanel = null;

    public void Show(PWarFameWaitRsp rsp)
    {
        // The first wait reply starts the clock; later ones (the floating button reopening the
        // window) keep it until the queue ends.
        if (mWaitStart < 0f)
        {
            mWaitStart = Time.time;
        }
        LSingleton<UIWarFameMainWait>.Instance.Create();
        if (WindowParent != null)
        {
            mHiding = true;
            DestoryUI();
        }
        CreateUI();
    }

    protected override void OnCreateUI()
    {
        Vector3 vBackScal = FUITool.GetScreenScal();
        FUISprite blackSprite = FUI.SpriteWithId(Center, 5010, UIWidget.Pivot.TopLeft, new FVector4(vBackScal.x, vBackScal.y, 0f, 0f));
        blackSprite.Alpha = 0.5f;
        blackSprite.AddCollider();
        mTipsPanel = new FUIPanel(Center, "tips", 5009);
        mTipsPanel.LocalScal = new Vector3(475, 260);
        mTipsPanel.AddCollider();

        new FUILabel(mTipsPanel.GameObj, MCsv.Instance.Str("war_fame_wait"), 11101610, new FVector2(0, 70), UIWidget.Pivot.Center);
        FUILabel timeLabel = new FUILabel(mTipsPanel.GameObj, "00:00", 10131810, new FVector2(0, 20), UIWidget.Pivot.Center);
        timeLabel.AddEvent(FEventType.OnUpdate, OnUpdateTime);

        FUIButton btnHide = new FUIButton(mTipsPanel.GameObj, 3072, MCsv.Instance.Str("sure"), 12101612);
        btnHide.LocalPosition = new Vector3(-110, -65);
        btnHide.AddEvent(FEventType.OnClick, OnHide);

        FUIButton btnLeave = new FUIButton(mTipsPanel.GameObj, 3072, MCsv.Instance.Str("cancel"), 12101612);
        btnLeave.LocalPosition = new Vector3(110, -65);
        btnLeave.AddEvent(FEventType.OnClick, OnLeave);
    }

    /// <summary>
    /// OnUpdate handler of a label (here and on UIWarFameMainWait's button): writes the time
    /// waited as mm:ss.
    /// </summary>
    public void OnUpdateTime(object obj, object args, object backargs)
    {
        FUILabel lb = obj as FUILabel;
        if (lb == null)
            return;
        float waited = (mWaitStart < 0f) ? 0f : Time.time - mWaitStart;
        TimeSpan span = TimeSpan.FromSeconds(Math.Max(waited, 0f));
        lb.text = string.Format("{0:00}:{1:00}", (int)span.TotalMinutes, span.Seconds);
    }

    void OnHide(object obj, object args, object backargs)
    {
        mHiding = true;
        DestoryUI();
    }

    void OnLeave(object obj, object args, object backargs)
    {
        DestoryUI();
        // Asks for confirmation and sends the leave-queue request.
        LSingleton<UIWarFameMainWait>.Instance.Destory();
    }

    protected override void OnDestoryUI()
    {
        mTipsPanel = null;
        // Closed from elsewhere (fight done, queue left): the next wait starts a new clock.
        if (!mHiding)
        {
            mWaitStart = -1f;
        }
        mHiding = false;
    }
}
