public partial class SMsgDefine
{
    //战斗请求
    public static ushort REQ_Fight_UseSkill = 11000;
    /// <summary>
    /// Fight requests use 110xx and skip 11007–11012, so Move and Blink sit at 11013 and 11014.
    /// </summary>
    public static ushort REQ_Fight_CalcHurt = 11001;
    public static ushort REQ_Fight_CallEnter = 11002;
    public static ushort REQ_Fight_CalcBuff = 11003;
    public static ushort REQ_Fight_DelBuff = 11004;
    public static ushort REQ_Fight_UseSkillDeform = 11005;
    public static ushort REQ_Fight_AddBuff = 11006;
    public static ushort REQ_Fight_Move = 11013;
    public static ushort REQ_Fight_Blink = 11014;

    //战斗返回
    public static ushort MSG_Fight_LEVELINFO = 50015;
    public static ushort MSG_Fight_OnInitEnter = 50016;
    public static ushort MSG_Fight_OnPlayerExit = 50017;
    /// <summary>
    /// Fight replies in 410xx are 30000 above the requests, but only Move and Blink keep the
    /// request's last digits. 41000 is OnHurt, while the reply named for UseSkill (11000) is
    /// OnUseSkill at 41003, so a reply id cannot be found by adding 30000.
    /// </summary>
    public static ushort MSG_Fight_OnHurt = 41000;
    public static ushort MSG_Fight_OnCallMonsterIds = 41001;
    public static ushort MSG_Fight_OnCallMonsterEnter = 41002;
    public static ushort MSG_Fight_OnUseSkill = 41003;
    public static ushort MSG_Fight_OnUseSkillDeform = 41004;
    /// <summary>
    /// 41005 is skipped between OnUseSkillDeform and OnPause.
    /// </summary>
    public static ushort MSG_Fight_OnPause = 41006;
    public static ushort MSG_Fight_OnNextZone = 41007;
    public static ushort MSG_Fight_OnRelive = 41008;
    public static ushort MSG_Fight_OnDropItem = 41009;
    public static ushort MSG_Fight_OnPickItem = 41010;
    public static ushort MSG_Fight_OnResult = 41011;
    public static ushort MSG_Fight_OnRoundOver = 41012;
    public static ushort MSG_Fight_Move = 41013;
    public static ushort MSG_Fight_Blink = 41014;
    public static ushort MSG_Fight_OnFightStart = 41015;
    /// <summary>
    /// OnNotify uses 60014, outside both the 410xx and the 500xx runs, in the same 6xxxx range as
    /// MSG_EXIT 60002.
    /// </summary>
    public static ushort MSG_Fight_OnNotify = 60014;
}
