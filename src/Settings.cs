/*
 * Builds and drives the settings popup: three on/off switches for sound, vibration and
 * notifications, plus support, profile and logout actions. Start creates the switches under their
 * holder objects, restores each state from local storage, and only then attaches the change
 * callbacks. Each callback writes the new state back under the same key Start reads, so the key
 * strings must stay identical in both places. Sound also updates the audio object immediately, and
 * notifications are sent to the server as a preferences message.
 */
using Messages;
using UnityEngine;
using UnityEngine.UI;

public class Settings : BasePopup
{
    [SerializeField] private GameObject sound;
    [SerializeField] private GameObject vibration;
    [SerializeField] private GameObject notification;

    [SerializeField] private Transform subscriptionHolder;

    [SerializeField] private Text appVersionText;

    private OnOffSwitch soundonoff;
    private OnOffSwitch vibrationonoff;
    private OnOffSwitch notificationonoff;

    private UserSubscriptionInfo userSubscription;

    #region Unity Functions

    private void Start()
    {
        // Each switch is a new prefab instance parented to its row's transform.
        soundonoff = PrefabHandler.Instance.getNewPrefab<OnOffSwitch>(sound.transform);
        vibrationonoff = PrefabHandler.Instance.getNewPrefab<OnOffSwitch>(vibration.transform);
        notificationonoff = PrefabHandler.Instance.getNewPrefab<OnOffSwitch>(notification.transform);

        // All three switches share the same X position so they line up.
        int setX = 150;
        ViewUtils.SetXPos(soundonoff.transform, setX);
        ViewUtils.SetXPos(vibrationonoff.transform, setX);
        ViewUtils.SetXPos(notificationonoff.transform, setX);

        soundonoff.SetState(CommonLib.LocalStorageUtils.getBooleanValue("sound on/off"), false);
        vibrationonoff.SetState(CommonLib.LocalStorageUtils.getBooleanValue("vibration on/off"), false);
        notificationonoff.SetState(CommonLib.LocalStorageUtils.getBooleanValue("notification on/off"), false);

        // Callbacks are attached after the initial states are set.
        soundonoff.SetChangeCallback(soundStateChanged);
        vibrationonoff.SetChangeCallback(vibrationStateChanged);
        notificationonoff.SetChangeCallback(notificationStateChanged);

        userSubscription = PrefabHandler.Instance.getNewPrefab<UserSubscriptionInfo>(subscriptionHolder);

        appVersionText.text = "Version : " + Application.version;
    }

    #endregion

    #region Public Functions

    /// <summary>
    /// Row clicks are forwarded to the switch, so tapping anywhere on the row toggles it.
    /// </summary>
    public void SoundClicked()
    {
        soundonoff.OnSelectSwitch();
    }

    public void VibrationClicked()
    {
        vibrationonoff.OnSelectSwitch();
    }

    public void NotificationClicked()
    {
        notificationonoff.OnSelectSwitch();
    }

    #endregion

    #region OnOff Functions

    private void soundStateChanged(bool isOn)
    {
        CommonLib.LocalStorageUtils.storeLocally("sound on/off", isOn);
        // Sound takes effect at once; vibration, by contrast, is only stored.
        AudioObject.Instance.SoundState = isOn;
    }

    private void vibrationStateChanged(bool isOn)
    {
        CommonLib.LocalStorageUtils.storeLocally("vibration on/off", isOn);
    }

    private void notificationStateChanged(bool isOn)
    {
        CommonLib.LocalStorageUtils.storeLocally("notification on/off", isOn);

        // The server is told as well, since notification delivery is not only a local setting.
        UserPreferences preferences = new UserPreferences();
        preferences.notification = isOn;
        MessageHandler.Instance.SendMessage(preferences);
    }

    #endregion

    public void OnClickSupport()
    {
        // The settings popup closes before the support mail is opened.
        hidePopup();
        Utilities.SendSupportMail();
    }

    public void OnProfileClick()
    {
        hidePopup();
        BaseController.Instance.SendViewProfileRequest(CommonLib.PlayerInfo.Instance.playerId);
    }

    public void OnLogoutClick()
    {
        AudioObject.Instance.PlayButtonClick();
        // The confirmation is a singleton on the second popup layer, above this popup.
        ConfirmationPopup popup = PrefabHandler.Instance.getSingleTonPrefabs<ConfirmationPopup>(
                        PopupLayer.Instance.Layer2);
        popup.SetMessage("Logout", "Are you sure?");
        // Confirming closes settings and then logs out; cancelling only closes the confirmation.
        popup.SetCallback(() =>
        {
            hidePopup();
            LoginHandler.Instance.LogoutUser(null);
        }, popup.hidePopup);
        popup.showPopup();
    }

}
