/*
 * Captures Unity log messages, appends them to a weekday-named file under the persistent data
 * path, and posts errors and exceptions as JSON to a game-log URL. Awake sets the static Inst,
 * builds a sanitized device name and opens the writer that OnLog uses. OnEnable and OnDisable
 * attach and detach OnLog as the application log callback. GenerateSystemInfo posts a one-time
 * device and shader report through the same ToPost and POST path.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class LogCatch : MonoBehaviour
{
    public bool IsSaveLocal = true;
    public bool IsSaveNormalLog = false;
    public bool IsSaveWarningLog = false;
    public bool IsSaveStack = true;
    public bool IsPost = true;
    public bool IsPostInEditor = false;
    private string logPath = "";
    private string machineName = "";
    /// <summary>
    /// Set in Awake; ToGenSystemInfo does nothing until an instance has woken.
    /// </summary>
    public static LogCatch Inst;
    public delegate void LogCallBack(string condition, string stackTrace, LogType t);
    /// <summary>
    /// Invoked after each log that passes the filters and, when saving locally, only if the writer
    /// exists.
    /// </summary>
    public LogCallBack OnLogCallBack;
    public static void ToGenSystemInfo()
    {
        if (Inst == null) return;
        Inst.GenerateSystemInfo();
    }
    void CheckLogDir()
    {
        if (!Directory.Exists(logPath))
            Directory.CreateDirectory(logPath);
    }
    StreamWriter mSWException;

    void CreateLogWriter()
    {
        if (!IsSaveLocal)
            return;
        // One file per day of the week, appended to if it exists, so a weekday's file collects
        // several sessions until it is deleted.
        FileInfo t = new FileInfo(logPath + "/" + DateTime.Now.DayOfWeek + ".txt");

        if (t.Exists)
            mSWException = t.AppendText();
        else
            mSWException = t.CreateText();

        int day = (int)DateTime.Now.DayOfWeek;
        // Deletes the file from three weekdays back: Monday is 1, Repeat(-2, 7) gives 5, so
        // Friday's file is removed.
        day = (int)Mathf.Repeat(day - 3, 7);
        FileInfo t2 = new FileInfo(logPath + "/" + (DayOfWeek)day + ".txt");
        if (t2.Exists)
            t2.Delete();
    }

    void DestroyLogWriter()
    {
        if (!IsSaveLocal || mSWException == null)
            return;
        mSWException.Close();
        mSWException.Dispose();
    }

    void Awake()
    {
        Inst = this;

        machineName = SystemInfo.deviceModel;

        // Cuts the model name at the first '/' and replaces '*', ' ' and '?' with '_' before it is
        // sent as the JSON type field.
        int index = machineName.IndexOf('/');
        if (index != -1)
            machineName = machineName.Remove(index);
        machineName = machineName.Replace('*', '_');
        machineName = machineName.Replace(' ', '_');
        machineName = machineName.Replace('?', '_');

        logPath = Application.persistentDataPath + "/Log";

        CheckLogDir();
        CreateLogWriter();
    }

    void OnEnable()
    {
        // The application holds a single log callback, so disabling clears it with null.
        Application.RegisterLogCallback(OnLog);
    }
    void OnDisable()
    {
        Application.RegisterLogCallback(null);
    }

    void OnDestroy()
    {
        DestroyLogWriter();
    }

    void OnLog(string condition, string stackTrace, LogType t)
    {
        if (!IsSaveNormalLog && t == LogType.Log)
            return;
        if (!IsSaveWarningLog && t == LogType.Warning)
            return;

        string str = "";
        if (IsSaveStack)
            str = "[" + t + "]" + "\ncon:" + condition + "\n\nst:" + stackTrace + "\n\n";
        else
            str = "[" + t + "]" + "\ncon:" + condition + "\n\n";

        if (IsSaveLocal)
        {
            // When saving locally and the writer is missing, the message is neither posted nor
            // passed to OnLogCallBack.
            if (mSWException == null)
                return;
            mSWException.Write(str);
            mSWException.Flush();
        }

        // The last UI name is appended only to the posted copy, after the file write.
        if (CYDATO.FUIManage.mLastUI != null && !string.IsNullOrEmpty(CYDATO.FUIManage.mLastUI.UIName))
            str += CYDATO.FUIManage.mLastUI.UIName + "\n";

        // Newlines become <br> first, so the next step only escapes backslashes, quotes, carriage
        // returns and tabs for the JSON string value built in ToPost.
        str = str.Replace("\n", "<br>");
        str = str.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\r", "\\r").Replace("\t", "\\t");

        // Only Error and Exception are posted; Assert messages and other types are not.
        if (t == LogType.Exception || t == LogType.Error)
            ToPost(str);
        if (OnLogCallBack != null)
            OnLogCallBack(condition, stackTrace, t);
    }

    public void GenerateSystemInfo()
    {
        // The PlayerPrefs flag makes the report run once per install; it is set after ToPost even
        // when IsPost is false, so nothing is sent later either.
        if (PlayerPrefs.HasKey("IsPostSystemInfo"))
        {
            return;
        }

        // Uses literal backslash-n pairs because this text skips the escaping in OnLog and goes
        // straight into the JSON value.
        string str = "System info " +
                "\\ndeviceModel : " + SystemInfo.deviceModel +
                "\\ndeviceName : " + SystemInfo.deviceName +
                "\\ndeviceType : " + SystemInfo.deviceType +
                "\\ndeviceUniqueIdentifier : " + SystemInfo.deviceUniqueIdentifier +
                "\\ngraphicsDeviceID : " + SystemInfo.graphicsDeviceID +
                "\\ngraphicsDeviceName : " + SystemInfo.graphicsDeviceName +
                "\\ngraphicsDeviceVendor : " + SystemInfo.graphicsDeviceVendor +
                "\\ngraphicsDeviceVendorID : " + SystemInfo.graphicsDeviceVendorID +
                "\\ngraphicsDeviceVersion : " + SystemInfo.graphicsDeviceVersion +
                "\\ngraphicsMemorySize : " + SystemInfo.graphicsMemorySize +
                "\\ngraphicsPixelFillrate : " + SystemInfo.graphicsPixelFillrate +
                "\\ngraphicsShaderLevel : " + SystemInfo.graphicsShaderLevel +
                "\\nmaxTextureSize : " + SystemInfo.maxTextureSize +
                "\\nnpotSupport : " + SystemInfo.npotSupport +
                "\\noperatingSystem : " + SystemInfo.operatingSystem +
                "\\nprocessorCount : " + SystemInfo.processorCount +
                "\\nsupportedRenderTargetCount : " + SystemInfo.supportedRenderTargetCount +
                "\\nsupports3DTextures : " + SystemInfo.supports3DTextures +
                "\\nsupportsAccelerometer : " + SystemInfo.supportsAccelerometer +
                "\\nsupportsComputeShaders : " + SystemInfo.supportsComputeShaders +
                "\\nsupportsGyroscope : " + SystemInfo.supportsGyroscope +
                "\\nsupportsImageEffects : " + SystemInfo.supportsImageEffects +
                "\\nsupportsInstancing : " + SystemInfo.supportsInstancing +
                "\\nsupportsLocationService : " + SystemInfo.supportsLocationService +
                "\\nsupportsRenderTextures : " + SystemInfo.supportsRenderTextures +
                "\\nsupportsShadows : " + SystemInfo.supportsShadows +
                "\\nsupportsVertexPrograms : " + SystemInfo.supportsVertexPrograms +
                "\\nsupportsVibration : " + SystemInfo.supportsVibration +
                "\\nsystemMemorySize : " + SystemInfo.systemMemorySize

                + "\\n";
        str += "\\nShader info " +
            "\\n" + CheckShader("DrasaLia/Fog") +
            "\\n" + CheckShader("DrasaLia/Transparent/OcclusionAlpha") +
            "\\n";

        ToPost(str);
        PlayerPrefs.SetInt("IsPostSystemInfo", 1);
    }
    /// <summary>
    /// Reports a shader as "not find" when Shader.Find returns null, otherwise OK or NO depending
    /// on isSupported.
    /// </summary>
    private string CheckShader(string shaderName)
    {
        string ret = shaderName + " : ";
        Shader shader = Shader.Find(shaderName);
        if (shader == null)
        {
            ret += "not find";
        }
        else
        {
            if (shader.isSupported)
                ret += "OK";
            else
                ret += "NO";
        }

        return ret;
    }
    void ToPost(string txt)
    {
        if (!IsPost)
            return;

        string account = "";

        // The account is added only when user info exists and its account is non-empty; server_id
        // falls back to "0" without a current server and otherwise uses merge_id.
        if (LSingleton<MCenterServer>.Instance.GetCenterServerUserInfo() != null
            && LSingleton<MCenterServer>.Instance.GetCenterServerUserInfo().account != null
            && LSingleton<MCenterServer>.Instance.GetCenterServerUserInfo().account != "")
            account = LSingleton<MCenterServer>.Instance.GetCenterServerUserInfo().account;

        string json = "{\"type\":\"" + machineName + "\"";
        if (account != "")
            json += ",\"account\":\"" + account + "\"";
        if (LSingleton<MCenterServer>.Instance.GetCurServerInfo() == null)
            json += ",\"server_id\":\"0\"";
        else
            json += ",\"server_id\":\"" + LSingleton<MCenterServer>.Instance.GetCurServerInfo().merge_id + "\"";
        json += ",\"value\":\"" + txt + "\"";
        json += ",\"auth\":\"u3d\"}";

        // Posting runs as a coroutine on this component, so it stops if the component is destroyed
        // or its object deactivated.
        StartCoroutine(POST(json));
    }
    /// <summary>
    /// 发送到服务器的URL
    /// </summary>
    IEnumerator POST(string arg)
    {
        string urlPath = SConfig.UrlGameLog;

        WWWForm form = new WWWForm();
        // The JSON travels as the errorlog form field alongside func=crashLog; failures are only
        // printed, with no retry.
        form.AddField("func", "crashLog");
        form.AddField("errorlog", arg);
        WWW w = new WWW(urlPath, form);
        yield return w;
        if (w.error != null)
        {
            print("post error = " + w.error);
        }
    }
}
