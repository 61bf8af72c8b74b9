/*
 * Runs the game-table scene for live games, spectating, and creating, solving or discussing
 * puzzles. On scene load it picks one view handler from the load-data key, wires it to the shared
 * layers and background strips, and builds its views in a fixed order. After that, almost every
 * server message and button call is forwarded to that handler. The controller itself keeps a
 * little shared state that the handler and popups read through its properties: board and team IDs,
 * team size, the flip flag, the unread chat count and game completion. Draw, resign and vacation
 * prompts are built here and answered with server messages.
 */
using System;
using System.Collections.Generic;
using CommonLib;
using Messages;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Newtonsoft.Json;

public class GameTableController : BaseController
{
	[SerializeField]
	private	GameObject		oneVsOneBG;
	[SerializeField]
	private	GameObject		teamGameBG;

	[SerializeField]
	private	RectTransform	topBG;
	[SerializeField]
	private	RectTransform	bottomBG;

	private BaseGameViewHandler gameViewHandler;

	/// <summary>
	/// Stays -1 until a GameStart load sets it; puzzle scenes never set it.
	/// </summary>
	private	long			boardID = -1;
	/// <summary>
	/// Stays -1 until OnPlayerList sets it from the player's colour, so game-end messages sent
	/// before then carry -1.
	/// </summary>
	private	long			myTeamID = -1;

	private	bool			isOneOnOne;

	private	int				myTeamStrength;
	private	int				totalUnreadMessages;

	private	bool			flippedBoard;

	private GameMenuPopup	gameMenuPopup;

	private Puzzle			puzzleQuestion;

	private	bool			isGameComplete;
	private	bool			isSpectator;


	protected override void Awake()
	{
		base.Awake();

		// In landscape the top strip is turned 90 degrees into a left-hand column. Its size is set
		// as (screen height, strip width), so after the turn sizeDelta.y is its on-screen width.
		// The bottom area takes the rest of the width and is pinned to the right edge.
		if(GlobalData.Instance.IsLandscape)
		{
			topBG.Rotate(0, 0, 90);

			ViewUtils.SetSize(topBG, new Vector2(GameConstants.TOTAL_SCREEN_HEIGHT, GameConstants.LANDSCAPE_TOP_BG_WIDTH));
			ViewUtils.SetPosition(topBG, new Vector2(GameConstants.LEFT_END + topBG.sizeDelta.y * 0.5f, 0));

			ViewUtils.SetSize(bottomBG, new Vector2(GameConstants.TOTAL_SCREEN_WIDTH - topBG.sizeDelta.y, GameConstants.TOTAL_SCREEN_HEIGHT));
			ViewUtils.SetPosition(bottomBG, new Vector2(GameConstants.RIGHT_END - bottomBG.sizeDelta.x * 0.5f, 0));
		}
		else
		{
			// In portrait the strip sits across the top and the bottom area fills the height below
			// it. For example, a 1920 screen height with a 400 strip gives a 1520-tall bottom area
			// centred 760 above BOTTOM_END.
			ViewUtils.SetSize(topBG, new Vector2(GameConstants.TOTAL_SCREEN_WIDTH, GameConstants.PORTRAIT_TOP_BG_WIDTH));
			ViewUtils.SetPosition(topBG, new Vector2(0, GameConstants.TOP_END - topBG.sizeDelta.y * 0.5f));

			ViewUtils.SetSize(bottomBG, new Vector2(GameConstants.TOTAL_SCREEN_WIDTH, GameConstants.TOTAL_SCREEN_HEIGHT - topBG.sizeDelta.y));
			ViewUtils.SetPosition(bottomBG, new Vector2(0, GameConstants.BOTTOM_END + bottomBG.sizeDelta.y * 0.5f));
		}
	}

	public static GameTableController Instance
	{
		get
		{
			return (GameTableController) instance;
		}
	}

