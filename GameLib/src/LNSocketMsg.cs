// 网关TCP客户端：后台线程连接和收包，每条消息以 (id, 消息体) 交给 PackHandler（Main.MsgProducerEx 入队，主线程处理）；
// 连接成功的回调在主线程的 TimeOutTick 里调用；关闭原因通过 CloseHandler 报告，每个连接只报告一次。
// 帧格式见 LNPacket。没有Unity依赖。
using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;

public class LNSocketMsg
{
    public delegate void CloseHandler(LNSocketError error, string msg);
    public delegate void ConnectHandler();
    public delegate void PackHandler(ushort id, byte[] body);

    // 连接超时（秒）
    public float ConnectTimeOut = 10f;

    private string host;
    private int port;
    private TcpClient client;
    private NetworkStream stream;
    private CloseHandler onClose;
    private ConnectHandler onConnect;
    private PackHandler onPack;
    /// <summary>
    /// Marked volatile because the socket thread writes it and other threads read it. The changes
    /// that must not race, Run's switch to ConnectOk and Shut's switch to Close, are made under
    /// closeLock.
    /// </summary>
    private volatile LNSocketState state = LNSocketState.Init;
    /// <summary>
    /// Raised by the socket thread once the stream is ready and cleared by TimeOutTick, so
    /// onConnect runs at most once, on the thread that calls TimeOutTick. Shut also clears it, so a
    /// connection closed before the next tick never reports success.
    /// </summary>
    private volatile bool connectPending = false;
    private DateTime connectStart;
    private readonly object sendLock = new object();
    private readonly object closeLock = new object();

    public LNSocketMsg(string host, int port)
    {
        this.host = host;
        this.port = port;
        Box = Encrypt.create_box("defaultkey");
    }

    // 加密盒子（Encrypt.create_box）
    public byte[] Box { get; set; }

    public bool IS_encrypt { get; set; }

    // 消息序号：每发一条消息后加1，低16位写在帧头里；KeyMsg 可以重设
    public long MsgOrder { get; set; }

    public LNSocketState State
    {
        get { return state; }
    }

    /// <summary>
    /// Each call starts a new background thread that connects and then reads until the connection
    /// ends. connectStart is taken here, so the timeout covers name lookup and the TCP connect
    /// together.
    /// </summary>
    public void Init(CloseHandler closeHandler, ConnectHandler connectHandler, PackHandler packHandler)
    {
        onClose = closeHandler;
        onConnect = connectHandler;
        onPack = packHandler;
        state = LNSocketState.Connecting;
        connectStart = DateTime.Now;
        Thread t = new Thread(Run);
        t.IsBackground = true;
        t.Name = "LNSocketMsg " + host + ":" + port;
        t.Start();
    }

    void Run()
    {
        TcpClient c = new TcpClient();
        client = c;
        try
        {
            c.NoDelay = true;
            c.Connect(host, port);
        }
        catch (Exception e)
        {
            Shut(c, LNSocketError.ConnectFail, e.Message);
            return;
        }
        // Close or the timeout may have run Shut while Connect was blocking. Rechecking under
        // closeLock closes such a connection without a second report, and stream is never set for
        // it.
        lock (closeLock)
        {
            if (state != LNSocketState.Connecting)
            {
                c.Close();
                return;
            }
            stream = c.GetStream();
            state = LNSocketState.ConnectOk;
            connectPending = true;
        }
        try
        {
            while (true)
            {
                ushort id;
                ushort order;
                byte[] body;
                if (!LNPacket.Read(stream, Box, IS_encrypt, out id, out order, out body))
                {
                    Shut(c, LNSocketError.ServerClose, "closed by server");
                    return;
                }
                // A frame that arrives after Shut is discarded rather than passed on.
                if (state != LNSocketState.ConnectOk)
                {
                    return;
                }
                if (onPack != null)
                {
                    onPack(id, body);
                }
            }
        }
        catch (InvalidDataException e)
        {
            // Bad framing from LNPacket.Read becomes ReceiveFail. Any other exception, including
            // the one a blocking Read throws when Close shuts the socket, becomes Interrupted;
            // Shut ignores both after the first report.
            Shut(c, LNSocketError.ReceiveFail, e.Message);
        }
        catch (Exception e)
        {
            Shut(c, LNSocketError.Interrupted, e.Message);
        }
    }

    /// <summary>
    /// Dropped without error unless ConnectOk. sendLock keeps Pack, the MsgOrder increment and the
    /// write together, so concurrent senders neither interleave bytes nor share an order number.
    /// </summary>
    public void Request(byte[] data, ushort id)
    {
        if (state != LNSocketState.ConnectOk)
        {
            return;
        }
        try
        {
            lock (sendLock)
            {
                byte[] frame = LNPacket.Pack(id, MsgOrder, data, Box, IS_encrypt);
                MsgOrder++;
                stream.Write(frame, 0, frame.Length);
            }
        }
        catch (Exception e)
        {
            Shut(client, LNSocketError.SendFail, e.Message);
        }
    }

    public void Close()
    {
        // If Run hasn't stored client yet, c is null and only the state changes. Run then finds
        // Close after connecting and drops the socket.
        Shut(client, LNSocketError.ClientClose, "closed by client");
    }

    // 每帧在主线程调用：报告连接成功，检查连接超时
    public void TimeOutTick()
    {
        if (connectPending)
        {
            connectPending = false;
            if (state == LNSocketState.ConnectOk && onConnect != null)
            {
                onConnect();
            }
        }
        else if (state == LNSocketState.Connecting && (DateTime.Now - connectStart).TotalSeconds > ConnectTimeOut)
        {
            // With ConnectTimeOut 10, the first tick that comes more than 10 seconds after Init
            // while still Connecting ends the attempt with TimeOut.
            Shut(client, LNSocketError.TimeOut, "connect time out");
        }
    }

    // 只有第一次关闭会报告原因
    void Shut(TcpClient c, LNSocketError error, string msg)
    {
        // Only the state test and change are under closeLock. The socket close and onClose run
        // outside the lock, so onClose runs on whichever thread called Shut.
        lock (closeLock)
        {
            if (state == LNSocketState.Close)
            {
                return;
            }
            state = LNSocketState.Close;
            connectPending = false;
        }
        try
        {
            if (c != null)
            {
                c.Close();
            }
        }
        catch (Exception)
        {
        }
        if (onClose != null)
        {
            onClose(error, msg);
        }
    }
}
