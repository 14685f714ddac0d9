using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using SoulProtocol;
using Xunit;

// The network layer: LNSocketMsg's frames (Encrypt when IS_encrypt) to the servers' stand-in gate and
// back.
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

	// MessageDispatcher keeps one handler an id, so a reply shared by two names reaches only the one
	// registered last (RSP_PUSH went to CScene's OnMove, RSP_SUCCESS to NotifyUpdate).
	[Fact]
	public void NoTwoRepliesShareAnId()
	{
		string[] shared = typeof(SMsgDefine).GetFields(BindingFlags.Public | BindingFlags.Static)
			.Where(f => f.Name.StartsWith("RSP_") && f.FieldType == typeof(ushort))
			.GroupBy(f => (ushort)f.GetValue(null))
			.Where(g => g.Count() > 1)
			.Select(g => g.Key + ": " + string.Join(", ", g.Select(f => f.Name)))
			.ToArray();
		Assert.Empty(shared);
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