	public override void onSceneLoad(Dictionary<string, object> loadData)
	{
		base.onSceneLoad(loadData);

		// Reset on every load, so only a GameStart that leads to the individual view sets it
		// again.
		isOneOnOne = false;

		if(loadData.ContainsKey("GameStart"))
		{
			GameStart gameStart = (GameStart) loadData["GameStart"];
			boardID = gameStart.boardId;

			// A board matching the stored watchBoardID is opened as a spectator. Spectators always
			// get the individual view, whatever the team size.
			isSpectator = gameStart.boardId == LocalStorageUtils.getLongValue("watchBoardID");

			LocalStorageUtils.storeLocally("currentBoardID", boardID);

			if(isSpectator || gameStart.maxPlayersInMyTeam == 1)
			{
				isOneOnOne = true;
				gameViewHandler = new IndividualGameViewHandler();
			}
			else
			{
				gameViewHandler = new TeamGameViewHandler();
			}
			// ComputerLevel is only set in this branch, so puzzle handlers keep whatever default
			// they start with.
			gameViewHandler.ComputerLevel = gameStart.computerLevel;
		}
		else if(loadData.ContainsKey("CreatePuzzle"))
		{
			gameViewHandler = new CreatePuzzleViewHandler();
		}
		else if(loadData.ContainsKey("PuzzleStart"))
		{
			SolvePuzzleResponse puzzleStart = (SolvePuzzleResponse) loadData["PuzzleStart"];

			puzzleQuestion = GameData.Instance.GetPuzzle(puzzleStart.puzzleId);

			gameViewHandler = new SolvePuzzleViewHandler();
		}
		else
		{
			// Any load data that reaches this branch must carry a "DiscussPuzzle" entry, because
			// the key is read without a check.
			puzzleQuestion = ((DiscussPuzzleResponse) loadData["DiscussPuzzle"]).puzzleLink.puzzle;

			gameViewHandler = new DiscussPuzzleViewHandler();
		}
		// The handler gets the scene data and layers that the base controller holds, so it has to
		// be wired before any Create call below uses them.
		gameViewHandler.SceneLoadData	= sceneLoadData;
		gameViewHandler.Layer1			= layer1;
		gameViewHandler.Layer2			= layer2;
		gameViewHandler.Layer3			= layer3;
		gameViewHandler.TopBG			= topBG;
		gameViewHandler.BottomBG		= bottomBG;

		// The background comes first, then the board, notations and peripherals, so later views
		// are built on top of earlier ones.
		gameViewHandler.CreateBackground(teamGameBG, oneVsOneBG);
		gameViewHandler.CreateBoardView();
		gameViewHandler.CreateNotationsView();
		gameViewHandler.CreateOtherPeripherals();

		PopupLayer.Instance.HideBusyCursor();
	}

	public RectTransform TopBG
	{
		get{ return topBG;		}
	}

	public RectTransform BottomBG
	{
		get{ return bottomBG;	}
	}

	public bool IsPuzzleView
	{
		// True for any of the three puzzle handlers, and false for individual and team games.
		get{ return gameViewHandler is DiscussPuzzleViewHandler || gameViewHandler is SolvePuzzleViewHandler || gameViewHandler is CreatePuzzleViewHandler; }
	}

	public Puzzle PuzzleQuestion
	{
		get{ return puzzleQuestion; }
	}

	public bool IsOneOnOne
	{
		get{ return isOneOnOne; }
	}

	public long BoardID
	{
		get
		{
			return boardID;
		}
	}

	public long MyTeamID
	{
		get
		{
			return myTeamID;
		}
	}

	public int MyTeamStrength
	{
		get
		{
			return myTeamStrength;
		}
	}

	public bool FlippedBoard
	{
		get
		{
			return flippedBoard;
		}
	}

	public int TotalUnreadMessages
	{
		get
		{
			return totalUnreadMessages;
		}
	}

	public bool IsGameComplete
	{
		get{ return isGameComplete; }
	}

