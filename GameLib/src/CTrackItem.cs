/*
 * Sends an item-track request for an item configured in ECsvTrackItem, then opens the UITrackItem
 * window with the reply. The press handler stores the return UI and argument, and Track stores the
 * item id and shows a loading overlay. OnTrack passes all three stored values and the reply's
 * index lists to the window, then clears them. A second Track before the reply arrives overwrites
 * the first request's values.
 */
using System;
using SoulProtocol;
using CYDATO;

public class CTrackItem : LSingleton<CTrackItem>
{
    private uint mItemId = 0;
    private FUIManage mBackUi = null;
    private object mBackArg = null;

    public void Register()
    {
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.PTrackItemMsg, OnTrack);
    }

    // 追击的入参 是 一个 TrackArg;
    // isPress 为 null 或 为 false 时，检测服务器。isPress=true时，点击立即显示遮罩    
    public void OnTrackIitemPress(object obj, object arg, object isPress)
    {
        FUIBase uiBase = (FUIBase)obj;

        // 如果是松开了  
        if (isPress == null || (bool)isPress == false)
        {
            // Only a release, with isPress null or false, starts tracking; a press only plays an
            // animation on the pressed element.
            TrackArg trackArg = arg as TrackArg;
            mBackUi = trackArg.backUi;
            mBackArg = trackArg.backArg;
            CTrackItem.Instance.Track(trackArg.trackId);
        }
        else
        {
            CYDATO.FUITool.UIAnimation(uiBase.transform, 7);
        }
    }

    //call sever
    public void Track(uint itemId)
    {
        mItemId = itemId;
        try
        {
            // An id missing from the table is logged and nothing is sent, but mItemId has already
            // been overwritten.
            if (!LSingleton<MCsv>.Instance.GetDict<ECsvTrackItem>().ContainsKey(itemId))
            {
                LUtil.LogError("ECsvTrackItem has no this item:" + itemId);
                return;
            }

            LSingleton<UIMomentLoad>.Instance.Create(5.0f);
            PTrackItemReq msg = new PTrackItemReq();
            msg.item = itemId;
            LSingleton<CGateServer>.Instance.RequestT(msg, SMsgDefine.PTrackItemReq);
        }
        catch (System.Exception e)
        {
            LUtil.LogError(e.ToString());
        }
    }

    //reply from sever
    public void OnTrack(byte[] msg)
    {
        PTrackItemMsg track = ProtobufNet.Deserialize<PTrackItemMsg>(msg);
        TipsSingleton<UITrackItem>.Instance.DoCreate(mItemId, track.pur_indexs, track.ins_indexs, mBackUi, mBackArg);
        mItemId = 0;
        mBackUi = null;
        mBackArg = null;

        LSingleton<UIMomentLoad>.Instance.DestoryUI();
    }

    /// <summary>
    /// Carries the item id and the return UI and argument from the button to OnTrackIitemPress.
    /// </summary>
    public class TrackArg
    {
        public uint trackId;
        public FUIManage backUi;
        public object backArg;

        public TrackArg(uint id, FUIManage back, object arg = null)
        {
            trackId = id;
            backUi = back;
            backArg = arg;
        }
    }
}
