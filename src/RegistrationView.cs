/*
 * Registration form that validates the id, the password length, the password rules and the
 * confirmation match. It then fills PlayerInfo like the login form but with the register login
 * type. Any failure shows one error popup and clears both password fields.
 */
using CommonLib;
using UnityEngine;
using UnityEngine.UI;

public class RegistrationView : MonoBehaviour {
	[SerializeField]
	private InputField emailOrMobile;
	[SerializeField]
	private InputField password;
	[SerializeField]
	private InputField confirmPassword;

	public void RegisterClicked() {
		string validatedLoginId = Utilities.ValidateLoginId (emailOrMobile.text); 
		string errorMessage = string.Empty;
		if(!validatedLoginId.Contains("Error")) {
			bool isPasswordValid = Utilities.ValidatePassword(password.text);
			// The length check takes precedence over the rules. A password that is both too short
			// and breaks the rules reports only the length error.
			bool isPasswordTooShort = password.text.Length < ValueConstants.MINIMUM_PASSWORD_LENGTH;
			if(!isPasswordTooShort && isPasswordValid) {
				// string.Equals is an ordinal, case-sensitive comparison.
				if(password.text.Equals (confirmPassword.text)) {
					PlayerInfo playerInfo = PlayerInfo.Instance;
					playerInfo.ClearData();
					if(validatedLoginId.Contains("@")) {
						playerInfo.email = validatedLoginId;
					} else {
						playerInfo.mobile = validatedLoginId;
					}
					playerInfo.password = password.text;
					playerInfo.loginType = PlayerInfo.LoginType.resgister;
					LoginHandler.Instance.StartLogin();
					// The busy cursor is shown only after StartLogin has been called.
					PopupLayer.Instance.ShowBusyCursor(1f);
					return;
				}
				errorMessage = "Password Mismatch";
			} else if(isPasswordTooShort) {
				errorMessage = UserMessageConstants.MINIMUM_PASSWORD_LENGTH_ERROR;
			} else {
				errorMessage = UserMessageConstants.PASSWORD_RULES;
			}
		} else {
			errorMessage = validatedLoginId.Substring("Error".Length);
		}
		InformationPopup errorPopup = PrefabHandler.Instance.getSingleTonPrefabs<InformationPopup>(PopupLayer.Instance.Layer1, true);
		errorPopup.ShowCloseButton = false;
		errorPopup.SetMessage("Registration Error", errorMessage, "Okay");
		// Only the two password fields are cleared; the typed id is kept.
		errorPopup.SetCallback (errorPopup.hidePopup, () => {
			password.text = string.Empty;
			confirmPassword.text = string.Empty;
		});
		errorPopup.showPopup();
	}

	public void LoginClicked() {
		LoginController.Instance.ShowLoginView ();
	}
}
