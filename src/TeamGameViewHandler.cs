/*
 * Arranges and drives a team game on top of BaseGameViewHandler. It places the board, move strip
 * and player views for landscape or portrait, and swaps the teams' sides when the board is
 * flipped. Against one opponent it shows a computer or single player view instead of an opponents'
 * team view. Roster updates fill these views from the stored board colour. Chats, votes, recorded
 * moves and game end go to TeamGameChat, except public opponent chats, which go to
 * GameChattingPanel.
 */
using UnityEngine;
using Messages;
using System.Collections.Generic;
using CommonLib;

public class TeamGameViewHandler : BaseGameViewHandler
{
    private TeamPlayersView myTeam;
    private TeamPlayersView opponentsTeam;
    private PlayerViewGame opponentView;
    private ComputerViewGame computerView;

    public TeamGameViewHandler()
    {

    }

    public override void CreateBoardView()
    {
        base.CreateBoardView();
        if (GlobalData.Instance.IsLandscape)
            ViewUtils.SetPosition(Board.Instance.transform, (topBG.localPosition.x), GameConstants.TEAM_GAME_BOARD_LANDSCAPE_Y);
        else
            ViewUtils.SetYPos(Board.Instance.transform, GameConstants.TOP_END - GameConstants.TEAM_GAME_BOARD_PORTRAIT_Y);
    }

    public override void CreateNotationsView()
    {
        base.CreateNotationsView();
        if (GlobalData.Instance.IsLandscape)
        {
            ViewUtils.SetWidth(MovesNotation.Instance.transform, (GameTableController.Instance.TopBG.sizeDelta.y));
            ViewUtils.SetPosition(MovesNotation.Instance.transform, GameTableController.Instance.TopBG.localPosition.x, GameConstants.MOVE_NOTATION_Y_LANDSCAPE);
        }
        else
        {
            ViewUtils.SetWidth(MovesNotation.Instance.transform, (GameConstants.TOTAL_SCREEN_WIDTH));
            ViewUtils.SetPosition(MovesNotation.Instance.transform, 0f, GameConstants.TOP_END - GameConstants.TEAM_GAME_MOVE_NOTATION_Y);
        }
    }

    public override void CreatePlayers()
    {
        base.CreatePlayers();
        // Views are created only on the first call, while myTeam is still null. Later calls just
        // run base.CreatePlayers.
        if (myTeam == null)
        {
            myTeam = PrefabHandler.Instance.getNewPrefab<TeamPlayersView>(layer1.transform);
            // Spectators see neutral labels, "Team - 1" and "Team - 2", instead of "My Team" and
            // "Opponents".
            myTeam.TeamName = GameTableController.Instance.IsSpectator ? "Team - 1" : "My Team";
            if (oneVsTeam)
            {
                // A computerLevel above zero means a computer opponent. The single opponent view
                // is made with false and is activated later in OnPlayerList.
                if (computerLevel > 0)
                    computerView = PrefabHandler.Instance.getNewPrefab<ComputerViewGame>(layer1.transform, false);
                else
                    opponentView = PrefabHandler.Instance.getNewPrefab<PlayerViewGame>(layer1.transform, false);
            }
            else
            {
                opponentsTeam = PrefabHandler.Instance.getNewPrefab<TeamPlayersView>(layer1.transform);
                opponentsTeam.TeamName = GameTableController.Instance.IsSpectator ? "Team - 2" : "Opponents";
            }

            positionPlayers();
        }
    }

