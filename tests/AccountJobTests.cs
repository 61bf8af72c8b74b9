using System;
using Xunit;

/// <summary>
/// The account jobs, J1-J9, from the start to what the screen shows.
/// </summary>
public class AccountJobTests
{
	[Fact]
	public void J3_ANewDataFolderReachesTheLoginView() => Isolated.Run(typeof(AccountJobTests), nameof(newDataFolderReachesTheLoginView));

	private static void newDataFolderReachesTheLoginView()
	{
		using (Client client = new Client())
		{
			client.InScene((int)SceneNames.LoginScene);
			Assert.True(Client.Find<LoginView>().gameObject.activeSelf);
		}
	}

	[Fact]
	public void J1_LogInWithEmailReachesTheLobby() => Isolated.Run(typeof(AccountJobTests), nameof(logInWithEmail));

	private static void logInWithEmail()
	{
		using (Client client = new Client())
		{
			client.InScene((int)SceneNames.LoginScene);
			LoginView view = Client.Find<LoginView>();
			Client.Field<UnityEngine.UI.InputField>(view, "emailOrMobile").text = "blake@lakeside.test";
			Client.Field<UnityEngine.UI.InputField>(view, "password").text = "blake123";
			view.LoginClicked();
			client.InScene((int)BaseController.ControllerType.LobbyController);
			Assert.Equal(1451, CommonLib.PlayerInfo.Instance.playerId);
		}
	}

	[Fact]
	public void J7_ASecondLoginElsewhereReturnsTheFirstClientToTheLoginScene() => Isolated.Run(typeof(AccountJobTests), nameof(secondLoginElsewhere));

	private static void secondLoginElsewhere()
	{
		using (Client client = new Client())
		{
			client.InScene((int)SceneNames.LoginScene);
			LoginView view = Client.Find<LoginView>();
			Client.Field<UnityEngine.UI.InputField>(view, "emailOrMobile").text = "blake@lakeside.test";
			Client.Field<UnityEngine.UI.InputField>(view, "password").text = "blake123";
			view.LoginClicked();
			client.InScene((int)BaseController.ControllerType.LobbyController);
			using (new Peer(client.Server, "blake@lakeside.test", "blake123"))
			{
				client.InScene((int)SceneNames.LoginScene);
			}
		}
	}
}
