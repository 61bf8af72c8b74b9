/*
 * Maps MonoBehaviour component types to prefab asset paths and builds instances of those prefabs
 * on request. Each asset is loaded at most once through Resources.Load and cached per type in
 * loadedPrefabs. Every created copy is returned as its component of the requested type, optionally
 * parented and set active. getSingleTonPrefabs also keeps one live object per type in
 * singletonPrefabs and moves it to a new parent when asked again. ClearAllSingletons destroys
 * those objects. Any type must first be registered in AVAILABLE_PREFABS, or the calls log an error
 * and return nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/**
 * Usage:
 * 
 * 1) Declare the prefab type in AVAILABLE_PREFABS with its location
 * 
 * 2) Then call the function
 * 
 * PrefabHandler.Instance.getNewPrefab<LoginPopup>();
 * **/
public class PrefabHandler {
	/// <summary>
	/// Created eagerly when the class is first used; with the private constructor, Instance always
	/// hands out this one object, so both caches are shared by every caller.
	/// </summary>
	private static readonly PrefabHandler instance = new PrefabHandler ();
	/// <summary>
	/// These are paths relative to a Resources folder, without file extension, as Resources.Load
	/// expects.
	/// </summary>
	private const string PREFABS_PATH = "Prefabs/";
	private const string GAME_PATH = "Prefabs/Game/";
	private const string BOARD_PATH = "Prefabs/Game/Board/";
	private const string GAME_PUZZLE_PATH = "Prefabs/Game/Puzzle/";
	private const string GAME_END_POPUPS_PATH = "Prefabs/Game/GameEndPopups/";
	private const string GAME_OTHERS = "Prefabs/Game/Others/";
	private const string COMMON_PATH = "Prefabs/Common/";
	private const string POPUPS_PATH = "Prefabs/Common/Popups/";
	private const string CREATE_WAR_PREFABS = "Prefabs/Common/CreateWarPrefabs/";
	private const string PROFILE_PREFABS = "Prefabs/Common/Profile/";
	private const string STATISTICS_PREFABS = "Prefabs/Common/Statistics/"; //includes StatisticsTable
	private const string LOBBY_PATH = "Prefabs/Lobby/";
	private const string LOGIN_PATH = "Prefabs/Login/";
	private const string CHATS_PATH = "Prefabs/Chats/";
	private const string TOURNAMENT_PATH = "Prefabs/Tournament/";

