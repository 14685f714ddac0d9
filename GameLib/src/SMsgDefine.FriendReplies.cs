/*
 * Friend, nearby-player and blacklist reply ids, running from 50160 to 50172 without a gap, held
 * as static ushort fields on the shared SMsgDefine partial class.
 */
using UnityEngine;

public partial class SMsgDefine
{
    //服务器返回协议
    public static ushort RSP_NEARBY_LIST = 50160;    //附近人的列表
    public static ushort RSP_ROLE_INFO = 50161;      //好友列表内容
    public static ushort RSP_ROLE_DETAIL = 50162;    //角色详情信息
    public static ushort RSP_FRIEND_JOIN = 50163;    //申请加入好友列表
    public static ushort RSP_FRIEND_REMOVE = 50164;  //从好友列表中移除
    public static ushort RSP_FRIEND_JOIN_ME = 50165; //提示我被拉入好友列表
    public static ushort RSP_BLACK_JOIN = 50166;     //进入黑名单
    public static ushort RSP_BLACK_REMOVE = 50167;   //从黑名单中移除
    public static ushort RSP_ROLE_SEARCH = 50168;    //搜索玩家列表
    public static ushort RSP_ATTENTION_RATE = 50169; //进入关注返回
    public static ushort RSP_FRIEND_LIST = 50170;    //返回好友列表
    public static ushort RSP_BLACK_LIST = 50171;     //返回黑名单列表
    /// <summary>
    /// 50172 is the last id in this run. The arena weekly-points replies in
    /// SMsgDefine.ArenaReplies.cs continue at 50173 and 50174.
    /// </summary>
    public static ushort RSP_FRIEND_INIT = 50172;    //更新好友界面显示
}
