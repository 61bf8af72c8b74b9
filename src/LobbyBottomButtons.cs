/*
 * Click handlers for the lobby's bottom bar, each playing the button click sound first. The most
 * recently awakened instance is exposed through the static Instance and set to null when
 * destroyed. Current games opens the war zone popup on the player's running wars. Settings first
 * closes any open popups, then creates a settings popup on the second popup layer that slides in
 * from right to left.
 */
using Messages;
using UnityEngine;

public class LobbyBottomButtons : MonoBehaviour {

    static LobbyBottomButtons instance;
    public static LobbyBottomButtons Instance {
        get { return instance; }
    }
    void Awake() {
        instance = this;
    }
    void OnDestroy() {
        instance = null;
    }
	public void OnClickLeaderboardIcon()
	{
        AudioObject.Instance.PlayButtonClick();
        Toast.Instance.ShowToast("Coming Soon !!", 2f);
	}

	public void OnClickCompletedIcon()
	{
        AudioObject.Instance.PlayButtonClick();
        Debug.Log("Completed Icon");
	}
    public void OnPremiumClick()
    {
        AudioObject.Instance.PlayButtonClick();
        Debug.Log("Friends");
    }

	public void OnStatisticsClick()
	{
        AudioObject.Instance.PlayButtonClick();
        Toast.Instance.ShowToast("Coming Soon !!", 2f);
	}

	public void OnClickCurrentGamesIcon()
	{
        AudioObject.Instance.PlayButtonClick();
        // Passes null where PlayerButtons passes its war zone button object.
        BaseController.Instance.ShowWarZonePopup(MessageDataConstants.WarsListType.MyRunningWars, null);
	}

    public void OnClickSettingIcon()
    {
        AudioObject.Instance.PlayButtonClick();

        if(!PopupUtils.Instance.HasClosedAllPopups)
        {
            PopupUtils.Instance.CloseAllPopups();
        }

        Settings settingPopup = PrefabHandler.Instance.getNewPrefab<Settings>(PopupLayer.Instance.Layer2.transform,true);
        settingPopup.SlidePopup((int)SlideWindowDirection.RIGHT_TO_LEFT);
        settingPopup.showPopup(0.0f);
    }
}
