/*
 * Builds the shared game table: the board goes on layer2 and the move notation on layer1, and the
 * handler then reacts to server messages for board setup, current state, moves, chat and game end.
 * The setters must run before the Create methods, which dereference the injected layers.
 * OnBoardSetup stores the BoardSetup message in GlobalData, where OnExitClick, sendLobbyRequest
 * and subclasses read it back, and OnDestroy removes it together with the PlayerList. Both move
 * paths clear IsRecording and IsSpectator, apply the moves, restore the spectator flag from
 * GameTableController and then call the enableRecordingAfterMove hook. The many empty virtual
 * methods are hooks that subclasses fill in.
 */
using System.Collections.Generic;
using CommonLib;
using CommonLib.SlidingBox;
using DG.Tweening;
using Messages;
using UnityEngine;
using static Messages.MessageDataConstants;

public class BaseGameViewHandler
{
    /// <summary>
    /// Parent for the notation view and for subclass panels such as player views and menu buttons.
    /// </summary>
    protected GameObject layer1;
    /// <summary>
    /// Parent for the board prefab and, in subclasses, the puzzle panels.
    /// </summary>
    protected GameObject layer2;
    protected GameObject layer3;
    /// <summary>
    /// Set from outside and read by subclasses to choose a team view for the opponent side.
    /// </summary>
    protected bool oneVsTeam;
    protected int computerLevel;

    protected RectTransform topBG;
    protected RectTransform bottomBG;

    /// <summary>
    /// Scene arguments handed in by the caller; subclasses read keys such as "DiscussPuzzle" or
    /// "PuzzleStart" from it.
    /// </summary>
    protected Dictionary<string, object> sceneLoadData;

    /// <summary>
    /// Set by OnTournamentGameInfo; when non-null, a successful lobby response returns to the
    /// tournament lobby instead of switching to the main menu.
    /// </summary>
    private TournamentGameInfo tournamentGameInfo;

    public BaseGameViewHandler()
    {

    }

    /// <summary>
    /// Write-only injection points; they must be set before the matching Create methods run.
    /// </summary>
    public GameObject Layer1
    {
        set { layer1 = value; }
    }

    public GameObject Layer2
    {
        set { layer2 = value; }
    }

    public GameObject Layer3
    {
        set { layer3 = value; }
    }

    public bool OneVsTeam
    {
        set { oneVsTeam = value; }
    }

    public int ComputerLevel
    {
        get { return computerLevel; }
        set { computerLevel = value; }
    }

    public RectTransform TopBG
    {
        set { topBG = value; }
    }

    public RectTransform BottomBG
    {
        set { bottomBG = value; }
    }

    public Dictionary<string, object> SceneLoadData
    {
        set { sceneLoadData = value; }
    }

    public virtual void BoardIsReady()
    {

    }

    /// <summary>
    /// The base hides only the individual background, so the team background stays visible;
    /// IndividualGameViewHandler overrides this and hides the team one instead.
    /// </summary>
    public virtual void CreateBackground(GameObject teamGameBG, GameObject individualGameBG)
    {
        individualGameBG.SetActive(false);
    }

    public virtual void CreateBoardView()
    {
        // Later code reaches the board only through Board.Instance, so this must run before any
        // message handler touches the board.
        PrefabHandler.Instance.getNewPrefab<Board>(layer2.transform, true);
    }

    public virtual void CreateNotationsView()
    {
        PrefabHandler.Instance.getNewPrefab<MovesNotation>(layer1.transform, true);
    }

    public virtual void CreatePlayers()
    {

    }

    public virtual void CreateOtherPeripherals()
    {

    }

    public virtual void ClearMoveNotations()
    {
        // Guarded because some handlers override CreateNotationsView to create no notation view.
        if (MovesNotation.Instance != null)
        {
            MovesNotation.Instance.ClearAllMoves();
        }
    }

    public virtual void AppendMoveNotation(List<string[]> moveList)
    {
        if (MovesNotation.Instance != null)
        {
            MovesNotation.Instance.AppendMove(moveList);
        }
    }

    public void OnFlipBoardClick()
    {
        Board.Instance.FlipBoard();
        // Player panels are placed from the flipped state, so they are repositioned right after
        // the board flips.
        positionPlayers();
    }

    protected virtual void positionPlayers()
    {

    }

    //Events Receivers
    public void OnBoardSetup(BoardSetup boardSetup)
    {
        // Stored before the board is set up so that later exit, lobby and player-list handling can
        // read the same setup.
        GlobalData.Instance.StoreSocketMessage(boardSetup);

        Board.Instance.SetupInitialBoard(boardSetup.initialFen, boardSetup.isMyColorWhite, boardSetup.gameTime);
        PopupLayer.Instance.HideBusyCursor();
    }