	/// <summary>
	/// Loaded assets per type, filled by getPrefabList and getLoadedPrefabResource. An entry that
	/// is missing or null (including a path with no asset) is loaded again on the next request.
	/// </summary>
	private readonly Dictionary<Type, UnityEngine.Object> loadedPrefabs;
	/// <summary>
	/// One live component per type, written only by getSingleTonPrefabs. Entries are never removed;
	/// ClearAllSingletons destroys their objects, and HasInstantiatedPrefab then treats them as
	/// absent.
	/// </summary>
	private readonly Dictionary<Type, MonoBehaviour> singletonPrefabs;
	/// <summary>
	/// The only registry of loadable types. A key added twice makes the initializer throw an
	/// ArgumentException while the static instance is built. The asset name need not match the type
	/// name (Settings loads "SettingsPrefab"), so the path string is what is loaded.
	/// </summary>
	private readonly Dictionary<Type, string> AVAILABLE_PREFABS = new Dictionary<Type, string> {
		{typeof(SinglePawn), BOARD_PATH + "SinglePawn"},
		{typeof(Square), BOARD_PATH + "Square"},
		{typeof(PawnSprites), BOARD_PATH + "PawnSprites"},
		{typeof(Board), BOARD_PATH + "Board"},
		{ typeof(TeamGameChat), BOARD_PATH + "TeamGameChat"},
		{typeof(MovesNotation), BOARD_PATH + "MovesNotation"},
		{typeof(Timer), BOARD_PATH + "Timer"},
		{typeof(TeamPlayersView), BOARD_PATH + "TeamPlayersView"},
		{typeof(PlayerViewGame), BOARD_PATH + "PlayerViewGame"},
		{typeof(ComputerViewGame), BOARD_PATH + "ComputerViewGame"},
		{typeof(TeamPlayersPopup), BOARD_PATH + "TeamPlayersPopup"},
		{typeof(GameMenuPopup), BOARD_PATH + "GameMenuPopup"},

		{typeof(WinnerPopup), GAME_END_POPUPS_PATH + "WinnerPopup"},
		{typeof(LosePopup), GAME_END_POPUPS_PATH + "LosePopup"},
		{typeof(DrawPopup), GAME_END_POPUPS_PATH + "DrawPopup"},

		{typeof(GameMenuButton), GAME_OTHERS + "GameMenuButton" },
		{typeof(GameMasker), GAME_OTHERS + "GameMasker"},
		{typeof(GameChattingPanel), GAME_OTHERS + "GameChattingPanel"},
		{ typeof(PredefinedChatListPopup), GAME_OTHERS + "PredefinedChatListPopup" },

		{typeof(PuzzleCreator), GAME_PUZZLE_PATH + "PuzzleCreator"},
		{typeof(SnapScroller), GAME_PUZZLE_PATH + "SnapScroller"},
		{typeof(PuzzleSolver), GAME_PUZZLE_PATH + "PuzzleSolver" },
		{typeof(PuzzleVariationPanel), GAME_PUZZLE_PATH + "PuzzleVariationPanel" },
		
		{typeof(PuzzleParticipantsSelectionPopup), POPUPS_PATH + "PuzzleParticipantsSelectionPopup"},
		{typeof(PuzzleSubmittedPlayersPopup), POPUPS_PATH + "PuzzleSubmittedPlayersPopup" },
		{typeof(BasePopupPrefab), POPUPS_PATH + "BasePopupPrefab" },
		{typeof(PawnPromotionPopup), POPUPS_PATH + "PawnPromotionPopup" },
		{typeof(MenuPopUp), POPUPS_PATH + "MenuPopUp" },
		{typeof(MyAcademyListPopup), POPUPS_PATH + "MyAcademyListPopup" },
		{typeof(WarZonePopup), POPUPS_PATH + "WarZonePopup" },
		{typeof(ShiningTrophy), POPUPS_PATH + "ShiningTrophy" },
		{typeof(WarsScrollPanel), POPUPS_PATH + "WarsScrollPanel" },
		{typeof(UsersScrollPanel), POPUPS_PATH + "UsersScrollPanel" },
		{typeof(PuzzlePopup), POPUPS_PATH + "PuzzlePopup" },
		{typeof(PuzzleScrollPanel), POPUPS_PATH + "PuzzleScrollPanel" },
		{typeof(PuzzleLinkPrefab), POPUPS_PATH + "PuzzleLinkPrefab" },
		{typeof(GroupSelectionRow), POPUPS_PATH + "GroupSelectionRow" },

		{typeof(CreateWarPopUp), CREATE_WAR_PREFABS + "CreateWarPopUp" },
		{typeof(WarTimeSelectionPrefab), CREATE_WAR_PREFABS + "WarTimeSelectionPrefab" },
		{typeof(OpponentsSelectionPopup), CREATE_WAR_PREFABS + "OpponentsSelectionPopup" },
		{typeof(OpponentsSelectionRow), CREATE_WAR_PREFABS + "OpponentsSelectionRow" },
		{typeof(OpponentsSelectionPanel), CREATE_WAR_PREFABS + "OpponentsSelectionPanel" },
		{typeof(TeamSelectionPanel), CREATE_WAR_PREFABS + "TeamSelectionPanel" },
		{typeof(TeamOpponentSelectionPanel), CREATE_WAR_PREFABS + "TeamOpponentSelectionPanel" },
		{typeof(TimeSelectionPanel), CREATE_WAR_PREFABS + "TimeSelectionPanel" },
		{typeof(OpponentsSearchPopup), CREATE_WAR_PREFABS + "OpponentsSearchPopup" },

		{typeof(RangeSelectionPopup), POPUPS_PATH + "RangeSelectionPopup" },
		{typeof(PlayerViewNonGame), COMMON_PATH + "PlayerViewNonGame" },
		{typeof(GameLinkPrefab), COMMON_PATH + "GameLinkPrefab" },
		{typeof(AcademyGlobalSwitch), COMMON_PATH + "AcademyGlobalSwitch" },
		{typeof(Settings), COMMON_PATH + "SettingsPrefab" },
		{typeof(OnOffSwitch), COMMON_PATH + "onoff_switch" },
		{typeof(InformationPopup), POPUPS_PATH + "InformationPopup" },
		{typeof(ConfirmationPopup), POPUPS_PATH + "ConfirmationPopup" },
		{typeof(UpdatePasswordPopup), POPUPS_PATH + "UpdatePasswordPopup" },
		{typeof(ToLobbyConfirmationPopup), POPUPS_PATH + "ToLobbyConfirmationPopup" },
		{typeof(UserListPopup), POPUPS_PATH + "UserListPopup" },
		{typeof(UserLinkPrefab), COMMON_PATH + "UserLinkPrefab" },
		{typeof(SinglePlayerProfilePopup), POPUPS_PATH + "SinglePlayerProfilePopup" },
		{typeof(FetchUserDetailsPopup), POPUPS_PATH + "FetchUserDetailsPopup" },
		{typeof(AddMemberPopup), POPUPS_PATH + "AddMemberPopup" },
		
		{typeof(StatisticsTable), STATISTICS_PREFABS + "StatisticsTable" },
		{typeof(LeaderboardPopup), POPUPS_PATH + "LeaderboardPopup" },

		{typeof(ImageCropper), COMMON_PATH + "ImageCropper" },
		{typeof(WishingVideoPopup), POPUPS_PATH + "WishingVideoPopup" },
		{typeof(SupportPopup), POPUPS_PATH + "SupportPopup"},


		{typeof(LoginView), LOGIN_PATH + "LoginView"},
		{typeof(RegistrationView), LOGIN_PATH + "RegistrationView"},
		{typeof(ForgotPasswordView), LOGIN_PATH + "ForgotPasswordView"},

		{typeof(ChatHeaderGroups), CHATS_PATH + "ChatHeaderGroups" },
		{typeof(ChatHeaderSingleChat), CHATS_PATH + "ChatHeaderSingleChat" },
		{typeof(ChatHeaderGroupInfo), CHATS_PATH + "ChatHeaderGroupInfo" },
		{typeof(ChatGroupRow), CHATS_PATH + "ChatGroupRow" },
		{typeof(ChatGroupListWindow), CHATS_PATH + "ChatGroupListWindow" },
		{typeof(SingleChatListWindow), CHATS_PATH + "SingleChatListWindow" },
		{typeof(ChatGroupInfoView), CHATS_PATH + "ChatGroupInfoView" },
		{typeof(ChatMenuPopup), CHATS_PATH + "ChatMenuPopup" },
		{typeof(ChatUserMenuPopup), CHATS_PATH + "ChatUserMenuPopup" },
		{typeof(CreateGroupPopup), CHATS_PATH + "CreateGroupPopup" },
		{typeof(AddParticipantsPopup), CHATS_PATH + "AddParticipantsPopup" },

		{typeof(LobbyBottomButtons), LOBBY_PATH + "LobbyBottomButtons" },
		{typeof(MenuBar), LOBBY_PATH + "menu_icon" },
		{typeof(CloseButtons), LOBBY_PATH + "CloseButtons" },
		{typeof(SettingsIcon), LOBBY_PATH + "settings_icon" },
		{typeof(InfoIcon),  LOBBY_PATH + "InfoIcon" },
		{typeof(PlayerButtons), LOBBY_PATH + "Player_buttons" },
		{typeof(ThoughtPannel), LOBBY_PATH + "thought_pannel" },
		{typeof(LogoAndName), LOBBY_PATH + "LogoAndName" },
		
		{typeof(TournamentPairing), TOURNAMENT_PATH + "TournamentPairing" },
		{typeof(TournamentInfoView), TOURNAMENT_PATH + "TournamentInfoView" },
		{typeof(TournamentBottomBar), TOURNAMENT_PATH + "TournamentBottomBar" },
		{typeof(TournamentRulesPopup), TOURNAMENT_PATH + "TournamentRulesPopup" },
		{typeof(TournamentLeaderboard), TOURNAMENT_PATH + "TournamentLeaderboard" },
		{typeof(TournamentResultPopup), TOURNAMENT_PATH + "TournamentResultPopup" },
		{typeof(TournamentGameInfoView), TOURNAMENT_PATH + "TournamentGameInfoView" },
		{typeof(TournamentPrizeInfoView), TOURNAMENT_PATH + "TournamentPrizeInfoView" },
		{typeof(TournamentWinnersDisplay), TOURNAMENT_PATH + "TournamentWinnersDisplay" },
		{typeof(TimeslotChangeRequestPopup), TOURNAMENT_PATH + "TimeslotChangeRequestPopup" },
		{typeof(TimeslotChangeResponsePopup), TOURNAMENT_PATH + "TimeslotChangeResponsePopup"},

		{typeof(ProfileViewPopUp), PROFILE_PREFABS + "ProfileViewPopUp" },
		{typeof(Polygon), PROFILE_PREFABS + "Polygon" },
		{typeof(GlobalOrAcademyPanel), PROFILE_PREFABS + "GlobalOrAcademyPanel" },
		{typeof(UserSubscriptionInfo), PROFILE_PREFABS + "UserSubscriptionInfo" },
		{typeof(EditProfile), PROFILE_PREFABS + "EditProfilePrefab" },
		{typeof(UploadImagePopUp), PROFILE_PREFABS + "UploadImagePopUpNew" },
		{typeof(DateSelectionPanel), PROFILE_PREFABS + "DateSelectionPanel" },
	};

