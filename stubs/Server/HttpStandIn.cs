// Stand-in for the game's HTTP servers: center server (/center), CDN (/cdn/) and game-log sink (/gamelog).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Threading;

class HttpStandIn
{
	int port;
	HttpListener listener;
	CenterStandIn center;

	public HttpStandIn(int port)
	{
		this.port = port;
		center = new CenterStandIn(port);
	}

	public void Start()
	{
		listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		Thread t = new Thread(Loop);
		t.IsBackground = true;
		t.Start();
	}

	void Loop()
	{
		while (true)
		{
			HttpListenerContext ctx = listener.GetContext();
			ThreadPool.QueueUserWorkItem(_ => Serve(ctx));
		}
	}

	void Serve(HttpListenerContext ctx)
	{
		string path = ctx.Request.Url.AbsolutePath;
		int status = 200;
		byte[] body;
		string note = "";
		try
		{
			Dictionary<string, string> form = ReadForm(ctx.Request);
			if (path == "/center" || path.StartsWith("/center/"))
			{
				string act;
				form.TryGetValue("act", out act);
				string user;
				form.TryGetValue("user_id", out user);
				note = "act=" + act + (string.IsNullOrEmpty(user) ? "" : " user_id=" + user);
				body = Encoding.UTF8.GetBytes(center.Handle(act, form));
				ctx.Response.ContentType = "application/json; charset=utf-8";
			}
			else if (path.StartsWith("/cdn/"))
			{
				body = Cdn(path.Substring("/cdn/".Length));
				if (body == null)
				{
					status = 404;
					body = Encoding.UTF8.GetBytes("not found");
				}
			}
			else if (path.StartsWith("/gamelog"))
			{
				body = Encoding.UTF8.GetBytes(GameLog(form, out note));
			}
			else
			{
				status = 404;
				body = Encoding.UTF8.GetBytes("not found");
			}
		}
		catch (Exception e)
		{
			status = 500;
			body = Encoding.UTF8.GetBytes(e.Message);
			note = e.ToString();
		}
		Console.WriteLine("[http] " + ctx.Request.HttpMethod + " " + ctx.Request.Url.PathAndQuery + " -> " + status + " " + body.Length + "B " + note);
		try
		{
			ctx.Response.StatusCode = status;
			ctx.Response.ContentLength64 = body.Length;
			ctx.Response.OutputStream.Write(body, 0, body.Length);
			ctx.Response.OutputStream.Close();
		}
		catch (Exception e)
		{
			Console.WriteLine("[http] reply failed: " + e.Message);
		}
	}

	// the game-log sink: logs what each post says; an action (gameOffLog) is taken for the role
	// the token's account holds, and refused for a role it does not hold
	static string GameLog(Dictionary<string, string> form, out string note)
	{
		string func = Field(form, "func");
		note = "func=" + func;
		int retCode = 0;
		switch (func)
		{
		case "gameOffLog":
			{
				StandInAccount acc = StandInState.ByToken(Field(form, "token"));
				int roleId;
				int.TryParse(Field(form, "role_id"), out roleId);
				StandInRole role = null;
				if (acc != null)
				{
					lock (StandInState.Lock)
					{
						role = acc.roles.Find(r => r.id == roleId);
					}
				}
				if (role == null)
				{
					retCode = 1;
					note += " refused: no role " + roleId + " for this token";
				}
				else
				{
					note += " role " + role.id + " " + role.nick + " server " + Field(form, "server_id") + ": " + Field(form, "action_name") + " " + Field(form, "action_id") + " " + Field(form, "remark");
				}
			}
			break;
		case "gamePrvLog":
			note += " device " + Field(form, "device_uuid") + ": " + Field(form, "action_name");
			break;
		case "markVersion":
			note += " device " + Field(form, "device_uuid") + ": " + Field(form, "type") + " " + Field(form, "version");
			break;
		case "crashLog":
			note += " " + Field(form, "errorlog").Length + " chars";
			break;
		}
		return "{\"retCode\":" + retCode + "}";
	}

	static string Field(Dictionary<string, string> form, string key)
	{
		string v;
		return form.TryGetValue(key, out v) ? v : "";
	}

