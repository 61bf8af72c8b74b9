/*
 * Receives raw JSON payloads from the socket connection, queues them and dispatches one per frame
 * to game handlers. OnSocketConnect registers messageReceiver, which notifies the heartbeat
 * handler and appends the payload; LateUpdate later takes the oldest one and parses it unless a
 * scene change is flagged. parseSocketMessage reads messageId and handles app-wide messages
 * itself, sending other ids to the login parser while login runs and otherwise to the common
 * parser, which falls through to a parser chosen by the current scene index. Handlers receive the
 * payload deserialized with Newtonsoft into its message class.
 */
using Messages;
using UnityEngine;
using CommonLib;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

/// <summary>
/// This class parses socket messages from Server and forwards them to proper handlers.
/// messages are parsed to message classes, and then forwarded to the handlers to update game logic.
/// </summary>
namespace Messages
{
	public class SocketMessageParser : MonoBehaviour
	{
		/// <summary>
		/// Set in Start, not Awake, so Instance is null until this component's first Start and
		/// again after OnDestroy.
		/// </summary>
		private static SocketMessageParser instance;

		/// <summary>
		/// While true, LateUpdate leaves the queue alone; payloads pile up and are handled in
		/// arrival order once it is cleared.
		/// </summary>
		private bool sceneChangeUnderProcess = false;
		/// <summary>
		/// First-in first-out queue of raw payloads: added at the end, taken from index 0.
		/// </summary>
		private List<string> messageList = new List<string> ();
		private string CLASSNAME;

		//making constructor private, so that no instances will be available
		private SocketMessageParser() {}

		private void Awake() 
		{
			// Keeps the parser and its queue alive across scene loads.
			DontDestroyOnLoad(this.gameObject);
		}

		private void Start () 
		{
			instance = this;
			CLASSNAME = this.GetType().Name;
		}

		public static SocketMessageParser Instance
		{
			get
			{
				return instance;
			}
		}

		private void OnDestroy() 
		{
			// Cleared so Instance does not hand out a destroyed component.
			instance = null;
		}

		public void OnSocketConnect()
		{
			// Routes every payload from the connection into messageReceiver; nothing is queued
			// before this registration.
			SocketConnection.Instance.setMessageReceiver(messageReceiver);
		}

		public void messageReceiver(string payload) 
		{
			// Any payload, not only a heartbeat, counts as a server response for the heartbeat
			// check.
			HeartbeatHandler.Instance.gotResponse();
			messageList.Add(payload);
		}

		public bool SceneChangeUnderProcess
		{
			set
			{
				this.sceneChangeUnderProcess = value;
			}
		}

		private void LateUpdate()
		{
			// One payload per frame: with three queued, the last is parsed two frames after the
			// first.
			if(!sceneChangeUnderProcess && messageList.Count > 0)
			{
				string payload = messageList[0];
				// Removed before parsing, so a payload that throws while being parsed is dropped
				// rather than retried next frame.
				messageList.RemoveAt(0);
				parseSocketMessage(payload);
			}
		}
		
		public void OnPause() {}//if app is manually paused
		
		public void OnResume() {}//if app is manually resumed

