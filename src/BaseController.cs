/*
 * Base MonoBehaviour for the scene controllers: it keeps a static reference to the most recently
 * awakened controller and sizes the background for the screen orientation. It turns server
 * responses into local updates (SQLite, GameData, PlayerInfo, local storage), popups obtained from
 * PrefabHandler on PopupLayer layers, and scene switches through Scene0Controller carrying a
 * string-keyed load-data dictionary. Subclasses plug in through the virtual hooks onSceneLoad,
 * handleChatGroup, handleSingleChatView and handleGameLink. Several fields carry state between
 * calls: cached popup references, the pending chat-group ids, and the madeAcceptGameRequest flag.
 * That flag is set by SendAcceptGameRequest and read when the server's answer goes through
 * OnAcceptGameResponse, then OnSingleChat, then handleGameLink.
 */
using DG.Tweening;

using CommonLib;
using Messages;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using Facebook.Unity;
using Newtonsoft.Json;

using System;

/// <summary>
/// Shared base for every scene controller, holding the message handlers and popup helpers that all
/// scenes need, so a server response is handled the same way whichever scene is active.
/// </summary>
public class BaseController : MonoBehaviour {
	/// <summary>
	/// Set in Awake from the runtime type, so it holds the derived controller's name rather than
	/// "BaseController".
	/// </summary>
	protected string CLASSNAME;

    /// <summary>
    /// Layer objects and the background image are assigned in the Unity inspector; Start reads
    /// background, so it must be set on every controller prefab.
    /// </summary>
    [SerializeField]
    protected GameObject bgLayer;
    [SerializeField]
    protected GameObject uiLayer;
    [SerializeField]
    protected GameObject layer1;
    [SerializeField]
    protected GameObject layer2;
    [SerializeField]
    protected GameObject layer3;
    [SerializeField]
    protected Image background;

    /* event data */
    protected System.Collections.Generic.Dictionary<string, object> sceneLoadData;

    /// <summary>
    /// Scene indexes of the controllers, as passed to Scene0Controller.SwitchScene.
    /// </summary>
    public enum ControllerType
    {
        LobbyController = 3,
        ChatController = 4,
        /// <summary>
        /// GameController and PuzzleController share the value 5, so both casts switch to the same
        /// scene index; only the load-data key passed along with the switch ("GameStart",
        /// "CreatePuzzle" or "DiscussPuzzle") tells them apart.
        /// </summary>
        GameController = 5,
        PuzzleController = 5,
        TournamentController = 6
    }

	/// <summary>
	/// Overwritten by every controller's Awake, so it points at the most recently awakened
	/// controller and is null until the first Awake runs.
	/// </summary>
	protected static BaseController instance;
	public static BaseController Instance
	{
		get
		{
			return instance;
		}
	}

    /// <summary>
    /// Popup references are cached so later server responses (wars list, puzzle list, puzzle links)
    /// can be forwarded to them, but only while the popup reports IsOpen.
    /// </summary>
    protected Settings          settings;
    protected MenuPopUp         menuPopUp;
    protected WarZonePopup      warZonePopup;
    protected PuzzlePopup       puzzlePopup;

    protected UpdatePasswordPopup   updatePasswordPopup;

    /// <summary>
    /// Set by InitiateSingleChat and reset to 0 by the base handleChatGroup once any chat group
    /// arrives.
    /// </summary>
    protected long                          initiateSingleChatPlayerID;
    /// <summary>
    /// Created in showOpponentsSearchPopup and set back to null by that popup's close callback, so
    /// a non-null value means a popup created here that has not yet closed.
    /// </summary>
    protected OpponentsSearchPopup          opponentsSearchPopup;
    /// <summary>
    /// Group ids still waiting for a RequestChatGroup; OnSingleChat adds each id at most once, and
    /// the delayed flush sends them all and empties the list.
    /// </summary>
    private List<long> newGroupIds = new List<long>();
    /// <summary>
    /// True from SendAcceptGameRequest until the next handleGameLink run; every path in that method
    /// clears it except the early return for a chat without a game link.
    /// </summary>
    private bool madeAcceptGameRequest;

    /// <summary>
    /// Overrides should call the base so instance and CLASSNAME are set before other code uses
    /// them.
    /// </summary>
    protected virtual void Awake()
    {  
        instance = this;
        CLASSNAME = GetType().Name;
    }

    /// <summary>
    /// Sizes the background to the full screen from GameConstants. In landscape the image is
    /// rotated 90 degrees and width and height are swapped, so the rotated rect still covers the
    /// screen.
    /// </summary>
    protected virtual void Start()
    {
        Vector2 backgroundSize = new Vector2(GameConstants.TOTAL_SCREEN_WIDTH, GameConstants.TOTAL_SCREEN_HEIGHT);
        if (GlobalData.Instance.IsLandscape)
        {
            background.transform.Rotate(0, 0, 90);
            backgroundSize.x = GameConstants.TOTAL_SCREEN_HEIGHT;
            backgroundSize.y = GameConstants.TOTAL_SCREEN_WIDTH;
        }
        background.rectTransform.sizeDelta = backgroundSize;
    }

    /* External Action start */
    public virtual void onSceneLoad(Dictionary<string, object> loadData)
    {
        // Kept for derived controllers to read the keys they were switched with.
        sceneLoadData = loadData;
		
        // Clears the parser's scene-change flag once the new controller is receiving its load
        // data, then closes any popups that are still open.
        SocketMessageParser.Instance.SceneChangeUnderProcess = false;
        PopupUtils.Instance.CloseAllPopups();
    }

    /* External Action Ends*/
    public virtual void OnPause() { }

    public virtual void OnResume() { }

	/// <summary>
	/// Wraps the message under the "GameStart" key and switches to scene index 5.
	/// </summary>
	public void GameStartMessage(Messages.GameStart gameStart){
		Dictionary<string, object> sceneData = new Dictionary <string,object> ();
		sceneData.Add("GameStart", gameStart);
		Scene0Controller.SwitchScene((int)GameTableController.ControllerType.GameController, sceneData);
	}

	public void ShowCreateChatGroupPopup()
	{
		// The group-creation popup goes on Layer2.
		CreateGroupPopup createChatPopup = PrefabHandler.Instance.getSingleTonPrefabs<CreateGroupPopup>(PopupLayer.Instance.Layer2);
		createChatPopup.showPopup();
	}

