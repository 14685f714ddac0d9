// 不关心结果的HTTP表单POST（游戏日志等），共用一个 LNHttpMsgCom
using System.Collections.Generic;

public static class LNHttpMsg
{
    /// <summary>
    /// One shared instance, so the most recent SetCallback call sets the handlers for every Post.
    /// </summary>
    static LNHttpMsgCom com = new LNHttpMsgCom();

    public static void SetCallback(LNSocketMsg.CloseHandler closeHandler, LNHttpMsgCom.PackHandler packHandler)
    {
        // Connection failures are reported only when a close handler is supplied.
        com.SetCallback(closeHandler, packHandler, closeHandler != null);
    }

    public static void Post(string url, Dictionary<string, string> values)
    {
        com.Post(url, values);
    }
}