    public virtual void OnTournamentGameInfo(TournamentGameInfo tournamentGameInfo)
    {
        this.tournamentGameInfo = tournamentGameInfo;
    }

    public virtual void OnPlayerList(PlayerList playerList)
    {

    }

    /// <summary>
    /// Restores a game in progress: timers first, then either a fresh start or a replay of every
    /// recorded move.
    /// </summary>
    public void OnCurrentBoardState(CurrentBoardState currentBoard)
    {
        Board.Instance.SetCurrentTimer(currentBoard.whiteTimeRemaining, currentBoard.blackTimeRemaining);

        Board.Instance.IsRecording = false;
        Board.Instance.IsSpectator = false;
        // An empty move list, or "na" in any letter case, means no moves have been played yet.
        if (string.Empty.Equals(currentBoard.moveList) || string.Compare("na", currentBoard.moveList, true) == 0)
        {
            Board.Instance.StartTheGame();
        }
        else
        {
            // Example: "e2e4 e7e5" splits into 2 moves; the first is replayed with last-move false
            // and the second with true, so only the final move is flagged as last.
            string[] allMoves = currentBoard.moveList.Split(' ');
            int moveCount = allMoves.Length;
            for (int i = 0; i < moveCount; i++)
            {
                Board.Instance.MovePawnResponse(allMoves[i], false, (i == moveCount - 1));
            }
        }
        // The spectator flag is cleared during the replay and restored from GameTableController
        // only after all moves are applied.
        Board.Instance.IsSpectator = GameTableController.Instance.IsSpectator;
        enableRecordingAfterMove();
    }

    public void OnMakeMoveResponse(MakeMoveResponse makeMove)
    {
        Board.Instance.IsRecording = false;
        Board.Instance.IsSpectator = false;
        if (MovesNotation.Instance != null)
        {
            // The last notation is selected before the new move is applied.
            MovesNotation.Instance.SelectLastNotation();
        }

        // Unlike the replay, a live move passes true for both flags.
        Board.Instance.MovePawnResponse(makeMove.moveName, true, true);
        Board.Instance.SetCurrentTimer(makeMove.whiteTimeRemaining, makeMove.blackTimeRemaining);
        Board.Instance.IsSpectator = GameTableController.Instance.IsSpectator;
        enableRecordingAfterMove();
    }

    /// <summary>
    /// Hook run after each move path; the base does nothing.
    /// </summary>
    protected virtual void enableRecordingAfterMove()
    {

    }

    public void OnGameChatList(GameChatList chatList)
    {
        // Forwards each chat in list order to the overridable OnGameChat.
        for (int i = 0, chatCount = chatList.chatList.Count; i < chatCount; i++)
        {
            OnGameChat(chatList.chatList[i]);
        }
    }

    public virtual void OnGameChat(GameChat gameChat)
    {

    }

    public virtual void OnPuzzleChatList(PuzzleChatList chatList)
    {
        for (int i = 0, chatCount = chatList.chatList.Count; i < chatCount; i++)
        {
            OnPuzzleChat(chatList.chatList[i]);
        }
    }

    public virtual void OnPuzzleChat(PuzzleChat puzzleChat)
    {

    }

    public virtual void RequestPuzzleDiscussionEnd()
    {

    }

    public virtual void UpdateGameChatNotification()
    {

    }

    public virtual void OnChatVoteResponse(ChatVoteResponse voteResponse)
    {

    }

    public virtual void RecordMove(List<string[]> recordList)
    {

    }

    public virtual void AutoStopMovePlay()
    {

    }

    public virtual void SendMoveSuggestion(int replyChatId, string moveNames, string moveNotations, int startingMoveNumber, bool isWhiteMove)
    {

    }

    public virtual void OnSendGameChat(string message, long chatTeamID)
    {
        SendGameChat sendGameChat = new SendGameChat();
        // The chat is tagged with the current board and the team given by the caller.
        sendGameChat.boardId = GameTableController.Instance.BoardID;
        sendGameChat.chatMessage = message;
        sendGameChat.teamId = chatTeamID;
        MessageHandler.Instance.SendMessage(sendGameChat);
    }

    public virtual void OnBackButtonClicked()
    {
        BaseController.Instance.ShowMenuPopUp();
    }

