/*
 * Draw result popup that, after the base fills my team's profiles, fills a second row with the
 * other team and its rating change, or shows a computer view instead. For spectators of a decisive
 * game it switches to a winner and loser layout.
 */
using System.Collections.Generic;
using Messages;
using UnityEngine;
using UnityEngine.UI;
using CommonLib;

public class DrawPopup : BaseGameEndPopup
{
    [SerializeField]private List<BasePlayerView> opponentProfileList;
	[SerializeField]private Transform myTeamLayer,opponentsTeamLayer;
	[SerializeField]private GameObject drawIcon,winnerText, loserText;
    [SerializeField]private ComputerViewGame computerView;
    


    protected override void setPlayerData(GameEnd gameEndMessage, bool didIWin)
    {
        base.setPlayerData(gameEndMessage, didIWin);
		PlayerList players = GlobalData.Instance.GetStoredSocketMessage<PlayerList>();
        List<PlayerGame> playerList = null;

		// The test is the reverse of the base class, so this takes the other team's list, and the
		// rating below takes the other side's figure.
		if(GameTableController.Instance.MyTeamID != players.whiteTeamId)
        {
            playerList = players.whiteTeamPlayers;
        }
        else
        {
            playerList = players.blackTeamPlayers;
        }
		int teamRatingChange = didIWin ? gameEndMessage.loserTeamRating : gameEndMessage.winnerTeamRating;


        int playerListCount = playerList.Count;
        int profileListCount = opponentProfileList.Count;
        // A computer level above 0 means no opponent players are shown: every opponent slot is
        // hidden and the computer view gets the level.
        if (GameTableController.Instance.ComputerLevel > 0)
        {
            computerView.ComputerLevel = GameTableController.Instance.ComputerLevel;
            for (int i = 0; i < profileListCount; i++)
            {
                opponentProfileList[i].gameObject.SetActive(false);
            }
        }
        else
        {
            computerView.gameObject.SetActive(false);
        for (int i = 0; i < profileListCount; i++)
        {
            if (i < playerListCount)
            {
                int oldRating = playerList[i].rating;
                // Same format as the base class: 1480 with +8 shows "(1480 + 8)" and stores 1488.
                string ratingChange = "(" + oldRating.ToString() + " " + (teamRatingChange >= 0 ? "+" : "-") + " " + Mathf.Abs(teamRatingChange) + ")";
                playerList[i].rating = oldRating + teamRatingChange;
                opponentProfileList[i].SetPlayerData(playerList[i], ratingChange, true);
                opponentProfileList[i].gameObject.SetActive(true);
            }
            else
            {
                opponentProfileList[i].gameObject.SetActive(false);
            }
        }
        }
		// For a spectator viewing a result other than a draw, the layout switches to
		// winner/loser labels, and the labels swap places when my side lost.
		if(GameTableController.Instance.IsSpectator && gameEndMessage.winState != (int)MessageDataConstants.GameResults.Draw)
		{
			// My row moves up to 155 and the opponents' down to -125; when my side lost, the
			// winner label goes down to -300 and the loser up to 300, so each label sits on its
			// team's side.
			ViewUtils.SetYPos (myTeamLayer, 155);
			ViewUtils.SetYPos (opponentsTeamLayer, -125);
			drawIcon.SetActive (false);
			winnerText.SetActive (true);
			loserText.SetActive (true);
			if(!didIWin)
			{
				ViewUtils.SetYPos (winnerText.transform, -300);
				ViewUtils.SetYPos (loserText.transform, 300);

			}
        }
    }

  
}
