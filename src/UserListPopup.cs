/*
 * Shows other players split into a members tab and a coaches tab, each a UsersScrollPanel created
 * at Awake and switched with a slide. SetData sorts a PlayerListResponse into the two lists and
 * drops the local player. UpdateUserInfo and DeleteUser route single changes by the same userType
 * rule, so any type above NormalUser goes to coaches. Search text is passed to both lists at once.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using CommonLib;
using UnityEngine.UI;
using Messages;

public class UserListPopup : BasePopup {
    [SerializeField] GameObject userListHolder;

    [SerializeField] Button membersButton;
    [SerializeField] Button coachesButton;

    [SerializeField] Image membersSelectedImage;
    [SerializeField] Image coachesSelectedImage;

    [SerializeField] Text addButtonText;

    [SerializeField] InputField searchInput;
    
    private UsersScrollPanel membersList;
    private UsersScrollPanel coachesList;

    private List<Transform> panelList = new List<Transform>();

    private MessageDataConstants.UserType currentTabType = MessageDataConstants.UserType.NormalUser;

    private bool isPreselecting;

    protected override void Awake() {

        // Both panels are built before base.Awake runs. panelList holds them in the order members,
        // coaches, and that list is what ViewUtils.SlidePanels receives.
        membersList = PrefabHandler.Instance.getNewPrefab<UsersScrollPanel>(userListHolder.transform, true);
        coachesList = PrefabHandler.Instance.getNewPrefab<UsersScrollPanel>(userListHolder.transform, true);

        membersList.SetPanelType(MessageDataConstants.PuzzleListType.MyPuzzles);
        coachesList.SetPanelType(MessageDataConstants.PuzzleListType.PuzzleRequests);

        panelList.Add(membersList.transform);
        panelList.Add(coachesList.transform);

        base.Awake();
    }

    public void SetData(PlayerListResponse listResponse) {
        List<BasicPlayerProfile> memberProfiles = new List<BasicPlayerProfile>();
        List<BasicPlayerProfile> coachProfiles = new List<BasicPlayerProfile>();

        int count = listResponse.playerList.Count;

        for (int i = 0; i < count; i++) {
            if (listResponse.playerList[i].playerId != PlayerInfo.Instance.playerId) {
                // userType values at or below NormalUser count as members and every higher value
                // as a coach. A profile whose playerId matches the local player is skipped.
                if (listResponse.playerList[i].userType <= (int)MessageDataConstants.UserType.NormalUser) {
                    memberProfiles.Add(listResponse.playerList[i]);
                } else {
                    coachProfiles.Add(listResponse.playerList[i]);
                }
            }
        }

        searchInput.text = string.Empty;

        membersList.SetUsersList(memberProfiles);
        coachesList.SetUsersList(coachProfiles);
    }

    public void UpdateUserInfo(BasicPlayerProfile profile) {
        if(profile.userType > (int)MessageDataConstants.UserType.NormalUser) {
            coachesList.UpdateUserInfo(profile);
        } else {
            membersList.UpdateUserInfo(profile);
        }
    }


    public void DeleteUser(long userId, int userType) {
        if (userType > (int)MessageDataConstants.UserType.NormalUser) {
            coachesList.RemoveUser(userId);
        } else {
            membersList.RemoveUser(userId);
        }
    }

    /// <summary>
    /// isPreselecting is true only during this call, so the chosen tab appears without the slide
    /// animation. Admin opens the coaches tab, and SelectedCoaches then records the tab as Coach.
    /// Nothing switches if the tab is already selected.
    /// </summary>
    public void PreselectTheTab(MessageDataConstants.UserType tabType) {
        currentTabType = tabType;
        isPreselecting = true;
        switch (currentTabType) {
            case MessageDataConstants.UserType.NormalUser:
                SelectedMembers();
                break;
            case MessageDataConstants.UserType.Coach:
            case MessageDataConstants.UserType.Admin:
                SelectedCoaches();
                break;
        }
        isPreselecting = false;
    }

    /// SEARCH INPUT  ///
    public void OnSearch(string searchString) {
        membersList.OnSearchUser(searchString);
        coachesList.OnSearchUser(searchString);
    }


    /// <summary>
    /// Does nothing while the members mark is already active. Otherwise it clears both marks,
    /// slides to the members panel and makes its button the last sibling so it draws above the
    /// other.
    /// </summary>
    public void SelectedMembers() {
        if (!membersSelectedImage.gameObject.activeSelf) {
            clearAllSelection();

            currentTabType = MessageDataConstants.UserType.NormalUser;
            addButtonText.text = "ADD";
            ViewUtils.SlidePanels(panelList, membersList.transform, !isPreselecting);

            membersSelectedImage.gameObject.SetActive(true);
            membersButton.transform.SetAsLastSibling();
        }
    }

    /// <summary>
    /// Same steps as SelectedMembers for the coaches panel, with its own button label.
    /// </summary>
    public void SelectedCoaches() {
        if (!coachesSelectedImage.gameObject.activeSelf) {
            clearAllSelection();

            currentTabType = MessageDataConstants.UserType.Coach;
            addButtonText.text = "Add a Coach";
            ViewUtils.SlidePanels(panelList, coachesList.transform, !isPreselecting);

            coachesSelectedImage.gameObject.SetActive(true);
            coachesButton.transform.SetAsLastSibling();
        }
    }

    /// <summary>
    /// Opens FetchUserDetailsPopup on Layer2 whichever tab is selected; the per-tab label text does
    /// not change what opens.
    /// </summary>
    public void OnAddUsers() {
        AudioObject.Instance.PlayButtonClick();
        PrefabHandler.Instance.
            getSingleTonPrefabs<FetchUserDetailsPopup>(PopupLayer.Instance.Layer2, true).showPopup(0);
    }

    private void clearAllSelection() {
        membersSelectedImage.gameObject.SetActive(false);
        coachesSelectedImage.gameObject.SetActive(false);
    }
}
