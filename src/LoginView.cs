/*
 * Validates the id and password, stores them in the shared PlayerInfo as either an email or a
 * mobile number, and starts login. Both failure cases share one error popup, which clears the
 * password. Awake hides the social login button and its "or" divider.
 */
using CommonLib;
using UnityEngine;
using UnityEngine.UI;

public class LoginView : MonoBehaviour {
	[SerializeField]
	private InputField emailOrMobile;
	[SerializeField]
	private InputField password;
	[SerializeField]
	private GameObject orText;
	[SerializeField]
	private GameObject fbLoginButton;

	private void Awake() {
		orText.SetActive (false);
		fbLoginButton.SetActive (false);
	}

	public void LoginClicked() {
		string validatedLoginId = Utilities.ValidateLoginId (emailOrMobile.text); 
		string errorMessage = string.Empty;
		if(!validatedLoginId.Contains("Error")) {
			if(Utilities.ValidatePassword(password.text)) {
				PlayerInfo playerInfo = PlayerInfo.Instance;
				// Clearing first means only one of email or mobile is set for this attempt.
				playerInfo.ClearData();
				if(validatedLoginId.Contains("@")) {
					playerInfo.email = validatedLoginId;
				} else {
					playerInfo.mobile = validatedLoginId;
				}
				playerInfo.password = password.text;
				playerInfo.loginType = PlayerInfo.LoginType.login;
				LoginHandler.Instance.StartLogin();
				// Returning here skips the error popup that both failure branches share.
				return;
			}
			errorMessage = "Please enter a proper password.";
		} else {
			errorMessage = validatedLoginId.Substring("Error".Length);
		}
		InformationPopup errorPopup = PrefabHandler.Instance.getSingleTonPrefabs<InformationPopup>(PopupLayer.Instance.Layer1, true);
		errorPopup.ShowCloseButton = false;
		errorPopup.SetMessage("Login Error", errorMessage, "Okay");
		errorPopup.SetCallback (errorPopup.hidePopup, () => {
			password.text = string.Empty;
		});
		errorPopup.showPopup();
	}
	public void ForgotPasswordClicked() {
		LoginController.Instance.ShowForgotPasswordView ();
	}

	public void RegisterNowClicked() {
		LoginController.Instance.ShowRegistrationView ();
	}

	public void FBLoginClicked() {
		// Shows the busy cursor with 1f before requesting the public_profile and email
		// permissions.
		PopupLayer.Instance.ShowBusyCursor (1f);
		FBConnect.Instance.LoginWithFB ("public_profile,email");
	}
}
