/*
 * Shows a ranked leaderboard filtered by a chat group, a season range and a game format. A server
 * response supplies the player list, and every change of group, range or format reruns
 * rearrangeLeaderboard. That method clears all rows, sorts players by the selected rating and
 * numbers only members of the chosen group. The first three ranks fill three reusable top rows and
 * later ranks fill a pool of rows that grows on demand. The local player's entry goes to its own
 * dedicated row in either section. The selection state is kept in selectedChatGroup,
 * isCurrentSeason and currentFormat.
 */
using System.Collections.Generic;
using CommonLib;
using Messages;
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardPopup : BasePopup
{
    [SerializeField]
    private Button groupButton;
    [SerializeField]
    private Button durationButton;
    [SerializeField]
    private Button formatButton;
    [SerializeField]
    private CountDownTimer seasonEndsText;
    [SerializeField]
    private RankRow rank123;
    [SerializeField]
    private RankRow myRank123;
    [SerializeField]
    private RankRow otherRanks;
    [SerializeField]
    private RankRow myOtherRank;
    /// <summary>
    /// Number of podium rows; topRankList holds exactly this many once Awake has run.
    /// </summary>
    private const int TOP_RANK_COUNT = 3;

    private List<RankRow> topRankList = new List<RankRow>();
    private List<RankRow> otherRankList = new List<RankRow>();
    private List<RankRow> sortedPlayerList = new List<RankRow>();
    private List<LobbyPlayer> playerList;
    private ChatGroup selectedChatGroup;
    private int currentFormat;
    private ABFeatures aBFeatures;
    private bool isCurrentSeason = true;

    protected override void Awake()
    {
        base.Awake();
        topRankList.Add(rank123);
        otherRankList.Add(otherRanks);

        // rank123 is already the first entry, so only TOP_RANK_COUNT - 1 clones are made, here
        // two.
        for (int i = 0; i < TOP_RANK_COUNT - 1; i++)
        {
            RankRow rankRow = Instantiate(rank123);
            rankRow.transform.SetParent(rank123.transform.parent, false);
            rankRow.ClearData();
            topRankList.Add(rankRow);
        }

        aBFeatures = GlobalData.Instance.GetStoredSocketMessage<ABFeatures>();
        selectedChatGroup = SQLiteConnection.Instance.GetDefaultChatGroup();
        currentFormat = 0;
        seasonEndsText.Prefix = "Ends in ";
    }

    private void setSeasonEndsText()
    {
        // In the current season the countdown runs from the stored time left; otherwise the timer
        // is stopped and hidden.
        if (isCurrentSeason)
        {
            seasonEndsText.gameObject.SetActive(true);
            seasonEndsText.CountdownTimeInMilli = GlobalData.Instance.SeasonLeftTime;
            seasonEndsText.StartCountdown();
        }
        else
        {
            seasonEndsText.KillTimer(false);
            seasonEndsText.gameObject.SetActive(false);
        }
    }

    public void SetLeaderboardResponse(LeaderboardResponse leaderboardResponse)
    {
        playerList = leaderboardResponse.playerList;
        HeaderText = "Leaderboard";
        durationButton.enabled = true;
        durationButton.interactable = true;
        setSeasonEndsText();
        rearrangeLeaderboard();
    }

    public void SetSeasonEndResponse(SeasonEndResponse seasonEndResponse)
    {
        playerList = seasonEndResponse.playerList;
        // The rearrange runs before the label change because rearrangeLeaderboard writes "Current
        // Season" or "All Time" into that label, which would otherwise overwrite "Previous
        // Season".
        rearrangeLeaderboard();
        HeaderText = "Season Details";
        durationButton.enabled = false;
        durationButton.interactable = false;
        durationButton.GetComponentInChildren<Text>().text = "Previous Season";
        seasonEndsText.KillTimer(false);
        seasonEndsText.gameObject.SetActive(false);
    }

    public void OnGroupButtonClick()
    {
        AudioObject.Instance.PlayButtonClick();
        List<ChatGroup> chatGroups = SQLiteConnection.Instance.GetChatGroupList(false, GlobalData.Instance.CurrentInstitutionID, -1);
        List<string> groupNames = new List<string>();
        for (int i = 0; i < chatGroups.Count; i++)
        {
            groupNames.Add(chatGroups[i].groupName);
        }

        RangeSelectionPopup selectionPopup = PrefabHandler.Instance.getNewPrefab<RangeSelectionPopup>(PopupLayer.Instance.Layer2, true);
        selectionPopup.SetData("My Groups", groupButton.GetComponentInChildren<Text>().text, groupNames, (selectedItem, selectedIndex) =>
        {
            // selectedIndex maps back into chatGroups because groupNames was built from that list
            // in the same order.
            selectedChatGroup = chatGroups[selectedIndex];
            rearrangeLeaderboard();
        });
        selectionPopup.showPopup();
    }

    public void OnDurationButtonClick()
    {
        AudioObject.Instance.PlayButtonClick();
        RangeSelectionPopup selectionPopup = PrefabHandler.Instance.getNewPrefab<RangeSelectionPopup>(PopupLayer.Instance.Layer2, true);
        selectionPopup.SetData("Game Season", durationButton.GetComponentInChildren<Text>().text, NameConstants.STATISTICS_DURATION_LIST, (selectedItem, selectedIndex) =>
        {
            // Any label other than "Current Season" means all-time, and the board is rebuilt only
            // when the choice actually flips.
            if (isCurrentSeason != selectedItem.Equals("Current Season"))
            {
                isCurrentSeason = selectedItem.Equals("Current Season");
                setSeasonEndsText();
                rearrangeLeaderboard();
            }
        });
        selectionPopup.showPopup();
    }

    public void OnFormatButtonClick()
    {
        AudioObject.Instance.PlayButtonClick();
        RangeSelectionPopup selectionPopup = PrefabHandler.Instance.getNewPrefab<RangeSelectionPopup>(PopupLayer.Instance.Layer2, true);
        selectionPopup.SetData("Game Type", aBFeatures.gameFormatList[currentFormat], aBFeatures.gameFormatList, (selectedItem, selectedIndex) =>
        {
            if (currentFormat != selectedIndex)
            {
                currentFormat = selectedIndex;
                rearrangeLeaderboard();
            }
        });
        selectionPopup.showPopup();
    }

    private void rearrangeLeaderboard()
    {
        hideAll();
        // Sorting happens before ranks are numbered, and rank counts only players found in the
        // group's member list. Example: sorted players A, X, B, where X is not a member, give A
        // rank 1 and B rank 2.
        playerList.Sort(sortPlayerList);
        groupButton.GetComponentInChildren<Text>().text = selectedChatGroup.groupName;
        durationButton.GetComponentInChildren<Text>().text = isCurrentSeason ? "Current Season" : "All Time";
        formatButton.GetComponentInChildren<Text>().text = aBFeatures.gameFormatList[currentFormat];
        int rank = 0;
        int playerListCount = playerList.Count;
        int selectedMemberCount = selectedChatGroup.membersList.Count;
        for (int i = 0; i < playerListCount; i++)
        {
            for (int j = 0; j < selectedMemberCount; j++)
            {
                if (playerList[i].playerId == selectedChatGroup.membersList[j].playerId)
                {
                    rank++;
                    if (rank <= TOP_RANK_COUNT)
                    {
                        addTopPlayerView(playerList[i], rank);
                    }
                    else
                    {
                        addOtherPlayerView(playerList[i], rank);
                    }
                    // Scanning stops at the first match, so a player is ranked once even if listed
                    // twice in the group.
                    break;
                }
            }
        }
    }

    private void addTopPlayerView(LobbyPlayer player, int rank)
    {
        // The local player goes to the dedicated row and takes no slot, so the other top ranks
        // still fill the shared rows.
        if (player.playerId == PlayerInfo.Instance.playerId)
        {
            myRank123.SetData(player, currentFormat, isCurrentSeason, rank);
        }
        else
        {
            for (int i = 0; i < TOP_RANK_COUNT; i++)
            {
                // A row counts as free while its GameObject is inactive, and the first free one
                // gets this player.
                if (!topRankList[i].gameObject.activeSelf)
                {
                    topRankList[i].SetData(player, currentFormat, isCurrentSeason, rank);
                    break;
                }
            }
        }
    }

    private void addOtherPlayerView(LobbyPlayer player, int rank)
    {
        if (player.playerId == PlayerInfo.Instance.playerId)
        {
            myOtherRank.SetData(player, currentFormat, isCurrentSeason, rank);
        }
        else
        {
            int rankCount = otherRankList.Count;
            for (int i = 0; i < rankCount; i++)
            {
                if (!otherRankList[i].gameObject.activeSelf)
                {
                    otherRankList[i].SetData(player, currentFormat, isCurrentSeason, rank);
                    return;
                }
            }
            // When no free row is left, the template is cloned, cleared and kept in otherRankList
            // so later rebuilds can reuse it.
            RankRow row = Instantiate(otherRanks);
            row.transform.SetParent(otherRanks.transform.parent, false);
            row.ClearData();
            otherRankList.Add(row);
            row.SetData(player, currentFormat, isCurrentSeason, rank);
        }
    }

    private int sortPlayerList(LobbyPlayer player1, LobbyPlayer player2)
    {
        if (isCurrentSeason)
        {
            // Comparing player2 to player1 gives descending order, so a rating of 1600 sorts ahead
            // of 1500.
            return player2.currentSeasonRatingList[currentFormat].CompareTo(player1.currentSeasonRatingList[currentFormat]);
        }
        return player2.allTimeRatingList[currentFormat].CompareTo(player1.allTimeRatingList[currentFormat]);
    }

    private void hideAll()
    {
        // Clears every pooled row, including ones added by earlier rebuilds, and both dedicated
        // rows of the local player.
        for (int i = 0; i < TOP_RANK_COUNT; i++)
        {
            topRankList[i].ClearData();
        }
        int rankCount = otherRankList.Count;
        for (int i = 0; i < rankCount; i++)
        {
            otherRankList[i].ClearData();
        }
        myRank123.ClearData();
        myOtherRank.ClearData();
        sortedPlayerList.Clear();
    }
}