    public void ShowSettingsPopUp()
	{
        // Other popups are closed first, and only when PopupUtils reports they are not all closed
        // already; settings then slides in with MOVE_LEFT on Layer1.
        if(!PopupUtils.Instance.HasClosedAllPopups)
        {
            PopupUtils.Instance.CloseAllPopups();
        }
        settings = PrefabHandler.Instance.getSingleTonPrefabs<Settings>(PopupLayer.Instance.Layer1);
        settings.SlidePopup(PopupUtils.MOVE_LEFT);
        settings.showPopup();
	}

    public virtual void ShowInfoPopup()
	{
	}

    /// <summary>
    /// The menu uses Layer1 like settings but slides with MOVE_RIGHT.
    /// </summary>
    public void ShowMenuPopUp()
	{
        menuPopUp = PrefabHandler.Instance.getSingleTonPrefabs<MenuPopUp>(PopupLayer.Instance.Layer1);
        menuPopUp.SlidePopup(PopupUtils.MOVE_RIGHT);
        menuPopUp.showPopup();
	}

    /// <summary>
    /// clickSource defaults to null and is stored as the popup's OpenClosePoint.
    /// </summary>
    public void ShowCreateWarPopup(GameObject clickSource = null)
	{
        CreateWarPopUp createWarPopup = PrefabHandler.Instance.getSingleTonPrefabs<CreateWarPopUp>(PopupLayer.Instance.Layer2);
        createWarPopup.OpenClosePoint = clickSource;
        createWarPopup.showPopup();
	}

    public void ShowWarZonePopup(MessageDataConstants.WarsListType preselectTab, GameObject openPoint)
    {
        warZonePopup = PrefabHandler.Instance.getSingleTonPrefabs<WarZonePopup>(PopupLayer.Instance.Layer2);
        // The tab is preselected before showPopup, so the popup opens on that tab.
        warZonePopup.PreselectTheTab(preselectTab);
        warZonePopup.OpenClosePoint = openPoint;
        warZonePopup.showPopup();
    }

    /// <summary>
    /// Wars responses are dropped when the war zone popup was never opened here or is closed.
    /// </summary>
    public void ReceivedMyWarsResponse(MyWarsResponse warsResponse)
    {
        if(warZonePopup != null && warZonePopup.IsOpen)
        {
            warZonePopup.ReceivedMyWarsList(warsResponse);
        }
    }

	public void OpenChatWindow(){
        Scene0Controller.SwitchScene((int)ChatController.ControllerType.ChatController);
	}

	/// <summary>
	/// Opens the puzzle scene (index 5) in creation mode through the "CreatePuzzle" flag.
	/// </summary>
	public void ShowCreatePuzzle(){
        Dictionary<string, object> sceneData = new Dictionary <string,object>();
		sceneData.Add("CreatePuzzle", true);
        Scene0Controller.SwitchScene((int)GameTableController.ControllerType.PuzzleController, sceneData);
	}

    public void ShowPuzzlePopup(MessageDataConstants.PuzzleListType preselectTab, GameObject clickSource)
    {
        puzzlePopup = PrefabHandler.Instance.getSingleTonPrefabs<PuzzlePopup>(PopupLayer.Instance.Layer2);
        puzzlePopup.PreselectTheTab(preselectTab);
        puzzlePopup.OpenClosePoint = clickSource;
        puzzlePopup.showPopup();
    }

    /// <summary>
    /// The list is stored in GameData whether or not the popup is open; the popup itself is only
    /// notified while open.
    /// </summary>
    public virtual void ReceivedPuzzleList(PuzzleListResponse puzzleList)
    {
        GameData.Instance.PuzzleLinkList = puzzleList.puzzleList;
        if (puzzlePopup != null && puzzlePopup.IsOpen)
        {
            puzzlePopup.ReceivedPuzzlesList(puzzleList.puzzleList);
        }
    }

    /// <summary>
    /// Each link is stored first, then forwarded to the puzzle popup if it is open.
    /// </summary>
    public virtual void OnPuzzleLink(PuzzleLink puzzleLink)
    {
        GameData.Instance.StorePuzzleLink(puzzleLink);
        if (puzzlePopup != null && puzzlePopup.IsOpen)
        {
            puzzlePopup.OnPuzzleLink(puzzleLink);
        }
    }

    /// <summary>
    /// Stores the posted link through OnPuzzleLink, then returns to the lobby asking it to open the
    /// puzzle popup on the MyPuzzles tab.
    /// </summary>
    public void OnPostPuzzleResponse(PostPuzzleResponse response)
    {
        OnPuzzleLink(response.puzzleLink);

        Dictionary<string, object> puzzleData = new Dictionary<string,object>();
		puzzleData.Add("PuzzlePopup", MessageDataConstants.PuzzleListType.MyPuzzles);
        Scene0Controller.SwitchScene((int)LobbyController.ControllerType.LobbyController, puzzleData);
    }

    /// <summary>
    /// The busy cursor is hidden for every submit type, but only the result submit type stores the
    /// link, shows the success message and returns to the lobby.
    /// </summary>
    public void OnPuzzleVariationSubmitResponse(PuzzleVariationSubmitResponse response)
    {
        PopupLayer.Instance.HideBusyCursor();
        if (response.submitType == MessageDataConstants.PUZZLE_SOLUTION_TYPE_FOR_RESULT)
        {
            OnPuzzleLink(response.puzzleLink);
            InformationPopup puzzleSubmitResponse = PrefabHandler.Instance.getSingleTonPrefabs<InformationPopup>(PopupLayer.Instance.Layer2);
            puzzleSubmitResponse.SetMessage("Success", "Your solutions submitted successfully.\nPlease wait for the discussion panel.", "Okay");
            // The scene switch waits until the user closes the information popup.
            puzzleSubmitResponse.PopupCloseCallback = () =>
                {
                    Dictionary<string, object> puzzleData = new Dictionary<string, object>();
                    puzzleData.Add("PuzzlePopup", MessageDataConstants.PuzzleListType.MyPuzzles);
                    Scene0Controller.SwitchScene((int)LobbyController.ControllerType.LobbyController, puzzleData);
                };
            puzzleSubmitResponse.showPopup();
        }
    }

