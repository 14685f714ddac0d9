/*
 * Downloads one URL through Unity's WWW inside a coroutine run on a given MonoBehaviour,
 * optionally calling a callback every frame while it downloads. The result is kept only on
 * success: Text, Bytes and IsValid read the stored WWW, which stays null after a failure, and
 * Dispose releases it.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;


public class WWWDownloader:IDisposable {

    public delegate void OnDownloading(WWW www);

    static int yieldObject_ = 0;
    /// <summary>
    /// Returned by Bytes when nothing was stored, so callers get a one-byte array rather than null.
    /// </summary>
    static byte[] emptyBytes_ = new byte[1];        // Will decrease memory garbage

    public bool EnableErrorReport = true;
    public bool IsValid {
        get { return (www_ != null && string.IsNullOrEmpty(www_.error)); }
    }
    public string Text {
        get { return (www_ != null ? www_.text : ""); }
    }
    public byte[] Bytes {
        get { return (www_ != null ? www_.bytes : emptyBytes_); }
    }

    WWW www_ = null;
    MonoBehaviour objectForAttach_ = null;
    string url_ = null;
    OnDownloading onDownloading_ = null;

    public WWWDownloader(MonoBehaviour objForAttach, string filePath) {
        objectForAttach_ = objForAttach;
        url_ = filePath;
        onDownloading_ = null;
    }

    public WWWDownloader(MonoBehaviour objForAttach, string filePath, OnDownloading onDownloading) {
        objectForAttach_ = objForAttach;
        url_ = filePath;
        onDownloading_ = onDownloading;
    }

    public void Dispose() {
        if (null != www_) {
            www_.Dispose();
            www_ = null;
        }
    }

    public Coroutine StartCoroutine() {
        return objectForAttach_.StartCoroutine(Start());
    }

    public IEnumerator Start() {
        DownloadReferencesHolder.Instance.Log("Downloading " + Path.GetFileName(url_));
        WWW www = new WWW(url_);

        if (null != onDownloading_) {
            // With a callback, polls isDone each frame and yields 0 in between; without one,
            // yields the WWW itself so the coroutine resumes when it finishes.
            while (false == www.isDone) {
                onDownloading_(www);
                yield return yieldObject_;
            }
        } else {
            yield return www;
        }

        if (false == string.IsNullOrEmpty(www.error)) {
            // EnableErrorReport only chooses between an error and a plain log entry; either way
            // the WWW is not stored, so IsValid stays false.
            if (EnableErrorReport)
                DownloadReferencesHolder.Instance.LogError("WWW Error: " + www.error + ", url: " + www.url);
            else
                DownloadReferencesHolder.Instance.Log("WWW Failed: " + www.error + ", url: " + www.url);
            yield return yieldObject_;
            yield break;
        }
        
        www_ = www;
    }

}
