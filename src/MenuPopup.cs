/*
 * Builds the side menu. Awake orders the items as the ABFeatures menu list gives them, and
 * SlidePopup decides each time which items are visible and sizes the popup to fit them. An item is
 * visible only if it appears both in the feature list and in the lobby or game list chosen from
 * the current controller. Some items have extra checks for institution, membership level or
 * academy count. Each click handler plays the button sound and forwards to a controller or
 * utility, and most close the popup first.
 */
using Messages;
using UnityEngine;
using UnityEngine.UI;

public class MenuPopUp : BasePopup
{
    [SerializeField]
    private GameObject profile;
    [SerializeField]
    private GameObject goPremium;
    [SerializeField]
    private GameObject myWars;
    [SerializeField]
    private GameObject leaderboard;
    [SerializeField]
    private GameObject statistics;
    [SerializeField]
    private GameObject academies;
    [SerializeField]
    private GameObject members;
    [SerializeField]
    private GameObject friends;
    [SerializeField]
    private GameObject tutorial;
    [SerializeField]
    private GameObject settings;
    [SerializeField]
    private GameObject appInfo;
    [SerializeField]
    private GameObject support;
    [SerializeField]
    private GameObject logout;

    [SerializeField]
    private Text logoutText;

    /// <summary>
    /// Popup height is MIN_HEIGHT plus INCREMENT_HEIGHT per visible item, capped at MAX_HEIGHT.
    /// </summary>
    private const int MAX_HEIGHT = 1206;
    private const int MIN_HEIGHT = 76;
    private const int INCREMENT_HEIGHT = 110;

    protected override void Awake()
    {
        // Each item is moved to the sibling index of its position in the feature list, so a list
        // starting with Settings puts Settings first. Ids that match no case are ignored.
        ABFeatures aBFeatures = GlobalData.Instance.GetStoredSocketMessage<ABFeatures>();
        int totalCount = aBFeatures.menuList.Count;
        for (int i = 0; i < totalCount; i++)
        {
            switch ((MessageDataConstants.MenuList)aBFeatures.menuList[i])
            {
                case MessageDataConstants.MenuList.Profile:
                    profile.transform.SetSiblingIndex(i);
                    break;
                case MessageDataConstants.MenuList.GoPremium:
                    goPremium.transform.SetSiblingIndex(i);
                    break;
                case MessageDataConstants.MenuList.MyWars:
                    myWars.transform.SetSiblingIndex(i);
                    break;
                case MessageDataConstants.MenuList.Leaderboard:
                    leaderboard.transform.SetSiblingIndex(i);
                    break;
                case MessageDataConstants.MenuList.Statistics:
                    statistics.transform.SetSiblingIndex(i);
                    break;
                case MessageDataConstants.MenuList.Academies:
                    academies.transform.SetSiblingIndex(i);
                    break;
                case MessageDataConstants.MenuList.Members:
                    members.transform.SetSiblingIndex(i);
                    break;
                case MessageDataConstants.MenuList.Friends:
                    friends.transform.SetSiblingIndex(i);
                    break;
                case MessageDataConstants.MenuList.Tutorial:
                    tutorial.transform.SetSiblingIndex(i);
                    break;
                case MessageDataConstants.MenuList.Settings:
                    settings.transform.SetSiblingIndex(i);
                    break;
                case MessageDataConstants.MenuList.AppInfo:
                    appInfo.transform.SetSiblingIndex(i);
                    break;
                case MessageDataConstants.MenuList.Support:
                    support.transform.SetSiblingIndex(i);
                    break;
                case MessageDataConstants.MenuList.Logout:
                    logout.transform.SetSiblingIndex(i);
                    break;
            }
        }
        base.Awake();
    }

