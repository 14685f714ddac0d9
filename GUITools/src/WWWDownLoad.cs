/*
 * Downloads one URL with WWW as a coroutine and reports through a DownLoadData object that carries
 * both the request and its result. While the request runs, the optional callback gets the progress
 * every frame. On success the callback gets 1, the data is saved to savePath if one is set, and
 * bytes, text and a null error are stored. On failure only error is set.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public delegate void DownLoadProgress(float progress);
	
	//使用方式： mono.StartCoroutine(WWWDownLoad.StartDownLoad(new DownLoadData(downLoadPath, UpdateProgress)));
	public class WWWDownLoad
	{
	    //此协程方法 支持win android
	    public static IEnumerator StartDownLoad(DownLoadData downLoadData)
	    {
	        Debug.Log("Downloading: " + downLoadData.downLoadPath);
	        WWW www = new WWW(downLoadData.downLoadPath);
	        while (!www.isDone)
	        {
	            if (downLoadData.updateCb != null)
	            { //如果外部传入了回调方法，则不断的执行
	                downLoadData.updateCb(www.progress);
	            }
	            yield return null;
	        }
	        // Callers tell the outcome by error: it is non-null after a failure and null after a
	        // success.
	        if (!string.IsNullOrEmpty(www.error))
	        {
	            Debug.Log("WWW Error: " + www.error + ", url: " + www.url);
	            downLoadData.error = www.error; //下载出错
	            www.Dispose();
	        }
	        else
	        {
	            //下载已经完成
	            if (downLoadData.updateCb != null)  //告诉外面下载进度
	            {
	                downLoadData.updateCb(1);
	            }
	            if (!string.IsNullOrEmpty(downLoadData.savePath))  //如果需要保存下载数据，保存它
	            {
	                File.WriteAllBytes(downLoadData.savePath, www.bytes);
	            }
	            downLoadData.bytes = www.bytes;
	            downLoadData.text = www.text;
	            downLoadData.error = null;
	            www.Dispose();
	        }
	    }
	}
	
	
	
	
public class DownLoadData
{
    public string downLoadPath;                 //下载URL
    public string savePath;                     //保存文件URL
    public byte[] bytes;                    
    public string text;
    public DownLoadProgress updateCb;           //回调
    public string error;
	
	public DownLoadData (string pDownLoadPath, DownLoadProgress pUpdateCb = null, string pSavePath = null)
	{
		downLoadPath = pDownLoadPath;
		updateCb = pUpdateCb;
		savePath  = pSavePath;
	}
	
    /// <summary>
    /// Resets every field, including the callback, so the instance can be reused for another
    /// request.
    /// </summary>
    public void Clear()
    {
        downLoadPath = null;
        savePath = null;
        bytes = null;
        text = null;
        updateCb = null;
        error = null;
    }
}