		//calling the appropriate method to handle the message forwarded
		private void parseSocketMessage(string payload)
		{
			// Parsed here only to read messageId; each case deserializes the whole payload again
			// into its own type.
			JObject jObj = JObject.Parse(payload);
			// The token is turned into text and parsed as an int; a missing messageId gives an
			// empty string and int.Parse throws.
			int messageId = int.Parse(jObj["messageId"]+string.Empty);

			// Heartbeats are still queued and counted but not logged.
			if(messageId != MessageIDConstants.HEARTBEAT)	//not to show logs of heartbeat message
				showLog(messageId+" : "+payload);

			switch(messageId)
			{
			case (int)EventType.HEARTBEAT:
				// Nothing to do here, since messageReceiver has already notified the heartbeat
				// handler.
				break;
			case (int)EventType.ALL_FEATURES:
				ABFeatures abFeatures = GetMessage<ABFeatures>(payload);
				GlobalData.Instance.StoreSocketMessage(abFeatures);

				// A newer game-type version triggers a fetch: stored 3 and received 5 sends the
				// request, and the response case below stores 5, so a later message carrying 5
				// does not.
				int currentGameTypeVersion = LocalStorageUtils.getIntValue("availableGameTypeVersion");
				if(currentGameTypeVersion < abFeatures.availableGameTypeVersion)
					MessageHandler.Instance.SendMessage(new AvailableGameTypesRequest());
				break;
			case (int) EventType.USER_PREFERNCE:
				UserPreferences preferences = GetMessage<UserPreferences>(payload);
				LocalStorageUtils.storeLocally("notification on/off", preferences.notification);
				break;
			case (int)EventType.UPDATE_PASSWORD_RESPONSE:
				BaseController.Instance.OnUpdatePasswordResponse(GetMessage<UpdatePasswordResponse>(payload));
				break;
			case (int)EventType.MULTIPLE_LOGIN:
				LoginHandler.Instance.LogoutUser(GetMessage<MultipleLogin>(payload));
				break;
			case (int)EventType.AVAILABLE_GAME_TYPE_RESPONSE:
				AvailableGameTypesResponse availableGameTypesResponse = GetMessage<AvailableGameTypesResponse>(payload);
				// Stores the version used by the ALL_FEATURES check, together with the raw
				// payload.
				LocalStorageUtils.storeLocally("availableGameTypeVersion", availableGameTypesResponse.currentVersion);
				LocalStorageUtils.storeLocally("availableGameTypeData", payload);
				break;
			case (int) EventType.ACCEPT_GAME_RESPONSE:
				BaseController.Instance.OnAcceptGameResponse(GetMessage<AcceptGameResponse>(payload));
				break;
			case (int)EventType.SEASON_DETAILS:
				GlobalData.Instance.CurrentSeason = GetMessage<SeasonDetails>(payload);
				break;

			// Remaining ids are split by login state; while login runs only the five login ids are
			// acted on and any other id is ignored.
			default:
				//if login is running, forward the message to LoginHandler
				if(LoginHandler.Instance.IsLoginRunning)
					parseLoginMessage(payload, messageId);
				//else forward the message to the common messages parser function
				else
					parseCommonMessage(payload, messageId);
				break;
			}
		}

		private void parseLoginMessage(string payload, int messageId)
		{
			LoginHandler login = LoginHandler.Instance;

			switch(messageId)
			{
			case (int)EventType.SOCIAL_REGISTRATION_CONFIRM:
				login.OnSocialRegistration(GetMessage<SocialRegistrationConfirm>(payload));
				break;
			case (int)EventType.LOGIN_RESPONSE:
				login.OnLoginResponse(GetMessage<LoginResponse>(payload));
				break;
			case (int)EventType.APP_UPGRADE:
				login.OnAppUpgrade(GetMessage<AppUpgrade>(payload));
				break;
			case (int)EventType.CURRENT_GAME_INFO:
				login.OnCurrentGameInfo(GetMessage<CurrentGameInfo>(payload));
				break;
			case (int)EventType.SESSION_VALIDATION:
				// Handled without deserializing the payload.
				login.OnValidateSession();
				break;
			}
		}

