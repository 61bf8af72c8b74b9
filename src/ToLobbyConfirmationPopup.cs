/*
 * Offers two choices, each button playing the click sound and then invoking the callback stored by
 * SetCallback if one is set. Without SetCallback, a click only plays the sound, and the popup does
 * not hide itself here.
 */
using UnityEngine;
using CommonLib;
using Messages;
using UnityEngine.UI;
using CommonLib.NetworkSocket;
using DG.Tweening;

public class ToLobbyConfirmationPopup : BasePopup {

    CommonLib.CommonUtils.GenericCallback optMeOutCallback;
    CommonLib.CommonUtils.GenericCallback suggestResignCallback;

    public void SetCallback(CommonLib.CommonUtils.GenericCallback optMeOutCallback ,CommonLib.CommonUtils.GenericCallback suggestResignCallback) {
        this.optMeOutCallback = optMeOutCallback;
        this.suggestResignCallback = suggestResignCallback;
    }

    public void OnOptMeOutClick() {
        AudioObject.Instance.PlayButtonClick();
        if (optMeOutCallback != null) {
            optMeOutCallback();
        }
    }

    public void OnSuggestResignClick() {
        AudioObject.Instance.PlayButtonClick();
        if (suggestResignCallback != null) {
            suggestResignCallback();
        }
    }
}
