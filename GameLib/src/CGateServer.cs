/*
 * Keeps a single socket connection to the gate server and turns its events into game actions.
 * Connect reads host and port from MCenterServer's current server info, closes any previous socket
 * and builds a new LNSocketMsg that starts with a box from the default key. OnConnect either
 * resumes the session or authenticates. Socket closes are posted as a local message carrying the
 * error's name, which OnClose parses back to pick a relogin reason. Key updates swap the socket's
 * box, and repeated timeouts escalate to a forced relogin; Register must run before the key,
 * heartbeat and reconnect handlers are dispatched.
 */
using UnityEngine;
using System;

//gate server常用命令：协议，封装
public class CGateServer : LSingleton<CGateServer>
{
    /// <summary>
    /// Null until the first Connect; each later Connect replaces it with a new socket.
    /// </summary>
    private LNSocketMsg conn;
    private string host;
    private int port;
    private string encrypt_key;
    /// <summary>
    /// Number of consecutive OnTimeOut calls that forces a relogin; m_WattingCount counts toward it
    /// and ClearWattingCount resets it.
    /// </summary>
    const int  MAX_WATTING_COUNT = 6;
    private string default_key = "defaultkey";
    private bool is_encrypt = false;
    int m_WattingCount = 0;
    /// <summary>
    /// m_NetState becomes Connected in OnConnect, Waitting in OnTimeOut and Closed in OnClose.
    /// </summary>
    public NetState GameNetState
    {
        get { return m_NetState; }
    }

    public NetState SetNetState
    {
        set { m_NetState = value; }
    }
    NetState m_NetState = NetState.Closed;

    /// <summary>
    /// Reports Close while no socket exists, so callers can test State before the first Connect.
    /// </summary>
    public LNSocketState State
    {
        get
        {
            if (conn == null)
            {
                return LNSocketState.Close;
            }

            return conn.State;
        }
    }

    public void TimeOutTick()
    {
        if (conn != null)
        {
            conn.TimeOutTick();
        }
    }