		//message parser common to all scenes
		private void parseCommonMessage(string payload, int messageId)
		{
			// Runs for every id that reaches this parser, including those passed on to the scene
			// parsers.
			PopupLayer.Instance.HideBusyCursor();
			
			BaseController controller = BaseController.Instance;
			
			switch(messageId)
			{
			case (int)EventType.GAME_START:
				controller.GameStartMessage(GetMessage<GameStart>(payload));
				break;
			case (int)EventType.FETCH_MY_WARS_RESPONSE:
				controller.ReceivedMyWarsResponse(GetMessage<MyWarsResponse>(payload));
				break;
			case (int)EventType.PUZZLE_SOLVE_LIST_RESPONSE:
				controller.ReceivedPuzzleList(GetMessage<PuzzleListResponse>(payload));
				break;
			case (int)EventType.PUZZLE_LINK:
				controller.OnPuzzleLink(GetMessage<PuzzleLink>(payload));
				break;
			case (int)EventType.POST_PUZZLE_RESPONSE:
				controller.OnPostPuzzleResponse(GetMessage<PostPuzzleResponse>(payload));
				break;
			case (int)EventType.PUZZLE_VARIATION_SUBMIT_RESPONSE:
				controller.OnPuzzleVariationSubmitResponse(GetMessage<PuzzleVariationSubmitResponse>(payload));
				break;
			case (int)EventType.DISCUSS_PUZZLE_RESPONSE:
				controller.OnDiscussPuzzleResponse(GetMessage<DiscussPuzzleResponse>(payload));
				break;
			case (int)EventType.CHAT_LIST_OF_GROUPS:
				controller.OnChatGroupList(GetMessage<ChatGroupList>(payload));
				break;
			case (int)EventType.CHAT_LIST_OF_GROUPS_CHAT:
				controller.OnChatGroup(GetMessage<ChatGroup>(payload));
				break;
			case (int)EventType.CHAT_LIST:
				controller.OnChatList(GetMessage<ChatList>(payload));
				break;
			case (int)EventType.CHAT_MESSAGE:
				controller.OnSingleChat(GetMessage<SingleChat>(payload), true, false, false);
				break;
			case (int)EventType.PROFILE_INFO_RESPONSE:
				controller.OnProfileInfoResponse(GetMessage<ProfileInfoResponse>(payload));
				break;
			case (int)EventType.UPDATE_PROFILE_RESPONSE:
				controller.OnUpdateProfileResponse(GetMessage<UpdateProfileResponse>(payload));
				break;
			case (int)EventType.SINGLE_PLAYER_PROFILE:
				controller.OnSinglePlayerProfile(GetMessage<SinglePlayerProfile>(payload));
				break;
			case (int)EventType.WITHDRAW_FROM_NEW_GAME_RESPONSE:
				controller.OnWithdrawFromGameResponse(GetMessage<WithdrawGameJoinResponse>(payload));
				break;
			case (int)EventType.USER_WITHDRAW_GAME_STATUS:
				controller.OnCancelNewGameResponse(GetMessage<CancelNewGameResponse>(payload));
				break;
			case (int)EventType.SETTINGS_LIST_INSTITUTIONS_RESPONSE:
				controller.OnMyInstitutionsList(GetMessage<MyInstitutionsResponse>(payload));
				break;
			case (int)EventType.COMPLETED_GAME_INFO_RESPONSE:
				controller.OnCompletedGameInfo(GetMessage<CompletedGameInfoResponse>(payload));
				break;
			case (int)EventType.LEADERBOARD_RESPONSE:
				controller.OnLeaderboardResponse(GetMessage<LeaderboardResponse>(payload));
				LocalStorageUtils.storeLocally("LeaderboardResponse", payload);
				// The raw payload and the local time in ticks are cached next to the handler call.
				LocalStorageUtils.storeLocally("LeaderboardReceivedTime", System.DateTime.Now.Ticks);
				break;
			case (int)EventType.TOURNAMENT_LIST:
				controller.OnTournamentListResponse(GetMessage<TournamentListResponse>(payload));
				break;
			case (int)EventType.TOURNAMENT_LOBBY_RESPONSE:
				controller.OnTournamentLobbyResponse(GetMessage<TournamentLobbyResponse>(payload));
				break;
			case (int)EventType.TOURNAMENT_RESULT_RESPONSE:
				controller.OnTournamentResultResponse(GetMessage<TournamentResultResponse>(payload));
				break;
			case (int)EventType.STANDARD_GAME:
				// Switches to the lobby scene, whose messages go to the lobby parser.
				Scene0Controller.SwitchScene(GameConstants.LOBBY_SCENE, null);
				break;
			default:
				//additional scene-specific message check
				parseSceneSpecificMessage(payload, messageId);
				break;
			}
		}

