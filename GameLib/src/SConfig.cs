/*
 * Holds the client's static configuration: build flags, version strings, asset directory names and
 * file paths built from the engine's data paths and from AppConf. The channel-dependent values,
 * sdktype and sdkChannelId_Name, are worked out on every read from the parsed channel JSON held in
 * the public stringChannel field, falling back to defaults when keys are absent or do not match.
 * Graphics quality is read from PlayerPrefs on each access, and CallOnChangeGraphicQuality hands
 * that freshly read value to the registered listeners. BundleVersion and IsEN both depend on
 * sdktype, so they also trigger the channel lookup each time.
 */
using UnityEngine;
using System.IO;
using LitJson;

public class SConfig
{
    /// <summary>
    /// Returns the platform id from channel.txt only when its channelId matches the configured one;
    /// otherwise it returns the configured channel id.
    /// </summary>
    public static int sdktype
    {
        // Example: with a configured channel id of 5 and channel JSON holding channelId 5 and
        // platformId 12, the result is 12; with channelId 7 instead, the mismatch is logged and 5
        // comes back.
        get
        {
            int result = SConfig.sdkChannelId;
            // An empty object stands in so the Contains checks below do not throw.
            if (SConfig.stringChannel == null)
            {
                UnityEngine.Debug.Log("stringChannel is null!!");
                // The replacement is stored in the field, so the null log appears only once, and
                // later reads find no keys and fall back until the field is reassigned.
                SConfig.stringChannel = new JsonData();
            }
            if (SConfig.stringChannel.Contains("platformId") && SConfig.stringChannel.Contains("channelId"))
            {
                if (SConfig.sdkChannelId == SConfig.stringChannel["channelId"].ToInt32())
                {
                    result = SConfig.stringChannel["platformId"].ToInt32();
                }
                else
                {
                    UnityEngine.Debug.Log(string.Concat(new object[]
					{
						"The channelId in channnel.txt is:",
						SConfig.stringChannel["channelId"],
						",but the channelId in config.txt is:",
						SConfig.sdkChannelId
					}));
                }
            }
            else
            {
                UnityEngine.Debug.Log("Cannot find channelId and platformId in channel.txt!");
            }
            return result;
        }
    }

    public static bool isRate = true;
    public static string appid = "YOUR_APP_ID";

    public static int sdkChannelId
    {
        get
        {
            // Nothing is cached here; each read forwards the current AppConf value.
            return AppConf.SDKPlatform;
        }
    }

    /// <summary>
    /// Defaults to "TX_dls_Android", and "SD_qqyyb" is reported under that same name.
    /// </summary>
    public static string sdkChannelId_Name
    {
        get
        {
            string result = "TX_dls_Android";
            if (SConfig.stringChannel == null)
            {
                UnityEngine.Debug.Log("stringChannel is null!!");
                SConfig.stringChannel = new JsonData();
            }
            if (SConfig.stringChannel.Contains("channelId_Key"))
            {
                // When the key is present, its value replaces the default outright; only the one
                // alias below is remapped.
                result = SConfig.stringChannel["channelId_Key"].ToString();
                if (result == "SD_qqyyb")
                {
                    result = "TX_dls_Android";
                }
            }
            else
            {
                UnityEngine.Debug.Log("Cannot find channelId_Key in channel.txt!");
            }
            return result;
        }
    }

    public static string StreamingChannelFile = "channel.txt";
    /// <summary>
    /// Shared by both channel getters, which may swap a null here for an empty JsonData.
    /// </summary>
    public static JsonData stringChannel = null;

    public static int StreamingMainVersion = 0;

    public static bool IsUsingSdk = true;
    public static bool LogNormalEnable = false;
    public static bool UIDebug = false;
    public static bool Debug = false;
    public static bool IsCodeVer = false;
    public static string PlatformCode = "E";
    public static bool IsEncrypt = true;
    public static bool LogToScreen = false;

    public static bool IsBigVersion(int version)
    {
        // Strictly greater: with StreamingMainVersion 3, IsBigVersion(2) is true and
        // IsBigVersion(3) is false.
        return (SConfig.StreamingMainVersion > version);
    }

    public static int ServerShow
    {
        get
        {
            return AppConf.ShowServerType;
        }
    }

