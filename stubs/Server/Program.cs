// Stand-in for the game's servers: center server and CDN over HTTP, gate server over TCP, all on 127.0.0.1.
using System;
using System.IO;
using System.Threading;

static class ServerMain
{
	public static string RepoRoot;
	public static int HttpPort = 18080;
	public static int GatePort = 18081;
	public static int DllVersion = 1;

	static void Main(string[] args)
	{
		int n = 0;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--dll-version" && i + 1 < args.Length)
			{
				DllVersion = int.Parse(args[++i]);
			}
			else if (args[i] == "--gate-key" && i + 1 < args.Length)
			{
				GateSession.SendKey = args[++i];
			}
			else if (args[i] == "--gate-encrypt")
			{
				GateSession.Encrypted = true;
			}
			else if (args[i] == "--merged")
			{
				GateSession.Merged = true;
			}
			else if (n == 0)
			{
				HttpPort = int.Parse(args[i]);
				n++;
			}
			else if (n == 1)
			{
				GatePort = int.Parse(args[i]);
				n++;
			}
		}
		RepoRoot = FindRepoRoot();
		Console.WriteLine("[server] repo root " + RepoRoot);
		HttpStandIn http = new HttpStandIn(HttpPort);
		http.Start();
		GateStandIn gate = new GateStandIn(GatePort);
		gate.Start();
		Console.WriteLine("[server] center http://127.0.0.1:" + HttpPort + "/center  cdn http://127.0.0.1:" + HttpPort + "/cdn/  gate 127.0.0.1:" + GatePort + "  dllVersion " + DllVersion);
		Thread.Sleep(Timeout.Infinite);
	}

	// the word after an option of the stand-in's command line; otherwise null
	public static string ArgAfter(string option)
	{
		string[] args = Environment.GetCommandLineArgs();
		int at = Array.IndexOf(args, option);
		return at >= 0 && at + 1 < args.Length ? args[at + 1] : null;
	}

	// the number after an option of the stand-in's command line; otherwise
	public static int ArgAfter(string option, int otherwise)
	{
		int n;
		return int.TryParse(ArgAfter(option), out n) ? n : otherwise;
	}

	// walks up from the executable's folder to the folder holding Game.sln
	static string FindRepoRoot()
	{
		foreach (string start in new string[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
		{
			DirectoryInfo dir = new DirectoryInfo(start);
			while (dir != null)
			{
				if (File.Exists(Path.Combine(dir.FullName, "Game.sln")))
				{
					return dir.FullName;
				}
				dir = dir.Parent;
			}
		}
		return Directory.GetCurrentDirectory();
	}
}