		//scene-specific message parsers are called from here
		private void parseSceneSpecificMessage(string payload, int messageId)
		{
			// Scene indexes not listed below ignore the message.
			int currentScene = GlobalData.Instance.CurrentSceneIndex;
			switch(currentScene)
			{
			case GameConstants.LOBBY_SCENE:
				parseLobbySceneMessage(payload, messageId); 
				break;
			case GameConstants.CHAT_SCENE:
				parseChatSceneMessage(payload, messageId); 
				break;
			case GameConstants.GAME_TABLE_SCENE:
				parseGameSceneMessage(payload, messageId); 
				break;
			case GameConstants.TOURNAMENT_LOBBY_SCENE:
				parseTournamentLobbySceneMessage(payload, messageId);
				break;
			}
		}

		//parse messages specific to lobby scene
		private void parseLobbySceneMessage(string payload, int messageId)
		{
			// Reached only when the scene index is LOBBY_SCENE; ids not listed are ignored.
			LobbyController lobbyController = LobbyController.Instance;

			switch(messageId)
			{
			case (int)EventType.SOLVE_PUZZLE_RESPONSE:
				lobbyController.OnPuzzleStart(GetMessage<SolvePuzzleResponse>(payload));
				break;
			case (int)EventType.NEW_GAME_CREATION_RESPONSE:
				lobbyController.OnNewGameCreationResponse(GetMessage<NewGameCreationResponse>(payload));
				break;
			case (int)EventType.ADMIN_USER_LIST_RESPONSE:
				lobbyController.OnPlayerList(GetMessage<PlayerListResponse>(payload));
				break;
			case (int)EventType.ADMIN_FETCH_USER_RESPONSE:
				lobbyController.OnFetchUserResponse(GetMessage<FetchUserResponse>(payload));
				break;
			case (int)EventType.ADMIN_INSTITUTION_ADD_USER_RESPONSE:
				lobbyController.OnCreateUserResponse(GetMessage<CreateUserResponse>(payload));
				break;
			case (int)EventType.ADMIN_USER_DELETE_RESPONSE:
				lobbyController.OnDeleteUserResponse(GetMessage<DeleteUserResponse>(payload));
				break;
			case (int)EventType.ADMIN_INSTITUTIONS_RESPONSE:
				lobbyController.OnAllInstitutionResponse(GetMessage<AllInstitutionResponse>(payload));
				break;
			case (int)EventType.SEASON_END_LOGIN_RESPONSE:
				lobbyController.OnSeasonEndResponse(GetMessage<SeasonEndResponse>(payload));
				break;
			}
		}

		private void parseTournamentLobbySceneMessage(string payload, int messageId)
		{
			// Reached only when the scene index is TOURNAMENT_LOBBY_SCENE; other ids are ignored.
			TournamentLobbyController lobbyController = TournamentLobbyController.Instance;
			switch(messageId)
			{
			case (int)EventType.TOURNAMENT_LEADERBOARD_RESPONSE:
				lobbyController.OnTournamentLeaderboardResponse(GetMessage<TournamentLeaderboardResponse>(payload));
				break;
			case (int)EventType.TOURNAMENT_PAIRING_LIST:
				lobbyController.OnPairingListResponse(GetMessage<PairingListResponse>(payload));
				break;
			case (int)EventType.TOURNAMENT_PRIZE_INFO_LIST:
				lobbyController.OnTournamentPrizeInfoList(GetMessage<TournamentPrizeInfoList>(payload));
				break;
			case (int)EventType.AVAILABLE_TIME_SLOTS:
				lobbyController.OnAvailableTimeSlots(GetMessage<AvailableTimeSlotResponse>(payload));
				break;
			// A time-slot change request and its response both come through the socket and go to
			// separate handlers.
			case (int)EventType.TIME_SLOT_CHANGE_REQUEST:
				lobbyController.OnTimeSlotChangeRequest(GetMessage<TimeSlotChangeRequest>(payload));
				break;
			case (int)EventType.TIME_SLOT_CHANGE_RESPONSE:
				lobbyController.OnTimeSlotChangeResponse(GetMessage<TimeSlotChangeResponse>(payload));
				break;
			}
		}
		