	// query string and url-encoded form fields; other bodies are read and ignored
	static Dictionary<string, string> ReadForm(HttpListenerRequest req)
	{
		Dictionary<string, string> form = new Dictionary<string, string>();
		ParseUrlEncoded(req.Url.Query.TrimStart('?'), form);
		if (req.HasEntityBody)
		{
			string text;
			using (StreamReader sr = new StreamReader(req.InputStream, Encoding.UTF8))
			{
				text = sr.ReadToEnd();
			}
			string type = req.ContentType ?? "";
			if (type.StartsWith("multipart/form-data"))
			{
				ParseMultipart(text, type, form);
			}
			else
			{
				ParseUrlEncoded(text, form);
			}
		}
		return form;
	}

	static void ParseUrlEncoded(string text, Dictionary<string, string> form)
	{
		if (string.IsNullOrEmpty(text))
		{
			return;
		}
		foreach (string pair in text.Split('&'))
		{
			if (pair.Length == 0)
			{
				continue;
			}
			int eq = pair.IndexOf('=');
			string k = eq < 0 ? pair : pair.Substring(0, eq);
			string v = eq < 0 ? "" : pair.Substring(eq + 1);
			form[WebUtility.UrlDecode(k)] = WebUtility.UrlDecode(v);
		}
	}

	static void ParseMultipart(string text, string type, Dictionary<string, string> form)
	{
		int b = type.IndexOf("boundary=");
		if (b < 0)
		{
			return;
		}
		string boundary = "--" + type.Substring(b + 9).Trim('"');
		foreach (string part in text.Split(new string[] { boundary }, StringSplitOptions.None))
		{
			int n = part.IndexOf("name=\"");
			int sep = part.IndexOf("\r\n\r\n");
			if (n < 0 || sep < 0)
			{
				continue;
			}
			int e = part.IndexOf('"', n + 6);
			string name = part.Substring(n + 6, e - n - 6);
			string value = part.Substring(sep + 4);
			if (value.EndsWith("\r\n"))
			{
				value = value.Substring(0, value.Length - 2);
			}
			form[name] = value;
		}
	}

	// CDN: it holds what the package ships in Assets/StreamingAssets: android/Version.txt (with
	// dllVersion from the command line), android/<switch>/dll<N>.zip made from its dll/ folder, and
	// under android/<switch>/ its other files (the file list, the resources)
	byte[] Cdn(string rel)
	{
		string assets = Path.Combine(ServerMain.RepoRoot, "Assets", "StreamingAssets");
		if (rel.Contains(".."))
		{
			return null;
		}
		if (rel == "android/Version.txt")
		{
			string text = File.ReadAllText(Path.Combine(assets, "Version.txt"));
			LitJson.JsonData json = LitJson.JsonMapper.ToObject(text);
			json["dllVersion"] = ServerMain.DllVersion.ToString();
			return Encoding.UTF8.GetBytes(json.ToJson());
		}
		string zipName = "dll" + ServerMain.DllVersion + ".zip";
		if (rel.StartsWith("android/") && rel.EndsWith("/" + zipName))
		{
			return DllZip();
		}
		string[] parts = rel.Split(new char[] { '/' }, 3);
		string file = parts.Length == 3 && parts[0] == "android" ? Path.Combine(assets, parts[2].Replace('/', Path.DirectorySeparatorChar)) : null;
		if (file != null && File.Exists(file))
		{
			return File.ReadAllBytes(file);
		}
		return null;
	}

	static byte[] DllZip()
	{
		string dllDir = Path.Combine(ServerMain.RepoRoot, "Assets", "StreamingAssets", "dll");
		using (MemoryStream ms = new MemoryStream())
		{
			using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
			{
				foreach (string name in new string[] { "ProtoModel.a", "GameLib.a" })
				{
					byte[] bytes = File.ReadAllBytes(Path.Combine(dllDir, name));
					ZipArchiveEntry entry = zip.CreateEntry(name);
					using (Stream s = entry.Open())
					{
						s.Write(bytes, 0, bytes.Length);
					}
				}
			}
			return ms.ToArray();
		}
	}
}
