using System;
using System.Collections;
using System.IO;
using System.Security.Policy;
using UnityEngine;
using System.Collections.Generic;

public class DownloadIcon
{
    public delegate void OnIconLoadFinish();

    public static readonly string downloadIcon = "DownloadIconEx";
    public static readonly string mainIcon = "MainIconEx";

    private static DownloadIcon instance_;

    /// <summary>
    /// Progress of the icon currently loading, from 0 to 1. It is reset when each icon starts and
    /// forced to 1 when that icon ends, fails or is skipped.
    /// </summary>
    private float progress_;
    public float GetProgress() { return progress_; }

    public static DownloadIcon Instance
    {
        get
        {
            if (instance_ == null)
            {
                instance_ = new DownloadIcon();
            }
            return instance_;
        }
    }

    enum ReadFrom
    {
        NoWhere,
        Resources,
        Streaming,
        Persistent,
        Server,
    };
	//这个函数主要是从streaming persistent拿文件，若拿不到，将会从Server 填充文件。
    public IEnumerator Load(MonoBehaviour m)
    {
        // The main icon is checked only after the download icon's coroutine has fully finished, so
        // progress describes one icon at a time.
        yield return m.StartCoroutine(checkAndDownload(downloadIcon));
        yield return m.StartCoroutine(checkAndDownload(mainIcon));
    }

    IEnumerator checkAndDownload(string downloadIcon_)
    {
        string downloadUrl = string.Empty;

        //初始化进度条
        progress_ = 0f;
        int newVersion = 0;
        ReadFrom rf = calReadFrom(out newVersion, downloadIcon_);
        Debug.Log("DownloadIcon read from: " + rf.ToString() + " " + downloadIcon_);
        switch (rf)
        {
            // NoWhere means no source has a nonzero version, so nothing is requested.
            case ReadFrom.NoWhere:
                progress_ = 1.0f;
                yield break;
            case ReadFrom.Persistent:
                downloadUrl = "file:///" + getLocalPath(downloadIcon_);
                break;
            case ReadFrom.Streaming:
                downloadUrl = AppConf.StreamingAssetPathForWWW + downloadIcon_ + ".png";
                break;
            case ReadFrom.Server:
                downloadUrl = AppConf.UrlCDN_Platform_Switch_Dir + downloadIcon_ + ".png";
                break;
            default:
                yield break;
        }
        //预先咋们把saveurladd好
        string localUrl = getLocalPath(downloadIcon_);


        using (WWW www = new WWW(downloadUrl))
        {
            //图片文件请求
            while (!www.isDone)
            {
                progress_ = www.progress;
                yield return null;
            }
            progress_ = 1.0f;
            // A failed request leaves the AppConf texture unset and the version file untouched.
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.Log("Download Icon did not exist: " + downloadUrl);
                yield break;
            }

            if (downloadIcon_.CompareTo(mainIcon) == 0)
            {
                AppConf.SetMainIconEx = www.texture;
            }
            else
            {
                AppConf.SetDownloadIconEx = www.texture;
            }
            if (rf == ReadFrom.Persistent)
            {
                Debug.Log("DownloadIconEx OK: Persistent texture");
            }
            else if (rf == ReadFrom.Streaming)
            {
                Debug.Log("DownloadIconEx OK: Streaming texture");
            }
            else if (rf == ReadFrom.Server)//存储到Persistent
            {
                Debug.Log("-------------------DownloadIconEx OK: Server texture "+ downloadUrl);

                yield return null;
                // A failed write is only logged and does not stop the version update below.
                try
                {
                    File.WriteAllBytes(localUrl, www.bytes);
                }
                catch (Exception ex)
                {
                    Debug.LogError(ex.ToString());
                }

                yield return null;
                try
                {
                    // The version file is rewritten through a temp file. The new text is saved to
                    // the temp path first, and the old file is deleted and replaced only if that
                    // save reports success.
                    string ssVersion = File.ReadAllText(AppConf.PersistentRootVersionFile);
                    MainVersionDef vDef = MainVersionDef.Read(ssVersion, false);
                    if (downloadIcon_.CompareTo(mainIcon) == 0)
                    {
                        vDef.MainIconExVersion = newVersion; //update
                    }
                    else
                    {
                        vDef.DownloadIconExVersion = newVersion;//update
                    }
                    if (MainVersionDef.SaveVersionText(AppConf.PersistentRootVersionFileTemp, vDef))
                    {
                        File.Delete(AppConf.PersistentRootVersionFile);
                        File.Move(AppConf.PersistentRootVersionFileTemp, AppConf.PersistentRootVersionFile);
                    }
                    Debug.Log("DownloadIcon downloaded, file saved: " + localUrl);
                }
                catch (Exception ex)
                {
                    Debug.LogError(ex.ToString());
                }
            }
        }

        progress_ = 1.0f;
    }

    static string getLocalPath(string downloadIcon_)
    {
        return AppConf.PersistentDataPath + downloadIcon_ + ".png";
    }

    /// <summary>
    /// Returns 0 when the version object is missing or is not a MainVersionDef. Otherwise it
    /// returns the main icon's version for mainIcon and the download icon's version for any other
    /// name.
    /// </summary>
    int getDownloadIconExVersion(object o, string downloadIcon_)
    {
        if (o == null) return 0;
        MainVersionDef def = o as MainVersionDef;
        if (def == null) return 0;

        return downloadIcon_.CompareTo(mainIcon) == 0 ? def.MainIconExVersion : def.DownloadIconExVersion;
    }

    /// <summary>
    /// Picks the source with the highest icon version. Ties keep the earlier source in the order
    /// persistent, streaming, server, because each later one must be strictly greater. Example:
    /// persistent 2, streaming 3, server 3 gives Streaming with version 3, while persistent 4,
    /// streaming 3, server 4 gives Persistent.
    /// </summary>
    ReadFrom calReadFrom(out int newDownloadIconExVersion, string downloadIcon_)
    {
        ReadFrom rt = ReadFrom.Persistent;
        newDownloadIconExVersion = 0;
        int iPersistent = 0;
        int iStreaming = 0;
        int iServer = 0;

        iPersistent = getDownloadIconExVersion(AppConf.VersionDefPersistent, downloadIcon_);
        // A version recorded without the file on disk counts as 0, so any nonzero streaming or
        // server version wins.
        if (!File.Exists(getLocalPath(downloadIcon_)))
        {
            iPersistent = 0;//如果不存在，那么主将视为版本号为0
        }

        iStreaming = getDownloadIconExVersion(AppConf.VersionDefStreaming, downloadIcon_);
        iServer = getDownloadIconExVersion(AppConf.VersionDefServer, downloadIcon_);
        if (iPersistent == 0 && iStreaming == 0 && iServer == 0)
        {
            return ReadFrom.NoWhere;
        }

        // This number is what checkAndDownload stores in the version file after a server download.
        newDownloadIconExVersion = iPersistent;
        if (iStreaming > iPersistent)
        {
            rt = ReadFrom.Streaming;
            newDownloadIconExVersion = iStreaming;
        }
        if (iServer > iPersistent && iServer > iStreaming)
        {
            rt = ReadFrom.Server;
            newDownloadIconExVersion = iServer;
        }

        return rt;
    }
}
