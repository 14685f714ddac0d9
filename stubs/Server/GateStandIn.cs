// Stand-in for the gate server (TCP): accepts the client and speaks the framing of the client's LNSocketMsg
// (LNPacket + Encrypt, linked from the client's sources); login-stage messages and the heartbeat.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

class GateStandIn
{
	int port;
	TcpListener listener;

	public GateStandIn(int port)
	{
		this.port = port;
	}

	public void Start()
	{
		listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		Thread t = new Thread(AcceptLoop);
		t.IsBackground = true;
		t.Start();
	}

	void AcceptLoop()
	{
		while (true)
		{
			TcpClient client = listener.AcceptTcpClient();
			GateSession session = new GateSession(client);
			Thread t = new Thread(session.Run);
			t.IsBackground = true;
			t.Start();
		}
	}
}

// one client connection
partial class GateSession
{
	// a key sent with KeyMsg after auth (--gate-key); empty = none sent
	public static string SendKey = "";
	// bodies go through Encrypt both ways (--gate-encrypt), for a client whose LNSocketMsg has IS_encrypt set
	public static bool Encrypted = false;

	TcpClient client;
	NetworkStream stream;
	string name;
	byte[] box = Encrypt.create_box("defaultkey");
	bool encrypt = Encrypted;
	readonly object sendLock = new object();
	long order;

	// the sessions open now, for what one role's act sends to another
	public static readonly List<GateSession> All = new List<GateSession>();

	// each job group's handlers by message id, and what it pushes once the role is in the world;
	// each group adds its own in its Register method, in its own file
	readonly Dictionary<ushort, Action<byte[]>> handlers = new Dictionary<ushort, Action<byte[]>>();
	readonly List<Action> onEnterWorld = new List<Action>();

	partial void RegisterMainScreen();
	partial void RegisterWorld();
	partial void RegisterFight();
	partial void RegisterGrowth();
	partial void RegisterHeroes();
	partial void RegisterShop();
	partial void RegisterEvents();
	partial void RegisterSocial();
	partial void RegisterGuild();
	partial void RegisterModes();
	partial void RegisterDevice();
	partial void RegisterTips();

	public GateSession(TcpClient client)
	{
		this.client = client;
		name = client.Client.RemoteEndPoint.ToString();
		RegisterRole();
		RegisterMainScreen();
		RegisterWorld();
		RegisterFight();
		RegisterGrowth();
		RegisterHeroes();
		RegisterShop();
		RegisterEvents();
		RegisterSocial();
		RegisterGuild();
		RegisterModes();
		RegisterDevice();
		RegisterTips();
	}

	public void Run()
	{
		Console.WriteLine("[gate] " + name + " connected");
		lock (All) All.Add(this);
		try
		{
			client.NoDelay = true;
			stream = client.GetStream();
			while (true)
			{
				ushort id;
				ushort seq;
				byte[] body;
				if (!LNPacket.Read(stream, box, encrypt, out id, out seq, out body))
				{
					break;
				}
				Console.WriteLine("[gate] " + name + " <- " + id + " (" + body.Length + "B, order " + seq + ")");
				try
				{
					Handle(id, body);
				}
				catch (Exception e)
				{
					Console.WriteLine("[gate] " + name + " message " + id + " failed: " + e);
				}
			}
		}
		catch (Exception e)
		{
			Console.WriteLine("[gate] " + name + " " + e.Message);
		}
		Console.WriteLine("[gate] " + name + " closed");
		lock (All) All.Remove(this);
		client.Close();
	}

	public void Send(ushort id, byte[] body)
	{
		lock (sendLock)
		{
			byte[] frame = LNPacket.Pack(id, order++, body, box, encrypt);
			stream.Write(frame, 0, frame.Length);
		}
		Console.WriteLine("[gate] " + name + " -> " + id + " (" + (body == null ? 0 : body.Length) + "B)");
	}

	public void Send<T>(ushort id, T msg)
	{
		using (MemoryStream ms = new MemoryStream())
		{
			ProtoBuf.Serializer.Serialize<T>(ms, msg);
			Send(id, ms.ToArray());
		}
	}

	static T Parse<T>(byte[] body)
	{
		using (MemoryStream ms = new MemoryStream(body ?? new byte[0]))
		{
			return ProtoBuf.Serializer.Deserialize<T>(ms);
		}
	}
}
