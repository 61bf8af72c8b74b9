/*
 * Game menu button that runs either a click callback or the default game menu, and shows a badge
 * with the unread chat count.
 */
using UnityEngine;
using UnityEngine.UI;
using CommonLib;

public class GameMenuButton : MonoBehaviour
{
    [SerializeField]
    private GameObject notifIcon;
    [SerializeField]
    private Text notifText;
    /// <summary>
    /// When set, it replaces the default ShowGameMenu action.
    /// </summary>
    private CommonUtils.GenericCallback clickCallback = null;

    public CommonUtils.GenericCallback ClickCallback
    {
        set { clickCallback = value; }
    }

    public void OnGameMenuClick()
    {
        if (clickCallback != null)
        {
            clickCallback.Invoke();
        }
        else
        {
            GameTableController.Instance.ShowGameMenu();
        }
    }

    public void UpdateGameChatNotification()
    {
        // The badge shows at most 999. Example: 1500 unread shows "999". Zero or a negative total
        // hides the icon and clears the text.
        int totalUnreadMsg = GameTableController.Instance.TotalUnreadMessages;
        if (totalUnreadMsg > 0)
        {
            if (totalUnreadMsg > 999)
                totalUnreadMsg = 999;

            notifIcon.SetActive(true);
            notifText.text = totalUnreadMsg + string.Empty;
        }
        else
        {
            notifIcon.SetActive(false);
            notifText.text = string.Empty;
        }
    }
}
