using System.Collections.Generic;
using CommonLib;
using Messages;
using UnityEngine;

/// <summary>
/// Logs the player in to the game server and out again. While IsLoginRunning, SocketMessageParser
/// hands the login answers here and drops the other non-global messages.
/// </summary>
public class LoginHandler
{
	private const int LOGIN_CHANNEL_EMAIL = 0;
	private const int LOGIN_CHANNEL_MOBILE = 1;
	private const int LOGIN_CHANNEL_FB = 2;

	private static readonly LoginHandler instance = new LoginHandler();

	private bool isLoginRunning;
	private bool isLoggedIn;
	// A login made again after a reconnect keeps the player in the current scene.
	private bool isRelogin;
	private SocialLogin socialLogin;

	private LoginHandler() {}

	public static LoginHandler Instance
	{
		get
		{
			return instance;
		}
	}

	public bool IsLoginRunning
	{
		get
		{
			return isLoginRunning;
		}
	}

	/// <summary>
	/// Logs in with what PlayerInfo holds: loginType FB sends SocialLogin, the others a LoginRequest
	/// (a registration for resgister). The message goes out once the socket is connected.
	/// </summary>
	public void StartLogin()
	{
		isLoginRunning = true;
		isRelogin = false;
		if (SocketConnection.Instance.IsConnected)
		{
			sendLogin();
		}
		else
		{
			SocketConnection.Instance.Connect();
		}
	}

	/// <summary>
	/// Called by SocketConnection on each connection. A running login is sent now; after a lost
	/// connection, a logged-in player is logged in again without leaving the current scene.
	/// </summary>
	public void OnSocketConnected(bool isReconnect)
	{
		if (isReconnect && isLoggedIn && !isLoginRunning)
		{
			isLoginRunning = true;
			isRelogin = true;
		}
		if (isLoginRunning)
		{
			sendLogin();
		}
	}

	private void sendLogin()
	{
		PlayerInfo playerInfo = PlayerInfo.Instance;
		if (playerInfo.loginType == PlayerInfo.LoginType.FB)
		{
			// FBConnect puts "first last" in name.
			string name = playerInfo.name ?? string.Empty;
			socialLogin = new SocialLogin();
			socialLogin.fbId = playerInfo.fbID;
			socialLogin.firstName = playerInfo.firstName;
			socialLogin.lastName = name.StartsWith(playerInfo.firstName) ? name.Substring(playerInfo.firstName.Length).Trim() : string.Empty;
			socialLogin.email = playerInfo.email;
			socialLogin.mobile = playerInfo.mobile;
			socialLogin.appVersion = Application.version;
			socialLogin.deviceDetails = DeviceData.Instance.DeviceDetails;
			socialLogin.loginChannel = LOGIN_CHANNEL_FB;
			socialLogin.loginInstitutionID = GlobalData.Instance.CurrentInstitutionID;
			MessageHandler.Instance.SendMessage(socialLogin);
			return;
		}
		LoginRequest loginRequest = new LoginRequest();
		loginRequest.email = playerInfo.email;
		loginRequest.mobile = playerInfo.mobile;
		loginRequest.password = playerInfo.password;
		loginRequest.isLogin = playerInfo.loginType != PlayerInfo.LoginType.resgister;
		loginRequest.appVersion = Application.version;
		loginRequest.deviceDetails = DeviceData.Instance.DeviceDetails;
		loginRequest.loginInstitutionID = GlobalData.Instance.CurrentInstitutionID;
		loginRequest.loginChannel = string.IsNullOrEmpty(playerInfo.email) ? LOGIN_CHANNEL_MOBILE : LOGIN_CHANNEL_EMAIL;
		MessageHandler.Instance.SendMessage(loginRequest);
	}