    public override void SlidePopup(int slidePlace)
    {
        // Everything is hidden first so that items shown for a previous context do not stay
        // visible.
        clearAll();
        ABFeatures aBFeatures = GlobalData.Instance.GetStoredSocketMessage<ABFeatures>();
        logoutText.text = "Exit Chess Era";
        var list = ValueConstants.LOBBY_MENU_LIST;
        // Inside a game table or tournament lobby the menu uses the game list and the logout label
        // switches to the back-to-lobby text. Elsewhere it uses the lobby list and the exit text.
        if (BaseController.Instance is GameTableController || BaseController.Instance is TournamentLobbyController)
        {
            logoutText.text = "Back to Lobby";
            list = ValueConstants.GAME_MENU_LIST;
        }
        int totalCount = list.Count;
        int showItemCount = 0;
        for (int i = 0; i < totalCount; i++)
        {
            // showItemCount counts only items actually turned on, so a Leaderboard skipped for
            // lack of an institution adds no height.
            if (aBFeatures.menuList.Contains((int)list[i]))
            {
                switch (list[i])
                {
                    case MessageDataConstants.MenuList.Profile:
                        profile.SetActive(true);
                        showItemCount++;
                        break;
                    case MessageDataConstants.MenuList.GoPremium:
                        goPremium.SetActive(true);
                        showItemCount++;
                        break;
                    case MessageDataConstants.MenuList.MyWars:
                        myWars.SetActive(true);
                        showItemCount++;
                        break;
                    case MessageDataConstants.MenuList.Leaderboard:
                        // Leaderboard needs a current institution id above zero.
                        if(GlobalData.Instance.CurrentInstitutionID > 0)
                        {
                            leaderboard.SetActive(true);
                            showItemCount++;
                        }
                        break;
                    case MessageDataConstants.MenuList.Statistics:
                        statistics.SetActive(true);
                        showItemCount++;
                        break;
                    case MessageDataConstants.MenuList.Academies:
                        MyInstitutionsResponse myInstitutions = GlobalData.Instance.GetStoredSocketMessage<MyInstitutionsResponse>();
                        // Academies appears only with more than one institution; a missing
                        // response or a single institution hides it.
                        if (myInstitutions != null && myInstitutions.institutionList.Count > 1)
                        {
                            academies.SetActive(true);
                            showItemCount++;
                        }
                        break;
                    case MessageDataConstants.MenuList.Members:
                        // A userType above USER_MEMBER sees Members, and USER_MEMBER or below
                        // sees Friends, so the two never show together.
                        if (CommonLib.PlayerInfo.Instance.userType > (int)CommonLib.PlayerInfo.UserMemberType.USER_MEMBER && GlobalData.Instance.CurrentInstitutionID > 0)
                        {
                            members.SetActive(true);
                            showItemCount++;
                        }
                        break;
                    case MessageDataConstants.MenuList.Friends:
                        // Unlike Members, Friends has no institution check.
                        if (CommonLib.PlayerInfo.Instance.userType <= (int)CommonLib.PlayerInfo.UserMemberType.USER_MEMBER)
                        {
                            friends.SetActive(true);
                            showItemCount++;
                        }
                        break;
                    case MessageDataConstants.MenuList.Tutorial:
                        tutorial.SetActive(true);
                        showItemCount++;
                        break;
                    case MessageDataConstants.MenuList.Settings:
                        settings.SetActive(true);
                        showItemCount++;
                        break;
                    case MessageDataConstants.MenuList.AppInfo:
                        appInfo.SetActive(true);
                        showItemCount++;
                        break;
                    case MessageDataConstants.MenuList.Support:
                        support.SetActive(true);
                        showItemCount++;
                        break;
                    case MessageDataConstants.MenuList.Logout:
                        logout.SetActive(true);
                        showItemCount++;
                        break;
                }
            }
        }
        // Example: 8 visible items give 76 + 8 × 110 = 956, while 11 give 1286, which is capped to
        // 1206.
        int height = MIN_HEIGHT + showItemCount * INCREMENT_HEIGHT;
        if (height > MAX_HEIGHT)
        {
            height = MAX_HEIGHT;
        }
        popupSize.y = height;
        updateView();
        base.SlidePopup(slidePlace);
    }