    public void Register()
    {
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_UPDATE_KEY, OnUpdateKey);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_HeartBeat, OnHeartBeat);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_RECONNECT, OnReConnect);
    }

    public void Connect(string serverHost = "", int serverPort = 0)
    {       
        // A socket already in ConnectOk is kept, and the call only logs.
        if (State == LNSocketState.ConnectOk)
        {
            LUtil.Log("connect repeat error!!!!: " + host + " " + port);
            return;
        }

        LSingleton<CGameNetManager>.Instance.SetPause(false);

        EServerInfo serverInfo = LSingleton<MCenterServer>.Instance.GetCurServerInfo();
        host = serverInfo.host;
        port = serverInfo.port;

        // Any previous socket is closed before conn is replaced by the new one.
        Close();
        Main.ClearMsgQueueEx();

        conn = new LNSocketMsg(host, port);
        // Every new connection starts with the default-key box; OnUpdateKey replaces it once the
        // server sends a key.
        conn.Box = Encrypt.create_box(default_key);
        conn.IS_encrypt = is_encrypt;
        // Socket closes go to CloseCallBack, incoming data goes to Main.MsgProducerEx, and
        // OnConnect runs once the socket is connected.
        conn.Init(CloseCallBack, OnConnect, Main.MsgProducerEx);
        LUtil.Log("connect to gate server: " + host + " " + port);
    }

    public void Close()
    {
        if (conn != null)
            conn.Close();
    }

    public void Request(byte[] data, ushort methodId = 0, byte flag = 0)
    {
        // Requests are dropped without error when there is no socket or it is closed.
        if (conn == null || conn.State == LNSocketState.Close)
            return;

        conn.Request(data, methodId);
    }

    public void RequestT<T>(T data, ushort methodId = 0)
    {
        byte[] netStream = ProtobufNet.Serialize<T>(data);
        Request(netStream, methodId, 0);
    }

    public void OnConnect()
    {
        LUtil.Log("gate server connect ok!!!");

        // IsReConnect picks the path: when set, it is cleared and CRole resumes the session;
        // otherwise CRole runs a fresh Auth.
        if (LSingleton<MRole>.Instance.IsReConnect)
        {          
            LSingleton<MRole>.Instance.IsReConnect = false;
            LSingleton<CRole>.Instance.ReConnect();
        }
        else
        {
            LSingleton<CRole>.Instance.Auth();
        }
        m_NetState = NetState.Connected;
    }

    /// <summary>
    /// Touches no instance state; it posts MSG_TCP_SERVER_CLOSE with the error's enum name as
    /// bytes, and OnClose decodes that name back.
    /// </summary>
    public static void CloseCallBack(LNSocketError socketError, string msg)
    {
        LUtil.Log("gate server closed: " + socketError + "," + msg);
        Main.MsgProducerEx(SMsgDefine_Local.MSG_TCP_SERVER_CLOSE, System.Text.Encoding.Default.GetBytes(socketError.ToString()));
    }

    public static void HttpCloseCallBack(LNSocketError socketError, string msg)
    {
        LUtil.Log("http server closed: " + socketError + "," + msg);
        Main.MsgProducerEx(SMsgDefine_Local.MSG_HTTP_SERVER_CLOSE, System.Text.Encoding.Default.GetBytes(socketError.ToString()));
    }

    public void OnUpdateKey(byte[] msg)
    {
        SoulProtocol.KeyMsg keyMsg = ProtobufNet.Deserialize<SoulProtocol.KeyMsg>(msg);
        if (keyMsg == null)
        {
            LUtil.LogError("OnUpdateKey Deserialize Fail!!!! " + msg);
            return;
        }

        // An empty key falls back to the default box and leaves MsgOrder unchanged; a non-empty
        // key is stored, builds a new box and also sets the socket's message order.
        if (string.IsNullOrEmpty(keyMsg.key))
        {
            conn.Box = Encrypt.create_box(default_key);
        }
        else
        {
            encrypt_key = keyMsg.key;
            conn.Box = Encrypt.create_box(encrypt_key);
            conn.MsgOrder = keyMsg.msgOrder;
        }
    }

    public void OnReConnect(byte[] msg)
    {
        LUtil.Log("OnReConnect");
        LSingleton<UIMomentLoad>.Instance.DestoryUI();
        LSingleton<MRole>.Instance.IsReConnect = false;
    }

    public void OnClose(byte[] msg)
    {
        m_NetState = NetState.Closed;
        LSingleton<UIMomentLoad>.Instance.DestoryUI();
        string socketErrorStr = System.Text.Encoding.Default.GetString(msg);
        // Enum.Parse expects the exact enum name that CloseCallBack encoded.
        LNSocketError socketError = (LNSocketError)Enum.Parse(typeof(LNSocketError), socketErrorStr);
        UIRelogin.Why reason = UIRelogin.Why.LinkErr;
        LUtil.Log("socketError: " + socketError.ToString());
        // ClientClose, an Interrupted close while the Login scene is active, and any unlisted
        // error return without relogin; every other case maps to a reason.
        switch (socketError)
        {
            case LNSocketError.ClientClose:
                return;
            case LNSocketError.ServerClose:
                reason = UIRelogin.Why.ServerClose;
                break;
            case LNSocketError.ConnectFail:
                reason = UIRelogin.Why.DelayError;
                break;
            case LNSocketError.ReceiveFail:
                reason = UIRelogin.Why.DataError;
                break;
            case LNSocketError.SendFail:
                reason = UIRelogin.Why.DataError;
                break;
            case LNSocketError.Abort:
                reason = UIRelogin.Why.DelayError;
                break;
            case LNSocketError.TimeOut:
                reason = UIRelogin.Why.TimeOut;
                break;
            case LNSocketError.Interrupted:
                if (LSingleton<MScene>.Instance.SceneType == ESceneType.Login)
                    return;
                else
                    reason = UIRelogin.Why.DelayError;
                break;
            default:
                return;
        }

        // During scene loading the relogin is deferred through CloseSingal, and DealCloseSingal
        // later opens it with LinkErr rather than the reason mapped above.
        if (Main.Instance.SceneLoader.IsSceneLoading)
        {
            CloseSingal = true;
        }
        else
        {
            if (!UIRelogin.Instance.mJustOpen)
            {
                UIRelogin.Instance.Relogin(false, reason);
            }

            CloseSingal = false;
        }
    }

    public void OnHttpClose(byte[] msg)
    {
    }

    bool CloseSingal = false;
    /// <summary>
    /// The flag stays set until the relogin window can open, so each later call retries until
    /// mJustOpen is false.
    /// </summary>
    public void DealCloseSingal()
    {
        if (CloseSingal)
        {
            if (!UIRelogin.Instance.mJustOpen)
            {
                LUtil.Log("===============UIRelogin.Instance.Relogin(false, UIRelogin.Why.LinkErr)");
                UIRelogin.Instance.Relogin(false, UIRelogin.Why.LinkErr);
                CloseSingal = false;
            }
        }
    }

    //心跳请求
    public void ReqHeartBeat()
    {
        SoulProtocol.HeartBeatReq req = new SoulProtocol.HeartBeatReq();
        req.times = 0;
        LSingleton<CGateServer>.Instance.RequestT<SoulProtocol.HeartBeatReq>(req, SMsgDefine.REQ_HeartBeat);
    }


    public void OnHeartBeat(byte[] bytes)
    {
        // The decoded message is discarded; the handler only deserializes it.
        ProtobufNet.Deserialize<SoulProtocol.HeartBeatMsg>(bytes);
    }

    public void OnTimeOut()
    {
        Debug.Log("OnTimeOut:" + m_WattingCount);
        // Example with the limit of 6: calls one to five show the waiting UI and set Waitting, and
        // the sixth resets the count, opens relogin with DelayError and closes the socket.
        m_WattingCount++;
        if (m_WattingCount == MAX_WATTING_COUNT)
        {
            m_WattingCount = 0;
            UIRelogin.Instance.Relogin(true, UIRelogin.Why.DelayError);
            LSingleton<CGateServer>.Instance.Close();
        }
        else
        {
            UIRelogin.Instance.Waitting();
            m_NetState = NetState.Waitting;
        }
    }

    public void ClearWattingCount()
    {
        m_WattingCount = 0;
    }
}
