/*
 * Lists tournament players in rank rows. The local player's entry goes into its own row and every
 * other player into pooled rows, cloning the template row when the pool runs short.
 * SetSizeAndPosition fits the panel between a top and a bottom padding on the 1280-high canvas.
 */
using CommonLib;
using Messages;
using System.Collections.Generic;
using UnityEngine;

public class TournamentLeaderboard : MonoBehaviour
{
    [SerializeField]
    private RankRow otherRanks;
    [SerializeField]
    private RankRow myOtherRank;
    [SerializeField]
    private GameObject noUsersMessage;

    private List<RankRow> otherRankList = new List<RankRow>();
    private List<TournamentPlayer> playerList;

    private void Awake()
    {
        otherRankList.Add(otherRanks);
        otherRanks.ClearData();
        myOtherRank.ClearData();
    }

    public void SetSizeAndPosition(float topPadding, float bottomPadding)
    {
        // Height is 1280 minus both paddings and the centre is placed so the top edge sits
        // topPadding below the screen top: padding 200 and 100 give height 980 and y = 640 - (200
        // + 490) = -50.
        ViewUtils.SetHeight(transform, GameConstants.TOTAL_SCREEN_HEIGHT - (topPadding + bottomPadding));
        ViewUtils.SetYPos(transform, GameConstants.TOP_END - (topPadding + ((RectTransform)transform).sizeDelta.y * 0.5f));
    }

    public void SetLeaderboardResponse(TournamentLeaderboardResponse leaderboardResponse)
    {
        hideAll();

        // The list is used in the server's order; no sorting happens here.
        playerList = leaderboardResponse.playerList;

        int totalPlayers = playerList.Count;

        if (totalPlayers > 0)
        {
            int totalViews = otherRankList.Count;
            int viewIndex = 0;

            for (int i = 0; i < totalPlayers; i++)
            {
                TournamentPlayer player = playerList[i];

                // The player matching PlayerInfo.Instance.playerId does not use a pooled row, so
                // the others fill the pool without gaps.
                if (player.playerId == PlayerInfo.Instance.playerId)
                {
                    myOtherRank.SetData(player);
                }
                else
                {
                    if (viewIndex < totalViews)
                    {
                        otherRankList[viewIndex].SetData(player);
                        viewIndex++;
                    }
                    else
                    {
                        // Clones join the pool for later calls; viewIndex stays at the old pool
                        // size, so every later player in this pass also gets a new clone.
                        RankRow row = Instantiate(otherRanks);
                        row.transform.SetParent(otherRanks.transform.parent, false);
                        row.ClearData();
                        otherRankList.Add(row);
                        row.SetData(player);
                    }
                }
            }
        }
        else
        {
            // With no players, only the message shows; the local player's row stays cleared from
            // hideAll.
            noUsersMessage.SetActive(true);
        }
    }

    private void hideAll()
    {
        int totalViews = otherRankList.Count;
        for (int i = 0; i < totalViews; i++)
            otherRankList[i].ClearData();

        myOtherRank.ClearData();
        noUsersMessage.SetActive(false);
    }
}
