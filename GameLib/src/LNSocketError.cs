// 连接关闭的原因；名字经消息600传递，再由 CGateServer.OnClose 用 Enum.Parse 解析回来，改名要两边一致
public enum LNSocketError
{
    ClientClose,    // 客户端主动关闭
    ServerClose,    // 服务器关闭了连接
    ConnectFail,    // 连接失败
    ReceiveFail,    // 收到的数据无法解析
    SendFail,       // 发送失败
    Abort,          // 连接被中止
    TimeOut,        // 连接超时
    Interrupted,    // 网络中断
}
