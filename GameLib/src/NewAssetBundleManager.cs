/*
 * Starts asynchronous asset bundle creation from file bytes obtained through FileList, and holds a
 * shared shader-name-to-shader table that PrefabDepsIndexs reads when it reassigns material
 * shaders.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class NewAssetBundleManager
{
    public static bool LoadAssetBundle(string filePath, out AssetBundleCreateRequest c)
    {
        c = null;
        try
        {
            byte[] fileData = null;
            if(false == FileList.QueryResourceAndReportError(filePath, out fileData))
                return false;

            // Returns a pending request; the bundle is not usable until its isDone turns true.
            c = AssetBundle.CreateFromMemory(fileData);
            return true;
          
        }
        catch(Exception e)
        {
            string errmsg = e.ToString();
            LUtil.LogError("Load Error:" + filePath + errmsg, false);
        }
        return false;
    }
    
    
    public static void LoadAssetBundle(string path, string name, out AssetBundleCreateRequest c)
    {
        // Example: path "ui" and name "bag" give "ui/bag.unity3d".
        string filePath = path + "/" + name + ".unity3d";
        if(!LoadAssetBundle(filePath, out c))
        {
            Debug.LogError("LoadAssetBundle fail!! path = " + filePath);   
        }
    }
    
    public NewAssetBundleManager()
    {        
    }
    
    public static Dictionary<string, Shader> ShaderMap = new Dictionary<string, Shader>();
}