	private PrefabHandler() {
		loadedPrefabs = new Dictionary<Type, UnityEngine.Object>();
		singletonPrefabs = new Dictionary<Type, MonoBehaviour>();
	}

	public static PrefabHandler Instance {
		get {
			return instance;
		}
	}

	/// <summary>
	/// Builds count fresh copies from one cached asset; a count of zero or less returns an empty
	/// list. A prefab without a T component adds null to the list. Parent and active state are
	/// applied only when parentObj is given, and here a BasePopup is not forced inactive as in
	/// SetParentAndActive.
	/// </summary>
	public List<T> getPrefabList<T>(int count, Transform parentObj = null, bool isActive = true) where T: MonoBehaviour{
		Type prefabToCreate = typeof(T);
		List<T> returnContainer = new List<T>();
		if (!AVAILABLE_PREFABS.ContainsKey(prefabToCreate)) {
			//This is a error not catchable by IDE or compiler, So putting a message here
			Debug.LogError("Prefab " + prefabToCreate.Name + " is not declared in PrefabHandler.AVAILABLE_PREFABS");
			return returnContainer;
		}

		// The `!loadedPrefab` test uses Unity's object truthiness, so a cached null or a destroyed
		// asset triggers a fresh Resources.Load.
		UnityEngine.Object loadedPrefab = loadedPrefabs.ContainsKey(prefabToCreate) ? loadedPrefabs[prefabToCreate] : null;
		if (!loadedPrefab) {
			loadedPrefab = Resources.Load(AVAILABLE_PREFABS[prefabToCreate]);
			loadedPrefabs[prefabToCreate] = loadedPrefab;
		}

		for (int i = 0; i < count; i++) {
			GameObject newPrefab = UnityEngine.Object.Instantiate(loadedPrefab) as GameObject;
			MonoBehaviour prefabScript = newPrefab.GetComponent<T>();
			returnContainer.Add((T) prefabScript);
			if (parentObj != null && prefabScript != null) {
				// Passing false keeps the prefab's local position, rotation and scale as authored
				// instead of preserving its world placement.
				prefabScript.transform.SetParent(parentObj, false);
				prefabScript.gameObject.SetActive(isActive);
			}
		}
		return returnContainer;
	}

