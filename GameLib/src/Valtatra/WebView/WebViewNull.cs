namespace Valtatra.WebView {

	/// <summary>
	/// コンポーネントが貼り付けられていない時のWebView実装クラスです。
	/// このメソッドは全てなにもしません。
	/// </summary>
	public class WebViewNull : IWebView {

		/// <summary>
		/// このクラスではなにもしません。
		/// </summary>
		public void Init(string name) {
		}

        /// <summary>
        /// このクラスではなにもしません。	
        /// </summary>
        public void Term() {
		}

		/// <summary>
		/// このクラスではなにもしません。
		/// </summary>
		public void SetMargins(int left, int top, int right, int bottom) {
		}

		/// <summary>
		/// このクラスではなにもしません。
		/// </summary>
		public void SetVisibility(bool state) {
		}

		/// <summary>
		/// このクラスではなにもしません。
		/// </summary>
		public void LoadURL(string url, string interFaceType, 
            string client_id, string response_type, string geo, string forcelogin,
            string callback, string scope, string display, string cli_ver, string cli_os, string cli_osver,
            string did, string model, string net_type) {
		}

		/// <summary>
		/// このクラスではなにもしません。
		/// </summary>
		public void EvaluateJS(string js) {
		}
	}
}
