/*
 * Runs the lobby scene. On load it builds the play buttons, menu bar and close buttons, and opens
 * at most one popup named by the load data. It then reopens one pending game request, checks
 * whether the stored season has ended, and clears the board ID that the game table stores. Later,
 * server responses are routed here and passed on to whichever lobby popup is open. Notification
 * badges on the play buttons are refreshed after the base controller has handled puzzle and chat
 * updates.
 */
using System;
using System.Collections.Generic;
using CommonLib;
using Messages;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LobbyController : BaseController 
{
	[SerializeField]
	private Image academyLogo;
	[SerializeField]
	private Text  academyName;

	/// <summary>
	/// Set on scene load and used for badge updates, so it is null before onSceneLoad runs.
	/// </summary>
	private	PlayerButtons playButtons;

	public static LobbyController Instance
	{
		get
		{
			return (LobbyController) instance;
		}
	}

	protected override void Awake()
	{
		base.Awake();

		// The logo starts hidden and is only shown once CommonSprites reports it downloaded.
		// SetAcademyLogo is public so it can be called again later.
		academyLogo.gameObject.SetActive(false);
		SetAcademyLogo();
	}

	public override void onSceneLoad(Dictionary<string, object> loadData)
	{
		base.onSceneLoad(loadData);

		playButtons = PrefabHandler.Instance.getSingleTonPrefabs<PlayerButtons>(layer2.transform, true);

		PrefabHandler.Instance.getNewPrefab<MenuBar>(layer1.transform, true);
		PrefabHandler.Instance.getNewPrefab<CloseButtons>(layer1.transform, true);

		// Only the first matching key opens a popup, in the order create war, war zone, then
		// puzzle list.
		if(loadData.ContainsKey("OpenCreateWar"))
		{
			ShowCreateWarPopup(null);
		}
		else if(loadData.ContainsKey("OpenWarZone"))
		{
			ShowWarZonePopup((MessageDataConstants.WarsListType) loadData["OpenWarZone"], null);
		}
		else if(loadData.ContainsKey("PuzzlePopup"))
		{
			ShowPuzzlePopup((MessageDataConstants.PuzzleListType) loadData["PuzzlePopup"], null);
		}

		PopupLayer.Instance.HideBusyCursor();

		checkLiveGameRequests();
		checkSeasonEnd();

		// Clears the board ID that the game table stored on load, so a game board is no longer
		// marked as current once the lobby is shown.
		LocalStorageUtils.clearData("currentBoardID");
	}

	public void SetAcademyLogo()
	{
		if(CommonSprites.Instance.LogoDownloaded)
		{
			academyLogo.gameObject.SetActive(true);
			academyLogo.sprite = CommonSprites.Instance.AcademyLogo;
			academyLogo.SetNativeSize();
		}
	}

	private void checkLiveGameRequests()
	{
		List<BaseGameLink> gameRequests = SQLiteConnection.Instance.GetGameRequests();

		// Walks the list from the end and reopens the search popup for the first request, counting
		// from the end, that passes the checks. The break means at most one popup opens.
		for(int i = gameRequests.Count - 1; i >= 0; i--)
		{
			BaseGameLink gameLink = gameRequests[i];

			// Challenge requests are never reopened here.
			if(gameLink.gameTemplate.gameSubVariation == MessageDataConstants.GAME_SUBVARIATION_CHALLENGE)
			{
				continue;
			}
			else if(gameLink.linkStatus >= 3)
			{
				continue;
			}
			else if(Utilities.AmIPartOfTheGame(gameLink))
			{
				showOpponentsSearchPopup(gameLink.gameTemplate.gameType, gameLink.gameLinkId, gameLink.selectedGroupList, gameLink.institutionId,
										 gameLink.teamAPlayers, gameLink.teamBPlayers, gameLink.teamAPlayers[0].playerId == PlayerInfo.Instance.playerId);

				break;
			}
		}
	}

	private void checkSeasonEnd()
	{
		long seasonID = LocalStorageUtils.getLongValue("SeasonID");

		// A stored season that is positive and different from the current one triggers a
		// season-end request. For example, stored 5 and current 6 sends seasonId 5. The stored
		// value is only updated when the response arrives, so the request repeats on each lobby
		// load until then. With no stored season, the current one is simply recorded.
		if(seasonID > 0 && seasonID != GlobalData.Instance.CurrentSeason.seasonId)
		{
			SeasonEndRequest seasonEndRequest = new SeasonEndRequest();
			seasonEndRequest.seasonId = seasonID;
			MessageHandler.Instance.SendMessage(seasonEndRequest);
		}
		else
		{
			LocalStorageUtils.storeLocally("SeasonID", GlobalData.Instance.CurrentSeason.seasonId);
		}
	}

	public void OnSeasonEndResponse(SeasonEndResponse endResponse)
	{
		LeaderboardPopup leaderboardPopup = PrefabHandler.Instance.getSingleTonPrefabs<LeaderboardPopup>(PopupLayer.Instance.Layer2, true);
		leaderboardPopup.SetSeasonEndResponse(endResponse);
		leaderboardPopup.showPopup();

		// Recording the current season stops the request from being sent again. Clearing
		// LeaderboardReceivedTime removes the stored time for received leaderboard data.
		LocalStorageUtils.storeLocally("SeasonID", GlobalData.Instance.CurrentSeason.seasonId);
		LocalStorageUtils.clearData("LeaderboardReceivedTime");
	}

	public void OnPuzzleStart(SolvePuzzleResponse puzzleStart)
	{
		Dictionary<string, object> sceneLoadData = new Dictionary<string, object>();
		// The "PuzzleStart" key is the one GameTableController.onSceneLoad checks to build the
		// solve-puzzle view.
		sceneLoadData.Add("PuzzleStart", puzzleStart);
		Scene0Controller.SwitchScene((int)ControllerType.PuzzleController, sceneLoadData);
	}

	public void OnNewGameCreationResponse(NewGameCreationResponse response)
	{
		CreateWarPopUp createWarPopUp = PrefabHandler.Instance.getSingleTonPrefabs<CreateWarPopUp>(null, true);
		// The response is dropped when the create-war popup is not open.
		if(createWarPopUp.IsOpen)
		{
			createWarPopUp.OnNewGameCreationResponse(response);
		}
	}

	public override void ReceivedPuzzleList(PuzzleListResponse puzzleList)
	{
		base.ReceivedPuzzleList(puzzleList);

		// The base class handles the list first, so the puzzle badge reads the updated data.
		playButtons.UpdatePuzzleNotif();
	}

	public override void OnPuzzleLink(PuzzleLink puzzleLink)
	{
		base.OnPuzzleLink(puzzleLink);

		playButtons.UpdatePuzzleNotif();
	}

	protected override void handleChatGroup(ChatGroup chatGroup)
	{
		// While a create-war popup exists, open or not, the chat-switch branches below are
		// skipped. An open popup only receives a single-user group that contains the player a
		// single chat was started with.
		if(PrefabHandler.Instance.HasInstantiatedPrefab<CreateWarPopUp>())
		{
			CreateWarPopUp createWarPopUp = PrefabHandler.Instance.getSingleTonPrefabs<CreateWarPopUp>(null, true);
			if(createWarPopUp.IsOpen)
			{
				if(initiateSingleChatPlayerID > 0)
				{
					if(chatGroup.isSingleUser)
					{
						for(int i = 0; i < chatGroup.membersList.Count; i++)
						{
							if(initiateSingleChatPlayerID == chatGroup.membersList[i].playerId)
							{
								createWarPopUp.OnChatGroupCreate(chatGroup);
								break;
							}
						}
					}
				}
			}
		}
		else if(PrefabHandler.Instance.HasInstantiatedPrefab<CreateGroupPopup>() && PrefabHandler.Instance.getSingleTonPrefabs<CreateGroupPopup>().IsOpen)
		{
			// A new group made from the create-group popup closes that popup and opens the chat
			// scene on the new group.
			CreateGroupPopup createGroupPopup = PrefabHandler.Instance.getSingleTonPrefabs<CreateGroupPopup>(null, true);
			createGroupPopup.hidePopup();

			Dictionary<string, object> sceneLoadData = new Dictionary<string, object>();
			sceneLoadData.Add("ChatGroupID", chatGroup.groupId);
			Scene0Controller.SwitchScene((int)ControllerType.ChatController, sceneLoadData);
		}
		else if(initiateSingleChatPlayerID > 0)
		{
			Dictionary<string, object> sceneLoadData = new Dictionary<string, object>();
			sceneLoadData.Add("ChatGroupID", chatGroup.groupId);
			Scene0Controller.SwitchScene((int)ControllerType.ChatController, sceneLoadData);
		}

		// The base handler runs last in every case, after any scene switch has been requested.
		base.handleChatGroup(chatGroup);
	}

	protected override void handleSingleChatView(SingleChat singleChat)
	{
		base.handleSingleChatView(singleChat);

		// The institution stays 0 when no chat is given or when the lookup returns 0, and 0 is
		// treated like the current institution, so badges are refreshed in both cases.
		int institutionID = 0;
		if(singleChat != null)
		{
			institutionID = SQLiteConnection.Instance.GetInstitutionId(singleChat.groupId);
		}
		if(institutionID == GlobalData.Instance.CurrentInstitutionID || institutionID == 0)
		{
			if(playButtons != null)
			{
				if(singleChat != null)
				{
					// A game link updates the war zone badge, not the chat badge. With no chat
					// given, both badges are refreshed.
					if(singleChat.chatType != MessageDataConstants.CHAT_TYPE_GAME_LINK)
					{
						playButtons.UpdateChatNotif();
					}
					else
					{
						playButtons.UpdateWarZoneNotif();

						if(warZonePopup != null && warZonePopup.IsOpen)
						{
							warZonePopup.UpdateWarRequestNotifIcon();
						}
					}
				}
				else
				{
					playButtons.UpdateChatNotif();
					playButtons.UpdateWarZoneNotif();

					if(warZonePopup != null && warZonePopup.IsOpen)
					{
						warZonePopup.UpdateWarRequestNotifIcon();
					}
				}
			}
		}
	}

	public void RequestForMembersListWindow()
	{
		PlayerListRequest playerListRequest = new PlayerListRequest();
		playerListRequest.institutionId     = GlobalData.Instance.CurrentInstitutionID;

		MessageHandler.Instance.SendMessage(playerListRequest);
	}

	/// <summary>
	/// Answers RequestForMembersListWindow and opens the list on the normal-user tab.
	/// </summary>
	public void OnPlayerList(PlayerListResponse listResponse)
	{
		UserListPopup userListPopup = PrefabHandler.Instance.getSingleTonPrefabs<UserListPopup>(PopupLayer.Instance.Layer2, true);
		userListPopup.SetData(listResponse);
		userListPopup.PreselectTheTab(MessageDataConstants.UserType.NormalUser);
		userListPopup.showPopup();
	}

	public void ShowMyAcademyListPopup()
	{
		MyAcademyListPopup academyListPopup = PrefabHandler.Instance.getSingleTonPrefabs<MyAcademyListPopup>(PopupLayer.Instance.Layer2, true);
		academyListPopup.showPopup();
	}

	public void OnFetchUserResponse(FetchUserResponse fetchUser)
	{
		bool isFetchUserPopupVisible = PrefabHandler.Instance.HasInstantiatedPrefab<FetchUserDetailsPopup>();
		if(isFetchUserPopupVisible)
		{
			FetchUserDetailsPopup fetchUserDetails = PrefabHandler.Instance.getSingleTonPrefabs<FetchUserDetailsPopup>(null, true);
			// Checks whether the fetched user's institutions already include the current one. A
			// missing profile or list counts as not a member.
			bool								 areYouAlreadyAMemberOfThisGroup = false;
			if(fetchUser.playerProfile != null)
			{
				List<int> institutionsList = fetchUser.playerProfile.institutions;
				if(institutionsList != null)
				{
					for(int i = 0; i < institutionsList.Count; i++)
					{
						if(institutionsList[i] == GlobalData.Instance.CurrentInstitutionID)
						{
							areYouAlreadyAMemberOfThisGroup = true;
							break;
						}
					}
				}
			}
			if(areYouAlreadyAMemberOfThisGroup)
			{
				String message = "User '<0>' is already a member of '<1>'".Replace("<0>", fetchUserDetails.LoginID);
				message = message.Replace("<1>", GlobalData.Instance.CurrentInstitution.institutionName);

				InformationPopup information = PrefabHandler.Instance.getSingleTonPrefabs<InformationPopup>(PopupLayer.Instance.Layer2, true);
				information.SetMessage("Error", message, "Okay");
				information.showPopup();
			}
			else
			{
				if(fetchUserDetails.IsOpen)
				{
					// A user not found still gets an empty profile, so the add-member form can be
					// pre-filled.
					if(fetchUser.playerProfile == null)
					{
						fetchUser.playerProfile = new SinglePlayerProfile();
						fetchUser.playerProfile.profile = new MyProfile();
					}

					string loginID = fetchUserDetails.LoginID;

					if(loginID.Contains("@"))
					{
						fetchUser.playerProfile.profile.email = loginID;
					}
					else
					{
						fetchUser.playerProfile.profile.mobile = loginID;
					}

					AddMemberPopup addMemberPopup = PrefabHandler.Instance.getSingleTonPrefabs<AddMemberPopup>(PopupLayer.Instance.Layer2, true);
					addMemberPopup.SetData(fetchUser.playerProfile);
					addMemberPopup.showPopup();
				}
				// The fetch popup is closed for non-members whether or not it was open.
				fetchUserDetails.hidePopup();
			}
		}
	}

	public void OnCreateUserResponse(CreateUserResponse response)
	{
		bool isCreateUserPopupVisible = PrefabHandler.Instance.HasInstantiatedPrefab<AddMemberPopup>();
		if(isCreateUserPopupVisible)
		{
			AddMemberPopup addMemberPopup = PrefabHandler.Instance.getSingleTonPrefabs<AddMemberPopup>(null, true);
			addMemberPopup.hidePopup();
		}

		// The response must carry a playerProfile and profile, because both are read without
		// checks.
		MyProfile profile = response.playerProfile.profile;

		UserListPopup userListPopup = PrefabHandler.Instance.getSingleTonPrefabs<UserListPopup>(null, true);

		// A row is built from the created profile for the user list only if that list is open. The
		// package name is copied only when a store package exists.
		if(userListPopup.IsOpen)
		{
			BasicPlayerProfile basicPlayerProfile = new BasicPlayerProfile();
			basicPlayerProfile.playerId           = profile.playerId;
			basicPlayerProfile.userType           = response.playerProfile.userType;
			basicPlayerProfile.email              = profile.email;
			basicPlayerProfile.mobile             = profile.mobile;
			basicPlayerProfile.name               = profile.name;
			if(response.playerProfile.storePackage != null)
			{
				basicPlayerProfile.packageName = response.playerProfile.storePackage.packageName;
			}

			userListPopup.UpdateUserInfo(basicPlayerProfile);
		}

		String message = "User '<0>' has been added successfully to '<1>'.";
		message = message.Replace("<0>", profile.name);
		message = message.Replace("<1>", GlobalData.Instance.CurrentInstitution.institutionName);

		InformationPopup information = PrefabHandler.Instance.getSingleTonPrefabs<InformationPopup>(PopupLayer.Instance.Layer2, true);
		information.SetMessage("Success", message, "Okay");
		information.showPopup();
	}

	public void OnDeleteUserResponse(DeleteUserResponse deleteUser)
	{
		// A deletion only updates the view when it succeeded and the profile popup is open. The
		// removed row is identified by that popup's player ID and user type.
		if(deleteUser.success)
		{
			SinglePlayerProfilePopup singlePlayerProfile      = PrefabHandler.Instance.getSingleTonPrefabs<SinglePlayerProfilePopup>(null, true);

			if(singlePlayerProfile.IsOpen)
			{
				UserListPopup userListPopup = PrefabHandler.Instance.getSingleTonPrefabs<UserListPopup>(null, true);

				if(userListPopup.IsOpen)
				{
					userListPopup.DeleteUser(singlePlayerProfile.PlayerID, singlePlayerProfile.UserType);
				}

				singlePlayerProfile.hidePopup();
			}
		}
	}

	public void OnAllInstitutionResponse(AllInstitutionResponse allInstitution)
	{
		// The response is stored first so later popups can read it, and it is also forwarded to an
		// open opponent-selection popup.
		GlobalData.Instance.StoreSocketMessage(allInstitution);

		if(PrefabHandler.Instance.HasInstantiatedPrefab<OpponentsSelectionPopup>())
		{
			OpponentsSelectionPopup opponentsSelectionPopup = PrefabHandler.Instance.getSingleTonPrefabs<OpponentsSelectionPopup>(null, true);

			if(opponentsSelectionPopup != null && opponentsSelectionPopup.IsOpen)
			{
				opponentsSelectionPopup.OnAllInstitutionResponse(allInstitution);
			}
		}

		// The busy cursor is hidden whether or not any popup was updated.
		PopupLayer.Instance.HideBusyCursor();
	}
}
