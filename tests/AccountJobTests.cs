/*
 * Walks the client through account tasks end to end: each Fact hands Isolated.Run this class and
 * the name of a private static body, and the body opens a Client, calls the handlers the screens'
 * buttons call, and waits on frames until the scene or popup it expects appears. Results are
 * checked on both sides: the views and popups shown, PlayerInfo and local storage on the client,
 * and the user records and sent messages of the Client's server. The helpers at the end are shared
 * steps: register submits the registration form, changePassword fills the update-password popup,
 * shows waits for a popup by header and message, and okay dismisses one and waits for it to close.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Logging in, registering, passwords, logging out, exit and switching academy, from the start to
/// what the screen shows.
/// </summary>
public class AccountJobTests
{
	/// <summary>
	/// Both are kept as ints because client.InScene takes them in that form, and LOGIN is also
	/// compared with client.Scene.
	/// </summary>
	private const int LOGIN = (int)SceneNames.LoginScene;
	private const int LOBBY = (int)BaseController.ControllerType.LobbyController;

	/// <summary>
	/// The body is named with nameof, so the name Isolated.Run receives follows any rename of the
	/// method.
	/// </summary>
	[Fact]
	public void LogInWithEmailAndWithMobileReachesTheLobby() => Isolated.Run(typeof(AccountJobTests), nameof(logInWithEmailAndMobile));

	private static void logInWithEmailAndMobile()
	{
		using (Client client = new Client())
		{
			client.LogIn("blake@lakeside.test", "blake123");
			Assert.Equal(1451, CommonLib.PlayerInfo.Instance.playerId);
			// Logs out through LoginHandler directly, without the settings popup and its
			// confirmation, so the same client can log in as a second user.
			LoginHandler.Instance.LogoutUser(null);
			// A mobile number with country code, space and dash; ValidateLoginId turns it into
			// 9876500003, as LoginIdAndPasswordRules checks, and it logs in as player 1452.
			client.LogIn("+91 98765-00003", "casey123");
			Assert.Equal(1452, CommonLib.PlayerInfo.Instance.playerId);
		}
	}

	[Fact]
	public void WrongOrMissingInputShowsItsErrorAndStays() => Isolated.Run(typeof(AccountJobTests), nameof(loginAndRegistrationErrors));

	private static void loginAndRegistrationErrors()
	{
		using (Client client = new Client())
		{
			// The false form of LogIn is used wherever the login is not expected to reach the
			// lobby; each error popup is dismissed with okay before the next attempt, so that
			// shows waits on the new popup and not on one still open.
			client.LogIn("blake@lakeside.test", "wrong123", false);
			okay(client, shows<InformationPopup>(client, "Login Error", "Incorrect Password."));
			// An empty password gets its own message rather than being treated as a wrong one.
			client.LogIn("blake@lakeside.test", "", false);
			okay(client, shows<InformationPopup>(client, "Login Error", "Please enter a proper password."));
			// A well-formed address that no user has.
			client.LogIn("nobody@lakeside.test", "blake123", false);
			okay(client, shows<InformationPopup>(client, "Login Error", "Email Address does not exist"));
			// Registering an address that is already taken is refused with Registration Error, and
			// after all four failures the client is still in the login scene.
			register(client, "blake@lakeside.test", "blake123");
			okay(client, shows<InformationPopup>(client, "Registration Error", "Email Address already exists"));
			Assert.Equal(LOGIN, client.Scene);
		}
	}

	[Fact]
	public void BackToLoginDuringTheSlideToRegistrationShowsTheLoginView() => Isolated.Run(typeof(AccountJobTests), nameof(backToLoginAtOnce));

	private static void backToLoginAtOnce()
	{
		using (Client client = new Client())
		{
			client.InScene(LOGIN);
			Client.Find<LoginView>().RegisterNowClicked();
			// Only three frames pass after RegisterNowClicked, so LoginClicked comes early in the
			// change to the registration view; forty frames later the login view must be found and
			// the registration view inactive.
			client.Frames(3);
			RegistrationView registration = Client.Find<RegistrationView>();
			registration.LoginClicked();
			client.Frames(40);
			Assert.NotNull(Client.Find<LoginView>());
			Assert.False(registration.gameObject.activeSelf);
		}
	}

	[Fact]
	public void ANewDataFolderShowsTheLoginViewAndARegisteredUserLogsInByItselfAfterARestart() => Isolated.Run(typeof(AccountJobTests), nameof(registerThenRestart));

	private static void registerThenRestart()
	{
		// The server is started here and passed in because it has to outlive the first client: the
		// restarted one connects to the same server and finds the registered user there.
		GameServer.Server server = Client.StartServer();
		Client client = new Client(server);
		client.InScene(LOGIN);
		// With a fresh data folder nothing is stored yet, so the login view is showing.
		Assert.True(Client.Find<LoginView>().gameObject.activeSelf);
		register(client, "robin@lakeside.test", "robin123");
		client.InScene(LOBBY);
		long playerId = CommonLib.PlayerInfo.Instance.playerId;
		// The id the client got after registering is the id of the server's new user record.
		Assert.Equal(playerId, server.FindUser("robin@lakeside.test").Id);
		// Disposing first leaves a single live client; its DataFolder is read afterwards and given
		// to the second client, which reaches the lobby as the same player without any LogIn call.
		client.Dispose();
		using (Client restarted = new Client(server, client.DataFolder))
		{
			restarted.InScene(LOBBY);
			Assert.Equal(playerId, CommonLib.PlayerInfo.Instance.playerId);
		}
		// Stopped only after both clients are done with it.
		server.Stop();
	}

	[Fact]
	public void LogInWithFacebookConfirmsTheNewUserThenReachesTheLobby() => Isolated.Run(typeof(AccountJobTests), nameof(logInWithFacebook));

	private static void logInWithFacebook()
	{
		// FB.LogInWithReadPermissions reads these variables at every login and cancels when
		// FB_USER_ID is unset, so the finally block clears them all for the tests that follow.
		string[] names = { "FB_USER_ID", "FB_FIRST_NAME", "FB_LAST_NAME", "FB_EMAIL" };
		string[] values = { "770001", "Robin", "Fox", "robin@fb.test" };
		try
		{
			for (int i = 0; i < names.Length; i++)
			{
				Environment.SetEnvironmentVariable(names[i], values[i]);
			}
			using (Client client = new Client())
			{
				client.InScene(LOGIN);
				Client.Find<LoginView>().FBLoginClicked();
				// The Facebook account's email is not yet a user, so the client asks before
				// registering it.
				shows<ConfirmationPopup>(client, "New Account", "Do you want to register a new account with 'robin@fb.test'?").OnYesClick();
				client.InScene(LOBBY);
				// The name is built from FB_FIRST_NAME and FB_LAST_NAME, and the server stores
				// FB_USER_ID as the user's FbId.
				Assert.Equal("Robin Fox", CommonLib.PlayerInfo.Instance.name);
				Assert.Equal(770001, client.Server.GetUser(CommonLib.PlayerInfo.Instance.playerId).FbId);
			}
		}
		finally
		{
			foreach (string name in names)
			{
				Environment.SetEnvironmentVariable(name, null);
			}
		}
	}

	[Fact]
	public void ForgotPasswordThenTheNextLoginAsksForANewPassword() => Isolated.Run(typeof(AccountJobTests), nameof(forgotPassword));

	private static void forgotPassword()
	{
		using (Client client = new Client())
		{
			client.InScene(LOGIN);
			Client.Find<LoginView>().ForgotPasswordClicked();
			ForgotPasswordView view = Client.Find<ForgotPasswordView>();
			Client.Field<InputField>(view, "inputField").text = "nobody@lakeside.test";
			view.SubmitClicked();
			// An unknown address fails, and the same view takes a second address after the popup
			// is dismissed.
			okay(client, shows<InformationPopup>(client, "Failure", "Email ID doesn't exist!!"));
			Client.Field<InputField>(view, "inputField").text = "blake@lakeside.test";
			view.SubmitClicked();
			okay(client, shows<InformationPopup>(client, "Success", "A temporary password has been sent to\n'blake@lakeside.test'\nPlease check the 'Spam' folder if you do not see it in the mail box."));

			// The temporary password is read from the server; logging in with it opens the
			// update-password popup instead of the lobby, and only once the change is saved does
			// the client reach the lobby with blake456 stored for user 1451.
			client.LogIn("blake@lakeside.test", client.Server.TemporaryPasswordOf("blake@lakeside.test"), false);
			changePassword(client, "blake456");
			okay(client, shows<InformationPopup>(client, "Success", "Password changed successfully !!"));
			client.InScene(LOBBY);
			Assert.Equal("blake456", client.Server.GetUser(1451).Password);
		}
	}

	[Fact]
	public void ChangePasswordFromSettingsWorksAndRefusesAWrongCurrentPassword() => Isolated.Run(typeof(AccountJobTests), nameof(changePasswordFromSettings));

	private static void changePasswordFromSettings()
	{
		using (Client client = new Client())
		{
			client.LogIn("blake@lakeside.test", "blake123");
			// changePassword fills only the new and confirm fields, so the current password comes
			// from what the client has stored.
			BaseController.Instance.ShowUpdatePasswordPopup(false);
			changePassword(client, "blake456");
			okay(client, shows<InformationPopup>(client, "Success", "Password changed successfully !!"));
			Assert.Equal("blake456", client.Server.GetUser(1451).Password);

			// Changed meanwhile on another device: the stored current password is wrong now.
			client.Server.GetUser(1451).Password = "changed1";
			BaseController.Instance.ShowUpdatePasswordPopup(false);
			changePassword(client, "blake789");
			// The server refuses the change and keeps changed1, and the client keeps blake456 as
			// its stored password instead of taking the new one.
			okay(client, shows<InformationPopup>(client, "Incorrect Password.", "Please enter a valid Current Password."));
			Assert.Equal("changed1", client.Server.GetUser(1451).Password);
			Assert.Equal("blake456", CommonLib.PlayerInfo.Instance.password);
		}
	}

	[Fact]
	public void LogOutFromTheSettingsReturnsToTheLoginScene() => Isolated.Run(typeof(AccountJobTests), nameof(logOut));

	private static void logOut()
	{
		using (Client client = new Client())
		{
			client.LogIn("blake@lakeside.test", "blake123");
			BaseController.Instance.ShowSettingsPopUp();
			// Five frames let the settings popup open before Client.Popup looks it up.
			client.Frames(5);
			Client.Popup<Settings>().OnLogoutClick();
			shows<ConfirmationPopup>(client, "Logout", "Are you sure?").OnYesClick();
			client.InScene(LOGIN);
			Assert.True(Client.Find<LoginView>().gameObject.activeSelf);
			// Logging out also removes the loggedInUser entry from local storage.
			Assert.False(CommonLib.LocalStorageUtils.hasEntry("loggedInUser"));
		}
	}

	[Fact]
	public void ASecondLoginElsewhereReturnsTheFirstClientToTheLoginScene() => Isolated.Run(typeof(AccountJobTests), nameof(secondLoginElsewhere));

	private static void secondLoginElsewhere()
	{
		using (Client client = new Client())
		{
			client.LogIn("blake@lakeside.test", "blake123");
			// A Peer opens a second session for the same account on the client's server; this
			// client is sent back to the login scene with the Multiple Login popup, and the Peer
			// is disposed at the end of the block.
			using (new Peer(client.Server, "blake@lakeside.test", "blake123"))
			{
				client.InScene(LOGIN);
				shows<InformationPopup>(client, "Multiple Login", "You have logged in from another device.");
			}
		}
	}

	[Fact]
	public void ExitFromTheMenuQuitsTheApp() => Isolated.Run(typeof(AccountJobTests), nameof(exit));

	private static void exit()
	{
		using (Client client = new Client())
		{
			client.LogIn("blake@lakeside.test", "blake123");
			Client.Find<MenuBar>().OnMenuClick();
			client.Frames(5);
			// In the menu popup OnLogoutClick is the handler that brings up the Exit Game
			// confirmation; accepting it is seen through EngineLoop.QuitRequested.
			Client.Popup<MenuPopUp>().OnLogoutClick();
			shows<ConfirmationPopup>(client, "Exit Game", "Are you sure?").OnYesClick();
			Assert.True(EngineLoop.QuitRequested);
		}
	}

	[Fact]
	public void SwitchAcademyLogsInAgainIntoTheOther() => Isolated.Run(typeof(AccountJobTests), nameof(switchAcademy));

	private static void switchAcademy()
	{
		using (Client client = new Client())
		{
			client.LogIn("alex@lakeside.test", "alex123");
			// alex belongs to two academies, logs in to institution 1, and the menu shows the
			// academies entry.
			Assert.Equal(1, GlobalData.Instance.CurrentInstitutionID);
			Client.Find<MenuBar>().OnMenuClick();
			client.Frames(5);
			MenuPopUp menu = Client.Popup<MenuPopUp>();
			Assert.True(Client.Field<GameObject>(menu, "academies").activeSelf);
			menu.OnAcademiesClick();
			client.Until(() => Client.Popup<MyAcademyListPopup>() != null, "academy list");
			// Picks the row for institution 2 by the Institution each AcademyView holds; Single
			// fails unless exactly one matches.
			AcademyView riverside = UnityEngine.Object.FindObjectsOfType<AcademyView>().Single(v => Client.Field<Messages.Institution>(v, "institution").institutionId == 2);
			// The current controller is kept so the wait below can tell when a new one replaces
			// it; InScene(LOBBY) alone would already be satisfied by the old lobby.
			BaseController lobby = BaseController.Instance;
			riverside.OnSwitchClick();
			shows<ConfirmationPopup>(client, "Switch Academy", "Do you want to switch to 'Riverside Academy'?").OnYesClick();
			client.Until(() => BaseController.Instance != lobby, "the lobby again");
			client.InScene(LOBBY);
			Assert.Equal(2, GlobalData.Instance.CurrentInstitutionID);
			// The latest LoginResponse the server sent names institution 2, showing the switch
			// went through a fresh login.
			Assert.Equal(2, ((Messages.LoginResponse)client.Server.SentMessages().Last(t => t.Message is Messages.LoginResponse).Message).currentInstitution.institutionId);
		}
	}

	[Fact]
	public void LoginIdAndPasswordRules()
	{
		// Utilities is looked up by name in the client's assembly and its two static methods are
		// bound to delegates, so a change to their parameters or return types makes CreateDelegate
		// throw.
		Type utilities = typeof(LoginView).Assembly.GetType("Utilities");
		Func<string, string> validateLoginId = (Func<string, string>)Delegate.CreateDelegate(typeof(Func<string, string>), utilities.GetMethod("ValidateLoginId"));
		Func<string, bool> validatePassword = (Func<string, bool>)Delegate.CreateDelegate(typeof(Func<string, bool>), utilities.GetMethod("ValidatePassword"));
		// ValidateLoginId returns the cleaned id, empty for empty input, or Error followed by the
		// message: spaces around an email are trimmed, +91 98765-00003 becomes 9876500003,
		// 5876500003 and +12-34-5678 are refused as mobile numbers, and blake as either kind.
		Assert.Equal(string.Empty, validateLoginId(string.Empty));
		Assert.Equal("blake@lakeside.test", validateLoginId(" blake@lakeside.test "));
		Assert.Equal("ErrorPlease enter a valid Email Address", validateLoginId("blake@lakeside"));
		Assert.Equal("9876500003", validateLoginId("+91 98765-00003"));
		Assert.Equal("ErrorPlease enter a valid Mobile Number", validateLoginId("5876500003"));
		Assert.Equal("ErrorPlease enter a valid Mobile Number", validateLoginId("+12-34-5678"));
		Assert.Equal("ErrorPlease enter a valid\nEmail Address or Mobile Number", validateLoginId("blake"));
		// Six characters with symbols pass; the five-character abc12 and abc 123 with its space do
		// not.
		Assert.True(validatePassword("p@ss#1"));
		Assert.False(validatePassword("abc12"));
		Assert.False(validatePassword("abc 123"));
	}

	/// <summary>
	/// Fills the same password into both fields, so the confirmation always matches.
	/// </summary>
	internal static void register(Client client, string id, string password)
	{
		client.InScene(LOGIN);
		Client.Find<LoginView>().RegisterNowClicked();
		RegistrationView view = Client.Find<RegistrationView>();
		Client.Field<InputField>(view, "emailOrMobile").text = id;
		Client.Field<InputField>(view, "password").text = password;
		Client.Field<InputField>(view, "confirmPassword").text = password;
		view.RegisterClicked();
	}

	private static void changePassword(Client client, string newPassword)
	{
		// Waits for the popup, then five frames more before reading it again and filling the new
		// and confirm fields; the current password field is left as the popup has it.
		client.Until(() => Client.Popup<UpdatePasswordPopup>() != null, "the update password popup");
		client.Frames(5);
		UpdatePasswordPopup popup = Client.Popup<UpdatePasswordPopup>();
		Client.Field<InputField>(popup, "newPassword").text = newPassword;
		Client.Field<InputField>(popup, "confirmPassword").text = newPassword;
		popup.OnUpdateClick();
	}

	private static void okay(Client client, InformationPopup popup)
	{
		// Waiting for IsOpen to turn false keeps the next step from finding this popup still open.
		popup.OnButtonClick();
		client.Until(() => !popup.IsOpen, "the popup to close");
	}

	/// <summary>
	/// Waits for the open popup of that type with these texts and returns it.
	/// </summary>
	private static T shows<T>(Client client, string header, string message) where T : BasePopup
	{
		// Client.Popup gives null when no such popup is open, so that check comes first; header
		// and message make up the description Until reports if it fails.
		Func<T, bool> shown = p => p != null && Client.HeaderOf(p) == header && Client.TextOf(p, "messageText") == message;
		client.Until(() => shown(Client.Popup<T>()), header + ": " + message);
		client.Frames(5);
		return Client.Popup<T>();
	}
}
