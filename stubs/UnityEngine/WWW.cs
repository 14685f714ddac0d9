// Stands in for the Unity engine: WWW and WWWForm (file:, Android jar: StreamingAssets, http: on 127.0.0.1 only).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed partial class WWW : IDisposable
	{
		static readonly HttpClient s_http = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
		readonly string m_url;
		volatile bool m_done;
		byte[] m_bytes = new byte[0];
		string m_error;
		string m_text;
		AssetBundle m_bundle;
		Dictionary<string, string> m_responseHeaders = new Dictionary<string, string>();
		CancellationTokenSource m_cancel;

		public WWW(string url) : this(url, null, (Dictionary<string, string>)null) { }
		public WWW(string url, WWWForm form) : this(url, form == null ? null : form.data, form == null ? null : form.HeaderDictionary()) { }
		public WWW(string url, byte[] postData) : this(url, postData, (Dictionary<string, string>)null) { }
		public WWW(string url, byte[] postData, Hashtable headers) : this(url, postData, ToDictionary(headers)) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			m_url = url ?? "";
			Start(postData, headers);
		}

		/// <summary>
		/// version and crc are ignored and nothing is cached, so each call starts a fresh load,
		/// unlike Unity, which reuses a cached bundle of the same version and checks the crc.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { return new WWW(url); }

		public string url { get { return m_url; } }
		public bool isDone { get { return m_done; } }
		/// <summary>
		/// Progress stays at 0.5 until the load ends, and size and bytesDownloaded stay 0 until
		/// then, unlike Unity, which reports the share and count of bytes received so far.
		/// </summary>
		public float progress { get { return m_done ? 1f : 0.5f; } }
		public float uploadProgress { get { return m_done ? 1f : 0f; } }
		public int bytesDownloaded { get { return m_done ? m_bytes.Length : 0; } }
		public int size { get { return m_done ? m_bytes.Length : 0; } }
		public string error { get { return m_done ? m_error : null; } }
		public byte[] bytes { get { return m_done ? m_bytes : new byte[0]; } }
		public string text
		{
			get
			{
				if (!m_done) return "";
				if (m_text == null) m_text = DecodeText(m_bytes);
				return m_text;
			}
		}
		public string data { get { return text; } }
		public Dictionary<string, string> responseHeaders { get { return m_responseHeaders; } }
		public Texture2D texture { get { Texture2D t = new Texture2D(2, 2); t.LoadImage(bytes); return t; } }
		public Texture2D textureNonReadable { get { return texture; } }
		public AudioClip audioClip { get { return GetAudioClip(true); } }
		public AudioClip GetAudioClip(bool threeD) { return GetAudioClip(threeD, false); }
		/// <summary>
		/// The clip is always an empty AudioClip built without the downloaded bytes, and threeD,
		/// stream and audioType have no effect, unlike Unity, which decodes the audio data.
		/// </summary>
		public AudioClip GetAudioClip(bool threeD, bool stream) { return m_done && m_error == null ? new AudioClip() : null; }
		public AudioClip GetAudioClip(bool threeD, bool stream, AudioType audioType) { return GetAudioClip(threeD, stream); }
		public MovieTexture movie { get { return new MovieTexture(); } }
		public AssetBundle assetBundle
		{
			get
			{
				if (!m_done || m_error != null) return null;
				// The bundle is made only from the URL's file name and never from the downloaded
				// bytes, unlike Unity, which loads the bundle from the data.
				if (m_bundle == null) m_bundle = new AssetBundle(Path.GetFileNameWithoutExtension(m_url));
				return m_bundle;
			}
		}
		public ThreadPriority threadPriority { get; set; }
		public void LoadImageIntoTexture(Texture2D tex) { if (tex != null) tex.LoadImage(bytes); }
		public void Dispose()
		{
			CancellationTokenSource c = m_cancel;
			if (c != null && !m_done) { try { c.Cancel(); } catch (Exception) { } }
		}

		public static string EscapeURL(string s) { return EscapeURL(s, Encoding.UTF8); }
		/// <summary>
		/// The encoding argument is ignored here and in UnEscapeURL, which always use UTF-8, unlike
		/// Unity, which escapes with the given encoding.
		/// </summary>
		public static string EscapeURL(string s, Encoding e) { return s == null ? null : Uri.EscapeDataString(s).Replace("%20", "+"); }
		public static string UnEscapeURL(string s) { return UnEscapeURL(s, Encoding.UTF8); }
		public static string UnEscapeURL(string s, Encoding e) { return s == null ? null : Uri.UnescapeDataString(s.Replace("+", " ")); }

		internal static string DecodeText(byte[] b)
		{
			if (b == null || b.Length == 0) return "";
			if (b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF) return Encoding.UTF8.GetString(b, 3, b.Length - 3);
			if (b.Length >= 2 && b[0] == 0xFF && b[1] == 0xFE) return Encoding.Unicode.GetString(b, 2, b.Length - 2);
			if (b.Length >= 2 && b[0] == 0xFE && b[1] == 0xFF) return Encoding.BigEndianUnicode.GetString(b, 2, b.Length - 2);
			return Encoding.UTF8.GetString(b);
		}

		static Dictionary<string, string> ToDictionary(Hashtable h)
		{
			if (h == null) return null;
			Dictionary<string, string> d = new Dictionary<string, string>();
			foreach (DictionaryEntry e in h) d[e.Key.ToString()] = e.Value == null ? "" : e.Value.ToString();
			return d;
		}

		// Where a URL of the device points on this machine: null if it is not a local file.
		internal static string LocalPath(string url)
		{
			if (url.StartsWith("jar:file://", StringComparison.OrdinalIgnoreCase))
			{
				int i = url.IndexOf("!/assets/", StringComparison.Ordinal);
				if (i < 0) return null;
				return Application.streamingAssetsPath + "/" + url.Substring(i + "!/assets/".Length);
			}
			if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
			{
				string p = url.Substring(5);
				if (p.StartsWith("//")) p = p.Substring(2);
				if (p.StartsWith("/")) p = "/" + p.TrimStart('/');
				return p;
			}
			if (url.Length > 0 && (url[0] == '/' || (url.Length > 2 && url[1] == ':'))) return url;
			return null;
		}

		void Start(byte[] postData, Dictionary<string, string> headers)
		{
			string local = LocalPath(m_url);
			if (local != null)
			{
				try
				{
					local = Uri.UnescapeDataString(local);
					if (File.Exists(local)) m_bytes = File.ReadAllBytes(local);
					else m_error = "Couldn't open file " + local;
				}
				catch (Exception e) { m_error = e.Message; }
				m_done = true;
				return;
			}
			Uri uri;
			if (!Uri.TryCreate(m_url, UriKind.Absolute, out uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
			{
				m_error = "<url> malformed";
				m_done = true;
				return;
			}
			if (!uri.IsLoopback)
			{
				// only the local stand-in servers are reachable from this device
				m_error = "Couldn't resolve host '" + uri.Host + "'";
				m_done = true;
				return;
			}
			m_cancel = new CancellationTokenSource();
			HttpRequestMessage req = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, uri);
			if (postData != null)
			{
				req.Content = new ByteArrayContent(postData);
				string ct = "application/x-www-form-urlencoded";
				if (headers != null && headers.ContainsKey("Content-Type")) ct = headers["Content-Type"];
				req.Content.Headers.TryAddWithoutValidation("Content-Type", ct);
			}
			if (headers != null)
			{
				foreach (KeyValuePair<string, string> kv in headers)
				{
					if (kv.Key == "Content-Type") continue;
					req.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
				}
			}
			Task.Run(async () =>
			{
				try
				{
					using (HttpResponseMessage resp = await s_http.SendAsync(req, m_cancel.Token))
					{
						byte[] body = await resp.Content.ReadAsByteArrayAsync();
						Dictionary<string, string> rh = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
						foreach (KeyValuePair<string, IEnumerable<string>> h in resp.Headers) rh[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
						foreach (KeyValuePair<string, IEnumerable<string>> h in resp.Content.Headers) rh[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
						rh["STATUS"] = "HTTP/1.1 " + (int)resp.StatusCode + " " + resp.ReasonPhrase;
						m_responseHeaders = rh;
						m_bytes = body;
						if (!resp.IsSuccessStatusCode) m_error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
					}
				}
				catch (OperationCanceledException) { m_error = "Aborted"; }
				catch (Exception e) { m_error = e.InnerException != null ? e.InnerException.Message : e.Message; }
				m_done = true;
			});
		}
	}

	public enum AudioType { UNKNOWN = 0, ACC = 1, AIFF = 2, MOD = 12, MPEG = 13, OGGVORBIS = 14, S3M = 17, WAV = 20, XM = 21, XMA = 22 }

	public sealed partial class WWWForm
	{
		readonly List<string> m_names = new List<string>();
		readonly List<byte[]> m_values = new List<byte[]>();
		readonly List<string> m_files = new List<string>();
		readonly List<string> m_types = new List<string>();
		readonly string m_boundary = "----StandInBoundary" + Guid.NewGuid().ToString("N");
		bool m_multipart;

		public void AddField(string fieldName, string value) { AddField(fieldName, value, Encoding.UTF8); }
		public void AddField(string fieldName, string value, Encoding e) { Add(fieldName, (e ?? Encoding.UTF8).GetBytes(value ?? ""), null, null); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, null, null); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, null); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
		{
			m_multipart = true;
			Add(fieldName, contents ?? new byte[0], fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream");
		}
		void Add(string n, byte[] v, string file, string type) { m_names.Add(n); m_values.Add(v); m_files.Add(file); m_types.Add(type); }

		public Hashtable headers
		{
			get
			{
				Hashtable h = new Hashtable();
				foreach (KeyValuePair<string, string> kv in HeaderDictionary()) h[kv.Key] = kv.Value;
				return h;
			}
		}
		internal Dictionary<string, string> HeaderDictionary()
		{
			Dictionary<string, string> d = new Dictionary<string, string>();
			d["Content-Type"] = m_multipart ? "multipart/form-data; boundary=\"" + m_boundary + "\"" : "application/x-www-form-urlencoded";
			return d;
		}
		public byte[] data
		{
			get
			{
				MemoryStream ms = new MemoryStream();
				if (!m_multipart)
				{
					for (int i = 0; i < m_names.Count; i++)
					{
						string part = (i > 0 ? "&" : "") + WWW.EscapeURL(m_names[i]) + "=" + WWW.EscapeURL(Encoding.UTF8.GetString(m_values[i]));
						byte[] b = Encoding.UTF8.GetBytes(part);
						ms.Write(b, 0, b.Length);
					}
					return ms.ToArray();
				}
				for (int i = 0; i < m_names.Count; i++)
				{
					StringBuilder sb = new StringBuilder();
					sb.Append("--").Append(m_boundary).Append("\r\n");
					sb.Append("Content-Disposition: form-data; name=\"").Append(m_names[i]).Append('"');
					if (m_files[i] != null) sb.Append("; filename=\"").Append(m_files[i]).Append('"');
					sb.Append("\r\n");
					sb.Append("Content-Type: ").Append(m_types[i] ?? "text/plain; charset=\"utf-8\"").Append("\r\n\r\n");
					byte[] h = Encoding.UTF8.GetBytes(sb.ToString());
					ms.Write(h, 0, h.Length);
					ms.Write(m_values[i], 0, m_values[i].Length);
					ms.Write(new byte[] { 13, 10 }, 0, 2);
				}
				byte[] end = Encoding.UTF8.GetBytes("--" + m_boundary + "--\r\n");
				ms.Write(end, 0, end.Length);
				return ms.ToArray();
			}
		}
	}
}
