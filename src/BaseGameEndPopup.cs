/*
 * Fills a game-end popup with the result. SetData sets didIWin by comparing the message's winnerId
 * with MyTeamID, and passes that flag to setPlayerData, which shows my team with its rating
 * change, and to setWinTypeText, which writes the result line. The buttons leave the popup in one
 * of three ways: hiding it, switching to the main menu scene with a request to open war creation,
 * or handing GameTableController a lobby response built on the spot.
 */
using System.Collections.Generic;
using Messages;
using UnityEngine;
using UnityEngine.UI;
using CommonLib;

public class BaseGameEndPopup : BasePopup
{
    /// <summary>
    /// Profile views for my team, filled in slot order; slots beyond the player count are hidden.
    /// </summary>
    [SerializeField]protected List<BasePlayerView> winnerProfileList;
    [SerializeField]protected Text winTypeText;

    public void OnBackButtonClick()
    {
        hidePopup();
    }

    public void OnCreateWarClick()
    {
		Dictionary<string, object> sceneMetaData = new  Dictionary<string, object>();
		sceneMetaData.Add("OpenCreateWar",true);
		Scene0Controller.SwitchScene((int)GlobalData.ScenesIndex.MAIN_MENU_SCENE, sceneMetaData);
    }

    public void OnToLobbyClick()
    {
        // No request is sent: a LobbyResponse marked successful is built here and given to
        // GameTableController as if the lobby call had succeeded.
        LobbyResponse lobbyResponse = new LobbyResponse{success = true};
        GameTableController.Instance.OnLobbyResponse(lobbyResponse);
    }

    public override void hidePopup()
    {
        OpenClosePoint = null;
        base.hidePopup();
    }

    public void SetData(GameEnd gameEndMessage)
    {
        bool didIWin = gameEndMessage.winnerId == GameTableController.Instance.MyTeamID;

        setPlayerData(gameEndMessage,didIWin);
        setWinTypeText(gameEndMessage, didIWin);

    }
    protected virtual void setPlayerData(GameEnd gameEndMessage,bool didIWin)
    {
		PlayerList players = GlobalData.Instance.GetStoredSocketMessage<PlayerList>();
        List<PlayerGame> playerList = null; 

		// My team is white only when MyTeamID equals whiteTeamId; any other ID takes the black
		// list.
		if(GameTableController.Instance.MyTeamID == players.whiteTeamId)
        {
            playerList = players.whiteTeamPlayers;
            
        }
        else
        {
            playerList = players.blackTeamPlayers;
        }
		// The message holds one change per side, and every shown player gets the same figure for
		// my side.
		int teamRatingChange = didIWin? gameEndMessage.winnerTeamRating:gameEndMessage.loserTeamRating;


        int playerListCount = playerList.Count;
        for (int i = 0; i < winnerProfileList.Count; i++)
        {
            if (i < playerListCount)
            {
                int oldRating = playerList[i].rating;
                // For example, oldRating 1500 with a change of -12 shows "(1500 - 12)" and the
                // next line stores 1488; a change of 0 shows "+ 0".
                string ratingChange = "(" + oldRating.ToString() + " " + (teamRatingChange >= 0 ? "+" : "-") + " " + Mathf.Abs(teamRatingChange) + ")";
                playerList[i].rating = oldRating + teamRatingChange;
                winnerProfileList[i].SetPlayerData(playerList[i], ratingChange, true);
                winnerProfileList[i].gameObject.SetActive(true);
            }
            else
            {
                winnerProfileList[i].gameObject.SetActive(false);
            }
        }
    }

    protected void setWinTypeText(GameEnd gameEndMessage, bool didIWin)
    {
        // Only winState 1 replaces "Draw" with Won or Lost; a spectator sees the side from
        // Board.Instance.AmIWhite first, e.g. "White Lost".
        string text = "Draw";
        if (gameEndMessage.winState == 1)
        {
            text = string.Empty;
            if (GameTableController.Instance.IsSpectator)
            {
                text = (Board.Instance.AmIWhite ? "White" : "Black")+" ";
            }
            text += (didIWin ? "Won" : "Lost");

        }
        // A reason is appended to any result, e.g. "Draw by Agreement" or "White Lost by
        // Resignation"; types not listed add nothing.
        switch ((MessageDataConstants.WinType)gameEndMessage.winType)
        {
            case MessageDataConstants.WinType.Timeout: text += " by Time"; break;
            case MessageDataConstants.WinType.Agreed: text += " by Agreement"; break;
            case MessageDataConstants.WinType.Resign: text += " by Resignation"; break;
            case MessageDataConstants.WinType.Checkmate: text += " by Checkmate"; break;
            case MessageDataConstants.WinType.Stalemate: text += " by Stalemate"; break;
            case MessageDataConstants.WinType.InsufficientPiece: text += " by Insufficient Pieces"; break;
            case MessageDataConstants.WinType.ThreefoldRepetition: text += " by Threefold Repetition"; break;
        }
        winTypeText.text = text;

        

    }

}