    public static string BundleVersion
    {
        // sdktype is recomputed on each access, so this getter may run the channel lookup twice.
        get
        {
            // These two channels report the version without the trailing revision number.
            if (sdktype == (int)SPlatform.SdkType.sdk91 ||
                sdktype == (int)SPlatform.SdkType.sdk91_Android)
            {
                return mainVersion;
            }
            return AllVersion;
        }
    }

    /// <summary>
    /// AllVersion is "1.5.2.27897".
    /// </summary>
    public static string mainVersion = "1.5.2";
    public static string svnVersion = "27897";

    public static string AllVersion
    {
        get
        {
            // Built anew on every read from the two public fields, so changing either one changes
            // the result.
            return mainVersion + "." + svnVersion;
        }
    }

    public enum ServerShowType
    {
        Tuyoo0 = 0,
        Tuyoo1 = 1,
        DevTest2 = 2,
        DevTest3 = 3,
        iOSCheck = 6,
        VersionCheck = 7,
    }

    public static bool SetIsChangePackage
    {
        // Write-only half of the pair; IsChangePackage reads the same backing field.
        set { m_IsChangePackage = value; }
    }

    private static bool m_IsChangePackage = false;

    public static bool IsChangePackage
    {
        get
        {
            return m_IsChangePackage;
        }
    }

    /// <summary>
    /// Max shares the value of High.
    /// </summary>
    public enum GraphicQuality
    {
        Low = 0,
        Mid = 1,
        High = 2,
        Max = 2,
    }

    public static bool IsFightFx = true;

    public static event LUtil.CommonEventDelegate<SConfig.GraphicQuality> OnChangeGraphicQuality;
    public static void CallOnChangeGraphicQuality(object sender)
    {
        // The argument is read from PlayerPrefs at call time, so the "graphics" key must already
        // hold the new value for handlers to see it.
        LUtil.RaiseEventsWithExceptionCaching(OnChangeGraphicQuality, sender, TheGraphicQuality);
    }

    /// <summary>
    /// Defaults to High when nothing is saved, and a saved value is clamped to Low..High.
    /// </summary>
    public static GraphicQuality TheGraphicQuality
    {
        get
        {
            int qt = 2;
            // Example: a saved 5 gives High, a saved -1 gives Low, and a saved 1 gives Mid.
            if (PlayerPrefs.HasKey("graphics")) qt = PlayerPrefs.GetInt("graphics");
            if (qt > (int)GraphicQuality.High)
            {
                return GraphicQuality.High;
            }
            if (qt < (int)GraphicQuality.Low)
            {
                return GraphicQuality.Low;
            }
            return (GraphicQuality)qt;
        }
    }

    public static void TestUI()
    {
    }

    public static void InitPaths()
    {
        // Only writes the resolved paths and settings to the log; nothing is created or changed.
        LUtil.Log("PersistenDataPath: " + LocalPersistentDataPath, LUtil.LogType.Normal, false);
        LUtil.Log("Data path: " + Application.dataPath, LUtil.LogType.Normal, false);
        LUtil.Log("Stream path: " + StreamingAssetsPath, LUtil.LogType.Normal, false);
        LUtil.Log("Using Streaming Asset: " + FileList.UseStreamingAssetDirectly, LUtil.LogType.Normal, false);
        LUtil.Log("Target frame rate: " + Application.targetFrameRate, LUtil.LogType.Normal, false);
    }
    public static string LocalPersistentDataPath
    {
        get
        {
            // Forwards AppConf on every read, and the download paths below append to it directly.
            string path = AppConf.PersistentDataPath;
            return path;
        }
    }

    public static string StreamingAssetsPath
    {
        get
        {
            return Application.streamingAssetsPath;
        }
    }

    public static string GetServerFileList(long serverVersion)
    {
        // Example: version 42 gives "<dir>fileList42.csv"; the dir is concatenated as-is, with no
        // separator added.
        return string.Format("{0}{1}{2}{3}", AppConf.UrlCDN_Platform_Switch_Dir, "fileList", serverVersion.ToString(), ".csv");    
	}
    public static string GetLocalServerFileList(long serverVersion)
    {
        // Unlike the CDN path, Path.Combine supplies the separator; version 42 gives the
        // persistent directory joined with "serverFileList42.csv".
        return Path.Combine(LocalPersistentDataPath, "serverFileList" + serverVersion.ToString() + ".csv");
    }


