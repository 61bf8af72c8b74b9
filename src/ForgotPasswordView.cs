/*
 * Validates a typed email or mobile number and posts it to a password-reset endpoint. A success
 * popup leads back to login and a failure popup names the unknown id. Invalid input shows the
 * validator's message instead.
 */
using System.Collections.Generic;
using CommonLib;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ForgotPasswordView : MonoBehaviour {
	[SerializeField]
	private InputField inputField;

	public void SubmitClicked() {
		string validatedLoginId = Utilities.ValidateLoginId (inputField.text);
		string errorMessage = string.Empty;
		// The validator signals failure by returning text containing "Error". An id containing "@"
		// is treated as an email.
		if (!validatedLoginId.Contains ("Error")) {
			bool isEmail = validatedLoginId.Contains ("@");


			Dictionary<string, object> sendDict = new Dictionary<string, object> ();
			// The id is sent under the "email" key even when it is a mobile number.
			sendDict.Add ("email", validatedLoginId);

			HTTPCall.Instance.MakeHTTPCall (sendDict, "http://www.game-server.example:9090/admin-module/forgotpassword", (object response) => {
				InformationPopup resultPopup = PrefabHandler.Instance.getSingleTonPrefabs<InformationPopup>(PopupLayer.Instance.Layer2, true);
				string popupTitle = string.Empty;
				string popupMessage = string.Empty;
				string buttonText = "Okay";
				// The response counts as success when its string form contains "true". A null
				// response becomes an empty string and counts as a failure.
				if ((response + string.Empty).Contains("true")) {
					popupTitle = "Success";
					popupMessage = "A temporary password has been sent to\n'<0>'".Replace("<0>", validatedLoginId);
					if(isEmail) {
						popupMessage += "\nPlease check the 'Spam' folder if you do not see it in the mail box.";
					}
					buttonText = "Login";
					resultPopup.SetCallback(()=> {
						resultPopup.hidePopup();
						LoginController.Instance.ShowLoginView();
					}, null);
				} else {
					string idReference = isEmail ? "Email ID" : "Mobile number";
					popupTitle = "Failure";
					popupMessage = @"<0> doesn't exist!!".Replace("<0>", idReference);
				}
				resultPopup.SetMessage(popupTitle, popupMessage, buttonText);
				resultPopup.showPopup();
			});
		} else {
			// Strips the leading "Error", so "ErrorBad number" yields "Bad number".
			errorMessage = validatedLoginId.Substring("Error".Length);
			InformationPopup errorPopup = PrefabHandler.Instance.getSingleTonPrefabs<InformationPopup>(PopupLayer.Instance.Layer1, true);
			errorPopup.ShowCloseButton = false;
			errorPopup.SetMessage("Login Error", errorMessage, "Okay");
			// The popup's second action clears the input field.
			errorPopup.SetCallback (errorPopup.hidePopup, () => {
				inputField.text = string.Empty;
			});
			errorPopup.showPopup();
		}
	}

	public void LoginClicked() {
		LoginController.Instance.ShowLoginView ();
	}
}
