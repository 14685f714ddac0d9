/*
 * Keeps the daily sign-in state sent by the server and routes sign-in actions back to it. OnInfo
 * caches the cycle, day, refresh time, flags and compensation day, and refreshes the sign-in
 * window if it is open. MustOpen builds the window from the cached values and clears the
 * pending-show flag. The sign-in and compensation methods only send requests; the cached state
 * changes only when a new info reply arrives.
 */
using UnityEngine;
using SoulProtocol;
using Utility;

public class CSignin : LSingleton<CSignin>
{
    private int mCycle;
    /// <summary>
    /// Day the server last reported. Sign-in requests target the day after it.
    /// </summary>
    private int mDay;
    private int mNextFresh;
    public int mCompensationDay;
    /// <summary>
    /// Set from the server's is_show and cleared once the window has been opened.
    /// </summary>
    bool mIsNeedShow = false;
    bool mIsGot = false;

    public void Register()
    {
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_SIGNIN_INFO_RSP, OnInfo);
    }

    public bool IsNeed2Show()
    {
        // Both the function unlock and the server flag must be true.
        return LSingleton<MTask>.Instance.FuncIsOpen(EFunction.Signin) && mIsNeedShow;
    }

    public void MustOpen(bool isChangeSelected = true, bool isFromEnterScene = false)
    {
        CYDATO.UISingleton<UISignin>.Instance.isFromEnterScene = isFromEnterScene;
        CYDATO.UISingleton<UISignin>.Instance.CreateUI();
        CYDATO.UISingleton<UISignin>.Instance.RefreshIcon(mCycle, mDay, mNextFresh, mIsGot, mCompensationDay, isChangeSelected);
        // Cleared so IsNeed2Show stays false until the next info reply sets the flag again.
        mIsNeedShow = false;
    }

    public void SendGetInfo()
    {
        LSingleton<CGateServer>.Instance.Request(null, SMsgDefine.MSG_SIGNIN_INFO_REQ);
    }

    public void OnInfo(byte[] msg)
    {
        var infoMsg = ProtobufNet.Deserialize<RspSigninInfo>(msg);
        mCycle = infoMsg.cycle;
        mDay = infoMsg.day;
        mNextFresh = infoMsg.next_refresh;
        mIsNeedShow = infoMsg.is_show;
        mIsGot = infoMsg.is_got;
        mCompensationDay = infoMsg.compensation_day;

        if (CYDATO.UISingleton<UISignin>.Instance.IsActive)
            CYDATO.UISingleton<UISignin>.Instance.RefreshIcon(mCycle, mDay, mNextFresh, mIsGot, mCompensationDay, false);
    }

    public bool TrySignin(int day)
    {
        // Only the next day is accepted. With mDay 3, day 4 sends a request and returns true,
        // while any other day returns false without sending anything.
        if (day == mDay + 1)
        {
            ReqSignin msg = new ReqSignin();
            msg.day = day;
            LSingleton<CGateServer>.Instance.RequestT(msg, SMsgDefine.MSG_SIGNIN_REQ);
            return true;
        }
        return false;
    }

    public void ToSignin()
    {
        ReqSignin msg = new ReqSignin();
        // Unlike TrySignin, no check is made; it always requests mDay + 1.
        msg.day = mDay + 1;
        LSingleton<CGateServer>.Instance.RequestT(msg, SMsgDefine.MSG_SIGNIN_REQ);
    }

    public void ToCompensation(int type)
    {
        Debug.Log("!! compensation = " + type);
        ReqCompensation msg = new ReqCompensation();
        msg.type = type;
        LSingleton<CGateServer>.Instance.RequestT(msg, SMsgDefine.MSG_SIGNIN_COMPENSATION_REQ);
        // The compensation UI closes and success is shown at once, without waiting for the
        // server's reply.
        CYDATO.TipsSingleton<UICompensation>.Instance.DestoryUI();
        LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("get_success"), false, 1.5f);
        CYDATO.UISingleton<UISignin>.Instance.EnableCompensation(false);
    }
}
