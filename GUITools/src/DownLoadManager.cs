/*
 * Defines integer-backed tip kinds: none, network error, DLL download, pack download.
 */
using UnityEngine;

public enum  TipsType : int
{
    None = 0,
    NetError,
    DownLoadDll,
    DownLoadPack,
}