	public bool IsSpectator
	{
		get{ return isSpectator; }
	}

	public int ComputerLevel
	{
		// Read straight from the handler, so it needs onSceneLoad to have run first.
		get{ return gameViewHandler.ComputerLevel; }
	}

	public void BoardIsReady()
	{
		gameViewHandler.BoardIsReady();
	}

	public void RecordMove(List<string[]> recordList)
	{
		gameViewHandler.RecordMove(recordList);
	}

	public void AutoStopMovePlay()
	{
		gameViewHandler.AutoStopMovePlay();
	}

	public void ClearMoveNotations()
	{
		gameViewHandler.ClearMoveNotations();
	}

	public void AppendMoveNotation(List<string[]> moveList)
	{
		gameViewHandler.AppendMoveNotation(moveList);
	}

	//////////////////////////////////////
	///
	/// Button Callbacks
	///
	//////////////////////////////////////
	public void ShowGameMasker()
	{
		PrefabHandler.Instance.getNewPrefab<GameMasker>(layer3.transform, true);
	}

	public void ShowGameMenu()
	{
		gameMenuPopup = PrefabHandler.Instance.getSingleTonPrefabs<GameMenuPopup>(PopupLayer.Instance.Layer1, true);
		gameMenuPopup.SlidePopup(BasePopup.SLIDE_FROM_BOTTOM);
		gameMenuPopup.showPopup();
	}

	public void OnGameEndClick(bool isDraw)
	{
		// Draw is sent as 1 and resign as 2. OnGameEndRequest below only opens a prompt for a
		// requestType of 1.
		int endType = isDraw ? 1 : 2;

		// In a one-on-one game the player confirms and the request goes out directly. In a team
		// game a suggestion is sent at once with no confirmation, because the end is not decided
		// by one player.
		if(IsOneOnOne)
		{
			string title = "Draw";
			string message = "Are you sure?";

			if(!isDraw)
			{
				title   = "Resign";
				message = "Are you sure?";
			}

			ConfirmationPopup confirmation = PrefabHandler.Instance.getSingleTonPrefabs<ConfirmationPopup>(PopupLayer.Instance.Layer1, true);
			confirmation.SetMessage(title, message);
			confirmation.SetCallback
			(
				() =>
				{
					GameEndRequest msg = new GameEndRequest();
					msg.boardId     = BoardID;
					msg.teamId      = MyTeamID;
					msg.requestType = endType;

					MessageHandler.Instance.SendMessage(msg);

					confirmation.hidePopup();

					CloseGameMenuPopup();
				},

				confirmation.hidePopup
			);

			confirmation.showPopup();
		}
		else
		{
			SendGameEndSuggestion msg = new SendGameEndSuggestion();
			msg.boardId = BoardID;
			msg.teamId  = MyTeamID;
			msg.endType = endType;

			MessageHandler.Instance.SendMessage(msg);
		}
	}

	public void OnAvailabilityChange(bool isAvailable)
	{
		if(isAvailable)
		{
			// Becoming available sends type 1 with a duration of -1. Going away first asks for a
			// vacation length.
			sendAvailabilityChangeMessage(1, -1);
		}
		else
		{
			ConfirmationPopup selection = PrefabHandler.Instance.getSingleTonPrefabs<ConfirmationPopup>(PopupLayer.Instance.Layer1, true);
			selection.SetMessage("On Vacation", "Select your vacation duration");
			selection.SetYesNoButtonText("15 Days", "7 Days", 40);
			selection.SetCallback
			(
				() =>
				{
					// The yes button, labelled 15 Days, sends 1296000 and the no button, labelled
					// 7 Days, sends 604800. Each number is the label's day count times 86400.
					sendAvailabilityChangeMessage(2, 1296000);

					selection.hidePopup();
					CloseGameMenuPopup();
				},

				() =>
				{
					sendAvailabilityChangeMessage(2, 604800);

					selection.hidePopup();
					CloseGameMenuPopup();
				}
			);
			selection.showPopup();
		}
	}

