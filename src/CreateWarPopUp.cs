/*
 * Builds a team-versus-team game and sends it in two steps. Start creates a creation request and a
 * broadcast request, then hands both to a time-selection view that edits them, along with three
 * change callbacks that rebuild the header. The Play button sends the creation request once
 * groups, a computer level or a single opponent's chat group are known, with the institution id
 * chosen from those groups. When the server's creation response arrives, its template id is copied
 * into the broadcast request, which is sent next.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using CommonLib;
using CommonLib.PrefabReference;
using Messages;

public class CreateWarPopUp : BasePopup {

    [SerializeField]
    private Text playButtonText;
    [SerializeField]
    private GameObject createWarListHolder;

    private WarTimeSelectionPrefab warTimeSelection;

    private bool slideAnimate;

    private string currentGameTypeString = string.Empty;
    private string currentGameTimeString = string.Empty;
    private string currentVariationString = string.Empty;

    private NewGameCreationRequest gameCreationRequest;
    private BroadCastNewGameRequest broadcastGameRequest;

    void Start() {
        gameCreationRequest = new NewGameCreationRequest();
        gameCreationRequest.gameTemplate = new GameTemplate();

        broadcastGameRequest = new BroadCastNewGameRequest();
        // The stored game-type data is parsed and searched for the first TeamVsTeam entry, and
        // only that entry is passed to the selection view with the Regular variation. If there is
        // no such entry, SetData is never called, but the view is still shown.
        warTimeSelection = PrefabHandler.Instance.getNewPrefab<WarTimeSelectionPrefab>(createWarListHolder.transform, true);
        Messages.AvailableGameTypesResponse response = Messages.SocketMessageParser.Instance.GetMessage<Messages.AvailableGameTypesResponse>(CommonLib.LocalStorageUtils.getStringValue("availableGameTypeData"));
        List<GameTypeData> availableTypes = response.availableGameTypeData;
        int len = availableTypes.Count;
        for (int i = 0; i < len; i++) {
            if (availableTypes[i].gameType == (int)MessageDataConstants.GameType.TeamVsTeam) {
                warTimeSelection.SetData(availableTypes[i], (int)MessageDataConstants.GameVariation.Regular, response.availableGameTime, gameCreationRequest, broadcastGameRequest, changedTime, changedGameVariation, changedGameTypeString);
                break;
            }
        }
        warTimeSelection.ShowingView();
    }

    protected override void onOpenComplete () {
        base.onOpenComplete();
        // Opens the opponent picker once the open animation ends, unless a picker instance already
        // exists.
        if (!PrefabHandler.Instance.HasInstantiatedPrefab<OpponentsSelectionPopup>()) {
            warTimeSelection.OpenOpponentsSelectionPopup();
        }
    }

    private void changedTime(object selectedTimeString) {
        // Appending string.Empty turns the object into its string form, and turns a null into an
        // empty string.
        currentGameTimeString = selectedTimeString + string.Empty;
        updateHeaderText();
    }

    private void changedGameVariation(object variation) {
        currentVariationString = variation + string.Empty;
        updateHeaderText();
    }

    /// <summary>
    /// A game type not listed below leaves the previous type string unchanged.
    /// </summary>
    private void changedGameTypeString() {
        switch ((MessageDataConstants.GameType)gameCreationRequest.gameTemplate.gameType) {
        case MessageDataConstants.GameType.OneVsOne:
            currentGameTypeString = "One vs One";
            break;

        case MessageDataConstants.GameType.OneVsTeam:
            currentGameTypeString = "One vs Team";
            break;

        case MessageDataConstants.GameType.TeamVsOne:
            currentGameTypeString = "Team vs One";
            break;

        case MessageDataConstants.GameType.TeamVsTeam:
            currentGameTypeString = "Team vs Team";
            break;
        }
        updateHeaderText();
    }

    private void updateHeaderText() {
        // With type "Team vs Team", variation v and time t, the header has three lines: CREATE,
        // "Team vs Team v Variation" and "of Time t".
        HeaderText = "CREATE\n" + currentGameTypeString + " " + currentVariationString + " Variation\nof Time " + currentGameTimeString;
    }

    /// <summary>
    /// Sends the game request
    /// </summary>                                                          
    public void OnPlayButtonClicked() {
        AudioObject.Instance.PlayButtonClick();
        // The busy cursor stays up on every path except the one where nothing is selected; there
        // it is hidden again at once.
        PopupLayer.Instance.ShowBusyCursor();

        if (broadcastGameRequest.groupIds.Count > 0 || gameCreationRequest.gameTemplate.computerLevel > 0) {
            makeGameCreationRequest();
        } else {
            BasePlayer singleOpponent = warTimeSelection.SelectedSingleOpponent;
            if (singleOpponent != null) {
                ChatGroup singleChat = SQLiteConnection.Instance.GetSingleUserChatGroup(singleOpponent.playerId);
                if (singleChat != null) {
                    broadcastGameRequest.groupIds.Add(singleChat.groupId);
                    makeGameCreationRequest();
                } else {
                    // Single user chat does not exist
                    int institutionId = 0;
                    ChatGroup defaultGroup = SQLiteConnection.Instance.GetDefaultChatGroup();
                    if (defaultGroup != null) {
                        for (int i = 0, count = defaultGroup.membersList.Count; i < count; i++) {
                            if (defaultGroup.membersList[i].playerId == singleOpponent.playerId) {
                                institutionId = GlobalData.Instance.CurrentInstitutionID;
                                break;
                            }
                        }
                    }
                    BaseController.Instance.InitiateSingleChat(singleOpponent.playerId, institutionId);
                }
            } else {
                // Nothing to send: no group, computer level or single opponent is chosen.
                PopupLayer.Instance.HideBusyCursor();
            }
        }
    }

    private void makeGameCreationRequest() {
        bool inSchool = false;
        // The request gets the current institution only if the first group, and the second when
        // there is one, both belong to it. No groups, or any group outside the institution, gives
        // 0. Groups beyond the second are not checked.
        if (broadcastGameRequest.groupIds != null && broadcastGameRequest.groupIds.Count > 0) {
            ChatGroup group = SQLiteConnection.Instance.GetChatGroup(broadcastGameRequest.groupIds[0]);
            inSchool = (group.institutionId == GlobalData.Instance.CurrentInstitutionID);
            if (broadcastGameRequest.groupIds.Count > 1) {
                ChatGroup group2 = SQLiteConnection.Instance.GetChatGroup(broadcastGameRequest.groupIds[1]);
                inSchool = inSchool && (group2.institutionId == GlobalData.Instance.CurrentInstitutionID);
            }
        }
        if (inSchool) {
            gameCreationRequest.institutionId = GlobalData.Instance.CurrentInstitutionID;
        } else {
            gameCreationRequest.institutionId = 0;
        }
        MessageHandler.Instance.SendMessage(gameCreationRequest);
    }

    public void OnChatGroupCreate(ChatGroup newChatGroup) {
        // For TeamVsTeam the new group replaces the second slot, so the list must already hold two
        // ids. For other types it becomes the only group.
        if (gameCreationRequest.gameTemplate.gameType == (int)MessageDataConstants.GameType.TeamVsTeam) {
            broadcastGameRequest.groupIds[1] = newChatGroup.groupId;
        } else {
            broadcastGameRequest.groupIds.Clear();
            broadcastGameRequest.groupIds.Add(newChatGroup.groupId);
        }
        makeGameCreationRequest();
    }

    /// <summary>
    /// Called when the New game creation response comes down to this popup. The new game creation responses is a part of this view's life cycle
    /// </summary>
    /// <param name="response">New Game Creation response</param>
    public void OnNewGameCreationResponse(NewGameCreationResponse response) {
        // at this point we have received confirmation from the server that the new game created is valid with all the passed data.
        // So now we have the template Id of the new game
        // now the broadcast message should contain the correct template ID
        broadcastGameRequest.templateId = response.templateId;
        // we can now send the broadcast game request
        MessageHandler.Instance.SendMessage(broadcastGameRequest);
    }

    /// <summary>
    /// Returns the request's own list, so changes made through it change what will be broadcast.
    /// </summary>
    public List<long> GetSelectedGroupIDs {
        get {
            return broadcastGameRequest.groupIds;
        }
    }
}
