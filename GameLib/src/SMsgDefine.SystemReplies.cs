/*
 * General server reply ids for errors, heartbeat, role and scene sync, kicks, reconnect, practice
 * and VIP, held as static ushort fields on the shared SMsgDefine partial class. These ids
 * interleave with ids declared in the other partial files, so a new id has to be checked against
 * all of them.
 */
using UnityEngine;

public partial class SMsgDefine
{
    public static ushort RSP_ERROR_CODE = 50000;   //错误代码

    public static ushort MSG_HeartBeat = 50004;  //心跳
    public static ushort RSP_ROLE_LEVELUP = 50007;   //等级提升
    public static ushort RSP_RESET_LOCATION = 50008; //重置位置
    public static ushort RSP_REFRESH_COMBAT = 50009; //刷新战斗力
    public static ushort RSP_SYNC_DELAY = 50021; //刷新时间
    public static ushort RSP_PUSH = 50003;  //Push通知
    public static ushort RSP_UPDATE_ECONONMY = 50019;  //更新经济数据
    public static ushort RSP_ATTRS_UPDATE = 50104;     //生命更新信息，暂时只用于boss的扣血

    public static ushort RSP_PRACTICE_INFO = 50190;  //悟道信息返回
    public static ushort RSP_PRACTICE_DO = 50191;  //悟道返回
    public static ushort RSP_KICK_SERVER = 50192;    //提示被踢的原因
    public static ushort RSP_KICK_RELOGIN = 50193; //重新登录的提示

    public static ushort RSP_EP_BUY = 50023;
    public static ushort RSP_STAGE_REWARD = 50024;
    public static ushort RSP_ELITE_BUY = 50025;
    public static ushort RSP_EXPEXCHANGE_NOTIFY = 50026; //试猎场副本信息提示
    public static ushort RSP_EXPEXCHANGE_DO = 50027;   //敬请期待界面点击进入战斗界面
    public static ushort RSP_RECONNECT = 50242;
    /// <summary>
    /// Together with RSP_ENTER_GAME 50001 and RSP_SUCCESS 50012 in SMsgDefine.LoginReplies.cs,
    /// these ids fill 50000–50012 without a gap, even though they are not declared in numeric
    /// order.
    /// </summary>
    public static ushort RSP_SCENE_TRANSFER = 50002; //进入场景返回信息
    public static ushort RSP_SIGHT_ENTER = 50005; //视野内进入添加角色信息
    public static ushort RSP_SIGHT_LEAVE = 50006; //视野内离开角色移除角色
    public static ushort RSP_ROLE_MOVE = 50010;  //角色移动
    public static ushort RSP_ROLE_UPDATE = 50011; //角色状态改变

    public static ushort RSP_RESET_STAGE = 50020; //副本重置消息

    public static ushort RSP_VIP_UPDATE = 50230;
    public static ushort RSP_VIP_TASTE = 50231;
    public static ushort RSP_VIP_TASTE_UPDATE = 50232;
    public static ushort RSP_VIP_PRIL_UPDATE = 50233;
    public static ushort RSP_VIP_TASTE_OPEN = 50234;

    /// <summary>
    /// Badge ids are 50237–50239, and UPDATE is declared last but numbered first. 50235 and 50236,
    /// between the VIP and badge ids, are the arena credit replies.
    /// </summary>
    public static ushort RSP_VIPBADGE_INFO = 50238; //徽章信息
    public static ushort RSP_VIPBADGE_ACTIVE = 50239;
    public static ushort RSP_VIPBADGE_UPDATE = 50237;

}
