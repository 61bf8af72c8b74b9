/*
 * Asks the server for a user's details by email or mobile number. On each show the input is
 * cleared; on fetch the id is cleaned, written back into the field and sent as email when it
 * contains "@" and as mobile otherwise. Invalid input shows an error popup without a close button.
 */
using Messages;
using UnityEngine;
using UnityEngine.UI;

public class FetchUserDetailsPopup : BasePopup {

	[SerializeField]
	private InputField inputField;

	public override void showPopup (float autoCloseInSeconds = 0f) {
		base.showPopup (autoCloseInSeconds);
		inputField.text = string.Empty;
	}

	public void OnFetchClick () {
		string validUserId = Utilities.ValidateLoginId (inputField.text);
		if (!validUserId.Contains ("Error")) {
			inputField.text = validUserId;
			FetchUserDetailsRequest fetchUserDetailRequest = new FetchUserDetailsRequest ();
			if (validUserId.Contains ("@")) {
				fetchUserDetailRequest.email = validUserId;
			} else {
				fetchUserDetailRequest.mobile = validUserId;
			}
			MessageHandler.Instance.SendMessage (fetchUserDetailRequest);
		} else {
			InformationPopup informationPopup = PrefabHandler.Instance.getSingleTonPrefabs<InformationPopup> (PopupLayer.Instance.Layer1, true);
			informationPopup.ShowCloseButton = false;
			informationPopup.SetMessage ("Error", validUserId.Substring ("Error".Length), "Okay");
			// Besides hiding the popup, the input field is cleared.
			informationPopup.SetCallback (informationPopup.hidePopup, () => { inputField.text = string.Empty; });
			informationPopup.showPopup ();
		}
	}

	/// <summary>
	/// Returns the field text, which is the cleaned id after a successful fetch.
	/// </summary>
	public string LoginID {
		get {
			return inputField.text;
		}
	}
}
