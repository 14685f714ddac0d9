// HTTP回复的分发：RSP_HTTP 的正文按 LNHttpEnvelope 解开，交给用回复里的名字注册的处理函数
using System;
using System.Collections.Generic;
using System.Text;
using LitJson;
using UnityEngine;

/// <summary>
/// Bytes from RSP_HTTP are decoded as UTF-8, split by LNHttpEnvelope.Unwrap into a name and JSON,
/// and passed to the handler registered under that name. LocalMsgRegister must run before replies
/// arrive.
/// </summary>
public class CHttpMsgDispatcher : LSingleton<CHttpMsgDispatcher>
{
    public delegate void HttpHandler(JsonData param);

    /// <summary>
    /// Uses the default string comparer, so names must match exactly, including case.
    /// </summary>
    Dictionary<string, HttpHandler> handlers = new Dictionary<string, HttpHandler>();

    public void Init()
    {
    }

    public void LocalMsgRegister()
    {
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_HTTP, OnHttp);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_HTTP_ERROR, OnHttpError);
    }

    // 同名的后注册覆盖先注册
    public void HttpHanderRegist(string name, HttpHandler handler)
    {
        handlers[name] = handler;
    }

    void OnHttp(byte[] bytes)
    {
        string text = bytes == null ? "" : Encoding.UTF8.GetString(bytes);
        string name;
        JsonData param;
        // Only Unwrap is inside the try. A false return drops the reply silently, and an exception
        // is logged with the raw text.
        try
        {
            if (!LNHttpEnvelope.Unwrap(text, out name, out param))
            {
                return;
            }
        }
        catch (Exception e)
        {
            Debug.LogError("http reply is not json: " + text + " " + e.Message);
            return;
        }
        HttpHandler handler;
        // An unknown name is logged, not thrown. Exceptions from the handler itself are not caught
        // here.
        if (handlers.TryGetValue(name, out handler))
        {
            handler(param);
        }
        else
        {
            Debug.LogError("no http handler: " + name);
        }
    }

    void OnHttpError(byte[] bytes)
    {
        // Errors are only logged; no registered handler is told about them.
        Debug.LogError("http error: " + (bytes == null ? "" : Encoding.UTF8.GetString(bytes)));
    }
}