    protected override void positionPlayers()
    {
        base.positionPlayers();
        // Does nothing until CreatePlayers has made myTeam. By default your team sits at the
        // bottom and the opponents at the top.
        if (myTeam != null)
        {
            float myTeamYPos = GlobalData.Instance.IsLandscape ? GameConstants.TEAM_GAME_PLAYER_VIEW_BOTTOM_LANDSCAPE : GameConstants.TOP_END - GameConstants.TEAM_GAME_PLAYER_VIEW_BOTTOM;
            float oppTeamYPos = GlobalData.Instance.IsLandscape ? GameConstants.TEAM_GAME_PLAYER_VIEW_TOP_LANDSCAPE : GameConstants.TOP_END - GameConstants.TEAM_GAME_PLAYER_VIEW_TOP;
            // A flipped board swaps the two Y positions.
            if (GameTableController.Instance.FlippedBoard)
            {
                myTeamYPos = GlobalData.Instance.IsLandscape ? GameConstants.TEAM_GAME_PLAYER_VIEW_TOP_LANDSCAPE : GameConstants.TOP_END - GameConstants.TEAM_GAME_PLAYER_VIEW_TOP;
                oppTeamYPos = GlobalData.Instance.IsLandscape ? GameConstants.TEAM_GAME_PLAYER_VIEW_BOTTOM_LANDSCAPE : GameConstants.TOP_END - GameConstants.TEAM_GAME_PLAYER_VIEW_BOTTOM;
            }

            ViewUtils.SetYPos(myTeam.transform, myTeamYPos);
            if (oneVsTeam)
            {
                Transform oppTransform;
                if (computerLevel > 0)
                    oppTransform = computerView.transform;
                else
                    oppTransform = opponentView.transform;

                // In landscape the single opponent is placed from topBG's x plus half its
                // sizeDelta.y, minus SINGLE_PLAYER_XPOS. In portrait it is measured in from the
                // right edge.
                if (GlobalData.Instance.IsLandscape)
                    ViewUtils.SetPosition(oppTransform, topBG.localPosition.x + (topBG.sizeDelta.y * 0.5f) - GameConstants.SINGLE_PLAYER_XPOS, oppTeamYPos);
                else
                    ViewUtils.SetPosition(oppTransform, GameConstants.RIGHT_END - GameConstants.SINGLE_PLAYER_XPOS, oppTeamYPos);
            }
            else
            {
                ViewUtils.SetYPos(opponentsTeam.transform, oppTeamYPos);
            }
        }
    }

    public override void CreateOtherPeripherals()
    {
        base.CreateOtherPeripherals();
        PrefabHandler.Instance.getNewPrefab<TeamGameChat>(layer1.transform);
    }

    public override void OnPlayerList(PlayerList playerList)
    {
        // Your side comes from the stored BoardSetup. The other side's list feeds the opponent
        // view, and the single player view takes only that list's first player, which must exist.
        BoardSetup currBoard = GlobalData.Instance.GetStoredSocketMessage<BoardSetup>();
        if (currBoard.isMyColorWhite)
        {
            myTeam.SetTeamPlayers(playerList.whiteTeamPlayers);
            if (oneVsTeam)
            {
                if (computerLevel > 0)
                {
                    computerView.ComputerLevel = computerLevel;
                    computerView.gameObject.SetActive(true);
                }
                else
                {
                    opponentView.SetPlayerData(playerList.blackTeamPlayers[0]);
                    opponentView.gameObject.SetActive(true);
                }
            }
            else
            {
                opponentsTeam.SetTeamPlayers(playerList.blackTeamPlayers);
            }
        }
        else
        {
            myTeam.SetTeamPlayers(playerList.blackTeamPlayers);
            if (oneVsTeam)
            {
                if (computerLevel > 0)
                {
                    computerView.ComputerLevel = computerLevel;
                    computerView.gameObject.SetActive(true);
                }
                else
                {
                    opponentView.SetPlayerData(playerList.whiteTeamPlayers[0]);
                    opponentView.gameObject.SetActive(true);
                }
            }
            else
            {
                opponentsTeam.SetTeamPlayers(playerList.whiteTeamPlayers);
            }
        }

        // Votes are refreshed for the new roster before base.OnPlayerList runs.
        TeamGameChat.Instance.TeamPlayersUpdated();
        base.OnPlayerList(playerList);
    }

