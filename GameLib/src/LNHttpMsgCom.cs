// HTTP表单POST：在后台发送，回复的正文以 (SMsgDefine.RSP_HTTP, 正文) 交给 PackHandler；
// 服务器回复非2xx时以 RSP_HTTP_ERROR 交出；连不上时（reportError 为 true）通过 CloseHandler 报告 ConnectFail。
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

public class LNHttpMsgCom
{
    public delegate void PackHandler(ushort id, byte[] data);

    /// <summary>
    /// One client is shared by every instance. A request that runs past 15 seconds ends in an
    /// exception and takes the catch path in Send.
    /// </summary>
    static readonly HttpClient client = new HttpClient() { Timeout = TimeSpan.FromSeconds(15) };

    LNSocketMsg.CloseHandler onClose;
    PackHandler onPack;
    bool reportError = true;

    public void SetCallback(LNSocketMsg.CloseHandler closeHandler, PackHandler packHandler, bool reportError = true)
    {
        onClose = closeHandler;
        onPack = packHandler;
        this.reportError = reportError;
    }

    public void Post(string url, Dictionary<string, string> values)
    {
        // Copied before the task starts, so later changes to the caller's dictionary don't reach
        // the send. Null values are sent as empty strings.
        List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        if (values != null)
        {
            foreach (KeyValuePair<string, string> kv in values)
            {
                fields.Add(new KeyValuePair<string, string>(kv.Key, kv.Value ?? ""));
            }
        }
        // Not awaited: Post returns at once, and results arrive only through the callbacks, on a
        // thread-pool thread.
        Task.Run(() => Send(url, fields));
    }

    async Task Send(string url, List<KeyValuePair<string, string>> fields)
    {
        try
        {
            using (HttpResponseMessage rsp = await client.PostAsync(url, new FormUrlEncodedContent(fields)))
            {
                byte[] body = await rsp.Content.ReadAsByteArrayAsync();
                if (onPack != null)
                {
                    // The body is handed on for every status code, so a PackHandler also receives
                    // error pages, tagged RSP_HTTP_ERROR.
                    onPack(rsp.IsSuccessStatusCode ? SMsgDefine.RSP_HTTP : SMsgDefine.RSP_HTTP_ERROR, body);
                }
            }
        }
        catch (Exception e)
        {
            Console.WriteLine("http post failed: " + url + " " + e.Message);
            // onClose also runs on the background thread.
            if (reportError && onClose != null)
            {
                onClose(LNSocketError.ConnectFail, url + " " + e.Message);
            }
        }
    }
}
