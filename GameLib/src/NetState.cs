// 网关的逻辑状态（CGateServer / CGameNetManager）
public enum NetState
{
    Closed,
    Waitting,
    Connected,
}
