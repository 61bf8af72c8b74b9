/*
 * Shows game links ("wars") in four tabs. Each tab is a WarsScrollPanel that decides from
 * linkStatus and team membership which links belong to it. WarZonePopup builds the four panels and
 * the academy/global switch at Awake and loads a tab's data when that tab is selected. It passes
 * each changed link down a chain of panels until one shows it. The player's running wars come from
 * a server request whose reply arrives through ReceivedMyWarsList, while the other tabs read local
 * SQLite storage, and each switch choice is applied to all four panels at once.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using CommonLib;
using UnityEngine.UI;
using Messages;

/// <summary>
/// One tab's list of game links. Views are reused: hidden views stay in warList and are handed out
/// again before any new prefab is made, except those holding a link that only the switch hides.
/// </summary>
public class WarsScrollPanel : MonoBehaviour {

    [SerializeField] GameObject listHolder;
    [SerializeField] ScrollRect scroll;
    [SerializeField] Text emptyMessage;
    [SerializeField] GameObject emptyListHolder;

    [SerializeField] Image arrow;

    /// <summary>
    /// Set once by WarZonePopup.Awake, it picks both the data source in SendWarRequest and the rule
    /// in canShowLink.
    /// </summary>
    private MessageDataConstants.WarsListType warsListType;

    /// <summary>
    /// Holds every view this panel has created; none is ever removed, and an inactive view not held
    /// in filteredList is free for reuse.
    /// </summary>
    private List<GameLinkPrefab> warList = new List<GameLinkPrefab>();
    // Hidden views of this tab's links that the academy/global switch filters out.
    private List<GameLinkPrefab> filteredList = new List<GameLinkPrefab>();
    /// <summary>
    /// Both true means no filtering. They change only through the three Show methods and are read
    /// whenever links are added or updated.
    /// </summary>
    private bool showAcademyWars = true;
    private bool showGlobalWars = true;

    public void SetPanelType(MessageDataConstants.WarsListType warType) {
        this.warsListType = warType;
    }

    /// <summary>
    /// Only the MyRunningWars tab asks the server, with a busy cursor that SetWarsList hides once
    /// WarZonePopup.ReceivedMyWarsList passes in the reply. The other tabs fill from local storage
    /// at once.
    /// </summary>
    public void SendWarRequest() {
        arrow.gameObject.SetActive(true);
        switch (this.warsListType) {
            case MessageDataConstants.WarsListType.MyRunningWars:
                PopupLayer.Instance.ShowBusyCursor(1f);
                MyWarsRequest messageData = new MyWarsRequest();
                MessageHandler.Instance.SendMessage(messageData);
                emptyMessage.text = "No Running Wars.\nTry creating a war.";
                break;
            case MessageDataConstants.WarsListType.MyWarsHistory:
                // Each local tab sets its empty-list text after filling. The order does not matter
                // because setEmptyMessage only toggles the holder, not the text.
                SetWarsList(SQLiteConnection.Instance.GetCompletedGames());
                emptyMessage.text = "You did not complete any wars.\nTry creating a war.";
                break;
            case MessageDataConstants.WarsListType.OtherRunningWars:
                SetWarsList(SQLiteConnection.Instance.GetRunningWars());
                emptyMessage.text = "No wars running in your group.\nTry creating a war.";
                break;
            case MessageDataConstants.WarsListType.WarRequests:
                SetWarsList(SQLiteConnection.Instance.GetGameRequests());
                emptyMessage.text = "You do not have any war requests.\nTry creating a war.";
                break;
        }
    }

    // WHENEVER WE GET A NOTIFICATION OFF ANY GAME LINK, THIS IS CALLED ///
    public bool UpdatePresentGameLink(BaseGameLink gameLink) {
        bool showThis = canShowLink(gameLink);
        var found = false;

        for (int i = 0, count = warList.Count; i < count; i++) {
            long warId = warList[i].GameLinkID;
            if (warId == gameLink.gameLinkId) {
                if (showThis) {
                    int preJoinType = warList[i].JoinType;
                    // A previous JoinType of 1 met by a new joinStatus of 2, or 2 met by 1,
                    // becomes 3. The change is written into the passed gameLink itself, so panels
                    // asked later in WarZonePopup's chain see 3.
                    if ((preJoinType == 1 && gameLink.joinStatus == 2)
                        || (preJoinType == 2 && gameLink.joinStatus == 1)) {
                        gameLink.joinStatus = 3;
                    }
                    // SetGameLink returning false in the requests tab means the request no longer
                    // applies, so its view is collapsed and the link is left to the other tabs.
                    // Otherwise the view is moved to the top, unless the switch filters it out.
                    if (!warList[i].SetGameLink(gameLink) && warsListType == MessageDataConstants.WarsListType.WarRequests) {
                        warList[i].ShrinkMe(true);
                        filteredList.Remove(warList[i]);
                        showThis = false;
                    } else if (showGlobalWars && gameLink.institutionId == 0 || showAcademyWars && gameLink.institutionId == GlobalData.Instance.CurrentInstitutionID) {
                        warList[i].ExpandMe(true);
                        warList[i].transform.SetAsFirstSibling();
                    }
                } else {
                    // The link no longer belongs to this tab. It is also dropped from
                    // filteredList, the set the switch restores views from.
                    warList[i].ShrinkMe(true);
                    filteredList.Remove(warList[i]);
                }
                found = true;
            }
        }
        // A link seen for the first time is added only if it belongs here, and addGameLink can
        // still turn the result false for an ended request.
        if (!found && showThis) {
            showThis = showThis && addGameLink(gameLink);
        }

        setEmptyMessage();
        scrollToTop();
        return showThis;
    }

	/// <summary>
	/// List&lt;GameLink&gt; cannot be passed as List&lt;BaseGameLink&gt; because List&lt;T&gt; is
	/// not covariant, so the items are copied into a new list.
	/// </summary>
	public void SetWarsList(List<GameLink> warDataList) {
        var baseGameLinks = new List<BaseGameLink>();
        for (int i = 0, count = warDataList.Count; i < count; i++) {
            baseGameLinks.Add(warDataList[i]);
        }
        SetWarsList(baseGameLinks);
    }

    /// <summary>
    /// Replaces the whole list. Every view is hidden and the held set emptied, then each link is
    /// added again, so reused views take the new data while leftover views stay hidden. It also
    /// hides the busy cursor shown by SendWarRequest.
    /// </summary>
    public void SetWarsList(List<BaseGameLink> warDataList) {
        PopupLayer.Instance.HideBusyCursor();
        int linkCount = warDataList.Count;
        int count = warList.Count;

        for (int i = 0; i < count; i++) {
            warList[i].gameObject.SetActive(false);
        }
        filteredList.Clear();

        for (int i = 0; i < linkCount; i++) {
            addGameLink(warDataList[i]);
        }

        setEmptyMessage();
        scrollToTop();
    }

    
	/// <summary>
	/// Puts a link at the top of the list, reusing a view where it can, and returns whether the
	/// link counts as shown in this tab.
	/// </summary>
	private bool addGameLink(BaseGameLink baseGameLink) {
        bool showThis = canShowLink(baseGameLink);
        
        if (showThis) {

            // Applies the same switch test as UpdatePresentGameLink; for example, a link of
            // institution 0 is shown while global is on.
            bool show = showGlobalWars && baseGameLink.institutionId == 0 ||
                showAcademyWars && baseGameLink.institutionId == GlobalData.Instance.CurrentInstitutionID;

            GameLinkPrefab warView = null;

			for (int i = 0, count = warList.Count; i < count; i++) {
				// The first hidden view that the switch isn't holding is kept as the fallback, but the
				// loop keeps scanning so an existing view for the same id wins.
				if (!warList [i].gameObject.activeSelf) {
					if (warView == null && !filteredList.Contains(warList [i])) {
						warView = warList [i];
					}
				} else if (warList [i].GameLinkID == baseGameLink.gameLinkId) {
					warView = warList [i];
                    int preJoinType = warList[i].JoinType;
                    if ((preJoinType == 1 && baseGameLink.joinStatus == 2)
                        || (preJoinType == 2 && baseGameLink.joinStatus == 1)) {
                        baseGameLink.joinStatus = 3;
                    }
                    break;
				}
			}

			// With no free view and no match, a new prefab is made and kept in warList for good.
			if (warView == null) {
				warView = PrefabHandler.Instance.getNewPrefab<GameLinkPrefab>(listHolder.transform, true);
                warList.Add(warView);
			}

            warView.gameObject.SetActive(show);
            // Only links that the switch hides are held in filteredList. Links of another
            // institution are hidden without being held, so no switch setting brings them back.
            if (!show && (baseGameLink.institutionId == 0 || baseGameLink.institutionId == GlobalData.Instance.CurrentInstitutionID)) {
                filteredList.Add(warView);
            }
            warView.transform.SetAsFirstSibling();
            // A false SetGameLink in the requests tab collapses the view without animation and
            // reports the link as not shown.
            if (!warView.SetGameLink(baseGameLink) && warsListType == MessageDataConstants.WarsListType.WarRequests) {
                warView.ShrinkMe(false);
                filteredList.Remove(warView);
                showThis = false;
            }
		}

		return showThis;
	}
    

	/// <summary>
	/// The empty-list holder shows only when no view of this panel is active.
	/// </summary>
	private void setEmptyMessage() {
        int count = warList.Count;
        for (int i = 0; i < count; i++) {
            if (warList[i].gameObject.activeSelf) {
				emptyListHolder.gameObject.SetActive(false);
				return;
			}
		}
		emptyListHolder.gameObject.SetActive (true);
	}

    /// <summary>
    /// Each Show method sets the flags first, so links added later follow the new setting, and then
    /// updates every existing view.
    /// </summary>
    public void ShowAllWars() {
        showGlobalWars = true;
        showAcademyWars = true;
        int count = warList.Count;  
        for (int i = 0; i < count; i++) {
            appearanceChangeEffect(warList[i], true, true);
        }
    }

    public void ShowOnlyGlobalWars() {
        showGlobalWars = true;
        showAcademyWars = false;
        int count = warList.Count;
        for (int i = 0; i < count; i++) {
            // Existing views are judged by their isAcademicWar flag, while new or updated links
            // are judged by institutionId.
            appearanceChangeEffect(warList[i], true, !warList[i].isAcademicWar);
        }
    }

    public void ShowOnlyAcademyWars() {
        showGlobalWars = false;
        showAcademyWars = true;
        int count = warList.Count;
        for (int i = 0; i < count; i++) {
            appearanceChangeEffect(warList[i], true, warList[i].isAcademicWar);
        }
    }

    /// <summary>
    /// Every caller passes animate as true. Showing a held view expands it and releases it from
    /// filteredList; hiding a shown view shrinks it and holds it there so a later switch can
    /// restore it.
    /// </summary>
    private void appearanceChangeEffect(GameLinkPrefab view, bool animate, bool show) {
        // Views already in the wanted state are skipped, so repeated switch presses do nothing; so
        // are hidden views that the switch isn't holding (stale links, other academies' links).
        if (view.gameObject.activeSelf == show || !view.gameObject.activeSelf && !filteredList.Contains(view)) {
            return;
        }

        if (show) {
            view.ExpandMe(animate);
            filteredList.Remove(view);
        } else {
            view.ShrinkMe(animate);
            filteredList.Add(view);
        }
        setEmptyMessage();
        scrollToTop(true);
    }

    /// <summary>
    /// Moves the list to its top 0.1 seconds later through Scene0Controller; in a ScrollRect a
    /// verticalNormalizedPosition of 1 is the top.
    /// </summary>
    void scrollToTop(bool force = false) {
            Scene0Controller.Instance.CallAfterDelay(0.1f, () => { scroll.verticalNormalizedPosition = 1; });
    }

    /// <summary>
    /// A linkStatus above 5 never shows, and membership means the local playerId is on team A or B.
    /// For example, status 4 with the player present fits MyRunningWars, and without the player
    /// OtherRunningWars; status 5 with the player fits MyWarsHistory. WarRequests takes any status
    /// below 4, member or not, so a status-3 link fits both a running tab and requests.
    /// </summary>
    private bool canShowLink(BaseGameLink gameLink) {

        if (gameLink.linkStatus > 5) {
            return false;
        }

        bool show = false;
        bool present = false;

        int count = gameLink.teamAPlayers.Count;
        for (int i = 0; i < count; i++) {
            if (gameLink.teamAPlayers[i].playerId == PlayerInfo.Instance.playerId) {
                present = true;
                break;
            }
        }

        if (!present) {
            count = gameLink.teamBPlayers.Count;
            for (int i = 0; i < count; i++) {
                if (gameLink.teamBPlayers[i].playerId == PlayerInfo.Instance.playerId) {
                    present = true;
                    break;
                }
            }
        }

        switch (warsListType) {
            case MessageDataConstants.WarsListType.MyRunningWars:
                show = present && (gameLink.linkStatus == 3 || gameLink.linkStatus == 4);
                break;
            case MessageDataConstants.WarsListType.MyWarsHistory:
                show = present && gameLink.linkStatus == 5;
                break;
            case MessageDataConstants.WarsListType.OtherRunningWars:
                show = !present && (gameLink.linkStatus == 3 || gameLink.linkStatus == 4);
                break;
            case MessageDataConstants.WarsListType.WarRequests:
                show = gameLink.linkStatus < 4;
                break;
        }
        return show;
    }

}

/// <summary>
/// Hosts the four tabs and receives the academy/global switch's choices through
/// AcademyGlobalSwitch.SwitchChanged.
/// </summary>
public class WarZonePopup : BasePopup, AcademyGlobalSwitch.SwitchChanged {

    [SerializeField] Button myWarsButton;
    [SerializeField] Button warRequestButton;
    [SerializeField] Button watchWarButton;
    [SerializeField] Button completedWarsButton;

    [SerializeField] GameObject createWarButton;
    [SerializeField] Transform switchHolder;

    [SerializeField] Image myWarsSelectedImage;
    [SerializeField] Image warRequestSelectedImage;
    [SerializeField] Image watchWarSelectedImage;
    [SerializeField] Image completedWarSelectedImage;

    [SerializeField] GameObject myWarsNotifIcon;
    [SerializeField] Text myWarsNotifText;

    [SerializeField] GameObject warRequestsNotifIcon;
    [SerializeField] Text warRequestsNotifText;

    [SerializeField] GameObject watchWarNotifIcon;
    [SerializeField] Text watchWarNotifText;

    [SerializeField] GameObject warsListHolder;

    private WarsScrollPanel myWarsList;
    private WarsScrollPanel warRequestsList;
    private WarsScrollPanel watchWarsList;
    private WarsScrollPanel completedWarsList;
    
    private AcademyGlobalSwitch academyGlobalSwitch;
    
    private List<Transform> panelList = new List<Transform>();

    private MessageDataConstants.WarsListType currentTabType = MessageDataConstants.WarsListType.MyRunningWars;

    private bool isPreselecting;

    /// <summary>
    /// The panels and the switch are created before base.Awake. panelList is ordered my wars,
    /// completed, requests, watch, which is the order ViewUtils.SlidePanels receives.
    /// </summary>
    protected override void Awake() {
        
        myWarsList = PrefabHandler.Instance.getNewPrefab<WarsScrollPanel>(warsListHolder.transform, true);
        warRequestsList = PrefabHandler.Instance.getNewPrefab<WarsScrollPanel>(warsListHolder.transform, true);
        watchWarsList = PrefabHandler.Instance.getNewPrefab<WarsScrollPanel>(warsListHolder.transform, true);
        completedWarsList = PrefabHandler.Instance.getNewPrefab<WarsScrollPanel>(warsListHolder.transform, true);

        myWarsList.SetPanelType(MessageDataConstants.WarsListType.MyRunningWars);
        warRequestsList.SetPanelType(MessageDataConstants.WarsListType.WarRequests);
        watchWarsList.SetPanelType(MessageDataConstants.WarsListType.OtherRunningWars);
        completedWarsList.SetPanelType(MessageDataConstants.WarsListType.MyWarsHistory);

        panelList.Add(myWarsList.transform);
        panelList.Add(completedWarsList.transform);
        panelList.Add(warRequestsList.transform);
        panelList.Add(watchWarsList.transform);
        
        academyGlobalSwitch = PrefabHandler.Instance.getNewPrefab<AcademyGlobalSwitch>(switchHolder, true);
        academyGlobalSwitch.SetCallback(this);

        base.Awake();
    }

    /// <summary>
    /// isPreselecting is true only while the tab is chosen. It silences the click sound and skips
    /// the slide animation, and it makes an already selected tab reload its data. The request badge
    /// is refreshed afterwards.
    /// </summary>
    public void PreselectTheTab(MessageDataConstants.WarsListType tabType) {
        currentTabType = tabType;
        isPreselecting = true;
        switch (currentTabType) {
            case MessageDataConstants.WarsListType.MyRunningWars:
                SelectedMyWars();
                break;
            case MessageDataConstants.WarsListType.WarRequests:
                SelectedWarRequest();
                break;
            case MessageDataConstants.WarsListType.MyWarsHistory:
                SelectedCompletedWar();
                break;
            case MessageDataConstants.WarsListType.OtherRunningWars:
                SelectedWatchWar();
                break;
        }
        isPreselecting = false;
        UpdateWarRequestNotifIcon();
    }

    /// <summary>
    /// The badge count comes from local storage; zero or less hides the icon and blanks its text.
    /// </summary>
    public void UpdateWarRequestNotifIcon() {
        int count = SQLiteConnection.Instance.GetGameRequestCount();
        if ( count > 0) {
            warRequestsNotifIcon.SetActive(true);
            warRequestsNotifText.text = count + string.Empty;
        } else {
            warRequestsNotifIcon.SetActive(false);
            warRequestsNotifText.text = string.Empty;
        }
    }

    /// <summary>
    /// This is the reply to the MyWarsRequest sent by the running-wars tab, and it replaces that
    /// panel's whole list.
    /// </summary>
    public void ReceivedMyWarsList(MyWarsResponse warsResponse) {
        this.myWarsList.SetWarsList(warsResponse.warsList);
    }
    
    // THIS IS CALLED WHENEVER SOMETHING HAPPENS TO ANY OF THE GAMELINK, FROM BACKEND OR LOCAL STORAGE /
    public void UpdatePresentGameLink(BaseGameLink gameLink) {
        if (!warRequestsList.UpdatePresentGameLink(gameLink) && !myWarsList.UpdatePresentGameLink(gameLink)
            && !completedWarsList.UpdatePresentGameLink(gameLink)) {
            watchWarsList.UpdatePresentGameLink(gameLink);
        }
    }

    /// <summary>
    /// A real tab change clears all four marks, slides to the panel, reloads its data and logs a
    /// tracking event. A click on the selected tab only plays the sound, while a preselect of it
    /// reloads the data.
    /// </summary>
    public void SelectedMyWars() {
        if (!isPreselecting) {
            AudioObject.Instance.PlayButtonClick();
        }
		if (!myWarsSelectedImage.gameObject.activeSelf) {
			clearAllSelection();

            currentTabType = MessageDataConstants.WarsListType.MyRunningWars;
            ViewUtils.SlidePanels(panelList, myWarsList.transform, !isPreselecting);

			myWarsSelectedImage.gameObject.SetActive(true);
            myWarsButton.transform.SetAsLastSibling();
            myWarsList.SendWarRequest();

            TrackingUtility.Instance.logEvent("MyWarsTabBtnClicked", string.Empty, string.Empty);
        } else if (isPreselecting) {
            myWarsList.SendWarRequest();
        }
	}

	/// <summary>
	/// Same pattern as SelectedMyWars, for the requests panel.
	/// </summary>
	public void SelectedWarRequest() {
        if (!isPreselecting) {
            AudioObject.Instance.PlayButtonClick();
        }
		if (!warRequestSelectedImage.gameObject.activeSelf) {
			clearAllSelection();

            currentTabType = MessageDataConstants.WarsListType.WarRequests;
            ViewUtils.SlidePanels(panelList, warRequestsList.transform, !isPreselecting);

            warRequestSelectedImage.gameObject.SetActive(true);
            warRequestButton.transform.SetAsLastSibling();
            warRequestsList.SendWarRequest();

            TrackingUtility.Instance.logEvent("WarRequestTabBtnClicked", string.Empty, string.Empty);
        } else if (isPreselecting) {
            warRequestsList.SendWarRequest();
        }
    }

	/// <summary>
	/// Same pattern as SelectedMyWars, for the panel of other players' running wars.
	/// </summary>
	public void SelectedWatchWar() {
        if (!isPreselecting) {
            AudioObject.Instance.PlayButtonClick();
        }
		if (!watchWarSelectedImage.gameObject.activeSelf) {
			clearAllSelection();
            
            currentTabType = MessageDataConstants.WarsListType.OtherRunningWars;
            ViewUtils.SlidePanels(panelList, watchWarsList.transform, !isPreselecting);

			watchWarSelectedImage.gameObject.SetActive(true);
            watchWarButton.transform.SetAsLastSibling();
            watchWarsList.SendWarRequest();

            TrackingUtility.Instance.logEvent("WatchWarsTabBtnClicked", string.Empty, string.Empty);
        } else if (isPreselecting) {
            watchWarsList.SendWarRequest();
        }
    }

	/// <summary>
	/// Same pattern as SelectedMyWars, for the completed-wars panel.
	/// </summary>
	public void SelectedCompletedWar () {
        if (!isPreselecting) {
            AudioObject.Instance.PlayButtonClick();
        }
		if (!completedWarSelectedImage.gameObject.activeSelf) {
			clearAllSelection();
            
            currentTabType = MessageDataConstants.WarsListType.MyWarsHistory;
            ViewUtils.SlidePanels(panelList, completedWarsList.transform, !isPreselecting);

			completedWarSelectedImage.gameObject.SetActive(true);
            completedWarsButton.transform.SetAsLastSibling();
            completedWarsList.SendWarRequest();

            TrackingUtility.Instance.logEvent("CompletedWarTabBtnClicked", string.Empty, string.Empty);
        } else if (isPreselecting) {
            completedWarsList.SendWarRequest();
        }
    }

    private void clearAllSelection () {
        myWarsSelectedImage.gameObject.SetActive(false);
        warRequestSelectedImage.gameObject.SetActive(false);
        watchWarSelectedImage.gameObject.SetActive(false);
        completedWarSelectedImage.gameObject.SetActive(false);
	}

    /// <summary>
    /// The create-war button object is passed to BaseController, and the tracking event is logged
    /// after.
    /// </summary>
    public void onClickCreateWar() {
        AudioObject.Instance.PlayButtonClick();
            BaseController.Instance.ShowCreateWarPopup(createWarButton);

        TrackingUtility.Instance.logEvent("CreateWarBtnClicked", string.Empty, string.Empty);
    }

    /// <summary>
    /// The choice is applied to all four panels, not just the visible one, so every tab already
    /// matches the switch when selected.
    /// </summary>
    public void AcademySelected() {

        myWarsList.ShowOnlyAcademyWars();
        completedWarsList.ShowOnlyAcademyWars();
        watchWarsList.ShowOnlyAcademyWars();
        warRequestsList.ShowOnlyAcademyWars();
    }

    public void GlobalSelected() {
        myWarsList.ShowOnlyGlobalWars();
        completedWarsList.ShowOnlyGlobalWars();
        watchWarsList.ShowOnlyGlobalWars();
        warRequestsList.ShowOnlyGlobalWars();
    }

    public void BothSelected() {
        myWarsList.ShowAllWars();
        completedWarsList.ShowAllWars();
        watchWarsList.ShowAllWars();
        warRequestsList.ShowAllWars();
    }
}
