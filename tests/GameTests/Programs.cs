using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

// Starts the servers' stand-in and the Player as the README does, each in its own process, with
// a copy of Assets/ whose config.txt points at the stand-in's ports.
public sealed class Programs : IDisposable
{
	public static readonly string Root = FindRoot();
	public readonly int HttpPort = FreePort();
	public readonly int GatePort = FreePort();
	public readonly string Assets;
	public readonly string Persistent;
	readonly string account;
	Process server;
	readonly StringBuilder serverLog = new StringBuilder();

	public Programs()
	{
		string work = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
		Assets = Path.Combine(work, "Assets");
		Persistent = Path.Combine(work, "persistent");
		Copy(Path.Combine(Root, "Assets"), Assets);
		string config = Path.Combine(Assets, "StreamingAssets", "config.txt");
		File.WriteAllText(config, File.ReadAllText(config).Replace("127.0.0.1:18080", "127.0.0.1:" + HttpPort));
	}

	// A second Player on the same stand-in and Assets copy, with its own persistent folder and account.
	public Programs(Programs first, string account)
	{
		HttpPort = first.HttpPort;
		GatePort = first.GatePort;
		Assets = first.Assets;
		Persistent = first.Persistent + "-" + account;
		this.account = account;
	}

	public void StartServer(params string[] extra)
	{
		server = Start("Server", HttpPort + " " + GatePort + " " + string.Join(" ", extra), serverLog);
		Until(() => Log(serverLog).Contains("[server] center"), 30);
	}

	// What the stand-in printed so far.
	public string ServerLog()
	{
		return Log(serverLog);
	}

	public void StopServer()
	{
		if (server != null && !server.HasExited)
		{
			server.Kill(true);
			server.WaitForExit();
		}
	}

	Process player;
	readonly StringBuilder playerLog = new StringBuilder();

	public void StartPlayer()
	{
		lock (playerLog) playerLog.Clear();
		read = 0;
		player = Start("Player", "\"" + Persistent + "\" \"" + Assets + "\"" + (account == null ? "" : " --account " + account), playerLog);
	}

	public void Send(params string[] commands)
	{
		foreach (string command in commands)
		{
			player.StandardInput.WriteLine(command);
		}
	}

	// What the Player printed so far, once the text appears or the time is out.
	public string PlayerLogOnce(string text, int seconds)
	{
		Until(() => Log(playerLog).Contains(text), seconds);
		return Log(playerLog);
	}

	int read;

	// What the Player printed since the last call, once the text appears in it or the time is out.
	public string Next(string text, int seconds)
	{
		Until(() => Log(playerLog).IndexOf(text, read, StringComparison.Ordinal) >= 0, seconds);
		string log = Log(playerLog);
		int end = log.IndexOf(text, read, StringComparison.Ordinal);
		end = end < 0 ? log.Length : end + text.Length;
		string since = log.Substring(read, end - read);
		read = end;
		return since;
	}

	// The README's walk of a new user: log in, create a role with the name, skip the opening battle
	// the role starts in, and enter UIMain.
	public string ToMainScreen(string roleName)
	{
		StartPlayer();
		Next("CreateUI:UILogin", 90);
		Send("wait 1", "click landing_login");
		Next("CreateUI:UICreateRole", 60);
		Send("wait 3", "type " + roleName, "click landing_login");
		string opening = Next("CreateUI:UIBattle\n", 90);
		Send("wait 2", "click skip");
		string main = opening + Next("CreateUI:UIMain", 90);
		// coming from the opening, the city opens the day's sign-in over the main screen; closed
		string signin = Next("CreateUI:UISignin", 5);
		if (signin.Contains("CreateUI:UISignin"))
		{
			Send("wait 1", "click None_3222_-1_-1", "wait 1");
		}
		return main + signin;
	}

	public string FinishPlayer()
	{
		player.StandardInput.Close();
		if (!player.WaitForExit(180000))
		{
			player.Kill(true);
		}
		player.WaitForExit();
		return Log(playerLog);
	}

	static Process Start(string project, string args, StringBuilder log)
	{
		string dll = Path.Combine(Root, "stubs", project, "bin", "Debug", "net10.0", project + ".dll");
		if (!File.Exists(dll))
		{
			dll = Path.Combine(Root, "stubs", project, "bin", "Release", "net10.0", project + ".dll");
		}
		ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + dll + "\" " + args);
		info.RedirectStandardInput = true;
		info.RedirectStandardOutput = true;
		info.RedirectStandardError = true;
		info.UseShellExecute = false;
		Process p = new Process { StartInfo = info };
		p.OutputDataReceived += (s, e) => { if (e.Data != null) lock (log) log.AppendLine(e.Data); };
		p.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (log) log.AppendLine(e.Data); };
		p.Start();
		p.BeginOutputReadLine();
		p.BeginErrorReadLine();
		return p;
	}

	static string Log(StringBuilder log)
	{
		lock (log) return log.ToString();
	}

	static void Until(Func<bool> done, int seconds)
	{
		Stopwatch clock = Stopwatch.StartNew();
		while (!done() && clock.Elapsed.TotalSeconds < seconds)
		{
			Thread.Sleep(100);
		}
	}

	static int FreePort()
	{
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	static void Copy(string from, string to)
	{
		Directory.CreateDirectory(to);
		foreach (string f in Directory.GetFiles(from))
		{
			File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
		}
		foreach (string d in Directory.GetDirectories(from))
		{
			Copy(d, Path.Combine(to, Path.GetFileName(d)));
		}
	}

	static string FindRoot()
	{
		for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
		{
			if (File.Exists(Path.Combine(dir.FullName, "Game.sln")))
			{
				return dir.FullName;
			}
		}
		throw new DirectoryNotFoundException("Game.sln");
	}

	public void Dispose()
	{
		StopServer();
	}
}