	private	void sendAvailabilityChangeMessage(int available, long duration)
	{
		SendAvailabilityType msg = new SendAvailabilityType();
		msg.availabilityType = available;
		msg.duration         = duration;

		MessageHandler.Instance.SendMessage(msg);
	}

	public void SendMoveSuggestion(int replyChatId, String moveNames, String moveNotations, int startingMoveNumber, bool isWhiteMove)
	{
		gameViewHandler.SendMoveSuggestion(replyChatId, moveNames, moveNotations, startingMoveNumber, isWhiteMove);
	}

	public void SendVoteRequest(int chatID, bool vote)
	{
		ChatVoteRequest msg = new ChatVoteRequest();
		msg.chatId = chatID;
		msg.vote   = vote;
		msg.boardId = BoardID;

		MessageHandler.Instance.SendMessage(msg);
	}

	public void OnSendGameChat(String message, long chatTeamID = -1)
	{
		gameViewHandler.OnSendGameChat(message, chatTeamID);
	}

	public void OnGameEndRequest(GameEndRequest gameEndRequest)
	{
		// Only draw offers (requestType 1) are handled. Any other request type is ignored here.
		if(gameEndRequest.requestType == 1)
		{
			ConfirmationPopup confirmation = PrefabHandler.Instance.getSingleTonPrefabs<ConfirmationPopup>(PopupLayer.Instance.Layer2, true);
			confirmation.SetMessage("Draw", "Your opponent is offering a Draw.\nWould you like to accept it?");
			confirmation.SetCallback
			(
				() =>
				{
					// The close callback is cleared before hiding so that accepting cannot also
					// send the refusal attached below.
					confirmation.PopupCloseCallback = null;
					confirmation.hidePopup();
					sendGameEndResponse(true);
				},

				() =>
				{
					// Declining sends nothing itself. The refusal is left to the
					// PopupCloseCallback set below, so closing the prompt by any path other than
					// accepting answers with a rejection.
					confirmation.hidePopup();
				}
			);
			confirmation.PopupCloseCallback = () =>
			{
				sendGameEndResponse(false);
			};


			confirmation.showPopup();
		}
	}

	private void sendGameEndResponse(bool accept)
	{
		GameEndResponse msg = new GameEndResponse();
		msg.boardId    = BoardID;
		msg.teamId     = MyTeamID;
		msg.acceptType = accept;

		MessageHandler.Instance.SendMessage(msg);
	}

	public void OnGameEndResponse(GameEndResponse gameEndResponse)
	{
		// Only a rejection is shown to the player; an accepted draw produces no popup here.
		if(!gameEndResponse.acceptType)
		{
			InformationPopup information = PrefabHandler.Instance.getSingleTonPrefabs<InformationPopup>(PopupLayer.Instance.Layer2, true);
			information.ShowCloseButton = true;
			information.SetMessage("Draw", "Your opponent rejected the draw offer.", "Okay");
			information.showPopup();
		}
	}

	public void CloseGameMenuPopup()
	{
		if(gameMenuPopup != null)
		{
			gameMenuPopup.hidePopup();
		}
	}

	public void OnFlipBoardClick()
	{
		// The flag is flipped before the handler is called, so the handler reads the new value
		// through FlippedBoard.
		flippedBoard = !flippedBoard;

		gameViewHandler.OnFlipBoardClick();
	}

	public void OnBoardSetup(BoardSetup boardSetup)
	{
		// Each new board setup starts unflipped.
		flippedBoard = false;

		gameViewHandler.OnBoardSetup(boardSetup);
	}

	public void OnTournamentGameInfo(TournamentGameInfo tournamentGameInfo)
	{
		gameViewHandler.OnTournamentGameInfo(tournamentGameInfo);
	}

