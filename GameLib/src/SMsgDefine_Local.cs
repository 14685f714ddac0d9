/// <summary>
/// Four message ids, 600 to 603, held as mutable static ushort fields.
/// </summary>
public class SMsgDefine_Local
{
    public static ushort MSG_TCP_SERVER_CLOSE = 600;
    public static ushort MSG_UI_LANDING_SCENE_CREATE = 601;
    public static ushort MSG_UI_BATTLE_DESTROY = 602;
    public static ushort MSG_HTTP_SERVER_CLOSE = 603;
}
