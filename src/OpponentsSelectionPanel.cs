/*
 * Hosts the opponent-choice tabs of a bottom bar and the panels they switch between. Initiate must
 * run first: it lays out the one-vs-one buttons for two or four tabs, creates the panels under
 * panelHolder and picks a starting tab. SetData then gives each panel its list type and the shared
 * selection callback. Each click handler clears the selected markers, slides the chosen panel in
 * through ViewUtils, marks its tab and refreshes that panel.
 */
using Messages;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using CommonLib.View;

public class OpponentsSelectionPanel : MonoBehaviour
{
    [SerializeField]
    private Transform panelHolder;

    //BottomBar
    [SerializeField]
    private GameObject teamBottomBar;
    [SerializeField]
    private GameObject oneVsOneBottomBar;

    //TeamGroup
    [SerializeField]
    private Button teamGroupOpponentButton;
    [SerializeField]
    private Button challengeAcademyButton;
    [SerializeField]
    private GameObject teamGroupSelectedImage;
    [SerializeField]
    private GameObject challengeAcademySelectedImage;

    //1vs1Group
    [SerializeField]
    private Button fightInAGroupButton;
    [SerializeField]
    private Button fightAFriendButton;
    [SerializeField]
    private Button fightACoachButton;
    [SerializeField]
    private Button fightAComputerButton;
    [SerializeField]
    private GameObject fightInAGroupSelectedImage;
    [SerializeField]
    private GameObject fightAFriendSelectedImage;
    [SerializeField]
    private GameObject fightACoachSelectedImage;
    [SerializeField]
    private GameObject fightAComputerSelectedImage;

    List<Transform> teamGroupPanelList;
    /// <summary>
    /// Holds all five panels built in Initiate, challenge academy included, so every one-vs-one
    /// slide is given the whole set along with the chosen panel.
    /// </summary>
    List<Transform> oneVsOnePanelList;

    TeamSelectionPanel teamGroupOpponentPanel;
    TeamOpponentSelectionPanel fightInAGroupPanel;
    TeamSelectionPanel fightAFriendPanel;
    TeamSelectionPanel fightACoachPanel;
    TeamSelectionPanel fightAComputerPanel;
    TeamOpponentSelectionPanel challengeAcademyPanel;

    /// <summary>
    /// True only while Initiate runs, so the starting tab is selected with no click sound and
    /// SlidePanels receives false as its last argument.
    /// </summary>
    private bool isInitiate;
    
