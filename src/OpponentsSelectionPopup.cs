/*
 * A popup where the player picks either their own side or the opponent side of a game, then
 * exposes the pick through SelectedID, IsSingleOpponent and SelectedSinglePlayerOpponent. Awake
 * builds one TeamSelectionPanel and one OpponentsSelectionPanel under panelHolder. SetData hides
 * both and shows the one that matches OpponentType, wiring in its selection callback.
 */
using Messages;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OpponentsSelectionPopup : BasePopup, AcademyGlobalSwitch.SwitchChanged
{
    [SerializeField]
    private Transform panelHolder;
    [SerializeField]
    private Toggle randomButton;
    [SerializeField]
    private Transform switchHolder;

    TeamSelectionPanel myTeamSelectionPanel;
    OpponentsSelectionPanel opponentsSelectionPanel;
    AcademyGlobalSwitch academyGlobalSwitch;

    private bool isSingleOpponent;
    private BasePlayer singlePlayerOpponent;
    private long selectedID;

    protected override void Awake()
    {
        base.Awake();

        academyGlobalSwitch = PrefabHandler.Instance.getNewPrefab<AcademyGlobalSwitch>(switchHolder);
        myTeamSelectionPanel = PrefabHandler.Instance.getNewPrefab<TeamSelectionPanel>(panelHolder);
        opponentsSelectionPanel = PrefabHandler.Instance.getNewPrefab<OpponentsSelectionPanel>(panelHolder);

        // Initiate runs here so the opponent panels exist before any SetData call reaches them.
        opponentsSelectionPanel.Initiate();
    }

    public void SetData(OpponentType opponentType, long selectedID, bool isSingleOpponent)
    {
        // Both panels are hidden first because the same popup is reused for either side.
        clearAll();

        this.selectedID = selectedID;
        this.isSingleOpponent = isSingleOpponent;

        switch (opponentType)
        {
            case OpponentType.OpponentTeam:
                opponentsSelectionPanel.SetData(onOpponentSelection, this.selectedID);
                showTeamOpponentScreen();
                break;
            case OpponentType.MyTeam:

                // Builds a one-member group with groupId 0 for the player alone, matching the row,
                // where ID 0 stands for the player.
                PlayerChat player = new PlayerChat();
                player.fbId = CommonLib.PlayerInfo.Instance.fbID;
                player.name = CommonLib.PlayerInfo.Instance.firstName;
                player.playerId = CommonLib.PlayerInfo.Instance.playerId;
                player.profilePicType = CommonLib.PlayerInfo.Instance.profileImageType;

                List<PlayerChat> playerList = new List<PlayerChat>();
                playerList.Add(player);

                ChatGroup chatGroup = new ChatGroup();
                chatGroup.groupId = 0;
                chatGroup.groupName = "Fight Individually";
                chatGroup.isSingleUser = true;
                chatGroup.membersList = playerList;

                myTeamSelectionPanel.SetData(TeamSelectionPanel.PanelListType.OnlyAcademyGroups, onMyTeamSelection, this.selectedID, chatGroup, "Coming Soon");
                showMyTeamScreen();
                break;
        }
    }

    public void OnAllInstitutionResponse(AllInstitutionResponse allInstitution)
    {
        opponentsSelectionPanel.OnAllInstitutionResponse(allInstitution);
    }

    /// <summary>
    /// The object is a BasePlayer when isSinglePlayerGroup is set and a ChatGroup otherwise. A
    /// single player sets selectedID to 0 and a group clears singlePlayerOpponent, so only one of
    /// the two describes the pick.
    /// </summary>
    private void onOpponentSelection(object selectedGroup, bool isFromShowingView, bool isSinglePlayerGroup, bool isSingleOpponent)
    {
        if (!isSinglePlayerGroup)
        {
            selectedID = ((ChatGroup)selectedGroup).groupId;
            singlePlayerOpponent = null;
        }
        else
        {
            singlePlayerOpponent = (BasePlayer)selectedGroup;
            selectedID = 0;
        }

        this.isSingleOpponent = isSingleOpponent;

        // A callback raised while the view is being shown only records the current choice; only a
        // pick made by the user closes the popup.
        if (!isFromShowingView)
        {
            hidePopup();
        }
    }

    public BasePlayer SelectedSinglePlayerOpponent
    {
        get
        {
            return singlePlayerOpponent;
        }
    }

    public bool IsSingleOpponent
    {
        get
        {
            return isSingleOpponent;
        }
    }

    public long SelectedID
    {
        get
        {
            return selectedID;
        }
    }

    /// <summary>
    /// The my-team list is cast to ChatGroup in every case, and the single-player flags are
    /// ignored.
    /// </summary>
    private void onMyTeamSelection(object selectedGroup, bool isFromShowingView, bool isSinglePlayerGroup, bool isSingleOpponent)
    {
        selectedID = ((ChatGroup)selectedGroup).groupId;

        if (!isFromShowingView)
        {
            hidePopup();
        }
    }

    private void showMyTeamScreen()
    {
        HeaderText = "Choose My Team";
        myTeamSelectionPanel.gameObject.SetActive(true);
        myTeamSelectionPanel.ShowingView();
    }

    private void showTeamOpponentScreen()
    {
        HeaderText = "Choose Opponents";
        opponentsSelectionPanel.gameObject.SetActive(true);
        opponentsSelectionPanel.ShowingView();
    }

    private void clearAll()
    {
        myTeamSelectionPanel.gameObject.SetActive(false);
        opponentsSelectionPanel.gameObject.SetActive(false);
    }

    public enum OpponentType
    {
        MyTeam, OpponentTeam
    }

    public void AcademySelected()
    {
    }

    public void BothSelected()
    {
    }

    public void GlobalSelected()
    {
    }
}