    /// <summary>
    /// Turns off all 13 items, so SlidePopup starts from an empty menu.
    /// </summary>
    private void clearAll()
    {
        profile.SetActive(false);
        goPremium.SetActive(false);
        myWars.SetActive(false);
        leaderboard.SetActive(false);
        statistics.SetActive(false);
        academies.SetActive(false);
        members.SetActive(false);
        friends.SetActive(false);
        tutorial.SetActive(false);
        settings.SetActive(false);
        appInfo.SetActive(false);
        support.SetActive(false);
        logout.SetActive(false);
    }

    public void OnProfileClick()
    {
        // Closes the menu before asking the controller for profile data.
        hidePopup();
        AudioObject.Instance.PlayButtonClick();
        BaseController.Instance.requestProfileInfo();
    }

    public void OnGoPremiumClick()
    {
        AudioObject.Instance.PlayButtonClick();
        Debug.Log("Go Premium");
    }

    public void OnMyWarsClick()
    {
        hidePopup();
        AudioObject.Instance.PlayButtonClick();
        BaseController.Instance.ShowWarZonePopup(MessageDataConstants.WarsListType.MyRunningWars, null);
    }

    public void OnLeaderboardClick()
    {
        hidePopup();
        AudioObject.Instance.PlayButtonClick();
        // Requests the leaderboard for the local player and the current institution.
        BaseController.Instance.RequestLeaderboard(CommonLib.PlayerInfo.Instance.playerId, GlobalData.Instance.CurrentInstitutionID);
    }

    /// <summary>
    /// My Wars opens the war zone popup on running wars, and this handler opens it on war history;
    /// both pass null as the second argument.
    /// </summary>
    public void onCompletedGamesClick()
    {
        hidePopup();
        AudioObject.Instance.PlayButtonClick();
        BaseController.Instance.ShowWarZonePopup(MessageDataConstants.WarsListType.MyWarsHistory, null);
    }

    public void OnStatisticsClick()
    {
        AudioObject.Instance.PlayButtonClick();
        // Shows a two-second toast and leaves the menu open.
        Toast.Instance.ShowToast("Coming Soon !!", 2f);
    }

    public void OnAcademiesClick()
    {
        hidePopup();
        AudioObject.Instance.PlayButtonClick();
        // The academy list reads the same stored institutions response that decided whether this
        // item is visible.
        LobbyController.Instance.ShowMyAcademyListPopup();
    }

    public void OnMembersClick()
    {
        hidePopup();
        AudioObject.Instance.PlayButtonClick();
        // This item is only visible for a userType above USER_MEMBER with a current institution.
        LobbyController.Instance.RequestForMembersListWindow();
    }

    public void OnFriendsClick()
    {
        AudioObject.Instance.PlayButtonClick();
        Debug.Log("Friends");
    }

    public void OnTutorialClick()
    {
        AudioObject.Instance.PlayButtonClick();
        Debug.Log("Tutorial");
    }

    public void OnSettingsClick()
    {
        hidePopup();
        AudioObject.Instance.PlayButtonClick();
        BaseController.Instance.ShowSettingsPopUp();
    }

    public void OnAppInfoClick()
    {
        hidePopup();
        AudioObject.Instance.PlayButtonClick();
        Debug.Log("AppInfo");
    }

    public void OnSupportClick()
    {
        hidePopup();
        AudioObject.Instance.PlayButtonClick();
        // Closes the menu and sends a support mail with an empty string argument.
        Utilities.SendSupportMail(string.Empty);
    }

    public void OnLogoutClick()
    {
        hidePopup();
        AudioObject.Instance.PlayButtonClick();
        // The call is the same whether the label reads as exit or back to lobby; the controller
        // handles both.
        BaseController.Instance.OnExitClick();
    }
}