    public void Initiate()
    {
        isInitiate = true;

        teamBottomBar.SetActive(false);
        oneVsOneBottomBar.SetActive(true);

        // sizeDelta.x is taken as the full bar width, which the visible buttons then share evenly.
        float oneVsOneBottomBarWidth = ((RectTransform)oneVsOneBottomBar.transform).sizeDelta.x;
        float oneVsOneBottomBarOptionWidth = 0;

        List<Transform> oneVsOneButtons = new List<Transform>();

        // Without an institution (ID zero or less) the group and coach tabs are hidden, leaving
        // two buttons at half the width each; otherwise all four show at a quarter each.
        if (GlobalData.Instance.CurrentInstitutionID <= 0)
        {
            fightInAGroupButton.gameObject.SetActive(false);
            fightACoachButton.gameObject.SetActive(false);

            oneVsOneBottomBarOptionWidth = oneVsOneBottomBarWidth / 2;

            oneVsOneButtons.Add(fightAFriendButton.transform);
            oneVsOneButtons.Add(fightAComputerButton.transform);
        }
        else
        {
            fightInAGroupButton.gameObject.SetActive(true);
            fightACoachButton.gameObject.SetActive(true);

            oneVsOneBottomBarOptionWidth = oneVsOneBottomBarWidth / 4;

            oneVsOneButtons.Add(fightInAGroupButton.transform);
            oneVsOneButtons.Add(fightAFriendButton.transform);
            oneVsOneButtons.Add(fightACoachButton.transform);
            oneVsOneButtons.Add(fightAComputerButton.transform);
        }

        // Centers button i in the i-th equal slot, measured from the bar's middle. With a width of
        // 800 and four buttons each is 200 wide, centered at -300, -100, 100 and 300; with two
        // buttons each is 400 wide, centered at -200 and 200.
        for (int i = 0; i < oneVsOneButtons.Count; i++)
        {
            ViewUtils.SetWidth(oneVsOneButtons[i], oneVsOneBottomBarOptionWidth);
            ViewUtils.SetXPos(oneVsOneButtons[i], -(oneVsOneBottomBarWidth * 0.5f) + oneVsOneBottomBarOptionWidth * (i + 0.5f));
        }

        // The panels must exist before SetData, ShowingView or any click handler runs, since those
        // call into them directly.
        fightInAGroupPanel = PrefabHandler.Instance.getNewPrefab<TeamOpponentSelectionPanel>(panelHolder);
        fightAFriendPanel = PrefabHandler.Instance.getNewPrefab<TeamSelectionPanel>(panelHolder);
        fightACoachPanel = PrefabHandler.Instance.getNewPrefab<TeamSelectionPanel>(panelHolder);
        fightAComputerPanel = PrefabHandler.Instance.getNewPrefab<TeamSelectionPanel>(panelHolder);
        challengeAcademyPanel = PrefabHandler.Instance.getNewPrefab<TeamOpponentSelectionPanel>(panelHolder);

        fightInAGroupPanel.Initiate();
        challengeAcademyPanel.Initiate();

        oneVsOnePanelList = new List<Transform>();
        oneVsOnePanelList.Add(fightInAGroupPanel.transform);
        oneVsOnePanelList.Add(fightAFriendPanel.transform);
        oneVsOnePanelList.Add(fightACoachPanel.transform);
        oneVsOnePanelList.Add(fightAComputerPanel.transform);
        oneVsOnePanelList.Add(challengeAcademyPanel.transform);

        // The starting tab is the group tab for an institution member, else the friend tab when
        // the profile query returns any entries, else the computer tab.
        if (GlobalData.Instance.CurrentInstitutionID > 0)
        {
            FightInAGroupClicked();
        }
        else if (SQLiteConnection.Instance.GetUserProfilesList(GlobalData.Instance.CurrentInstitutionID, true, false).Count > 0)
        {
            FightAFriendClicked();
        }
        else
        {
            FightAComputerClicked();
        }

        isInitiate = false;
    }

    /// <summary>
    /// Must follow Initiate. All five panels share one callback and the same selected ID; the
    /// friend, coach and computer panels also receive a message string.
    /// </summary>
    public void SetData(TeamSelectionPanel.SelectionChangeCallback selectionChange, long selectedGroupID)
    {
        fightInAGroupPanel.SetData(TeamSelectionPanel.PanelListType.OnlyAcademyGroups, selectionChange , selectedGroupID);
        fightAFriendPanel.SetData(TeamSelectionPanel.PanelListType.OnlyAcademyFriends, selectionChange, selectedGroupID, null, "You do not have any friends to start the game with.\nPlease make some friends by playing games and chatting with them.");
        fightACoachPanel.SetData(TeamSelectionPanel.PanelListType.OnlyCoaches, selectionChange, selectedGroupID, null, "Coming Soon");
        fightAComputerPanel.SetData(TeamSelectionPanel.PanelListType.ComputerLevel, selectionChange, selectedGroupID, null, "Coming Soon");
        challengeAcademyPanel.SetData(TeamSelectionPanel.PanelListType.OtherAcademyList, selectionChange, selectedGroupID);
    }

    /// <summary>
    /// Refreshes only the panel whose tab marker is active, checked in this order; with no marker
    /// active nothing is refreshed.
    /// </summary>
    public void ShowingView()
    {
        if (fightInAGroupSelectedImage.activeSelf) fightInAGroupPanel.ShowingView();
        else if (fightAFriendSelectedImage.activeSelf) fightAFriendPanel.ShowingView();
        else if (fightACoachSelectedImage.activeSelf) fightACoachPanel.ShowingView();
        else if (fightAComputerSelectedImage.activeSelf) fightAComputerPanel.ShowingView();
        else if (challengeAcademySelectedImage.activeSelf) challengeAcademyPanel.ShowingView();
    }

    public void TeamGroupOpponentClicked()
    {
        if (!teamGroupSelectedImage.activeSelf)
        {
            if (!isInitiate)
            {
                AudioObject.Instance.PlayButtonClick();
            }


            clearAllTeamOpponentSelection();

            slidePanel(teamGroupOpponentPanel.transform, teamGroupSelectedImage, teamGroupOpponentButton, teamGroupPanelList);
            teamGroupOpponentPanel.ShowingView();
        }
    }

