// 网关连接状态（没有Unity依赖，服务器替身也链接此文件）
public enum LNSocketState
{
    Init,       // 已创建，尚未开始连接
    Connecting, // 正在连接
    ConnectOk,  // 已连接
    Close,      // 已关闭
}

// CGameNetManager 把 CGateServer.State 与 ServerState.Init 比较，所以它是 LNSocketState 的值
public static class ServerState
{
    public const LNSocketState Init = LNSocketState.Init;
}