	/// <summary>
	/// On success the player is stored under "loggedInUser" with loginType Custom (FB stays FB), which
	/// the splash logs in with at the next start. A temporary password keeps the login running until
	/// the password is changed (OnUpdatePasswordResponse).
	/// </summary>
	public void OnLoginResponse(LoginResponse loginResponse)
	{
		PlayerInfo playerInfo = PlayerInfo.Instance;
		if (loginResponse.status != (int)MessageDataConstants.LoginResponseError.NoError)
		{
			isLoggedIn = false;
			string header = playerInfo.loginType == PlayerInfo.LoginType.resgister ? UserMessageConstants.REGISTRATION_ERROR : UserMessageConstants.LOGIN_ERROR;
			showLogin(header, loginErrorMessage(loginResponse.status));
			return;
		}
		playerInfo.playerId = loginResponse.playerId;
		playerInfo.name = loginResponse.name;
		playerInfo.firstName = loginResponse.name;
		playerInfo.userType = loginResponse.userType;
		playerInfo.fbID = loginResponse.fbID;
		if (playerInfo.loginType != PlayerInfo.LoginType.FB)
		{
			playerInfo.loginType = PlayerInfo.LoginType.Custom;
		}
		GlobalData.Instance.SessionID = loginResponse.sessionId;
		GlobalData.Instance.CurrentInstitution = loginResponse.currentInstitution;
		LocalStorageUtils.storeLocally("loggedInUser", playerInfo.toJSON());
		isLoggedIn = true;
		CommonSprites.Instance.FetchAcademyLogo();

		if (loginResponse.isTemporaryPassword)
		{
			PopupLayer.Instance.HideBusyCursor();
			BaseController.Instance.ShowUpdatePasswordPopup(true);
			return;
		}
		isLoginRunning = false;
		if (!isRelogin)
		{
			Scene0Controller.SwitchScene((short)GlobalData.ScenesIndex.MAIN_MENU_SCENE);
		}
	}

	private string loginErrorMessage(int status)
	{
		bool isEmail = !string.IsNullOrEmpty(PlayerInfo.Instance.email);
		switch ((MessageDataConstants.LoginResponseError)status)
		{
		case MessageDataConstants.LoginResponseError.EmailIdAlreadyUsed:
			return isEmail ? UserMessageConstants.EMAIL_ALREADY_EXISTS : UserMessageConstants.MOBILE_ALREADY_EXISTS;
		case MessageDataConstants.LoginResponseError.AccountDoesNotExists:
			return isEmail ? UserMessageConstants.EMAIL_DOESNT_EXIST : UserMessageConstants.MOBILE_DOESNT_EXIST;
		case MessageDataConstants.LoginResponseError.InvalidPassword:
			return UserMessageConstants.WRONG_PASSWORD;
		default:
			return "Login failed: " + (MessageDataConstants.LoginResponseError)status;
		}
	}

	/// <summary>
	/// The server knows no user with this fbId: asks whether to register one. Yes sends the
	/// SocialLogin back in a SocialRegistrationConfirmResponse; no ends the login.
	/// </summary>
	public void OnSocialRegistration(SocialRegistrationConfirm registrationConfirm)
	{
		PopupLayer.Instance.HideBusyCursor();
		string id = string.IsNullOrEmpty(registrationConfirm.email) ? registrationConfirm.mobile : registrationConfirm.email;
		ConfirmationPopup confirmationPopup = PrefabHandler.Instance.getSingleTonPrefabs<ConfirmationPopup>(PopupLayer.Instance.Layer2, true);
		confirmationPopup.SetMessage(UserMessageConstants.SOCIAL_REG_HEADER, UserMessageConstants.SOCIAL_REG_MESSAGE.Replace(UserMessageConstants.REPLACE_0, id));
		confirmationPopup.SetCallback(() =>
		{
			SocialRegistrationConfirmResponse confirmResponse = new SocialRegistrationConfirmResponse();
			confirmResponse.loginData = socialLogin;
			MessageHandler.Instance.SendMessage(confirmResponse);
			confirmationPopup.hidePopup();
		}, () =>
		{
			confirmationPopup.hidePopup();
			showLogin(null, null);
		});
		confirmationPopup.showPopup();
	}