    protected override void enableRecordingAfterMove()
    {
        base.enableRecordingAfterMove();
        // Move recording is switched on after the base step runs.
        Board.Instance.IsRecording = true;
    }

    /// <summary>
    /// Sends a suggestion for your team on the current board, with canVote taken from whether it is
    /// currently your move.
    /// </summary>
    public override void SendMoveSuggestion(int replyChatId, string moveNames, string moveNotations, int startingMoveNumber, bool isWhiteMove)
    {
        SendMoveSuggestion moveSuggestion = new SendMoveSuggestion();
        moveSuggestion.boardId = GameTableController.Instance.BoardID;
        moveSuggestion.teamId = GameTableController.Instance.MyTeamID;
        moveSuggestion.canVote = Board.Instance.IsMyMove;
        moveSuggestion.replyChatId = replyChatId;
        moveSuggestion.moveNames = moveNames;
        moveSuggestion.moveNotations = moveNotations;
        moveSuggestion.startingMoveNumber = startingMoveNumber;
        moveSuggestion.isWhiteMove = isWhiteMove;
        MessageHandler.Instance.SendMessage(moveSuggestion);
    }

    public override void OnGameChat(GameChat gameChat)
    {
        base.OnGameChat(gameChat);
        // A public chat with a negative teamId is an opponent-to-opponent message and goes to
        // the shared chatting panel; everything else goes to the team chat.
        if (gameChat.chatType == (int)MessageDataConstants.GameChatTypes.Public && gameChat.teamId < 0)
        {
            GameChattingPanel gamechatPanel = PrefabHandler.Instance.getSingleTonPrefabs<GameChattingPanel>();
            gamechatPanel.AddChat(gameChat);
        }
        else
        {
            TeamGameChat.Instance.ReceivedGameChat(gameChat);
        }
    }

    public override void UpdateGameChatNotification()
    {
        base.UpdateGameChatNotification();
        TeamGameChat.Instance.UpdateGameChatNotification();
    }

    public override void OnChatVoteResponse(ChatVoteResponse voteResponse)
    {
        base.OnChatVoteResponse(voteResponse);
        TeamGameChat.Instance.ReceivedChatVoteResponse(voteResponse);
    }

    public override void RecordMove(List<string[]> recordList)
    {
        base.RecordMove(recordList);
        TeamGameChat.Instance.RecordMove(recordList);
    }

    public override void AutoStopMovePlay()
    {
        base.AutoStopMovePlay();
        TeamGameChat.Instance.AutoStopMovePlay();
    }

    /// <summary>
    /// Leaving is not allowed mid-game: the logout confirmation always leads to the error popup.
    /// </summary>
    protected override void ConfirmBeforeLogout()
    {
        base.ConfirmBeforeLogout();
        ToLobbyError();
    }

    protected override void ToLobbyError()
    {
        base.ToLobbyError();
        InformationPopup resignConfirm = PrefabHandler.Instance.getSingleTonPrefabs<InformationPopup>(PopupLayer.Instance.Layer2);
        // The popup's button offers a resignation suggestion and not a way out: its callback
        // closes the popup and calls OnGameEndClick(false).
        resignConfirm.SetMessage("Error", "You cannot leave the running game.", "Suggest Resignation");
        resignConfirm.SetCallback(delegate
        {
            resignConfirm.hidePopup();
            GameTableController.Instance.OnGameEndClick(false);
        }, null);
        resignConfirm.showPopup();
    }

    /// <summary>
    /// After the base handling, team chat input and every open move suggestion are disabled.
    /// </summary>
    public override void OnGameEnd(GameEnd gameEndMessage)
    {
        base.OnGameEnd(gameEndMessage);
        TeamGameChat.Instance.DisableChat();
        TeamGameChat.Instance.DisableAllSuggestions();
    }
}