    /// <summary>
    /// Each group is stored and handled one by one through OnChatGroup; an empty list does nothing.
    /// </summary>
    public void OnChatGroupList(ChatGroupList chatGroupList)
    {
        for (int i = 0, count = chatGroupList.chatGroupList.Count; i < count; ++i)
        {
            OnChatGroup(chatGroupList.chatGroupList[i]);
        }
    }

    public void OnChatGroup(ChatGroup chatGroup)
    {
        // For one-to-one groups the group name becomes the name of the first member who is not the
        // local player, so the chat is titled after the other person; if every member is the local
        // player the name stays as sent.
        if (chatGroup.isSingleUser)
        {
            for (int i = 0, count = chatGroup.membersList.Count; i < count; ++i)
            {
                if (chatGroup.membersList[i].playerId != PlayerInfo.Instance.playerId)
                {
                    chatGroup.groupName = chatGroup.membersList[i].name;
                    break;
                }
            }
        }

        // Stored before the hook runs, so overrides of handleChatGroup see the group already in
        // the database.
        SQLiteConnection.Instance.InsertChatGroup(chatGroup);
        handleChatGroup(chatGroup);
    }

    /// <summary>
    /// The base hook only forgets the player id saved by InitiateSingleChat.
    /// </summary>
    protected virtual void handleChatGroup(ChatGroup chatGroup)
    {
        initiateSingleChatPlayerID = 0;
    }

    /// <summary>
    /// Bulk-inserts the whole list, then replays each message with insertIntoDB false so nothing is
    /// inserted twice, and isChatList true so LobbyController skips per-message view refreshes; one
    /// handleSingleChatView(null) call then refreshes once.
    /// </summary>
    public void OnChatList(ChatList chatList)
    {
        SQLiteConnection.Instance.InsertSingleChatList(chatList.chatList);
        for (int i = 0, count = chatList.chatList.Count; i < count; ++i)
        {
            OnSingleChat(chatList.chatList[i], insertIntoDB: false, isChatList: true);
        }
        handleSingleChatView(null);
    }

    public void OnSingleChat(SingleChat singleChat, bool insertIntoDB=true, bool isFromAcceptGame=false, bool isChatList = false)
    {
        // Checked before the message is inserted, so it reflects whether the group was already
        // stored locally.
        bool isGroupStored = SQLiteConnection.Instance.HasPrimaryKey(singleChat.groupId, SQLiteConnection.TBL_CHATGROUPS);
        // A group is queued for fetching when it is not stored, or when the message is neither a
        // text message nor a game link even if stored. Example: stored group with a text message,
        // not queued; stored group with an emoticon, queued.
        if (!isGroupStored || (singleChat.chatType != MessageDataConstants.CHAT_TYPE_TEXT_MESSAGE &&  singleChat.chatType != MessageDataConstants.CHAT_TYPE_GAME_LINK))
        {
            if (!newGroupIds.Contains(singleChat.groupId))
                newGroupIds.Add(singleChat.groupId);
        }

        // Every call schedules a flush 0.5 seconds later. The first flush to run sends all queued
        // ids and clears the list, so later flushes only send ids added since. Example: ten
        // messages from one chat list schedule ten flushes, but the requests go out once.
        Scene0Controller.Instance.CallAfterDelay(0.5f, () =>
        {
            for (int i = 0, count = newGroupIds.Count; i < count; ++i)
            {
                RequestChatGroup chatGroupRequest = new RequestChatGroup();
                chatGroupRequest.groupId = newGroupIds[i];
                MessageHandler.Instance.SendMessage(chatGroupRequest);
            }
            newGroupIds.Clear();
        });

        // Analysis links and emoticons stop here: they can still queue a group fetch but are
        // neither stored nor shown.
        if (singleChat.chatType == MessageDataConstants.CHAT_TYPE_ANALYSIS_LINK
           || singleChat.chatType == MessageDataConstants.CHAT_TYPE_EMOTICON)
            return;
        if (insertIntoDB)
            SQLiteConnection.Instance.InsertSingleChat(singleChat);

        // An institution id of 0 counts as matching whatever institution is current.
        int chatInstitutionId = SQLiteConnection.Instance.GetInstitutionId(singleChat.groupId);
        // Messages for groups not yet stored are not displayed now.
        if (isGroupStored && (chatInstitutionId == GlobalData.Instance.CurrentInstitutionID || chatInstitutionId == 0))
        {
            if (singleChat.chatType == MessageDataConstants.CHAT_TYPE_GAME_LINK)
            {
                // Game links hide the busy cursor and go through handleGameLink before the view
                // refresh.
                PopupLayer.Instance.HideBusyCursor();
                handleGameLink(singleChat, isFromAcceptGame);
            }
            // LobbyController skips the per-message refresh only during a chat-list batch; every
            // other controller always refreshes.
            if(!(this is LobbyController) || !isChatList)
                handleSingleChatView(singleChat);
        }
    }

    /// <summary>
    /// Every stored chat that carries this game link gets its team lists and status overwritten
    /// from the response. Each chat is then replayed through OnSingleChat with isFromAcceptGame
    /// set, which stores it again and runs handleGameLink.
    /// </summary>
    public void OnAcceptGameResponse(AcceptGameResponse acceptGameResponse)
    {
        PopupLayer.Instance.HideBusyCursor();
        List<SingleChat> chat = SQLiteConnection.Instance.GetGameLinkSingleChat(acceptGameResponse.gameLinkId);
        for (int i = 0, count = chat.Count; i < count; ++i)
        {
            copyAcceptGamePlayersToGameLink(chat[i].gameLink.teamAPlayers, acceptGameResponse.teamAPlayers);
            copyAcceptGamePlayersToGameLink(chat[i].gameLink.teamBPlayers, acceptGameResponse.teamBPlayers);
            chat[i].gameLink.linkStatus = acceptGameResponse.linkStatus;
            OnSingleChat(chat[i], isFromAcceptGame :true);
        }
    }

    /// <summary>
    /// Replaces the team list in place. Adding PlayerGameLobby items to a List&lt;BasePlayer&gt;
    /// compiles only because PlayerGameLobby derives from BasePlayer.
    /// </summary>
    private void copyAcceptGamePlayersToGameLink(List<BasePlayer> linkTeamPlayers, List<PlayerGameLobby> newPlayers)
    {
        linkTeamPlayers.Clear();
        for (int i = 0, count = newPlayers.Count; i < count; ++i)
        {
            linkTeamPlayers.Add(newPlayers[i]);
        }
    }

