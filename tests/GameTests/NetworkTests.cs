using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using SoulProtocol;
using UnityEngine;
using Xunit;

// The network layer: LNSocketMsg's frames (Encrypt when IS_encrypt) to the servers' stand-in gate and
// back, and ProtobufNet's answer to a body that does not parse.
[Collection("Engine")]
public class NetworkTests
{
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void TheGateAnswersARequestOnlyWhenBothSidesAgreeOnEncryption(bool encrypt)
	{
		using (Programs programs = new Programs())
		{
			programs.StartServer(encrypt ? new[] { "--gate-encrypt" } : new string[0]);

			TransferSceneMsg reply = TransferScene(programs.GatePort, encrypt, 1000, 20);
			Assert.NotNull(reply);
			Assert.Equal(1000u, reply.scene_id);
			Assert.Equal(10f, reply.pos.x);

			TransferSceneMsg mismatched = TransferScene(programs.GatePort, !encrypt, 1000, 3);
			Assert.True(mismatched == null || mismatched.scene_id != 1000, "the other side's frames were read as if not encrypted");
		}
	}

	[Fact]
	public void ABodyThatDoesNotParseGivesNullAndIsLogged()
	{
		List<string> log = new List<string>();
		Action<string> onLog = text => { lock (log) log.Add(text); };
		EngineHost.OnLog += onLog;
		try
		{
			// field 1 (key) claims 5 bytes and only 1 follows
			KeyMsg key = ProtobufNet.Deserialize<KeyMsg>(new byte[] { 0x0A, 0x05, 0x61 });

			Assert.Null(key);
			lock (log) Assert.Contains(log, line => line.StartsWith("Error: ProtobufNet.Deserialize<KeyMsg> failed (3 bytes)"));
		}
		finally
		{
			EngineHost.OnLog -= onLog;
		}
	}

	// Connects as CGateServer does (LNSocketMsg starts on the default key's box), sends TransferSceneReq
	// once TimeOutTick reports the connection, and decodes the reply; null when none comes in time or it
	// does not parse.
	static TransferSceneMsg TransferScene(int port, bool encrypt, uint sceneId, int seconds)
	{
		LNSocketMsg conn = new LNSocketMsg("127.0.0.1", port);
		conn.IS_encrypt = encrypt;
		bool connected = false;
		BlockingCollection<byte[]> replies = new BlockingCollection<byte[]>();
		conn.Init((error, msg) => replies.Add(null), () => connected = true, (id, body) =>
		{
			if (id == SMsgDefine.RSP_SCENE_TRANSFER)
			{
				replies.Add(body);
			}
		});
		try
		{
			Stopwatch clock = Stopwatch.StartNew();
			while (!connected && clock.Elapsed.TotalSeconds < 10)
			{
				conn.TimeOutTick();
				System.Threading.Thread.Sleep(10);
			}
			Assert.True(connected, "no connection to the gate");
			TransferSceneReq req = new TransferSceneReq();
			req.scene_id = sceneId;
			conn.Request(ProtobufNet.Serialize(req), SMsgDefine.MSG_TRANSFERSCENE_ID);
			byte[] reply;
			if (!replies.TryTake(out reply, TimeSpan.FromSeconds(seconds)) || reply == null)
			{
				return null;
			}
			return ProtobufNet.Deserialize<TransferSceneMsg>(reply);
		}
		finally
		{
			conn.Close();
		}
	}
}
