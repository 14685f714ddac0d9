// Stand-in for the web-view plug-in (Valtatra.WebView): its interfaces and WebViewBehavior, a
// component that opens no page; it only remembers the last URL and visibility.
using UnityEngine;

namespace Valtatra.WebView
{
	public interface IWebView
	{
		void Init(string name);
		void Term();
		void SetMargins(int left, int top, int right, int bottom);
		void SetVisibility(bool state);
		void LoadURL(string url, string interFaceType,
			string client_id, string response_type, string geo, string forcelogin,
			string callback, string scope, string display, string cli_ver, string cli_os, string cli_osver,
			string did, string model, string net_type);
		void EvaluateJS(string js);
	}

	public interface IWebViewCallback
	{
		void onLoadStart(string url);
		void onLoadFinish(string url);
		void onLoadFail(string url);
	}

	public class WebViewBehavior : MonoBehaviour
	{
		public string url;
		public bool visibility;
		private IWebViewCallback callback;

		public void LoadURL(string url, string interFaceType,
			string client_id, string response_type, string geo, string forcelogin,
			string callback, string scope, string display, string cli_ver, string cli_os, string cli_osver,
			string did, string model, string net_type)
		{
			this.url = url;
		}

		public void SetVisibility(bool state)
		{
			visibility = state;
		}

		public void setCallback(IWebViewCallback callback)
		{
			this.callback = callback;
		}
	}
}
