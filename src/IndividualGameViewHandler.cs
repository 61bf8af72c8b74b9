/*
 * Lays out a two-sided game (one-on-one, one-versus-team or versus computer): the board at a fixed
 * height, full-width notation, a player panel above and below the board, and a menu button.
 * CreatePlayers uses a team view for my side when my team has more than one player and a single
 * view otherwise; the opponent gets a team view when oneVsTeam is set, a computer view when
 * computerLevel is above zero, and a single player view otherwise. positionPlayers puts my side at
 * the bottom and the opponent at the top, swapping them when the board is flipped. OnPlayerList
 * fills the views using the colour in the stored BoardSetup.
 */
using CommonLib;
using DG.Tweening;
using Messages;
using UnityEngine;
using static Messages.MessageDataConstants;

public class IndividualGameViewHandler : BaseGameViewHandler
{
    private PlayerViewGame myView;
    private PlayerViewGame opponentView;
    private ComputerViewGame computerView;
    private TeamPlayersView myTeam;
    private TeamPlayersView opponentsTeam;

    private GameMenuButton gameMenuButton;

    public IndividualGameViewHandler() : base()
    {

    }

    public override void CreateBackground(GameObject teamGameBG, GameObject individualGameBG)
    {
        // Only the team background is hidden; this does not call the base, so the individual
        // background stays visible.
        teamGameBG.SetActive(false);
    }

    public override void CreateBoardView()
    {
        base.CreateBoardView();
        ViewUtils.SetYPos(Board.Instance.transform, GameConstants.ONE_ON_ONE_GAME_BOARD_Y);
    }

    public override void CreateNotationsView()
    {
        base.CreateNotationsView();
        // The notation spans the whole screen width, and its height depends on orientation.
        ViewUtils.SetWidth(MovesNotation.Instance.transform, GameConstants.TOTAL_SCREEN_WIDTH);
        if (GlobalData.Instance.IsLandscape)
        {
            ViewUtils.SetPosition(MovesNotation.Instance.transform, 0, GameConstants.MOVE_NOTATION_Y_LANDSCAPE);
        }
        else
        {
            ViewUtils.SetPosition(MovesNotation.Instance.transform, 0, GameConstants.ONE_ON_ONE_MOVE_NOTATION_Y);
        }
    }

    public override void CreatePlayers()
    {
        base.CreatePlayers();
        // The guard makes the panels get created only once, even if CreatePlayers runs again.
        if( myTeam == null && myView == null)
        {
            if(GameTableController.Instance.MyTeamStrength > 1)
            {
                myTeam = PrefabHandler.Instance.getNewPrefab<TeamPlayersView>(layer1.transform, true);
                myTeam.TeamName = GameTableController.Instance.IsSpectator ? "Team" : "My Team";
            }
            else
            {
                // Single and computer views are switched on only in OnPlayerList, once their data
                // is known.
                myView = PrefabHandler.Instance.getNewPrefab<PlayerViewGame>(layer1.transform, false);
            }

            if (oneVsTeam)
            {
                opponentsTeam = PrefabHandler.Instance.getNewPrefab<TeamPlayersView>(layer1.transform, true);
                opponentsTeam.TeamName = GameTableController.Instance.IsSpectator ? "Team" : "Opponents";
            }
            else if (computerLevel > 0)
            {
                computerView = PrefabHandler.Instance.getNewPrefab<ComputerViewGame>(layer1.transform, false);
            }
            else
            {
                opponentView = PrefabHandler.Instance.getNewPrefab<PlayerViewGame>(layer1.transform, false);
            }
            // Placed immediately so the panels start in the right spots before player data
            // arrives.
            positionPlayers();
        }
    }

    /// <summary>
    /// Also called by the base after a board flip. Example: unflipped portrait puts my side at
    /// ONE_ON_ONE_PLAYER_VIEW_BOTTOM and the opponent at ONE_ON_ONE_PLAYER_VIEW_TOP; flipped swaps
    /// the two.
    /// </summary>
    protected override void positionPlayers()
    {
        base.positionPlayers();
        // Nothing is placed until CreatePlayers has made my panel.
        if (myView != null || myTeam != null)
        {
            float botWarPanelPos = GlobalData.Instance.IsLandscape ? GameConstants.ONE_ON_ONE_PLAYER_VIEW_BOTTOM_LANDSCAPE : GameConstants.ONE_ON_ONE_PLAYER_VIEW_BOTTOM;
            float topWarPanelPos = GlobalData.Instance.IsLandscape ? GameConstants.ONE_ON_ONE_PLAYER_VIEW_TOP_LANDSCAPE : GameConstants.ONE_ON_ONE_PLAYER_VIEW_TOP;
            if (GameTableController.Instance.FlippedBoard)
            {
                botWarPanelPos = GlobalData.Instance.IsLandscape ? GameConstants.ONE_ON_ONE_PLAYER_VIEW_TOP_LANDSCAPE : GameConstants.ONE_ON_ONE_PLAYER_VIEW_TOP;
                topWarPanelPos = GlobalData.Instance.IsLandscape ? GameConstants.ONE_ON_ONE_PLAYER_VIEW_BOTTOM_LANDSCAPE : GameConstants.ONE_ON_ONE_PLAYER_VIEW_BOTTOM;
            }
            if (myTeam != null)
            {
                ViewUtils.SetYPos(myTeam.transform, botWarPanelPos);
            }
            else
            {
                if (GlobalData.Instance.IsLandscape)
                {
                    ViewUtils.SetPosition(myView.transform, GameConstants.SINGLE_PLAYER_XPOS_LANDSCAPE, botWarPanelPos);
                }
                else
                {
                    // In portrait, single panels sit SINGLE_PLAYER_XPOS in from the right edge;
                    // team panels keep their x and only move vertically.
                    ViewUtils.SetPosition(myView.transform, GameConstants.RIGHT_END - GameConstants.SINGLE_PLAYER_XPOS, botWarPanelPos);
                }
            }

            if (oneVsTeam)
            {
                ViewUtils.SetYPos(opponentsTeam.transform, topWarPanelPos);
            }
            else
            {
                Transform opponentTransform;
                // The opponent panel is chosen by the same computerLevel test that created it.
                if (computerLevel > 0)
                {
                    opponentTransform = computerView.transform;
                }
                else
                {
                    opponentTransform = opponentView.transform;
                }
                if (GlobalData.Instance.IsLandscape)
                {
                    ViewUtils.SetPosition(opponentTransform, GameConstants.SINGLE_PLAYER_XPOS_LANDSCAPE, topWarPanelPos);
                }
                else
                {
                    ViewUtils.SetPosition(opponentTransform, GameConstants.RIGHT_END - GameConstants.SINGLE_PLAYER_XPOS, topWarPanelPos);
                }
            }
        }
    }

