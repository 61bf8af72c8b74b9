/*
 * Collects a new password twice and either sends an update request through MessageHandler or shows
 * the first failed check in an error popup. The fields are cleared after the error. The
 * current-password field is hidden at Start and silently holds the stored password, so the request
 * still carries it.
 */
using CommonLib;
using Messages;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class UpdatePasswordPopup : BasePopup {

    [SerializeField] InputField currentPassword;
    [SerializeField] InputField newPassword;
    [SerializeField] InputField confirmPassword;

    // Use this for initialization
    void Start () {
        // The two visible fields are placed symmetrically at y 50 and -50 once the current field
        // is hidden.
        currentPassword.gameObject.SetActive(false);
        newPassword.transform.SetYPos(50);
        confirmPassword.transform.SetYPos(- 50);
        currentPassword.text = PlayerInfo.Instance.password;
    }

    public void OnUpdateClick() {
        var message = string.Empty;
        // This check is skipped while the field is hidden, which Start always does, so the stored
        // password is never length-checked.
        if (currentPassword.gameObject.activeSelf && (currentPassword.text.Length < ValueConstants.MINIMUM_PASSWORD_LENGTH)) {
            message = "Please enter a proper password.";
        } else {
            bool isPasswordValid = Utilities.ValidatePassword(newPassword.text);
            // The length message takes priority over the rules message.
            bool isPasswordTooShort = newPassword.text.Length < ValueConstants.MINIMUM_PASSWORD_LENGTH;
            if (!isPasswordTooShort && isPasswordValid) {
                if (newPassword.text.Equals(confirmPassword.text)) {
                    UpdatePasswordRequest request = new UpdatePasswordRequest();
                    request.currPassword = currentPassword.text;
                    request.newPassword = newPassword.text;
                    MessageHandler.Instance.SendMessage(request);
                    // The stored password changes as soon as the request is sent, before any
                    // reply, and no popup is shown on success.
                    PlayerInfo.Instance.password = newPassword.text;
                    return;
                } else {
                    message = "Password Mismatch";
                }
            } else if (isPasswordTooShort) {
                message = UserMessageConstants.MINIMUM_PASSWORD_LENGTH_ERROR;
            } else {
                message = UserMessageConstants.PASSWORD_RULES;
            }
        }

        var informationPopup = PrefabHandler.Instance.
            getSingleTonPrefabs<InformationPopup>(PopupLayer.Instance.Layer1, true);
        informationPopup.ShowCloseButton = false;
        informationPopup.SetMessage("Error", message, "Okay");
        // The second callback clears the entries after an error. The hidden current field keeps
        // the stored password because ClearAllFields skips inactive fields.
        informationPopup.SetCallback(informationPopup.hidePopup, () => { ClearAllFields(); });
        informationPopup.showPopup(0);
    }

    public void ClearAllFields() {
        if (currentPassword.gameObject.activeSelf) {
            currentPassword.text = string.Empty;
        }
        newPassword.text = string.Empty;
        confirmPassword.text = string.Empty;
    }

    /// <summary>
    /// Setting true removes the close button, back-button closing and outside-click closing. The
    /// value is only written here, never stored.
    /// </summary>
    public bool IsMandatoryUpdate {
        set {
            ShowCloseButton = !value;
            CloseWithBackButton = !value;
            CloseWithOutsideClick = !value;
        }
    }

}