	public void OnPlayerList(PlayerList playerList)
	{
		// Player lists are ignored until a BoardSetup has been stored, because the player's colour
		// is needed to pick a team.
		BoardSetup boardSetup = GlobalData.Instance.GetStoredSocketMessage<BoardSetup>();
		if(boardSetup != null)
		{
			int whiteTeamStrength = playerList.whiteTeamPlayers.Count;
			int blackTeamStrength = playerList.blackTeamPlayers.Count;

			PlayerList existingPlayerList = GlobalData.Instance.GetStoredSocketMessage<PlayerList>();
			// The new list is stored before the comparison, so a rejoin triggered below starts
			// from this list as the existing one.
			GlobalData.Instance.StoreSocketMessage(playerList);

			if(existingPlayerList != null)
			{
				int existingWhiteTeamStrength = existingPlayerList.whiteTeamPlayers.Count;
				int existingBlackTeamStrength = existingPlayerList.blackTeamPlayers.Count;

				// If either side crosses between one player and several (for example, white goes
				// from 1 to 2, or from 3 to 1), the layout changes. The board is rejoined behind a
				// busy cursor and the view update is skipped for this list.
				if((existingWhiteTeamStrength == 1 && whiteTeamStrength > 1) || (existingWhiteTeamStrength > 1 && whiteTeamStrength == 1) ||
					(existingBlackTeamStrength == 1 && blackTeamStrength > 1) || (existingBlackTeamStrength > 1 && blackTeamStrength == 1))
				{
					PopupLayer.Instance.ShowBusyCursor(1);
					BaseController.Instance.SendPlayerJoin(boardID);

					return;
				}
			}

			// True when exactly one side has more than one player. For example, white 1 and black
			// 3 gives true, while 2 against 2 or 1 against 1 gives false.
			gameViewHandler.OneVsTeam = (whiteTeamStrength <= 1 && blackTeamStrength > 1) || (whiteTeamStrength > 1 && blackTeamStrength <= 1);
			gameViewHandler.CreatePlayers();

			// The player's team ID and strength are copied from whichever side BoardSetup says is
			// theirs, before the handler sees the list.
			if(boardSetup.isMyColorWhite)
			{
				myTeamID       = playerList.whiteTeamId;
				myTeamStrength = whiteTeamStrength;
			}
			else
			{
				myTeamID       = playerList.blackTeamId;
				myTeamStrength = blackTeamStrength;
			}

			gameViewHandler.OnPlayerList(playerList);
		}
	}

	public void ShowOpponentsChatWindow()
	{
		GameChattingPanel chatWindow = PrefabHandler.Instance.getSingleTonPrefabs<GameChattingPanel>(PopupLayer.Instance.Layer2, true);
		chatWindow.SlidePopup(BasePopup.SLIDE_FROM_BOTTOM);
		chatWindow.showPopup();
	}

	public void RequestPuzzleDiscussionEnd()
	{
		gameViewHandler.RequestPuzzleDiscussionEnd();
	}

	public void OnCurrentBoardState(CurrentBoardState currentBoard)
	{
		gameViewHandler.OnCurrentBoardState(currentBoard);

		// Hides the busy cursor that a rejoin from OnPlayerList may have shown.
		PopupLayer.Instance.HideBusyCursor();
	}

	public void OnMakeMoveResponse(MakeMoveResponse makeMove)
	{
		gameViewHandler.OnMakeMoveResponse(makeMove);
	}

	public void OnGameChatList(GameChatList chatList)
	{
		gameViewHandler.OnGameChatList(chatList);
	}

	public void OnGameChat(GameChat gameChat)
	{
		gameViewHandler.OnGameChat(gameChat);
	}

	public void OnPuzzleChatList(PuzzleChatList chatList)
	{
		gameViewHandler.OnPuzzleChatList(chatList);
	}

	public void OnPuzzleChat(PuzzleChat puzzleChat)
	{
		gameViewHandler.OnPuzzleChat(puzzleChat);
	}