    /// <summary>
    /// Remembers the recipient until the base handleChatGroup resets it to 0, then sends the
    /// initiate request.
    /// </summary>
    public void InitiateSingleChat(long playerID, int institutionId)
    {
        initiateSingleChatPlayerID = playerID;
        InitiateSingleChat initiateSingleChat = new InitiateSingleChat();
        initiateSingleChat.recepientId = playerID;
        initiateSingleChat.institutionId = MessageDataConstants.CHAT_INSTITUTION_ID_GENERAL;
        MessageHandler.Instance.SendMessage(initiateSingleChat);
    }


	/// <summary>
	/// loadData may be null and is passed through as given.
	/// </summary>
	public void TakeUserToLobby(Dictionary<string, object> loadData = null) {
        Scene0Controller.SwitchScene((int)LobbyController.ControllerType.LobbyController, loadData);
	}

    /// <summary>
    /// Default back handling asks whether to exit the app; controllers can override it.
    /// </summary>
    public virtual void OnBackButtonClicked()
    {
        ShowExitGamePopup();
    }


    /// <summary>
    /// The response is passed to the puzzle scene (index 5) under "DiscussPuzzle".
    /// </summary>
    public void OnDiscussPuzzleResponse(DiscussPuzzleResponse discussPuzzle)
    {
        Dictionary<string, object> loadData = new Dictionary<string,object>();
		loadData.Add("DiscussPuzzle", discussPuzzle);
        Scene0Controller.SwitchScene((int)GameTableController.ControllerType.PuzzleController, loadData);
    }

    /// <summary>
    /// A new popup instance is created each time; the reference is kept so OnUpdatePasswordResponse
    /// can hide it or clear its fields.
    /// </summary>
    public void ShowUpdatePasswordPopup(bool isMandatory)
    {
        updatePasswordPopup = PrefabHandler.Instance.getNewPrefab<UpdatePasswordPopup>(PopupLayer.Instance.Layer1);
        updatePasswordPopup.IsMandatoryUpdate = isMandatory;
        updatePasswordPopup.showPopup();
    }

    /// <summary>
    /// The local player's profile uses the same request as viewing another player's profile.
    /// </summary>
    public void requestProfileInfo()
    {
        SendViewProfileRequest(PlayerInfo.Instance.playerId);
    }

    public void OnProfileInfoResponse(ProfileInfoResponse profileResponse)
    {
        ProfileViewPopUp profileViewPopUp = PrefabHandler.Instance.getSingleTonPrefabs<ProfileViewPopUp>(PopupLayer.Instance.Layer2);
        profileViewPopUp.setData(profileResponse);
        profileViewPopUp.showPopup();
    }

    public void OnUpdateProfileResponse(UpdateProfileResponse updateProfileResponse)
    {
        // The numeric status is cast to the enum; a status matching no case is ignored.
        switch ((MessageDataConstants.UpdateProfileResponse)updateProfileResponse.status)
        {
            case MessageDataConstants.UpdateProfileResponse.Success:
                {
                    // Which popup made the update is taken from IsOpen: the local player's
                    // EditProfile is checked first, then another player's
                    // SinglePlayerProfilePopup.
                    MyProfile newProfile = null;
                    EditProfile editProfile = PrefabHandler.Instance.getSingleTonPrefabs<EditProfile>();
                    if (editProfile.IsOpen)
                    {
                        newProfile = editProfile.NewProfile;
                        ProfileViewPopUp profileViewPopUp = PrefabHandler.Instance.getSingleTonPrefabs<ProfileViewPopUp>();
                        if (profileViewPopUp.IsOpen)
                        {
                            profileViewPopUp.SetData(newProfile);
                        }

                        // Copies the edited fields into PlayerInfo (firstName also gets the full
                        // name) and persists PlayerInfo as JSON under "loggedInUser".
                        if (newProfile != null)
                        {
                            PlayerInfo.Instance.name = newProfile.name;
                            PlayerInfo.Instance.firstName = newProfile.name;
                            PlayerInfo.Instance.email = newProfile.email;
                            PlayerInfo.Instance.mobile = newProfile.mobile;
                            PlayerInfo.Instance.place = newProfile.place;
                            PlayerInfo.Instance.country = newProfile.country;
                            PlayerInfo.Instance.description = newProfile.description;
                            PlayerInfo.Instance.gender = newProfile.gender;
                            PlayerInfo.Instance.language = newProfile.language;
                            PlayerInfo.Instance.profileImageType = newProfile.profileImageType;

                            LocalStorageUtils.storeLocally("loggedInUser", PlayerInfo.Instance.toJSON());
                        }
                        editProfile.hidePopup();
                    }
                    else
                    {
                        // Editing another player's profile: if the user list is open, a
                        // BasicPlayerProfile built from the new data plus the popup's UserType and
                        // StorePackageName updates that list's entry.
                        SinglePlayerProfilePopup otherProfileView = PrefabHandler.Instance.getSingleTonPrefabs<SinglePlayerProfilePopup>();
                        if (otherProfileView.IsOpen)
                        {
                            newProfile = otherProfileView.NewProfile;
                            UserListPopup userListPopup = PrefabHandler.Instance.getSingleTonPrefabs<UserListPopup>();
                            if (userListPopup.IsOpen)
                            {
                                BasicPlayerProfile playerProfile = new BasicPlayerProfile();
                                playerProfile.playerId = newProfile.playerId;
                                playerProfile.userType = otherProfileView.UserType;
                                playerProfile.email = newProfile.email;
                                playerProfile.mobile = newProfile.mobile;
                                playerProfile.name = newProfile.name;
                                playerProfile.packageName = otherProfileView.StorePackageName;
                                userListPopup.UpdateUserInfo(playerProfile);
                            }
                            otherProfileView.hidePopup();
                        }
                    }
                }
                break;
            case MessageDataConstants.UpdateProfileResponse.EmailExists:
                {
                    InformationPopup emailExists = PrefabHandler.Instance.getSingleTonPrefabs<InformationPopup>(PopupLayer.Instance.Layer2);
                    emailExists.SetMessage("Error", "Email Address already exists", "Okay");
                    emailExists.showPopup();
                }
                break;
            case MessageDataConstants.UpdateProfileResponse.MobileNumberExists:
                {
                    InformationPopup mobileNumberExists = PrefabHandler.Instance.getSingleTonPrefabs<InformationPopup>(PopupLayer.Instance.Layer2);
                    mobileNumberExists.SetMessage("Error", "Mobile Number already exists", "Okay");
                    mobileNumberExists.showPopup();
                }
                break;
            case MessageDataConstants.UpdateProfileResponse.InvalidDOB:
                {
                    InformationPopup invalidDOB = PrefabHandler.Instance.getSingleTonPrefabs<InformationPopup>(PopupLayer.Instance.Layer2);
                    invalidDOB.SetMessage("Error", "Please enter a valid Date of Birth", "Okay");
                    invalidDOB.showPopup();
                }
                break;
        }
    }

