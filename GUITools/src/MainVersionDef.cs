/*
 * Reads a version description from JSON with LitJson and writes it back to a file. Read fills the
 * public fields and turns dotted version strings into integers for comparison. Any missing
 * required key or bad number makes it log the error and return null. With isServer set, it also
 * copies mainBtnUrl into the shared AppConf settings. SaveVersionText writes the fields back as
 * pretty-printed JSON and reports success as a bool.
 */
using UnityEngine;
using System;
using System.IO;	
using LitJson;
using System.Collections.Generic;

public class MainVersionDef
{
	public string SwitchPath;	 //大版本需要强制下载的地址
    public string UpdateFileSize; //主包的大小
    public string ResourceVersion;
    public int DownloadIconExVersion;
    public int MainIconExVersion;
    public List<string> DllNames;
    /// <summary>
    /// The raw string is kept so that saving writes mainVersion back in its original dotted form.
    /// </summary>
    string mainVersionString_;
    string dllVersionString_;
    int mainVersion_;
    int dllVersion_;

    public int MainVersion
    {
        get { return mainVersion_; }
    }

    public int DllVersion
    {
        get { return dllVersion_; }
    }

	public static MainVersionDef Read(string text, bool isServer=false)
    {
        try
        {
            JsonData data_json = JsonMapper.ToObject (text);
            MainVersionDef result = new MainVersionDef();
            // 兼容本地版本文件的版本号格式，比如 1.0.1001/1001
            result.mainVersionString_ = data_json ["mainVersion"].ToString();
            // Dots are stripped before parsing: "1.0.1001" becomes "101001", which is 101001, and
            // "1001" stays 1001.
            result.mainVersion_ = Convert.ToInt32(result.mainVersionString_.Replace(".", string.Empty));

            result.dllVersionString_ = data_json ["dllVersion"].ToString(); ;
            result.dllVersion_ = Convert.ToInt32(result.dllVersionString_.Replace(".", string.Empty));
            result.SwitchPath = data_json ["switchPath"].ToString();
            result.UpdateFileSize = data_json ["fileSize"].ToString();
            result.ResourceVersion = data_json ["resourceVersion"].ToString ();
            result.DllNames = new List<string>();
            // The optional keys dllNames, downloadIconExVersion and mainIconExVersion default to
            // an empty list and 0 when absent.
            if (data_json.Contains("dllNames"))
            {
                JsonData names_json = data_json["dllNames"];
                for (int i = 0; i < names_json.Count; ++i)
                {
                    result.DllNames.Add(names_json[i].ToString());
                }
            }
            if (data_json.Contains("downloadIconExVersion"))
            {
                result.DownloadIconExVersion = data_json["downloadIconExVersion"].ToInt32();
            }
            else
            {
                result.DownloadIconExVersion = 0;
            }

            if (data_json.Contains("mainIconExVersion"))
            {
                result.MainIconExVersion = data_json["mainIconExVersion"].ToInt32();
            }
            else
            {
                result.MainIconExVersion = 0;
            }

            if (isServer && data_json.Contains("mainBtnUrl"))
            {
                //主界面按钮URL
                JsonData data1 = AppConf.ConfJson;
                // The server's value replaces the local one and is stored back through the
                // SetConfJson setter.
                data1["mainBtnUrl"] = data_json["mainBtnUrl"];
                AppConf.SetConfJson = data1;
            }
            return result;
        }
        catch (System.Exception e)
        {
            Debug.LogError(e.Message + "," + e.StackTrace);
        }
        return null;
    }
    
    // 保存版本文件
    public static bool SaveVersionText(string path, MainVersionDef mv)
    {
        try
        {
            JsonData data_json = new JsonData();
            data_json["mainVersion"] = mv.mainVersionString_;
            // The integer is written rather than the string, so "1.2" is saved as 12; Read accepts
            // this because it calls ToString before stripping dots.
            data_json["dllVersion"] = mv.dllVersion_;
            data_json["switchPath"] = mv.SwitchPath;
            data_json["fileSize"] = mv.UpdateFileSize;
            data_json["resourceVersion"] = mv.ResourceVersion;
            data_json["downloadIconExVersion"] = mv.DownloadIconExVersion;
            data_json["mainIconExVersion"] = mv.MainIconExVersion;
            data_json["dllNames"] = new JsonData();
            // Forcing the array type makes an empty name list come out as [] in the output.
            data_json["dllNames"].SetJsonType(JsonType.Array);
            foreach (string name in mv.DllNames)
            {
                data_json["dllNames"].Add(new JsonData(name));
            }
            // StreamWriter overwrites any existing file at path.
            using (StreamWriter sw = new StreamWriter(path))
            {
                JsonWriter jw = new JsonWriter(sw);
                jw.PrettyPrint = true;
                JsonMapper.ToJson(data_json, jw);
            }
            return true;
        }
        catch (Exception)
        {
        }
        // Any exception, including a null DllNames, ends up here and yields false without logging.
        return false;
    }
}