    /// <summary>
    /// The board is told the game is over first, then one end popup is chosen, filled and shown
    /// centred.
    /// </summary>
    public virtual void OnGameEnd(GameEnd gameEndMessage)
    {
        Board.Instance.GameComplete(gameEndMessage);
        BaseGameEndPopup gameEndView;
        // A draw, or any result seen by a spectator, shows DrawPopup; otherwise the winner id is
        // compared with my team id to choose the win or lose popup.
        if (gameEndMessage.winState == (int)MessageDataConstants.GameResults.Draw
                || GameTableController.Instance.IsSpectator)
        {
            gameEndView = PrefabHandler.Instance.getNewPrefab<DrawPopup>(PopupLayer.Instance.Layer2, true);
        }
        else if (gameEndMessage.winnerId == GameTableController.Instance.MyTeamID)
        {
            gameEndView = PrefabHandler.Instance.getNewPrefab<WinnerPopup>(PopupLayer.Instance.Layer2, true);
        }
        else
        {
            gameEndView = PrefabHandler.Instance.getNewPrefab<LosePopup>(PopupLayer.Instance.Layer2, true);
        }
        gameEndView.SetData(gameEndMessage);
        gameEndView.SlidePopup((int)MessageDataConstants.AppearingDirection.CenterAppear);
        gameEndView.showPopup(0);
    }

    public void OnExitClick()
    {
        // Without a stored board setup the click does nothing.
        BoardSetup boardSetup = GlobalData.Instance.GetStoredSocketMessage<BoardSetup>();
        if (boardSetup != null)
        {
            // Checks run in order: finished game, spectator, war puzzle, then a resign
            // confirmation for a player still in a running game.
            if (GameTableController.Instance.IsGameComplete)
            {
                // A finished game needs no server round trip, so a successful lobby response is
                // built locally and passed to GameTableController.
                LobbyResponse lobbyResponse = new LobbyResponse();
                lobbyResponse.success = true;
                GameTableController.Instance.OnLobbyResponse(lobbyResponse);
            }
            else if (GameTableController.Instance.IsSpectator)
            {
                UnwatchWar unwatchWar = new UnwatchWar();
                unwatchWar.boardId = GameTableController.Instance.BoardID;
                MessageHandler.Instance.SendMessage(unwatchWar);
                // Clears the stored watched board id after the unwatch message is sent.
                LocalStorageUtils.clearData("watchBoardID");

                LobbyResponse lobbyResponse = new LobbyResponse();
                lobbyResponse.success = true;
                GameTableController.Instance.OnLobbyResponse(lobbyResponse);
            }
            else if (boardSetup.gameSubVariation == (int)GameSubVariations.WarPuzzle)
            {
                // War puzzles leave straight away through the server lobby request, with no
                // confirmation.
                sendLobbyRequest();
            }
            else
            {
                ConfirmBeforeLogout();
            }
        }
    }

    protected void sendLobbyRequest()
    {
        // Uses the board id from the stored setup; if no setup is stored, nothing is sent.
        BoardSetup boardSetup = GlobalData.Instance.GetStoredSocketMessage<BoardSetup>();
        if (boardSetup != null)
        {
            LobbyRequest lobbyRequest = new LobbyRequest();
            lobbyRequest.boardId = boardSetup.boardId;
            MessageHandler.Instance.SendMessage(lobbyRequest);
        }
    }

    /// <summary>
    /// On success this returns either to the tournament lobby or to the main menu; on failure it
    /// defers to the ToLobbyError hook.
    /// </summary>
    public void OnLobbyResponse(LobbyResponse lobbyResponse)
    {
        if (lobbyResponse.success)
        {
            if (tournamentGameInfo != null)
            {
                BaseController.Instance.SendTournamentLobbyRequest(tournamentGameInfo.tID);
                PopupLayer.Instance.ShowBusyCursor(1f);
            }
            else
            {
                // This local dictionary shadows the sceneLoadData field and only carries the war
                // zone to open.
                Dictionary<string, object> sceneLoadData = new Dictionary<string, object>();
                // Spectators open other running wars, finished games open my war history, and
                // everything else opens my running wars.
                if (GameTableController.Instance.IsSpectator)
                {
                    sceneLoadData.Add("OpenWarZone", WarsListType.OtherRunningWars);
                }
                else if (GameTableController.Instance.IsGameComplete)
                {
                    sceneLoadData.Add("OpenWarZone", WarsListType.MyWarsHistory);
                }
                else
                {
                    sceneLoadData.Add("OpenWarZone", WarsListType.MyRunningWars);
                }
                Scene0Controller.SwitchScene((int)GlobalData.ScenesIndex.MAIN_MENU_SCENE, sceneLoadData);
            }
        }
        else
        {
            ToLobbyError();
        }
    }

    protected virtual void ConfirmBeforeLogout()
    {

    }

    protected virtual void ToLobbyError()
    {

    }

    public void OnResume()
    {

        Board.Instance.OnResume();
    }

    protected virtual void OnDestroy()
    {
        // Removes this game's stored messages so that a later lookup does not find them.
        GlobalData.Instance.RemoveStoredSocketMessage<BoardSetup>();
        GlobalData.Instance.RemoveStoredSocketMessage<PlayerList>();
    }
}