    /// <summary>
    /// The busy cursor is shown after sending; several handlers in this class call HideBusyCursor.
    /// </summary>
    public void SendPlayerJoin(long boardID)
    {
        PlayerJoin playerJoin = new PlayerJoin();
        playerJoin.boardId = boardID;
        MessageHandler.Instance.SendMessage(playerJoin);

        PopupLayer.Instance.ShowBusyCursor();
    }

    public void OnUpdatePasswordResponse(UpdatePasswordResponse passwordResponse)
    {
         // On success the password popup is hidden and forgotten, and PlayerInfo is persisted
         // again.
         if (passwordResponse.success)
        {
            if(updatePasswordPopup != null)
            {
                updatePasswordPopup.hidePopup();
            }
            updatePasswordPopup = null;
            LocalStorageUtils.storeLocally("loggedInUser", PlayerInfo.Instance.toJSON());
            
            InformationPopup successinformation = PrefabHandler.Instance.getSingleTonPrefabs<InformationPopup>(PopupLayer.Instance.Layer2);
            successinformation.SetMessage("Success", "Password changed successfully !!", "Okay");
            successinformation.ShowCloseButton = false;
            // SetCallback receives the popup's hidePopup and a callback that forwards the response
            // to LoginHandler, but only while a login flow is running.
            successinformation.SetCallback(successinformation.hidePopup, () =>
            {
                if(LoginHandler.Instance.IsLoginRunning)
                {
                    LoginHandler.Instance.OnUpdatePasswordResponse(passwordResponse);
                }
            });
            successinformation.showPopup();
        }
        else
        {
            InformationPopup failureinformation = PrefabHandler.Instance.getSingleTonPrefabs<InformationPopup>(PopupLayer.Instance.Layer2);
            failureinformation.SetMessage("Incorrect Password.", "Please enter a valid Current Password.", "Okay");
            failureinformation.ShowCloseButton = false;
            failureinformation.SetCallback(failureinformation.hidePopup, () => 
            {
                updatePasswordPopup.ClearAllFields();
            });
            failureinformation.showPopup();
            // On failure PlayerInfo is re-read from the JSON stored under "loggedInUser".
            PlayerInfo.FromJSON(LocalStorageUtils.getStringValue("loggedInUser"));
        }
    }

    public void SendViewProfileRequest(long playerId)
    {
        ProfileInfoRequest profileInfoRequest = new ProfileInfoRequest();
        profileInfoRequest.selectedPlayerId = playerId;
        MessageHandler.Instance.SendMessage(profileInfoRequest);
    }

    /// <summary>
    /// The flag is set before sending, so handleGameLink treats the next game link it handles as
    /// the answer to this request.
    /// </summary>
    public void SendAcceptGameRequest(long gameLinkId, bool isTeamA)
    {
        madeAcceptGameRequest = true;
        AcceptGame acceptGame = new AcceptGame();
        acceptGame.gameLinkId = gameLinkId;
        acceptGame.joinTeamA = isTeamA;
        MessageHandler.Instance.SendMessage(acceptGame);
    }

    protected virtual void handleSingleChatView(SingleChat singleChat) { }

