/*
 * A two-tab popup splits puzzle links into "my puzzles" and "puzzle requests" panels, with an
 * academy/global switch that filters both panels. Awake creates the switch and both
 * PuzzleScrollPanel instances and registers their transforms for sliding. A full list arrives
 * through ReceivedPuzzlesList and single updates through OnPuzzleLink, which can move a link from
 * requests to my puzzles. Both paths refresh the request badge from GameData's count.
 */
using CommonLib;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Messages;

public class PuzzlePopup : BasePopup, AcademyGlobalSwitch.SwitchChanged
{
    [SerializeField]
    private GameObject createPuzzleButton;
    [SerializeField]
    private Transform switchHolder;
    [SerializeField]
    private GameObject puzzleListHolder;

    [SerializeField]
    private Button myPuzzlesButton;
    [SerializeField]
    private Button puzzleRequestsButton;
    [SerializeField]
    private Image myPuzzlesSelectedImage;
    [SerializeField]
    private Image puzzleRequestsSelectedImage;
    [SerializeField]
    private GameObject puzzleRequestsNotifIcon;
    [SerializeField]
    private Text puzzleRequestsNotifText;

    private PuzzleScrollPanel myPuzzleList;
    private PuzzleScrollPanel puzzleRequestList;
    /// <summary>
    /// Both panel transforms in tab order, passed to ViewUtils.SlidePanels along with the panel to
    /// show.
    /// </summary>
    private List<Transform> panelList = new List<Transform>();
    private MessageDataConstants.PuzzleListType currentTabType = MessageDataConstants.PuzzleListType.MyPuzzles;
    /// <summary>
    /// True only inside PreselectTheTab; the tab methods pass its negation as SlidePanels' last
    /// argument.
    /// </summary>
    private bool isPreselecting = false;
    private AcademyGlobalSwitch academyGlobalSwitch;

    /// <summary>
    /// The panels are created before base.Awake runs.
    /// </summary>
    protected override void Awake()
    {
        academyGlobalSwitch = PrefabHandler.Instance.getNewPrefab<AcademyGlobalSwitch>(switchHolder);
        academyGlobalSwitch.SetCallback(this);

        myPuzzleList = PrefabHandler.Instance.getNewPrefab<PuzzleScrollPanel>(puzzleListHolder.transform);
        puzzleRequestList = PrefabHandler.Instance.getNewPrefab<PuzzleScrollPanel>(puzzleListHolder.transform);
        myPuzzleList.SetPanelType(MessageDataConstants.PuzzleListType.MyPuzzles);
        puzzleRequestList.SetPanelType(MessageDataConstants.PuzzleListType.PuzzleRequests);
        panelList.Add(myPuzzleList.transform);
        panelList.Add(puzzleRequestList.transform);
        base.Awake();
    }
    /// <summary>
    /// A tab method acts only when its highlight is off, so preselecting the tab that is already
    /// highlighted changes nothing. Even then, the lists are still refreshed from
    /// GameData.PuzzleLinkList.
    /// </summary>
    public void PreselectTheTab(MessageDataConstants.PuzzleListType tabType)
    {
        currentTabType = tabType;

        isPreselecting = true;

        switch (currentTabType)
        {
            case MessageDataConstants.PuzzleListType.MyPuzzles:
                SelectedMyPuzzles();
                break;
            case MessageDataConstants.PuzzleListType.PuzzleRequests:
                SelectedPuzzleRequests();
                break;
        }
        isPreselecting = false;
        ReceivedPuzzlesList(GameData.Instance.PuzzleLinkList);
    }
    /// <summary>
    /// Repeat taps on the active tab neither slide nor log; SetAsLastSibling draws this button
    /// above its sibling.
    /// </summary>
    public void SelectedMyPuzzles()
    {
        if (!myPuzzlesSelectedImage.gameObject.activeSelf)
        {
            clearAllSelection();
            currentTabType = MessageDataConstants.PuzzleListType.MyPuzzles;
            ViewUtils.SlidePanels(panelList, myPuzzleList.transform, !isPreselecting);

            myPuzzlesSelectedImage.gameObject.SetActive(true);
            myPuzzlesButton.transform.SetAsLastSibling();
            TrackingUtility.Instance.logEvent("MyPuzzleTabClicked", string.Empty, string.Empty);
        }
    }
    public void SelectedPuzzleRequests()
    {
        if (!puzzleRequestsSelectedImage.gameObject.activeSelf)
        {
            clearAllSelection();
            currentTabType = MessageDataConstants.PuzzleListType.PuzzleRequests;
            ViewUtils.SlidePanels(panelList, puzzleRequestList.transform, !isPreselecting);

            puzzleRequestsSelectedImage.gameObject.SetActive(true);
            puzzleRequestsButton.transform.SetAsLastSibling();
            TrackingUtility.Instance.logEvent("PuzzleRequestTabClicked", string.Empty, string.Empty);
        }
    }
    private void clearAllSelection()
    {
        myPuzzlesSelectedImage.gameObject.SetActive(false);
        puzzleRequestsSelectedImage.gameObject.SetActive(false);
    }