	/// <summary>
	/// A forced update ends the login and leaves the popup open.
	/// </summary>
	public void OnAppUpgrade(AppUpgrade appUpgrade)
	{
		PopupLayer.Instance.HideBusyCursor();
		InformationPopup upgradePopup = PrefabHandler.Instance.getSingleTonPrefabs<InformationPopup>(PopupLayer.Instance.Layer2, true);
		upgradePopup.SetMessage(appUpgrade.header, appUpgrade.message, appUpgrade.buttonText);
		if (appUpgrade.forcedUpdate)
		{
			isLoginRunning = false;
			upgradePopup.ShowCloseButton = false;
			upgradePopup.CloseWithBackButton = false;
			upgradePopup.CloseWithOutsideClick = false;
			upgradePopup.SetCallback(() => BaseNativeCall.Instance.initialUpdateApp(appUpgrade.appURL));
		}
		else
		{
			upgradePopup.SetCallback(() =>
			{
				upgradePopup.hidePopup();
				BaseNativeCall.Instance.initialUpdateApp(appUpgrade.appURL);
			});
		}
		upgradePopup.showPopup();
	}

	/// <summary>
	/// The player has a game running: joins its board again.
	/// </summary>
	public void OnCurrentGameInfo(CurrentGameInfo currentGameInfo)
	{
		BaseController.Instance.SendPlayerJoin(currentGameInfo.boardId);
	}

	/// <summary>
	/// Answers the server's session check with the session id.
	/// </summary>
	public void OnValidateSession()
	{
		MessageHandler.Instance.SendMessage(new ValidateSession());
	}

	/// <summary>
	/// The temporary password has been changed: logs in again with the new one, so that the server
	/// sends what follows a login while it is no longer running.
	/// </summary>
	public void OnUpdatePasswordResponse(UpdatePasswordResponse updatePasswordResponse)
	{
		StartLogin();
	}

	/// <summary>
	/// Forgets the player and the session and shows the login scene; a MultipleLogin (the account
	/// was logged in elsewhere) is shown there. multipleLogin may be null.
	/// </summary>
	public void LogoutUser(MultipleLogin multipleLogin)
	{
		isLoginRunning = false;
		isLoggedIn = false;
		PlayerInfo.Instance.ClearData();
		LocalStorageUtils.clearData("loggedInUser");
		GlobalData.Instance.ClearAllStoredSocketMessages();
		GlobalData.Instance.CurrentInstitution = null;
		PrefabHandler.Instance.ClearAllSingletons();
		SocketConnection.Instance.Close();
		Dictionary<string, object> loadData = new Dictionary<string, object>();
		if (multipleLogin != null)
		{
			loadData.Add(NameConstants.MULTIPLE_LOGIN, multipleLogin);
		}
		Scene0Controller.SwitchScene((short)SceneNames.LoginScene, loadData);
	}

	/// <summary>
	/// Ends the login on the login scene, showing header and message if given: in an
	/// InformationPopup when the login scene is open, else handed to the login scene as the notice it
	/// shows on load (a MultipleLogin under "MultipleLogin").
	/// </summary>
	public void showLogin(string header, string message)
	{
		isLoginRunning = false;
		PopupLayer.Instance.HideBusyCursor();
		if (GlobalData.Instance.CurrentSceneIndex == (int)SceneNames.LoginScene)
		{
			if (header != null)
			{
				InformationPopup errorPopup = PrefabHandler.Instance.getSingleTonPrefabs<InformationPopup>(PopupLayer.Instance.Layer1, true);
				errorPopup.ShowCloseButton = false;
				errorPopup.SetMessage(header, message, "Okay");
				errorPopup.SetCallback(errorPopup.hidePopup);
				errorPopup.showPopup();
			}
			return;
		}
		Dictionary<string, object> loadData = new Dictionary<string, object>();
		if (header != null)
		{
			MultipleLogin notice = new MultipleLogin();
			notice.header = header;
			notice.message = message;
			loadData.Add(NameConstants.MULTIPLE_LOGIN, notice);
		}
		Scene0Controller.SwitchScene((short)SceneNames.LoginScene, loadData);
	}
}
