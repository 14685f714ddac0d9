/// <summary>
/// Supplies the loading screen with its status texts and tips, optionally turns the main camera off
/// while it shows, and calls the SDK's EnterLoadUI and LeaveLoadUI around it. One shared instance
/// holds the pending download size in bytes. Instance() creates that instance and also clears the
/// size, so callers must fetch Instance() before assigning DownloadSize, or the value is dropped or
/// wiped. GetProgressText turns that size into a hint while downloading.
/// </summary>
public class DownLoadEx:IDownLoad
{
    private int downloadSize_=0;
    /// <summary>
    /// Write-only, and silently ignored until Instance() has created the shared object.
    /// </summary>
    public static int DownloadSize
    {
        set
        {
            if (instance_ != null)
                instance_.downloadSize_ = value;
        }
    }

    private static DownLoadEx instance_=null;
    public static IDownLoad Instance()
    {
        if (instance_ == null)
        {
            instance_ = new DownLoadEx();
        }
        // Every call resets the size, so a size assigned before this call is lost.
        instance_.downloadSize_ = 0;
        return instance_;
    }

    public void OnCreate(bool isDarkCamera=false)
    {
        if (isDarkCamera)
            Main.Instance.camera.enabled = false;
        LUtil.Log("----------Going to call EnterLoadUI----------", LUtil.LogType.Normal);
        SdkFunc.Instance.EnterLoadUI();
    }

    public void OnDestory()
    {
        // Re-enables the camera whenever it is off, whether or not OnCreate was the one that
        // disabled it.
        if (Main.Instance.camera.enabled == false)
        {
            Main.Instance.camera.enabled = true;
        }
        LUtil.Log("----------Going to call LeaveLoadUI----------", LUtil.LogType.Normal);
        SdkFunc.Instance.LeaveLoadUI();
    }

    public string GetProgressText(UIDownLoad.ProgressState state)
    {
        string strProgress = "";
        switch (state)
        {
            case UIDownLoad.ProgressState.VersionChecking:
                strProgress = LoadString.checking;
                break;
            case UIDownLoad.ProgressState.Installing:
                strProgress = LoadString.installing;
                break;
            case UIDownLoad.ProgressState.Downloading:
                if (downloadSize_ > 0)
                {
                    // Sizes use decimal units: 2,500,000 gives Ceiling(2.5) = 3 MB.
                    double size = System.Math.Ceiling(downloadSize_ / 1000f / 1000f);
                    // Exactly 1 MB or less falls to the KB branch: 800,000 shows 800 KB, and
                    // 1,000,000 shows 1000 KB rather than 1 MB.
                    if (size > 1)
                    {
                        strProgress = string.Format(LoadString.hasNewVersionHint + " {0} MB  ", size);
                    }
                    else
                    {
                        strProgress = string.Format(LoadString.hasNewVersionHint + " {0} KB  ", System.Math.Ceiling(downloadSize_ / 1000f));
                    }

                }
                else
                {
                    strProgress = LoadString.loading;
                }
                break;
            case UIDownLoad.ProgressState.Unzipping:
                strProgress = LoadString.unZipping;
                break;
            case UIDownLoad.ProgressState.ChangingScene:
                strProgress = LoadString.changingScene;
                break;
            // Unlisted states show the same text as ChangingScene.
            default:
                strProgress = LoadString.changingScene;
                break;
        }
        return strProgress;
    }

    public string GetTips(uint level)
    {
        string strTips = "";
        
        if (LSingleton<MRole>.Instance.eRole != null)
        {
            // The passed level is overwritten here and ignored in the other branch, so the
            // argument never affects the result.
            level = LSingleton<MRole>.Instance.eRole.level;
            strTips = LoadString.tips + ": " + LSingleton<MCsvLoadingTips>.Instance.Get(level);
        }            
        else
        {
            strTips = LoadString.downtips;
        }
        

        return strTips;
    }
}