    public override void CreateOtherPeripherals()
    {
        base.CreateOtherPeripherals();

        gameMenuButton = PrefabHandler.Instance.getNewPrefab<GameMenuButton>(layer1.transform, true);
    }

    public override void OnTournamentGameInfo(TournamentGameInfo tournamentGameInfo)
    {
        base.OnTournamentGameInfo(tournamentGameInfo);
        TournamentGameInfoView tournamentGameInfoView = PrefabHandler.Instance.getNewPrefab<TournamentGameInfoView>(layer1.transform, true);
        tournamentGameInfoView.SetData(tournamentGameInfo);
    }

    /// <summary>
    /// Needs a BoardSetup stored by OnBoardSetup. My side takes the player list of my colour and
    /// the opponent takes the other list; single views show only the first player.
    /// </summary>
    public override void OnPlayerList(PlayerList playerList)
    {
        BoardSetup boardSetup = GlobalData.Instance.GetStoredSocketMessage<BoardSetup>();
        if (boardSetup.isMyColorWhite)
        {
            if (myView != null)
            {
                myView.SetPlayerData(playerList.whiteTeamPlayers[0], string.Empty, true);
            }
            else
            {
                myTeam.SetTeamPlayers(playerList.whiteTeamPlayers);
            }

            if (oneVsTeam)
            {
                opponentsTeam.SetTeamPlayers(playerList.blackTeamPlayers);
            }
            else if(computerLevel > 0)
            {
                // The computer view gets no player data; it receives only the level.
                computerView.ComputerLevel = computerLevel;
                computerView.gameObject.SetActive(true);
            }
            else
            {
                opponentView.SetPlayerData(playerList.blackTeamPlayers[0], string.Empty, true);
                opponentView.gameObject.SetActive(true);
            }
        }
        else
        {
            if (myView != null)
            {
                myView.SetPlayerData(playerList.blackTeamPlayers[0], string.Empty, true);
            }
            else
            {
                myTeam.SetTeamPlayers(playerList.blackTeamPlayers);
            }

            if (oneVsTeam)
            {
                opponentsTeam.SetTeamPlayers(playerList.whiteTeamPlayers);
            }
            else if(computerLevel > 0)
            {
                computerView.ComputerLevel = computerLevel;
                computerView.gameObject.SetActive(true);
            }
            else
            {
                opponentView.SetPlayerData(playerList.whiteTeamPlayers[0], string.Empty, true);
                opponentView.gameObject.SetActive(true);
            }
        }
        if (myView != null)
        {
            myView.gameObject.SetActive(true);
        }
        // The base hook runs after the views are filled.
        base.OnPlayerList(playerList);
    }

    public override void OnGameChat(GameChat gameChat)
    {
        base.OnGameChat(gameChat);

        // Only public chats are added to the chat panel.
        if (gameChat.chatType == (int)MessageDataConstants.GameChatTypes.Public)
        {
            GameChattingPanel gameChattingPanel = PrefabHandler.Instance.getSingleTonPrefabs<GameChattingPanel>(null, true);
            gameChattingPanel.AddChat(gameChat, scrollDown: true);
        }
    }

    public override void UpdateGameChatNotification()
    {
        base.UpdateGameChatNotification();
        if (gameMenuButton != null)
        {
            gameMenuButton.UpdateGameChatNotification();
        }
    }

    protected override void ConfirmBeforeLogout()
    {
        base.ConfirmBeforeLogout();
        InformationPopup resignConfirm = PrefabHandler.Instance.getSingleTonPrefabs<InformationPopup>(PopupLayer.Instance.Layer2, true);
        resignConfirm.SetMessage("Confirm?", "Resign and go to Lobby.\nAre you sure?", "Okay");
        // Only a confirm callback is given; after confirming, the popup hides and the lobby
        // request is sent, which the message calls resigning.
        resignConfirm.SetCallback(delegate
        {
            resignConfirm.hidePopup();
            sendLobbyRequest();
        }, null);
        resignConfirm.showPopup(0f);
    }
}