	/*This function returns single tone object of the prefab, If an object is new then it will get instantiated with given parametes.
	 * Otherwise the existing object will be moved to new parent with params*/
	public T getSingleTonPrefabs<T>(Transform parentObj = null, bool isActive = true) where T: MonoBehaviour {
		// On reuse with a null parentObj nothing is changed, so the object keeps its previous
		// parent and active state. Example: a first call with one layer creates and registers the
		// popup; a later call with another layer moves the same object there.
		Type prefabType = typeof(T);
		MonoBehaviour retObj;
		if (HasInstantiatedPrefab<T>()) {
			retObj = singletonPrefabs[prefabType];
			SetParentAndActive(retObj, parentObj, isActive);
		} else {
			// If the prefab lacks a T component, null is stored here, HasInstantiatedPrefab
			// reports false, and the next call creates another copy.
			retObj = getNewPrefab<T>(parentObj, isActive);
			singletonPrefabs[prefabType] = retObj;
		}
		return (T) retObj;
	}

	/// <summary>
	/// Always instantiates a new copy from the cached asset and never registers it as a singleton,
	/// so repeated calls give separate objects.
	/// </summary>
	public T getNewPrefab<T> (Transform parentObj = null, bool isActive = true) where T: MonoBehaviour {
		var loadedPrefab = getLoadedPrefabResource<T>();
		GameObject newPrefab = UnityEngine.Object.Instantiate(loadedPrefab) as GameObject;
		MonoBehaviour prefabScript = newPrefab.GetComponent<T>();
		SetParentAndActive(prefabScript, parentObj, isActive);
		return (T) prefabScript;
	}