    public static string UrlCenterServer
    {
        get
        {
            return AppConf.CenterServerUrl;
        }
    }

    public static string UrlGameLog
    {
        get
        {
            return AppConf.UrlGameLog;
        }
    }

    public static bool IsOfficial
    {
        get
        {
            return true;
        }
    }

    public static bool IsEN()
    {
        // True for the ten listed English channel types, five for each platform. Each comparison
        // reads sdktype again, so a non-matching call repeats the channel lookup, and any log line
        // it prints, ten times.
        if (SConfig.sdktype == (int)SPlatform.SdkType.sdkEfunENG_NZ_IOS ||
            SConfig.sdktype == (int)SPlatform.SdkType.sdkEfunENG_SG_IOS ||
            SConfig.sdktype == (int)SPlatform.SdkType.sdkEfunENG_US_IOS ||
            SConfig.sdktype == (int)SPlatform.SdkType.sdkEfunENG_DE_IOS ||
            SConfig.sdktype == (int)SPlatform.SdkType.sdkEfunENG_UK_IOS ||
            SConfig.sdktype == (int)SPlatform.SdkType.sdkEfunENG_NZ_Android ||
            SConfig.sdktype == (int)SPlatform.SdkType.sdkEfunENG_SG_Android ||
            SConfig.sdktype == (int)SPlatform.SdkType.sdkEfunENG_UK_Android ||
            SConfig.sdktype == (int)SPlatform.SdkType.sdkEfunENG_DE_Android 
            || SConfig.sdktype == (int)SPlatform.SdkType.sdkEfunENG_US_Android )
            return true;
        else
            return false;


     }
 
    public static bool IsFirstForSDK
    {
        get
        {
            return true;
        }
    }

    public static string LocalSceneAssetDir
    {
        get { return "asset/scene/"; }
    }

    public static string LocalDownloadingFileDir
    {
        // Plain concatenation, so the persistent path must end in a separator.
        get { return LocalPersistentDataPath + "downloading/"; }
    }

    public static string LocalDownloadingStateSaveFile
    {
        // The same downloading folder as LocalDownloadingFileDir, so it also relies on the
        // persistent path ending in a separator.
        get { return LocalPersistentDataPath + "downloading/downloading.xml"; }
    }

    public static bool HideNGUIDrawCallGameObjectsInEditor
    {
        get
        {
            return false;
        }
    }

    public static string LocalSceneConfigDir
    {
        // The same relative folder as LocalSceneAssetDir.
        get { return "asset/scene/"; }
    }

    public static string LocalCharacterAssetDir
    {
        get
        {
            return "asset/role/";
        }
    }

    public static string LocalItemAssetDir
    {
        get { return "asset/item/"; }
    }

    public static string LocalUIAssetDir
    {
        get
        {
            return "asset/ui/";
        }
    }

    public static string LocalEffectAssetDir
    {
        get
        {
            return "asset/effect/";
        }
    }

    public static string LocalMapAssetDir
    {
        get { return "asset/map/"; }
    }

    public static string LocalAudioAssetDir
    {
        get { return "asset/audio/"; }
    }

    public static string LocalPlayerLevelFile
    {
        get
        {
            // Path.Combine adds the separator, so this file does not depend on how the persistent
            // path ends.
            return Path.Combine(LocalPersistentDataPath, "playerLevel.txt");
        }
    }

    /// <summary>
    /// Android-style jar URL into the APK's assets folder.
    /// </summary>
    private static string streamingAssetRootForWWWDownload__
    {
        get
        {
            return "jar:" + "file://" + UnityEngine.Application.dataPath + "!/assets/";
        }
    }

    /// <summary>
    /// Computed once, at class initialization, from Application.dataPath.
    /// </summary>
    private static string streamingAssetRootForWWWDownload_ = streamingAssetRootForWWWDownload__;

    public static string StreamingAssetRootForWWWDownload
    {
        get
        {
            // Returns the value fixed at class initialization; later changes to the data path are
            // not seen.
            return streamingAssetRootForWWWDownload_;
        }
    }
}
