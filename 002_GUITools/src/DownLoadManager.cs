using UnityEngine;

public delegate void DownLoadProgress(float progress);
public enum  TipsType : int
{
    /// <summary>
    /// Zero, so a default-initialised TipsType means no tip.
    /// </summary>
    None = 0,
    NetError,
    DownLoadDll,
    DownLoadPack,
}
