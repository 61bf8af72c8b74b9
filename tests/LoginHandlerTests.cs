using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using CommonLib;
using Messages;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Login against a plain listener on loopback standing for the server.
/// </summary>
public class LoginHandlerTests : IDisposable
{
	private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
	private readonly TcpListener server = new TcpListener(IPAddress.Loopback, 0);

	public LoginHandlerTests()
	{
		EngineLoop.Reset();
		Application.persistentDataPath = folder;
		server.Start();
		GlobalData.Instance.SetURLQuery("server=127.0.0.1&port=" + ((IPEndPoint)server.LocalEndpoint).Port);
	}

	public void Dispose()
	{
		// Leaves no login running or logged-in player behind for the next tests.
		LoginHandler.Instance.LogoutUser(null);
		EngineLoop.Reset();
		SQLiteConnection.Instance.CloseConnection();
		server.Stop();
		Directory.Delete(folder, true);
	}

	/// <summary>
	/// An email login, as LoginView starts it, is stored on success; at the next start
	/// Scene0Controller reads the stored user back and the splash logs in with it by itself.
	/// </summary>
	[Fact]
	public void SuccessfulLoginIsStoredSoThatTheSplashLogsInAgain()
	{
		buildSceneZero();
		PlayerInfo playerInfo = PlayerInfo.Instance;
		playerInfo.ClearData();
		playerInfo.email = "alex@example.com";
		playerInfo.password = "secret1";
		playerInfo.loginType = PlayerInfo.LoginType.login;
		LoginHandler.Instance.StartLogin();
		using (TcpClient peer = ConnectionTests.Accept(server))
		{
			JObject request = ConnectionTests.ReadMessage(ConnectionTests.Reader(peer), MessageIDConstants.LOGINREQUEST, out _);
			Assert.True((bool)request["isLogin"]);
			Assert.Equal(0, (int)request["loginChannel"]);

			LoginResponse response = new LoginResponse();
			response.status = (int)MessageDataConstants.LoginResponseError.NoError;
			response.playerId = 1450;
			response.sessionId = "session-1";
			response.name = "Alex";
			response.currentInstitution = new Institution { institutionId = 7, institutionName = "Lakeside Academy" };
			byte[] answer = Encoding.UTF8.GetBytes(response.toJSON() + MessageUtils.Delimiter);
			peer.GetStream().Write(answer, 0, answer.Length);
			ConnectionTests.RunUntil(() => !LoginHandler.Instance.IsLoginRunning);
		}
		Assert.Equal("session-1", GlobalData.Instance.SessionID);

		// The next start: the process's memory is gone, the stored data is not.
		EngineLoop.Reset();
		playerInfo.ClearData();
		EngineLoop.RegisterScene((int)SceneNames.SplashScene, () => EngineLoop.Build(typeof(SplashController)));
		buildSceneZero();
		EngineLoop.Build(typeof(Scene0Controller));
		using (TcpClient peer = ConnectionTests.Accept(server))
		{
			JObject request = ConnectionTests.ReadMessage(ConnectionTests.Reader(peer), MessageIDConstants.LOGINREQUEST, out _);
			Assert.True((bool)request["isLogin"]);
			Assert.Equal("alex@example.com", (string)request["email"]);
			Assert.Equal("secret1", (string)request["password"]);
		}
	}

	/// <summary>
	/// The objects of scene 0 that the login reaches, before Scene0Controller.
	/// </summary>
	private static void buildSceneZero()
	{
		EngineLoop.Build(typeof(SocketMessageParser));
		EngineLoop.Build(typeof(SocketConnection));
		EngineLoop.Build(typeof(PopupLayer));
		EngineLoop.Build(typeof(CommonSprites));
		EngineLoop.Build(typeof(ImageHandler));
		EngineLoop.Build(typeof(TrackingUtility));
		EngineLoop.RunFrame(Client.FRAME);
	}
}