	public void OnPuzzleDiscussionEnd(EndDiscussionResponse endDiscussion)
	{
		// Ends for other puzzles, or when no puzzle is loaded, are ignored.
		if(puzzleQuestion != null && puzzleQuestion.puzzleId == endDiscussion.puzzleId)
		{
			// Anyone other than the owner is told who ended the discussion and leaves when the
			// popup closes. The owner goes straight back to the main menu's own-puzzle list.
			if(puzzleQuestion.owner.playerId != PlayerInfo.Instance.playerId)
			{
				String title    = "End of Discussion";
				String message  = "<0> has ended this discussion.\nThank you for your participation.".Replace("<0>", puzzleQuestion.owner.name);

				InformationPopup information = PrefabHandler.Instance.getSingleTonPrefabs<InformationPopup>(PopupLayer.Instance.Layer2, true);
				information.PopupCloseCallback = () =>
				{
					Dictionary<string, object> sceneLoadData = new Dictionary<string, object>();
					sceneLoadData.Add("PuzzlePopup", MessageDataConstants.PuzzleListType.MyPuzzles);
					Scene0Controller.SwitchScene((int)GlobalData.ScenesIndex.MAIN_MENU_SCENE, sceneLoadData);
				};
				information.SetMessage(title, message, "Okay");
				information.showPopup();
			}
			else
			{
				Dictionary<string, object> sceneLoadData = new Dictionary<string, object>();
				sceneLoadData.Add("PuzzlePopup", MessageDataConstants.PuzzleListType.MyPuzzles);
				Scene0Controller.SwitchScene((int)GlobalData.ScenesIndex.MAIN_MENU_SCENE, sceneLoadData);
			}
		}
	}

	public void UpdateGameChatNotification(int latestChatId)
	{
		// Unread count is the latest chat ID minus the last-read ID stored under the board ID as a
		// string key. For example, 42 minus a stored 37 gives 5.
		totalUnreadMessages = latestChatId - LocalStorageUtils.getIntValue(String.Empty + Instance.BoardID);

		gameViewHandler.UpdateGameChatNotification();

		// The menu badge is only refreshed while the game menu is open.
		if(gameMenuPopup != null && gameMenuPopup.IsOpen)
		{
			gameMenuPopup.UpdateGameChatNotification();
		}
	}

	public void OnChatVoteResponse(ChatVoteResponse voteResponse)
	{
		gameViewHandler.OnChatVoteResponse(voteResponse);
	}

	public override void OnBackButtonClicked()
	{
		gameViewHandler.OnBackButtonClicked();
	}

	public override void OnExitClick()
	{
		gameViewHandler.OnExitClick();
	}

	public void OnGameEnd(GameEnd gameEndMessage)
	{
		// Set before forwarding so that the handler and popups already see IsGameComplete as true.
		isGameComplete = true;

		gameViewHandler.OnGameEnd(gameEndMessage);
	}

	public void OnLobbyResponse(LobbyResponse lobbyResponse)
	{
		gameViewHandler.OnLobbyResponse(lobbyResponse);
	}

	public override void OnResume()
	{
		base.OnResume();

		gameViewHandler.OnResume();
	}

	protected virtual void OnDestroy()
	{
		// The stored BoardSetup and PlayerList are dropped so the next table does not compare its
		// player list against this game's list or accept players before its own setup arrives.
		GlobalData.Instance.RemoveStoredSocketMessage<BoardSetup>();
		GlobalData.Instance.RemoveStoredSocketMessage<PlayerList>();

		// The chat panel is a singleton prefab, so it is destroyed only if one was created.
		if(PrefabHandler.Instance.HasInstantiatedPrefab<GameChattingPanel>())
		{
			MonoBehaviour.Destroy(PrefabHandler.Instance.getSingleTonPrefabs<GameChattingPanel>(null, true));
		}
	}
}
