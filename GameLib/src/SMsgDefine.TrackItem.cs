/*
 * A track-item request at 10039 and a broadcast at 50039, 40000 apart.
 */
using UnityEngine;

public partial class SMsgDefine
{
    //道具物品
    public static ushort PTrackItemReq = 10039;                   //寻路消耗请求
    public static ushort PTrackItemMsg = 50039;                   //寻路消耗广播
}
