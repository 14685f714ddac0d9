/*
 * WebViewCallback logs each page load start, finish and failure with its URL. WebViewFuc is a
 * component whose Start records itself as Instance, creates that callback and attaches a
 * WebViewBehavior. OpenUrl forwards the login parameters to the behavior, makes it visible and
 * installs the callback. SetVisibility then shows or hides it.
 */
using UnityEngine;
using Valtatra.WebView;

internal class WebViewCallback : global::Valtatra.WebView.IWebViewCallback
{
    public void onLoadStart(string url)
    {
        Debug.Log("call onLoadStart : " + url);
    }

    public void onLoadFinish(string url)
    {
        Debug.Log("call onLoadFinish : " + url);
    }

    public void onLoadFail(string url)
    {
        Debug.Log("call onLoadFail : " + url);
    }
}

public class WebViewFuc : MonoBehaviour
{
    private WebViewCallback m_callback;
    private WebViewBehavior webview;

    private static WebViewFuc instance;

    void Start()
    {
        instance = this.GetComponent<WebViewFuc>();
        m_callback = new WebViewCallback();
        // Adds a WebViewBehavior to this GameObject when none is held yet; otherwise it re-reads
        // the component already attached.
        if (webview == null)
            webview = gameObject.AddComponent<WebViewBehavior> ();
        else
        	webview = this.GetComponent<WebViewBehavior>();
    }

    /// <summary>
    /// Returns null until some WebViewFuc component has run Start.
    /// </summary>
    public static WebViewFuc Instance
    {
        get
        {
            return instance;
        }
    }

    public void OpenUrl(string url,string interFaceType,
            string client_id,string response_type,string geo,string forcelogin,
            string callback,string scope,string display,
            string cli_ver,string cli_os,string cli_osver,
            string did,string model,string net_type)
    {
        // A call made before Start has attached the behavior logs an error and returns without
        // loading anything.
        if (webview == null)
        {
            Debug.Log("error:webview is Null!");
            return;
        }
        webview.LoadURL(url,interFaceType,
            client_id,response_type,geo,forcelogin,callback,
            scope,display,cli_ver,cli_os,cli_osver,
            did,model,net_type);
        webview.SetVisibility(true);
        webview.setCallback(m_callback);
    }

    public void SetVisibility(bool isShow)
    {
        // SetVisibility uses the same guard as OpenUrl, so toggling before Start only logs.
        if (webview == null)
        {
            Debug.Log("error:webview is Null!");
            return;
        }
        webview.SetVisibility(isShow);
    }
}