		//parse messages specific to chat scene
		private void parseChatSceneMessage(string payload, int messageId)
		{
		}
		
		
		//parse messages specific to game scene
		private void parseGameSceneMessage(string payload, int messageId)
		{
			// Reached only when the scene index is GAME_TABLE_SCENE.
			GameTableController gameTableController = GameTableController.Instance;

			//BoardSetup will be parsed and handled independent of whether it is the right board or not
			//if it is a new game, BoardSetup message will the board ID
			if(messageId != (int)EventType.BOARD_SETUP)
			{
				// Read only for boardId, then deserialized again below. A boardId of 0 or less
				// passes, while 7 against current board 12 is dropped.
				BaseGameMessage baseMessage = GetMessage<BaseGameMessage>(payload);
				if(baseMessage.boardId > 0 && baseMessage.boardId != gameTableController.BoardID)
					return;
			}

			switch(messageId)
			{
			case (int)EventType.BOARD_SETUP:
				gameTableController.OnBoardSetup(GetMessage<BoardSetup>(payload));
				break;
			case (int)EventType.TOURNAMENT_GAME_END:
				gameTableController.OnTournamentGameInfo(GetMessage<TournamentGameInfo>(payload));
				break;
			case (int)EventType.PLAYER_LIST_RESPONSE:
				gameTableController.OnPlayerList(GetMessage<PlayerList>(payload));
				break;
			case (int)EventType.CURRENT_PIECE_POSITIONS:
				gameTableController.OnCurrentBoardState(GetMessage<CurrentBoardState>(payload));
				break;
			case (int)EventType.MAKE_MOVE_RESPONSE:
				gameTableController.OnMakeMoveResponse(GetMessage<MakeMoveResponse>(payload));
				break;
			case (int)EventType.GROUP_CHAT_LIST:
				gameTableController.OnGameChatList(GetMessage<GameChatList>(payload));
				break;
			case (int)EventType.GROUP_CHAT_INFO:
				gameTableController.OnGameChat(GetMessage<GameChat>(payload));
				break;
			case (int)EventType.GROUP_CHAT_LIST_PUZZLE:
				gameTableController.OnPuzzleChatList(GetMessage<PuzzleChatList>(payload));
				break;
			case (int)EventType.GROUP_CHAT_INFO_PUZZLE:
				gameTableController.OnPuzzleChat(GetMessage<PuzzleChat>(payload));
				break;
			case (int)EventType.DISCUSSION_END:
				gameTableController.OnPuzzleDiscussionEnd(GetMessage<EndDiscussionResponse>(payload));
				break;
			case (int)EventType.CHAT_VOTE_RESPONSE:
				gameTableController.OnChatVoteResponse(GetMessage<ChatVoteResponse>(payload));
				break;
			case (int)EventType.GAME_END_REQUEST:
				gameTableController.OnGameEndRequest(GetMessage<GameEndRequest>(payload));
				break;
			case (int)EventType.GAME_END_RESPONSE:
				gameTableController.OnGameEndResponse(GetMessage<GameEndResponse>(payload));
				break;
			case (int)EventType.GAME_END:
				gameTableController.OnGameEnd(GetMessage<GameEnd>(payload));
				break;
			case (int)EventType.GO_TO_LOBBY_SCENE:
				gameTableController.OnLobbyResponse(GetMessage<LobbyResponse>(payload));
				break;
			default:
				break;
			}
		}
		
		
		//parse a JSON string to the corresponding message class
		public T GetMessage<T>(string message) where T : BaseMessage
		{
			//using Newtonsoft
			return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(message);
		}
		
		//display logs
		private void showLog(string message) 
		{
			// The prefix is the runtime type name captured in Start.
			Debug.Log(CLASSNAME+" : "+message);
		}
	}
}