    /// <summary>
    /// Each link goes to exactly one panel, as decided by isMyPuzzle.
    /// </summary>
    public void ReceivedPuzzlesList(List<PuzzleLink> puzzleList)
    {
        List<PuzzleLink> myPuzzles = new List<PuzzleLink>();
        List<PuzzleLink> requestedPuzzles = new List<PuzzleLink>();
        int count = puzzleList.Count;
        for (int i = 0; i < count; i++)
        {
            PuzzleLink item = puzzleList[i];
            if (isMyPuzzle(item))
            {
                myPuzzles.Add(item);
            }
            else
            {
                requestedPuzzles.Add(item);
            }
        }
        myPuzzleList.SetPuzzlesList(myPuzzles);
        puzzleRequestList.SetPuzzlesList(requestedPuzzles);
        UpdatePuzzleRequestNotifIcon();
    }

    public void OnPuzzleLink(PuzzleLink puzzleLink)
    {
        // A link that now counts as mine leaves the requests panel and is added to or updated in
        // my list; this path never removes a link from my list.
        if (isMyPuzzle(puzzleLink))
        {
            puzzleRequestList.RemovePuzzle(puzzleLink);
            myPuzzleList.SetPuzzleLink(puzzleLink);
        }
        else
        {
            puzzleRequestList.SetPuzzleLink(puzzleLink);
        }
        UpdatePuzzleRequestNotifIcon();
    }
    /// <summary>
    /// Any status past Requested, or ownership by the current player, counts as mine. Example:
    /// another player's puzzle with status Requested goes to requests; once its status advances, it
    /// moves to my puzzles.
    /// </summary>
    private bool isMyPuzzle(PuzzleLink puzzleLink)
    {
        return puzzleLink.status > (int)MessageDataConstants.GameRequestStatus.Requested || puzzleLink.puzzle.owner.playerId == PlayerInfo.Instance.playerId;
    }

    /// <summary>
    /// Opens the creator only inside an institution or when at least one friend profile exists;
    /// OpenClosePoint is cleared first.
    /// </summary>
    public void OnCreatePuzzleClick()
    {
        AudioObject.Instance.PlayButtonClick();
        OpenClosePoint = null;
        if (GlobalData.Instance.CurrentInstitutionID > 0 || SQLiteConnection.Instance.GetUserProfilesList(GlobalData.Instance.CurrentInstitutionID, shouldIncludeFriends: true, shouldIncludeStudents: false).Count > 0)
        {
            BaseController.Instance.ShowCreatePuzzle();
            TrackingUtility.Instance.logEvent("OnCreatePuzzleBtnClick", string.Empty, string.Empty);
        }
        else
        {
            InformationPopup informationPopup = PrefabHandler.Instance.getSingleTonPrefabs<InformationPopup>(PopupLayer.Instance.Layer2);
            informationPopup.SetMessage("No Friends", "You do not have any friends to share the puzzle with. Please make some friends by playing games and chatting with them.", "Okay");
            informationPopup.showPopup();
        }
    }

    /// <summary>
    /// The badge count comes from GameData, not from what the panels show.
    /// </summary>
    public void UpdatePuzzleRequestNotifIcon()
    {
        int count = GameData.Instance.GetPuzzleRequestCount();
        if (count > 0)
        {
            puzzleRequestsNotifIcon.SetActive(true);
            puzzleRequestsNotifText.text = count + string.Empty;
        }
        else
        {
            puzzleRequestsNotifIcon.SetActive(false);
            puzzleRequestsNotifText.text = string.Empty;
        }
    }

    #region AcademyGlobalSwitch
    /// <summary>
    /// The AcademyGlobalSwitch callbacks apply the same filter to both panels.
    /// </summary>
    public void AcademySelected()
    {
        myPuzzleList.ShowOnlyAcademyPuzzles();
        puzzleRequestList.ShowOnlyAcademyPuzzles();
    }

    public void GlobalSelected()
    {
        myPuzzleList.ShowOnlyGlobalPuzzles();
        puzzleRequestList.ShowOnlyGlobalPuzzles();
    }

    public void BothSelected()
    {
        myPuzzleList.ShowAllPuzzles();
        puzzleRequestList.ShowAllPuzzles();
    }
    #endregion
}