    /// <summary>
    /// Only LobbyController and ChatController act on game links; any other controller just falls
    /// through to clearing madeAcceptGameRequest.
    /// </summary>
    protected virtual void handleGameLink(SingleChat singleChat, bool isFromAcceptGame)
    {
        if (this is LobbyController || this is ChatController)
        {
            BaseGameLink gameLink = singleChat.gameLink;
            if (gameLink == null)
                return;

            // An open war zone popup is refreshed with every game link, before any of the checks
            // below.
            if (warZonePopup != null && warZonePopup.IsOpen)
            {
                warZonePopup.UpdatePresentGameLink(gameLink);
            }

            // With an accept request pending, a link status above 5 ends here with the expired
            // message.
            if (madeAcceptGameRequest && singleChat.gameLink.linkStatus > 5)
            {
                InformationPopup warExpiredInfo = PrefabHandler.Instance.getSingleTonPrefabs<InformationPopup>(PopupLayer.Instance.Layer2);
                warExpiredInfo.SetMessage("War Expired", "Oops! The War has been expired.", "Okay");
                warExpiredInfo.showPopup();
                madeAcceptGameRequest = false;
                return;
            }

            // The local player counts as joined if their playerId appears in team A, or failing
            // that in team B.
            bool joined = false;
            List<BasePlayer> playerList = singleChat.gameLink.teamAPlayers;
            int count = playerList.Count;
            for (int i = 0; i < count; ++i)
            {
                if (playerList[i].playerId == PlayerInfo.Instance.playerId)
                {
                    joined = true;
                    break;
                }
            }
            if (!joined)
            {
                playerList = singleChat.gameLink.teamBPlayers;
                count = playerList.Count;
                for (int i = 0; i < count; ++i)
                {
                    if (playerList[i].playerId == PlayerInfo.Instance.playerId)
                    {
                        joined = true;
                        break;
                    }
                }
            }

            // When not a member, any open search popup for this link is closed and nothing else is
            // shown.
            if (!joined)
            {
                if (opponentsSearchPopup != null && opponentsSearchPopup.IsOpen)
                {
                    opponentsSearchPopup.hidePopup(gameLink.gameLinkId);
                }
                madeAcceptGameRequest = false;
                return;
            }

            // Link statuses below 3 go to this branch; statuses of 3 and above go to the else
            // branch.
            if (gameLink.linkStatus < 3)
            {
                List<long> selectedGroupIDs = null;
                //No need to show after the creator exists from lobby as it will be shown in Chat window
                if (singleChat.chatOwner.playerId == PlayerInfo.Instance.playerId && gameLink.linkStatus == MessageDataConstants.GAMELINK_STATUS_OPPONENTS_SEARCHING)
                {
                    CreateWarPopUp createWarPopup = PrefabHandler.Instance.getSingleTonPrefabs<CreateWarPopUp>();
                    if (createWarPopup.IsOpen)
                    {
                        selectedGroupIDs = createWarPopup.GetSelectedGroupIDs;
                        createWarPopup.hidePopup();
                    }
                    if (gameLink.gameTemplate.gameSubVariation == MessageDataConstants.GAME_SUBVARIATION_CHALLENGE)
                    {
                        ConfirmationPopup gameCreateResponse = PrefabHandler.Instance.getSingleTonPrefabs<ConfirmationPopup>(PopupLayer.Instance.Layer2);
                        gameCreateResponse.SetMessage("War Created", "You can check the status either in");
                        gameCreateResponse.SetYesNoButtonText("War Zone", "Chats");
                        // Yes opens War Zone on the war-requests tab; No opens the chat scene,
                        // passing the first selected group id under "ChatGroupID" if any group was
                        // selected.
                        gameCreateResponse.SetCallback(() =>
                            {
                                ShowWarZonePopup(MessageDataConstants.WarsListType.WarRequests, null);
                                gameCreateResponse.hidePopup();
                            },
                            () =>
                            {
                                Dictionary<string, object> chatSceneData = new Dictionary<string, object>();
                                if (selectedGroupIDs != null && selectedGroupIDs.Count > 0)
                                {
                                    chatSceneData.Add("ChatGroupID", selectedGroupIDs[0]);
                                }
                                Scene0Controller.SwitchScene((int)ChatController.ControllerType.ChatController, chatSceneData);
                            });
                        gameCreateResponse.showPopup();
                        madeAcceptGameRequest = false;
                        return;
                    }
                }
                // Challenge links show a join result only when this client sent the accept; other
                // sub-variations open or refresh the opponents search popup.
                if (gameLink.gameTemplate.gameSubVariation == MessageDataConstants.GAME_SUBVARIATION_CHALLENGE)
                {
                    if (madeAcceptGameRequest)
                    {
                        string title = "Success";
                        string message = "You will be notified when the war begins";
                        if (!joined)
                        {
                            title = "Failure";
                            message = "Sorry!!\nYou failed to join the war.";
                        }
                        InformationPopup joinWarResponse = PrefabHandler.Instance.getSingleTonPrefabs<InformationPopup>(PopupLayer.Instance.Layer2);
                        joinWarResponse.SetMessage(title, message, "Okay");
                        joinWarResponse.showPopup();
                    }
                }
                else
                {
                    showOpponentsSearchPopup(gameLink.gameTemplate.gameType, gameLink.gameLinkId, selectedGroupIDs,
                        gameLink.institutionId,
                        singleChat.gameLink.teamAPlayers, singleChat.gameLink.teamBPlayers,
                        singleChat.chatOwner.playerId == PlayerInfo.Instance.playerId);
                }
            }
            else
            {
                if (!madeAcceptGameRequest && gameLink.gameTemplate.gameSubVariation == MessageDataConstants.GAME_SUBVARIATION_CHALLENGE)
                {
                    // The message shows only when this run did not come from an accept response,
                    // the status is 3 or 4, and the status is below
                    // GAMELINK_STATUS_GAME_INPROGRESS or the game type is GAME_TYPE_3BY3.
                    bool showGameStartingMessage =
                        (!isFromAcceptGame
                        && gameLink.linkStatus < 5
                        && gameLink.linkStatus > 2
                        && (gameLink.linkStatus < MessageDataConstants.GAMELINK_STATUS_GAME_INPROGRESS || gameLink.gameTemplate.gameType == MessageDataConstants.GAME_TYPE_3BY3));
                    if (showGameStartingMessage)
                    {
                        InformationPopup warStartingInfo = PrefabHandler.Instance.getSingleTonPrefabs<InformationPopup>(PopupLayer.Instance.Layer2);
                        warStartingInfo.SetMessage("A War has begun", "Check War Zone to Battle your War", "War Zone");
                        warStartingInfo.SetCallback(() =>
                            {
                                warStartingInfo.hidePopup();
                                ShowWarZonePopup(MessageDataConstants.WarsListType.MyRunningWars, null);
                            }, null);

                        warStartingInfo.showPopup();
                    }
                }
                
                // For statuses of 3 and above, any open search popup for this link is closed,
                // challenge or not.
                if (opponentsSearchPopup != null && opponentsSearchPopup.IsOpen)
                {
                    opponentsSearchPopup.hidePopup(gameLink.gameLinkId);
                }
            }
        }
        // Clears the pending-accept flag for every path that reaches the end.
        madeAcceptGameRequest = false;
    }

    /// <summary>
    /// A popup is created only when none is cached or the cached one is closed. An open one is
    /// reused, so repeated game-link updates only refresh its team lists.
    /// </summary>
    protected void showOpponentsSearchPopup(int gameType, long gameLinkId, List<long> groupIDs, int institutionId,
        List<BasePlayer> teamAPlayers, List<BasePlayer> teamBPlayers, bool amITheOwner)
    {
        if (opponentsSearchPopup == null || !opponentsSearchPopup.IsOpen)
        {
            opponentsSearchPopup = PrefabHandler.Instance.getNewPrefab<OpponentsSearchPopup>(PopupLayer.Instance.Layer2);
            opponentsSearchPopup.SetData(gameType, gameLinkId, groupIDs, institutionId, amITheOwner);
            // Clearing the field on close makes the next call create a fresh popup.
            opponentsSearchPopup.PopupCloseCallback = () =>
            {
                opponentsSearchPopup = null;
            };
            opponentsSearchPopup.showPopup();
        }
        opponentsSearchPopup.GotPlayers(teamAPlayers, teamBPlayers);
    }

