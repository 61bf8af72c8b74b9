/*
 * Shows a waiting screen for a game that is looking for players. SetData first clears everything
 * and then stores the game. It fills team names from the local chat database and shows the icon
 * and slot counts for the game type. It also shows a watermark for the player's own or another
 * institution, and either a cancel or a withdraw button. GotPlayers later fills the visible slots,
 * and cancel or withdraw report this game's link id to BaseController.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;

using CommonLib;
using Messages;

public class OpponentsSearchPopup : BasePopup {
    [SerializeField]
    private GameObject academyWaterMark;
    [SerializeField]
    private GameObject globeWaterMark;
    [SerializeField]
    private GameObject oneVsOneIcon;
    [SerializeField]
    private GameObject oneVsTeamIcon;
    [SerializeField]
    private GameObject teamVsTeamIcon;
    [SerializeField]
    private Text team1Text;
    [SerializeField]
    private Text team2Text;
    [SerializeField]
    private List<SearchPlayerProfile> teamAList;
    [SerializeField]
    private List<SearchPlayerProfile> teamBList;
    [SerializeField]
    private Button cancelButton;
    [SerializeField]
    private Button withdrawButton;

    /// <summary>
    /// Values kept from SetData for later calls. The type decides how GotPlayers clears slots, and
    /// the link id identifies this game to hidePopup and to the buttons.
    /// </summary>
    private int gameType;
    private long gameLinkId;
    private List<long> groupIdList;
    private bool amITheOwner;

    public void SetData(int gameType, long gameLinkId, List<long> groupIdList, int institutionId, bool amITheOwner) {
        clearAll();
        this.gameType = gameType;
        this.gameLinkId = gameLinkId;
        this.groupIdList = groupIdList;
        this.amITheOwner = amITheOwner;
        showGroupNames();

        // Each side gets one or four active profile slots. OneVsTeam and TeamVsOne share one icon
        // and mirror it by forcing its x scale positive or negative.
        switch ((MessageDataConstants.GameType)this.gameType) {
            case MessageDataConstants.GameType.OneVsOne:
                oneVsOneIcon.SetActive(true);
                addProfiles(1, teamAList.Count, teamAList);
                addProfiles(1, teamBList.Count, teamBList);
                break;
            case MessageDataConstants.GameType.OneVsTeam:
                oneVsTeamIcon.SetActive(true);
                Vector2 localScale = oneVsTeamIcon.transform.localScale;
                localScale.x = localScale.x > 0 ? localScale.x : -localScale.x;
                oneVsTeamIcon.transform.localScale = localScale;
                addProfiles(1, teamAList.Count, teamAList);
                addProfiles(4, teamBList.Count, teamBList);
                break;
            case MessageDataConstants.GameType.TeamVsTeam:
                teamVsTeamIcon.SetActive(true);
                addProfiles(4, teamAList.Count, teamAList);
                addProfiles(4, teamBList.Count, teamBList);
                break;
            case MessageDataConstants.GameType.TeamVsOne:
                oneVsTeamIcon.SetActive(true);
                localScale = oneVsTeamIcon.transform.localScale;
                localScale.x = localScale.x < 0 ? localScale.x : -localScale.x;
                oneVsTeamIcon.transform.localScale = localScale;
                addProfiles(4, teamAList.Count, teamAList);
                addProfiles(1, teamBList.Count, teamBList);
                break;
        }
        // The academy watermark marks a game of the player's current institution; any other id
        // shows the globe.
        if (institutionId == GlobalData.Instance.CurrentInstitutionID) {
            academyWaterMark.SetActive(true);
        } else {
            globeWaterMark.SetActive(true);
        }
        // Owners can cancel the game; everyone else can only withdraw.
        cancelButton.gameObject.SetActive(amITheOwner);
        withdrawButton.gameObject.SetActive(!amITheOwner);
    }

    /// <summary>
    /// Nothing is shown when there is no group. In OneVsOne, a single-user chat names no team;
    /// instead, the member who is not the local player goes into team B's first slot, chosen from
    /// the chat's first two members. Other types name team 1 from the first group and team 2 from
    /// the second, or only team 2 when there is one group.
    /// </summary>
    private void showGroupNames() {
        if (groupIdList != null && groupIdList.Count > 0) {
            ChatGroup chatGroup1 = SQLiteConnection.Instance.GetChatGroup(groupIdList[0]);
            if (gameType == (int)MessageDataConstants.GameType.OneVsOne) {
                if (chatGroup1.isSingleUser) {
                    for (int i = 0; i < 2; i++) {
                        if (chatGroup1.membersList[i].playerId != CommonLib.PlayerInfo.Instance.playerId) {
                            teamBList[0].SetPlayer(chatGroup1.membersList[i], false);
                        }
                    }
                } else {
                    team2Text.text = chatGroup1.groupName;
                }
            } else {
                if (groupIdList.Count > 1) {
                    ChatGroup chatGroup2 = SQLiteConnection.Instance.GetChatGroup(groupIdList[1]);
                    team1Text.text = chatGroup1.groupName;
                    team2Text.text = chatGroup2.groupName;
                } else {
                    team2Text.text = chatGroup1.groupName;
                }
            }
        }
    }

    /// <summary>
    /// Closes only when the id matches this popup's game, so calls for other games are ignored.
    /// </summary>
    public void hidePopup(long gameLinkId) {
        if (gameLinkId == this.gameLinkId) {
            hidePopup();
        }
    }

    /// <summary>
    /// Slots beyond the players received are cleared, and the flag passed is false only for
    /// OneVsOne. With three team A players and four slots, slots 0 to 2 get players and slot 3 is
    /// cleared.
    /// </summary>
    public void GotPlayers(List<BasePlayer> teamAPlayers, List<BasePlayer> teamBPlayers) {
        int teamACount = teamAPlayers.Count;
        for (int i = 0, len = teamAList.Count; i < len; i++) {
            if (i < teamACount) {
                teamAList[i].SetPlayer(teamAPlayers[i], true);
            } else {
                teamAList[i].ClearPlayer(gameType != (int)MessageDataConstants.GameType.OneVsOne);
            }
        }
        int teamBCount = teamBPlayers.Count;
        for (int i = 0, len = teamBList.Count; i < len; i++) {
            if (i < teamBCount) {
                teamBList[i].SetPlayer(teamBPlayers[i], true);
            } else {
                teamBList[i].ClearPlayer(gameType != (int)MessageDataConstants.GameType.OneVsOne);
            }
        }
    }

    public void OnCancelButton() {
        AudioObject.Instance.PlayButtonClick();
        BaseController.Instance.OnCancelClick(gameLinkId);
    }

    public void OnWithdrawButton() {
        AudioObject.Instance.PlayButtonClick();
        BaseController.Instance.OnWithdrawClick(gameLinkId);
    }

    /// <summary>
    /// Switches on the first count of the first totalProfiles slots and switches off the rest. For
    /// example, count 1 over four slots leaves slot 0 on and slots 1 to 3 off.
    /// </summary>
    private void addProfiles(int count, int totalProfiles, List<SearchPlayerProfile> playerProfileList) {
        for (int i = 0; i < totalProfiles; i++) {
            playerProfileList[i].gameObject.SetActive(i < count);
        }
    }

    /// <summary>
    /// Resets icons, watermarks, names and every slot, so a reused popup shows nothing from the
    /// previous game.
    /// </summary>
    private void clearAll() {
        oneVsOneIcon.SetActive(false);
        oneVsTeamIcon.SetActive(false);
        teamVsTeamIcon.SetActive(false);
        academyWaterMark.SetActive(false);
        globeWaterMark.SetActive(false);
        team1Text.text = string.Empty;
        team2Text.text = string.Empty;
        int teamACount = teamAList.Count;
        int teamBCount = teamBList.Count;
        for (int i = 0; i < teamACount; i++) {
            teamAList[i].ClearPlayer(true);
        }
        for (int i = 0; i < teamBCount; i++) {
            teamBList[i].ClearPlayer(true);
        }
    }

}