    /// <summary>
    /// Clears the one-vs-one markers, since the challenge academy panel belongs to the one-vs-one
    /// list.
    /// </summary>
    public void ChallengeAcademyClicked()
    {
        if (!challengeAcademySelectedImage.activeSelf)
        {
            if (!isInitiate)
            {
                AudioObject.Instance.PlayButtonClick();
            }

            clearAllOneVsOneSelection();

            slidePanel(challengeAcademyPanel.transform, challengeAcademySelectedImage, challengeAcademyButton, oneVsOnePanelList);
            challengeAcademyPanel.ShowingView();
        }

    }

    private void clearAllTeamOpponentSelection()
    {
        teamGroupSelectedImage.SetActive(false);
        challengeAcademySelectedImage.SetActive(false);
    }

    /// <summary>
    /// Each tab handler follows one pattern: do nothing if its tab is already selected, play the
    /// click unless inside Initiate, clear every marker, slide and mark, then refresh the panel.
    /// </summary>
    public void FightInAGroupClicked()
    {
        if (!fightInAGroupSelectedImage.activeSelf)
        {
            if (!isInitiate)
            {
                AudioObject.Instance.PlayButtonClick();
            }


            clearAllOneVsOneSelection();

            slidePanel(fightInAGroupPanel.transform, fightInAGroupSelectedImage, fightInAGroupButton, oneVsOnePanelList);
            fightInAGroupPanel.ShowingView();
        }
    }

    public void FightAFriendClicked()
    {
        if (!fightAFriendSelectedImage.activeSelf)
        {
            if (!isInitiate)
            {
                AudioObject.Instance.PlayButtonClick();
            }


            clearAllOneVsOneSelection();

            slidePanel(fightAFriendPanel.transform, fightAFriendSelectedImage, fightAFriendButton, oneVsOnePanelList);
            fightAFriendPanel.ShowingView();
        }
    }

    public void FightACoachClicked()
    {
        if (!fightACoachSelectedImage.activeSelf)
        {
            if (!isInitiate)
            {
                AudioObject.Instance.PlayButtonClick();
            }

            clearAllOneVsOneSelection();

            slidePanel(fightACoachPanel.transform, fightACoachSelectedImage, fightACoachButton, oneVsOnePanelList);
            fightACoachPanel.ShowingView();
        }
    }

    public void FightAComputerClicked()
    {
        if (!fightAComputerSelectedImage.activeSelf)
        {
            if (!isInitiate)
            {
                AudioObject.Instance.PlayButtonClick();
            }

            clearAllOneVsOneSelection();

            slidePanel(fightAComputerPanel.transform, fightAComputerSelectedImage, fightAComputerButton, oneVsOnePanelList);
            fightAComputerPanel.ShowingView();
        }
    }

    /// <summary>
    /// Only the challenge academy panel receives the institution list.
    /// </summary>
    public void OnAllInstitutionResponse(AllInstitutionResponse allInstitution)
    {
        challengeAcademyPanel.OnAllInstitutionResponse(allInstitution);
    }

    /// <summary>
    /// Clears all five markers, so after slidePanel exactly one is active, which ShowingView
    /// depends on to pick the panel to refresh.
    /// </summary>
    private void clearAllOneVsOneSelection()
    {
        fightInAGroupSelectedImage.SetActive(false);
        fightAFriendSelectedImage.SetActive(false);
        fightACoachSelectedImage.SetActive(false);
        fightAComputerSelectedImage.SetActive(false);
        challengeAcademySelectedImage.SetActive(false);
    }

    /// <summary>
    /// Shared last step of a tab switch: the slide runs over the whole list, then the marker is
    /// shown and the button moves to the end of its parent's child order so it draws above its
    /// sibling buttons.
    /// </summary>
    private void slidePanel(Transform panel, GameObject selectedImage, Button selectedButton, List<Transform> panelList)
    {
        ViewUtils.SlidePanels(panelList, panel, !isInitiate);
        selectedImage.SetActive(true);
        selectedButton.transform.SetAsLastSibling();
    }
}
