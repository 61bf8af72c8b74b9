/*
 * Fills a support form from the stored player profile, validates it and posts it as an HTTP
 * request. SetData must run first. It copies the stored name, email and mobile into the fields and
 * sets the blocker objects from those same stored values. validateInputs reads the blockers to
 * skip checks on stored values. It also writes the normalized mobile and email back into the
 * fields before OnSendClick builds the request from them.
 */
using UnityEngine;
using CommonLib;
using Messages;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using CommonLib.NetworkSocket;
using DG.Tweening;

public class SupportPopup : BasePopup {

    [SerializeField] InputField username;
    [SerializeField] InputField mobile;
    [SerializeField] InputField email;
    [SerializeField] InputField subject;
    [SerializeField] InputField description;

    [SerializeField] GameObject nameBlocker;
    [SerializeField] GameObject emailBlocker;
    [SerializeField] GameObject mobileBlocker;

    /// <summary>
    /// preSubject is placed in the subject field as given, and the other fields are overwritten
    /// with the stored profile values on every call.
    /// </summary>
    public void SetData(string preSubject) {
        subject.text = preSubject;
        username.text = PlayerInfo.Instance.name;
        email.text = PlayerInfo.Instance.email;
        mobile.text = PlayerInfo.Instance.mobile;
        blockFields();
    }

    /// <summary>
    /// A blocker is switched on when its stored value is non-empty. The name blocker is only ever
    /// switched off here, either when no name is stored or when the name equals one of two stored
    /// parts: the first five characters of the mobile, or the email before "@". For example, a name
    /// "sam" with email "sam@host" turns it off.
    /// </summary>
    private void blockFields() {
        string name = PlayerInfo.Instance.name;
        string storedMobile = PlayerInfo.Instance.mobile;
        string storedEmail = PlayerInfo.Instance.email;

        emailBlocker.SetActive(storedEmail != null && storedEmail.Length > 0);
        mobileBlocker.SetActive(storedMobile != null && storedMobile.Length > 0);

        if (name == null || name.Length <= 0) {
            nameBlocker.SetActive(false);
        } else if (mobileBlocker.activeSelf && name.Equals(storedMobile.Substring(0, 5)) || emailBlocker.activeSelf && name.Equals(storedEmail.Substring(0, storedEmail.IndexOf("@", StringComparison.Ordinal)))) {
            nameBlocker.SetActive(false);
        }

    }

    public void OnSendClick() {
        AudioObject.Instance.PlayButtonClick();
        if (validateInputs()) {
            Dictionary<string, object> dataDict = new Dictionary<string, object>();
            dataDict.Add("playerID", PlayerInfo.Instance.playerId);
            dataDict.Add("email", email.text);
            dataDict.Add("mobile", mobile.text);
            dataDict.Add("subject", subject.text);
            dataDict.Add("message", description.text);
            // The success popup follows straight after this call, and nothing here checks the
            // server's answer before reporting success and hiding the form.
            HTTPCall.Instance.MakeHTTPCall(dataDict, "http://support-server.example:9090/admin-module/sendSupport", null);

            var informationPopup = PrefabHandler.Instance.
                getSingleTonPrefabs<InformationPopup>(PopupLayer.Instance.Layer2, true);
            informationPopup.ShowCloseButton = false;
            informationPopup.SetMessage("Support Requested", "Your support request has been submitted successfully." +
                "\nWe will get back to you within 24hrs.", "Okay");
            informationPopup.showPopup(0);
            hidePopup();
        }
    }

    /// <summary>
    /// Checks run in a fixed order, and only the first failure is reported, in an error popup on
    /// Layer2. Returning false keeps the form open.
    /// </summary>
    private bool validateInputs() {
        string message = string.Empty;

        if (username.text.Length == 0) {
            message = "Please enter your name";
        } else if (mobile.text.Length == 0) {
            message = "Please enter a valid Mobile Number";
        } else if (email.text.Length == 0) {
            message = "Please enter a valid Email Address";
        } else {
            var validMobile = Utilities.ValidateLoginId(mobile.text);
            // ValidateLoginId returns either a normalized value or a text containing "Error". The
            // message shown is whatever follows its first five characters. A stored (blocked)
            // mobile skips this check.
            if (!mobileBlocker.activeSelf && validMobile.Contains("Error")) {
                message = validMobile.Substring("Error".Length);
            } else {
                var validEmail = Utilities.ValidateLoginId(email.text);
                // The normalized values are written back to the fields, so the request sends them
                // rather than the raw input; an error text leaves the field as it is.
                mobile.text = validMobile.Contains("Error") ? mobile.text : validMobile;
                email.text = validEmail.Contains("Error") ? email.text : validEmail;

                // With a stored email the validation error is ignored, and the field keeps its raw
                // text for the request.
                if (!emailBlocker.activeSelf && validEmail.Contains("Error")) {
                    message = validEmail.Substring("Error".Length);
                } else if (subject.text.Length == 0) {
                    message = "Please enter a Subject for the Support.";
                } else if (description.text.Length == 0) {
                    message = "Please enter a Description for the Support.";
                }
            }
        }

        if (message.Length > 0) {
            var informationPopup = PrefabHandler.Instance.
                 getSingleTonPrefabs<InformationPopup>(PopupLayer.Instance.Layer2, true);
            informationPopup.SetMessage("Error", message, "Okay");
            informationPopup.showPopup(0);
            return false;
        }

        return true;

    }
}
