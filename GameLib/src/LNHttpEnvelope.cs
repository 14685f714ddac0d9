// 中心服务器HTTP回复的外层格式（客户端 CHttpMsgDispatcher 与服务器替身共用，没有Unity依赖）：
//   {"handler":"CCenterServer.OnLogin","param":{"retCode":0, ...}}
// handler 是用 CHttpMsgDispatcher.HttpHanderRegist 注册的名字，param 原样交给该处理函数。
// 启动器读 getCenterUrl 的回复时只看 param。
using System.Collections;
using LitJson;

public static class LNHttpEnvelope
{
    public const string HandlerKey = "handler";
    public const string ParamKey = "param";

    /// <summary>
    /// Leaves out the handler key when handler is null or empty, and Unwrap then refuses that text.
    /// param is written in every case.
    /// </summary>
    public static string Wrap(string handler, JsonData param)
    {
        JsonData reply = new JsonData();
        if (!string.IsNullOrEmpty(handler))
        {
            reply[HandlerKey] = handler;
        }
        reply[ParamKey] = param;
        return reply.ToJson();
    }

    // 文本不是带 handler 的 JSON 对象时返回 false
    public static bool Unwrap(string text, out string handler, out JsonData param)
    {
        handler = null;
        param = null;
        JsonData reply = JsonMapper.ToObject(text);
        if (reply == null || !reply.IsObject || !((IDictionary)reply).Contains(HandlerKey))
        {
            return false;
        }
        // The explicit cast expects the handler value to be a JSON string. A reply without param
        // still unwraps successfully, with param left null.
        handler = (string)reply[HandlerKey];
        if (((IDictionary)reply).Contains(ParamKey))
        {
            param = reply[ParamKey];
        }
        return true;
    }
}
