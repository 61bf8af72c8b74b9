using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CommonLib;
using Messages;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The socket both ways, against a plain listener on loopback standing for the server. The helpers
/// are shared with LoginHandlerTests.
/// </summary>
public class ConnectionTests : IDisposable
{
	private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
	private readonly TcpListener server = new TcpListener(IPAddress.Loopback, 0);

	public ConnectionTests()
	{
		EngineLoop.Reset();
		Application.persistentDataPath = folder;
		GlobalData.Instance.ClearAllStoredSocketMessages();
		server.Start();
		GlobalData.Instance.SetURLQuery("server=127.0.0.1&port=" + ((IPEndPoint)server.LocalEndpoint).Port);
		EngineLoop.Build(typeof(SocketMessageParser));
		EngineLoop.Build(typeof(SocketConnection));
		EngineLoop.RunFrame(Client.FRAME);
	}

	public void Dispose()
	{
		EngineLoop.Reset();
		server.Stop();
		Directory.Delete(folder, true);
	}

	[Fact]
	public void MessageFramedByMessageHandlerArrivesWhole()
	{
		SocketConnection.Instance.Connect();
		using (TcpClient peer = Accept(server))
		{
			PlayerInfo.Instance.playerId = 1450;
			GlobalData.Instance.SessionID = "session-1";
			PlayerJoin playerJoin = new PlayerJoin();
			playerJoin.boardId = 10001;
			MessageHandler.Instance.SendMessage(playerJoin);

			JObject received = ReadMessage(Reader(peer), MessageIDConstants.PLAYERJOIN, out string line);
			Assert.Equal(playerJoin.toJSON(), line);
			Assert.Equal(1450L, (long)received["playerId"]);
			Assert.Equal("session-1", (string)received["sessionId"]);
			Assert.Equal(10001L, (long)received["boardId"]);
		}
	}

	[Fact]
	public void PayloadSplitAcrossReadsReachesTheParserOnce()
	{
		SocketConnection.Instance.Connect();
		using (TcpClient peer = Accept(server))
		{
			// A newer game-type version than the stored 0 makes the parser ask for the game types,
			// once per ABFeatures it parses.
			ABFeatures abFeatures = new ABFeatures();
			abFeatures.availableGameTypeVersion = 1;
			byte[] payload = Encoding.UTF8.GetBytes(abFeatures.toJSON() + MessageUtils.Delimiter);
			int half = payload.Length / 2;
			NetworkStream stream = peer.GetStream();
			stream.Write(payload, 0, half);
			DateTime firstHalfRead = DateTime.UtcNow.AddMilliseconds(300);
			RunUntil(() => DateTime.UtcNow > firstHalfRead);
			Assert.Null(GlobalData.Instance.GetStoredSocketMessage<ABFeatures>());

			stream.Write(payload, half, payload.Length - half);
			RunUntil(() => GlobalData.Instance.GetStoredSocketMessage<ABFeatures>() != null);

			StreamReader reader = Reader(peer);
			ReadMessage(reader, MessageIDConstants.AVAILABLEGAMETYPESREQUEST, out string line);
			for (int frame = 0; frame < 60; frame++)
			{
				EngineLoop.RunFrame(Client.FRAME);
			}
			peer.ReceiveTimeout = 300;
			Assert.Throws<IOException>(() => ReadMessage(reader, MessageIDConstants.AVAILABLEGAMETYPESREQUEST, out line));
		}
	}

	/// <summary>
	/// Runs frames, sleeping a little between them for the socket, until done or 10 s have passed.
	/// </summary>
	internal static void RunUntil(Func<bool> done)
	{
		DateTime deadline = DateTime.UtcNow.AddSeconds(10);
		while (!done())
		{
			Assert.True(DateTime.UtcNow < deadline, "timed out");
			EngineLoop.RunFrame(Client.FRAME);
			Thread.Sleep(5);
		}
	}

	/// <summary>
	/// Accepts the client's connection, running frames until SocketConnection reports it connected.
	/// </summary>
	internal static TcpClient Accept(TcpListener listener)
	{
		Task<TcpClient> accepting = listener.AcceptTcpClientAsync();
		RunUntil(() => accepting.IsCompleted && SocketConnection.Instance.IsConnected);
		TcpClient peer = accepting.Result;
		peer.ReceiveTimeout = 10000;
		return peer;
	}

	internal static StreamReader Reader(TcpClient peer)
	{
		return new StreamReader(peer.GetStream(), Encoding.UTF8, false, 1024, true);
	}

	/// <summary>
	/// Reads lines until one with messageId (heartbeats and the like are skipped); throws
	/// IOException when nothing comes within the socket's receive timeout.
	/// </summary>
	internal static JObject ReadMessage(StreamReader reader, int messageId, out string line)
	{
		while (true)
		{
			line = reader.ReadLine();
			Assert.NotNull(line);
			JObject message = JObject.Parse(line);
			if ((int)message["messageId"] == messageId)
			{
				return message;
			}
		}
	}
}
