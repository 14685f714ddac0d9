// Stand-in for the gate server (TCP): accepts the client and speaks the framing of the client's LNSocketMsg.
using System;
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
			Console.WriteLine("[gate] client " + client.Client.RemoteEndPoint);
			client.Close();
		}
	}
}