    //Open Confirm popup and make request
    public void OnWithdrawClick(long gameLinkId)
    {
        // Yes sends the withdraw request and hides the popup; No only hides it.
        ConfirmationPopup withdrawPopup = PrefabHandler.Instance.getSingleTonPrefabs<ConfirmationPopup>(PopupLayer.Instance.Layer2);
        withdrawPopup.SetMessage("Confirm?", "Do you want to withdraw from this war?");
        withdrawPopup.SetCallback(() =>
            {
                WithdrawGameJoinRequest withdrawRequest = new WithdrawGameJoinRequest();
                withdrawRequest.gameLinkId = gameLinkId;
                MessageHandler.Instance.SendMessage(withdrawRequest);
                withdrawPopup.hidePopup();
            }, withdrawPopup.hidePopup);
        withdrawPopup.showPopup();
    }

    //Process response of withdrawn 
    public void OnWithdrawFromGameResponse(WithdrawGameJoinResponse withdrawGameJoin)
    {
        // On success only the search popup for the withdrawn link id is closed; failure shows an
        // error.
        if (withdrawGameJoin.success)
        {
            if (opponentsSearchPopup != null && opponentsSearchPopup.IsOpen)
            {
                opponentsSearchPopup.hidePopup(withdrawGameJoin.gameLinkId);
            }
        }
        else
        {
            InformationPopup warningNotice = PrefabHandler.Instance.getSingleTonPrefabs<InformationPopup>(PopupLayer.Instance.Layer2);
            warningNotice.SetMessage("Error", "Could not withdraw from the war", "Okay");
            warningNotice.showPopup();
        }
    }

    public void OnCancelClick(long gameLinkId)
    {
        // Same confirm pattern as withdraw, but it sends a cancel request for the war.
        ConfirmationPopup cancelPopup = PrefabHandler.Instance.getSingleTonPrefabs<ConfirmationPopup>(PopupLayer.Instance.Layer2);
        cancelPopup.SetMessage("Confirm?", "Do you want to cancel this war request?");
        cancelPopup.SetCallback(() =>
        {
            CancelNewGameRequest cancelRequest = new CancelNewGameRequest();
            cancelRequest.gameLinkId = gameLinkId;
            MessageHandler.Instance.SendMessage(cancelRequest);
            cancelPopup.hidePopup();
        }, cancelPopup.hidePopup);
        cancelPopup.showPopup();
    }

    public void OnCancelNewGameResponse(CancelNewGameResponse cancelNewGame)
    {
        // On success the search popup for the cancelled link id is closed; failure shows an error.
        if (cancelNewGame.success)
        {
            if (opponentsSearchPopup != null && opponentsSearchPopup.IsOpen)
            {
                opponentsSearchPopup.hidePopup(cancelNewGame.gameLinkId);
            }
        }
        else
        {
            InformationPopup warningNotice = PrefabHandler.Instance.getSingleTonPrefabs<InformationPopup>(PopupLayer.Instance.Layer2);
            warningNotice.SetMessage("Error", "Could not cancel the war", "Okay");
            warningNotice.showPopup();
        }
    }

    public void OnMyInstitutionsList(MyInstitutionsResponse myInstitutions)
    {
        // The institutions response is only stored through GlobalData.
        GlobalData.Instance.StoreSocketMessage(myInstitutions);
    }

    public void RequestLeaderboard(long selectedPlayer, int institutionID)
    {
        LeaderboardRequest leaderboardRequest = new LeaderboardRequest();
        leaderboardRequest.selectedPlayerId = selectedPlayer;
        leaderboardRequest.institutionId = institutionID;
        MessageHandler.Instance.SendMessage(leaderboardRequest);
    }

    public void OpenCameraForImageCapture(ImageHandler.UploadImageCallback captureCallback)
    {
        // A new cropper is created per call and opened in camera mode with the caller's upload
        // callback.
        ImageCropper imageCropper = PrefabHandler.Instance.getNewPrefab<ImageCropper>(PopupLayer.Instance.Layer2);
        imageCropper.OpenAsCameraView(captureCallback);
        imageCropper.showPopup();
    }

    public void OnLeaderboardResponse(LeaderboardResponse leaderboard)
    {
        LeaderboardPopup leaderboardPopup = PrefabHandler.Instance.getSingleTonPrefabs<LeaderboardPopup>(PopupLayer.Instance.Layer2);
        leaderboardPopup.SetLeaderboardResponse(leaderboard);
        leaderboardPopup.showPopup();
    }

    public void OnSinglePlayerProfile(SinglePlayerProfile playerProfile)
    {
        SinglePlayerProfilePopup singlePlayerProfilePopup = PrefabHandler.Instance.getSingleTonPrefabs<SinglePlayerProfilePopup>(PopupLayer.Instance.Layer2);
        singlePlayerProfilePopup.SetData(playerProfile);
        singlePlayerProfilePopup.showPopup();
    }

    public void TournamentListRequest()
    {
        MessageHandler.Instance.SendMessage(new TournamentListRequest());
    }

    public void OnTournamentListResponse(TournamentListResponse tournamentList)
    {
        // An empty list shows a notice; otherwise only the first tournament's lobby is requested.
        if (tournamentList.itemList.Count == 0)
        {
            InformationPopup noTournamentsFound = PrefabHandler.Instance.getSingleTonPrefabs<InformationPopup>(PopupLayer.Instance.Layer2);
            noTournamentsFound.SetMessage("No Tournament", "Current there are no running or upcoming tournaments. Please try after a few days.", "Okay");
            noTournamentsFound.showPopup();
        }
        else
        {
            SendTournamentLobbyRequest(tournamentList.itemList[0].tID);
        }
    }

    public void SendTournamentLobbyRequest(long tournamentID)
    {
        TournamentLobbyRequest tournamentLobbyRequest = new TournamentLobbyRequest();
        tournamentLobbyRequest.tID = tournamentID;
        MessageHandler.Instance.SendMessage(tournamentLobbyRequest);
        // The busy cursor stays up until the lobby response arrives.
        PopupLayer.Instance.ShowBusyCursor();
    }

    public void OnTournamentLobbyResponse(TournamentLobbyResponse lobbyResponse)
    {
        Dictionary<string, object> sceneData = new Dictionary<string, object>();
		sceneData.Add("CurrentTournament",lobbyResponse.tournamentItem);
        // The tournament item is handed to the tournament scene (index 6) under
        // "CurrentTournament".
        Scene0Controller.SwitchScene((int)TournamentLobbyController.ControllerType.TournamentController, sceneData);
    }