	/// <summary>
	/// Unity's != also treats destroyed objects as null, so after a registered object is destroyed
	/// (by ClearAllSingletons or a scene unload) this returns false and getSingleTonPrefabs creates
	/// a new one.
	/// </summary>
	public bool HasInstantiatedPrefab<T>() {
		Type prefabType = typeof(T);
		return singletonPrefabs.ContainsKey(prefabType) && singletonPrefabs[prefabType] != null;
	}

	/// <summary>
	/// Does nothing unless both a parent and a component are given, leaving the active state the
	/// copy has after instantiation. Any BasePopup is always left inactive, whatever isActive says.
	/// </summary>
	private void SetParentAndActive (MonoBehaviour prefabScript, Transform parentObj, bool isActive) {
		if (parentObj != null && prefabScript != null) {
			prefabScript.transform.SetParent(parentObj, false);
			if (prefabScript is BasePopup) {
				prefabScript.gameObject.SetActive(false);
			} else {
				prefabScript.gameObject.SetActive(isActive);
			}
		}
	}

	/// <summary>
	/// Shared lookup for getNewPrefab and getSingleTonPrefabs. It returns null for an unregistered
	/// type after logging the error, and otherwise the cached or newly loaded asset.
	/// </summary>
	public UnityEngine.Object getLoadedPrefabResource<T>() where T: MonoBehaviour {
		Type prefabToCreate = typeof(T);
		if (!AVAILABLE_PREFABS.ContainsKey(prefabToCreate)) {
			//This is a error not catchable by IDE or compiler, So putting a message here
			Debug.LogError("The Prefab " + prefabToCreate.Name + " is not declared in PrefabHandler.AVAILABLE_PREFABS");
			return null;
		}

		UnityEngine.Object loadedPrefab = loadedPrefabs.ContainsKey(prefabToCreate) ? loadedPrefabs[prefabToCreate] : null;
		if (!loadedPrefab) {
			loadedPrefab = Resources.Load(AVAILABLE_PREFABS[prefabToCreate]);
			loadedPrefabs[prefabToCreate] = loadedPrefab;
		}
		return loadedPrefab;
	}

	/// <summary>
	/// Destroy takes effect at the end of the current frame. Until then the objects still compare
	/// non-null, so a getSingleTonPrefabs call in the same frame returns one that is about to be
	/// destroyed.
	/// </summary>
	public void ClearAllSingletons() {
		foreach (var item in singletonPrefabs) {
			if (item.Value != null) {
				UnityEngine.Object.Destroy(item.Value.gameObject);
			}
		}
	}
}
