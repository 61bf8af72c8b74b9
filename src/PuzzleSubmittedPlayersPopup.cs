/*
 * Shows the players who submitted a variation, reusing the PlayerViewGame rows kept in playerList
 * and creating more only when the list is too short. All rows are hidden first, then the first N
 * are filled and shown, so any leftover rows stay hidden.
 */
using System.Collections.Generic;
using Messages;
using UnityEngine;

public class PuzzleSubmittedPlayersPopup : BasePopup
{
    [SerializeField] private Transform playersHolder;

    private List<PlayerViewGame> playerList = new List<PlayerViewGame>();

    /// <summary>
    /// With 3 cached rows and 5 players, extraCount is 2: rows 0–2 get players 0–2, and two new
    /// rows get players 3 and 4 and are appended. With 5 cached rows and 2 players, only rows 0–1
    /// are filled.
    /// </summary>
    public void ShowPlayers(SubmittedPuzzleVariation submittedVariation)
    {
        clearAllPlayers();

        int currCount = playerList.Count;
        int newCount = submittedVariation.submittedPlayers.Count;
        int extraCount = newCount - currCount;

        if (extraCount > 0)
        {
            for (int i = 0; i < currCount; i++)
            {
                PlayerViewGame p = playerList[i];
                p.SetPlayerData(submittedVariation.submittedPlayers[i], string.Empty, false);
                p.gameObject.SetActive(true);
            }

            List<PlayerViewGame> newPlayers = PrefabHandler.Instance.getPrefabList<PlayerViewGame>(
                extraCount, playersHolder, true);
            for (int i = 0; i < extraCount; i++)
            {
                PlayerViewGame p = newPlayers[i];
                p.SetPlayerData(submittedVariation.submittedPlayers[currCount + i], string.Empty, false);
                p.gameObject.SetActive(true);
                playerList.Add(p);
            }
        }
        else
        {
            for (int i = 0; i < newCount; i++)
            {
                PlayerViewGame p = playerList[i];
                p.SetPlayerData(submittedVariation.submittedPlayers[i], string.Empty, false);
                p.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Rows are only deactivated, never destroyed, so the next call can reuse them.
    /// </summary>
    private void clearAllPlayers()
    {
        for (int i = 0, count = playerList.Count; i < count; i++)
        {
            playerList[i].gameObject.SetActive(false);
        }
    }
}