    public void OnTournamentResultResponse(TournamentResultResponse tournamentResult)
    {
        TournamentResultPopup resultPopup = PrefabHandler.Instance.getSingleTonPrefabs<TournamentResultPopup>(PopupLayer.Instance.Layer2);
        resultPopup.SetData(tournamentResult);
        // The result popup slides in with MOVE_RIGHT on Layer2.
        resultPopup.SlidePopup(PopupUtils.MOVE_RIGHT);
        resultPopup.showPopup();
    }

    /// <summary>
    /// Rebuilds a finished game as individual messages and feeds each one, serialized with toJSON,
    /// into SocketMessageParser.messageReceiver. The order is GameStart, BoardSetup, PlayerList,
    /// CurrentBoardState, GameChatList and GameEnd.
    /// </summary>
    public void OnCompletedGameInfo(CompletedGameInfoResponse completedGame)
    {
        GameStart gameStart = new GameStart();
        gameStart.boardId = completedGame.boardId;
        gameStart.gameType = completedGame.gameType;
        gameStart.maxPlayersInMyTeam = completedGame.maxPlayersInMyTeam;
        gameStart.computerLevel = completedGame.computerLevel;

        BoardSetup boardSetup = new BoardSetup();
        boardSetup.boardId = completedGame.boardId;
        boardSetup.initialFen = completedGame.initialFen;
        boardSetup.gameVariation = completedGame.gameVariation;
        boardSetup.gameSubVariation = completedGame.gameSubVariation;
        boardSetup.gameTime = completedGame.gameTime;
        boardSetup.incrementTime = completedGame.incrementTime;
        boardSetup.isMyColorWhite = completedGame.isMyColorWhite;
        // amIActive is always true for the rebuilt board, whatever the completed game says.
        boardSetup.amIActive = true;
        boardSetup.isMoveTimeConsidered = completedGame.isMoveTimeConsidered;

        List<PlayerGame> whitePlayerGames = new List<PlayerGame>();
        List<PlayerGame> blackPlayerGames = new List<PlayerGame>();

        // Both team loops copy the same fields from each lobby player into a PlayerGame tagged
        // with the board id.
        for (int i = 0; i < completedGame.whiteTeamPlayers.Count; ++i)
        {
            PlayerGameLobby whiteTeamPlayer = completedGame.whiteTeamPlayers[i];
            PlayerGame player = new PlayerGame();
            player.boardId = completedGame.boardId;
            player.name = whiteTeamPlayer.name;
            player.rating = whiteTeamPlayer.rating;
            player.fbId = whiteTeamPlayer.fbId;
            player.isCoach = whiteTeamPlayer.isCoach;
            whitePlayerGames.Add(player);
        }
        for (int i = 0; i < completedGame.blackTeamPlayers.Count; ++i)
        {
            PlayerGameLobby blackTeamPlayer = completedGame.blackTeamPlayers[i];
            PlayerGame player = new PlayerGame();
            player.boardId = completedGame.boardId;
            player.name = blackTeamPlayer.name;
            player.rating = blackTeamPlayer.rating;
            player.fbId = blackTeamPlayer.fbId;
            player.isCoach = blackTeamPlayer.isCoach;
            blackPlayerGames.Add(player);
        }
        PlayerList playerList = new PlayerList();
        playerList.boardId = completedGame.boardId;
        playerList.whiteTeamId = completedGame.whiteTeamId;
        playerList.blackTeamId = completedGame.blackTeamId;
        playerList.whiteTeamPlayers = whitePlayerGames;
        playerList.blackTeamPlayers = blackPlayerGames;

        CurrentBoardState currentBoardState = new CurrentBoardState();
        currentBoardState.boardId = completedGame.boardId;
        currentBoardState.moveList = completedGame.moveList;

        // The local team is picked by colour, and the chat filter below uses it.
        long myTeamId = completedGame.isMyColorWhite ? completedGame.whiteTeamId : completedGame.blackTeamId;

        // chatList arrives as a JSON string. Entries with teamId 0 or the local team are kept, and
        // other teams' entries are removed. Example: with myTeamId 7 and teamIds [0, 7, 9], the
        // result is [0, 7]; the i-- after RemoveAt stops the shifted entry from being skipped.
        List<GameChat> gameChatList = JsonConvert.DeserializeObject<List<GameChat>>(completedGame.chatList);
        for (int i = 0; i < gameChatList.Count; ++i)
        {
            if (gameChatList[i].teamId > 0 && gameChatList[i].teamId != myTeamId)
            {
                gameChatList.RemoveAt(i);
                i--;
            }
        }
        GameChatList chatList = new GameChatList();
        chatList.boardId = completedGame.boardId;
        chatList.chatList = gameChatList;

        GameEnd gameEnd = new GameEnd();
        gameEnd.boardId = completedGame.boardId;
        gameEnd.winnerId = completedGame.winnerId;
        gameEnd.winState = completedGame.winState;
        gameEnd.winType = completedGame.winType;
        gameEnd.winnerTeamRating = completedGame.winnerTeamRating;
        gameEnd.loserTeamRating = completedGame.loserTeamRating;

        SocketMessageParser.Instance.messageReceiver(gameStart.toJSON());
        SocketMessageParser.Instance.messageReceiver(boardSetup.toJSON());
        SocketMessageParser.Instance.messageReceiver(playerList.toJSON());
        SocketMessageParser.Instance.messageReceiver(currentBoardState.toJSON());
        SocketMessageParser.Instance.messageReceiver(chatList.toJSON());
        SocketMessageParser.Instance.messageReceiver(gameEnd.toJSON());
    }

    /// <summary>
    /// Default exit handling is the same confirmation as the back button; controllers can override
    /// it.
    /// </summary>
    public virtual void OnExitClick()
    {
        ShowExitGamePopup();
    }
    public void ShowExitGamePopup()
    {
        // Uses Layer3. Yes calls Scene0Controller.ExitApp and No hides the popup.
        ConfirmationPopup exitPopup = PrefabHandler.Instance.getSingleTonPrefabs<ConfirmationPopup>(PopupLayer.Instance.Layer3);
        exitPopup.SetMessage("Exit Game", "Are you sure?");
        exitPopup.SetCallback(Scene0Controller.Instance.ExitApp, exitPopup.hidePopup);
        exitPopup.showPopup();
    }
}
