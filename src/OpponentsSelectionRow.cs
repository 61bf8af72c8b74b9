/*
 * Shows one row of the new-game setup: the player's side on the left, the opponent on the right,
 * and a match-type icon between them. Each side's panel click opens the OpponentsSelectionPopup.
 * Its close callback writes the new IDs back and calls UpdateButtonView, which derives the game
 * type, writes it into the creation request, then refreshes the broadcast group list and both
 * labels. A positive ID means a group and 0 a single player; opponent IDs from -1 to -10 mean a
 * computer level, and other negative IDs mean random.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Messages;
using CommonLib;

public class OpponentsSelectionRow : MonoBehaviour
{
    [SerializeField]
    private RectTransform background;

    //ToggleGroup
    [SerializeField]
    private Image oneVsOneIcon;
    [SerializeField]
    private Image oneVsTeamIcon;
    [SerializeField]
    private Image teamVsTeamIcon;

    [SerializeField]
    private Text leftText;
    [SerializeField]
    private GameObject myProfile;
    [SerializeField]
    private Image myProfilePic;
    [SerializeField]
    private Image randomMyTeamIcon;
    [SerializeField]
    private Image myAcademyIcon;

    [SerializeField]
    private Text rightText;
    [SerializeField]
    private GameObject opponentProfile;
    [SerializeField]
    private Image opponentProfilePic;
    [SerializeField]
    private Image randomOpponentIcon;
    [SerializeField]
    private Image opponentAcademyIcon;
    [SerializeField]
    private Image computerIcon;
    [SerializeField]
    private Image groupIcon;

    [SerializeField]
    private Image leftPanelButton;
    [SerializeField]
    private Image rightPanelButton;

    private readonly Vector2 CENTER_VIEW_ICON_POSITION = new Vector2(-100,35);

    /// <summary>
    /// Starts true, so until the popup reports otherwise the opponent side counts as single
    /// whatever its ID.
    /// </summary>
    private bool isSingleOpponent = true;
    /// <summary>
    /// Set only from an opponent ID between -10 and -1; updateBroadcastMessage copies it into the
    /// game template.
    /// </summary>
    private int computerLevel;

    NewGameCreationRequest gameCreationRequest;
    BroadCastNewGameRequest broadcastGameRequest;
    private bool isMyTeamSelectionView;

    long myGroupID;
    long opponentGroupID;

    BasePlayer selectedSinglePlayerOpponent;

    /// <summary>
    /// Invoked after every game type update so the owner can react to the new type; skipped when
    /// null.
    /// </summary>
    CommonUtils.GenericCallback gameTypeChangeCallback;

    /// <summary>
    /// Later updates write into the request objects stored here. The opponent starts as the stored
    /// default chat group, or as the random team ID when there is none.
    /// </summary>
    public void SetData(NewGameCreationRequest gameCreationRequest, BroadCastNewGameRequest broadCastNewGame, CommonUtils.GenericCallback gameTypeChangeCallback)
    {
        clearAll();

        this.gameCreationRequest = gameCreationRequest;
        this.broadcastGameRequest = broadCastNewGame;
        this.gameTypeChangeCallback = gameTypeChangeCallback;

        ChatGroup defaultChatGroup = SQLiteConnection.Instance.GetDefaultChatGroup();
        
        long defaultID = defaultChatGroup != null ? defaultChatGroup.groupId : GameConstants.RANDOM_TEAM_ID;

        myGroupID = 0; // myself
        opponentGroupID = defaultID;

        UpdateButtonView();
    }

    public void ShowMyTeamSelectionView()
    {
        isMyTeamSelectionView = true;
    }

    public void ShowNormalView()
    {
        isMyTeamSelectionView = false;
    }

    public void ShowingView()
    {
        updateBroadcastMessage();
    }

    /// <summary>
    /// Worked case after SetData: myGroupID is 0 and isSingleOpponent is still true, so both sides
    /// count as single and the type is OneVsOne. If the popup then returns group 42 with
    /// isSingleOpponent false, the player's side stays single and the opponent is a group, which
    /// reaches the final branch, OneVsTeam.
    /// </summary>
    private void UpdateButtonView()
    {
        // Hides every icon and label first, so each branch below only turns on what it needs.
        clearAll();

        // IDs at or below zero count as single, except the random team ID, which counts as a group.
        bool isMyTeamSingle = myGroupID <= 0 && myGroupID != GameConstants.RANDOM_TEAM_ID;
        bool isOpponentTeamSingle = isSingleOpponent || (opponentGroupID <= 0 && opponentGroupID != GameConstants.RANDOM_TEAM_ID);

        if (!isMyTeamSingle && !isOpponentTeamSingle)
        {
            gameCreationRequest.gameTemplate.gameType = (int)MessageDataConstants.GameType.TeamVsTeam;
            teamVsTeamIcon.gameObject.SetActive(true);
        }
        else if (!isMyTeamSingle && isOpponentTeamSingle)
        {
            gameCreationRequest.gameTemplate.gameType = (int)MessageDataConstants.GameType.TeamVsOne;
            oneVsTeamIcon.gameObject.SetActive(true);
            Vector2 iconScale = oneVsTeamIcon.transform.localScale;
            // Negative x scale mirrors the icon so its group side faces left; OneVsTeam below keeps x
            // positive.
            iconScale.x = iconScale.x < 0 ? iconScale.x : -iconScale.x;
            oneVsTeamIcon.transform.localScale = iconScale;
        }
        else if (isMyTeamSingle && isOpponentTeamSingle)
        {
            gameCreationRequest.gameTemplate.gameType = (int)MessageDataConstants.GameType.OneVsOne;
            oneVsOneIcon.gameObject.SetActive(true);
        }
        else
        {
            gameCreationRequest.gameTemplate.gameType = (int)MessageDataConstants.GameType.OneVsTeam;
            oneVsTeamIcon.gameObject.SetActive(true);
            Vector2 iconScale = oneVsTeamIcon.transform.localScale;
            iconScale.x = iconScale.x > 0 ? iconScale.x : -iconScale.x;
            oneVsTeamIcon.transform.localScale = iconScale;
        }

        if (gameTypeChangeCallback != null)
        {
            gameTypeChangeCallback();
        }

        updateBroadcastMessage();
        handleLeftButton();
        handleRightButton();
    }

    /// <summary>
    /// Rebuilds the broadcast group list from scratch with positive IDs only. With myGroupID 0 and
    /// opponentGroupID 42 it holds just 42; with a computer opponent it holds only the player's
    /// group, if there is one.
    /// </summary>
    private void updateBroadcastMessage()
    {
        broadcastGameRequest.groupIds.Clear();
        if(myGroupID > 0 )
        {
            broadcastGameRequest.groupIds.Add(myGroupID);
        }
        if(opponentGroupID > 0)
        {
            broadcastGameRequest.groupIds.Add(opponentGroupID);
        }
        gameCreationRequest.gameTemplate.computerLevel = computerLevel;
    }

    /// <summary>
    /// Chooses the right side's display by ID: 0 shows the chosen single player, a positive ID
    /// shows a group, then a computer level, and anything else shows the random opponent.
    /// </summary>
    private void handleRightButton()
    {
        if (opponentGroupID == 0)
        {
            opponentProfile.SetActive(true);
            ImageHandler.Instance.DownloadProfilePic(selectedSinglePlayerOpponent.playerId, selectedSinglePlayerOpponent.fbId, selectedSinglePlayerOpponent.profilePicType, opponentProfilePic, false, true);
            rightText.text = selectedSinglePlayerOpponent.name;
        }
        else if (opponentGroupID > 0)
        {
            ChatGroup chatGroup = SQLiteConnection.Instance.GetChatGroup(opponentGroupID);
            string groupName = string.Empty;

            // A group not stored locally is looked up in the stored institution list by its
            // default group ID; if neither source has it, the name stays empty.
            if (chatGroup == null)
            {
                AllInstitutionResponse institutionResponse = GlobalData.Instance.GetStoredSocketMessage<AllInstitutionResponse>();
                if (institutionResponse != null)
                {
                    for (int i = 0, count = institutionResponse.institutionList.Count; i < count; i++)
                    {
                        if (institutionResponse.institutionList[i].defaultGroupId == opponentGroupID)
                        {
                            groupName = institutionResponse.institutionList[i].institutionName;
                            break;
                        }
                    }
                }
            }
            else
            {
                groupName = chatGroup.groupName;
            }

            opponentProfile.SetActive(true);
            opponentProfilePic.sprite = CommonSprites.Instance.GroupProfilePic;
            rightText.text = groupName;
        }
        else if (computerLevel > 0)
        {
            computerIcon.gameObject.SetActive(true);
            rightText.text = "Level - " + computerLevel;
        }
        else
        {
            randomOpponentIcon.gameObject.SetActive(true);
            rightText.text = "Random\nOpponent";
        }
    }

    /// <summary>
    /// Left side: a positive ID shows that local group's name, 0 shows the player's own profile,
    /// and a negative ID shows the random-team icon.
    /// </summary>
    private void handleLeftButton()
    {
        if (myGroupID > 0)
        {
            ChatGroup chatGroup = SQLiteConnection.Instance.GetChatGroup(myGroupID);
            myProfile.SetActive(true);
            myProfilePic.sprite = CommonSprites.Instance.GroupProfilePic;
            leftText.text = chatGroup.groupName;
        }
        else if (myGroupID == 0)
        {
            myProfile.gameObject.SetActive(true);
            ImageHandler.Instance.DownloadProfilePic(PlayerInfo.Instance.playerId, PlayerInfo.Instance.fbID, PlayerInfo.Instance.profileImageType, myProfilePic, false, true);
            leftText.text = PlayerInfo.Instance.name;
        }
        else
        {
            randomMyTeamIcon.gameObject.SetActive(true);
            leftText.text = "Random\nMy Team";
        }
    }

    /// <summary>
    /// Resets every icon and text on both sides, re-enables both panel buttons and resets the
    /// background's lower-left offset.
    /// </summary>
    private void clearAll()
    {
        oneVsOneIcon.gameObject.SetActive(false);
        oneVsTeamIcon.gameObject.SetActive(false);
        teamVsTeamIcon.gameObject.SetActive(false);

        leftText.text = string.Empty;
        myProfile.SetActive(false);
        randomMyTeamIcon.gameObject.SetActive(false);
        myAcademyIcon.gameObject.SetActive(false);
        leftPanelButton.gameObject.SetActive(true);

        rightText.text = string.Empty;
        opponentProfile.SetActive(false);
        randomOpponentIcon.gameObject.SetActive(false);
        opponentAcademyIcon.gameObject.SetActive(false);
        computerIcon.gameObject.SetActive(false);
        groupIcon.gameObject.SetActive(false);
        rightPanelButton.gameObject.SetActive(true);

        background.offsetMin = new Vector2(0, -5);
    }

    /// <summary>
    /// Acts only while the panel button is active. The popup comes from getSingleTonPrefabs and its
    /// close callback is reassigned on each open, reading the popup's result properties when it
    /// closes.
    /// </summary>
    public void OnLeftPanelClick()
    {
        if (leftPanelButton.gameObject.activeSelf)
        {
            AudioObject.Instance.PlayButtonClick();

            OpponentsSelectionPopup selectionPopup = PrefabHandler.Instance.getSingleTonPrefabs<OpponentsSelectionPopup>(PopupLayer.Instance.Layer2);
            selectionPopup.SetData(OpponentsSelectionPopup.OpponentType.MyTeam, myGroupID, isSingleOpponent);
            selectionPopup.PopupCloseCallback = () =>
            {
                myGroupID = selectionPopup.SelectedID;
                selectedSinglePlayerOpponent = selectionPopup.SelectedSinglePlayerOpponent;
                UpdateButtonView();
            };

            selectionPopup.OpenClosePoint = this.gameObject;
            selectionPopup.showPopup();
        }
    }

    public void OnRightPanelClick()
    {
        if (rightPanelButton.gameObject.activeSelf)
        {
            AudioObject.Instance.PlayButtonClick();

            OpponentsSelectionPopup selectionPopup = PrefabHandler.Instance.getSingleTonPrefabs<OpponentsSelectionPopup>(PopupLayer.Instance.Layer2);
            
            selectionPopup.SetData(OpponentsSelectionPopup.OpponentType.OpponentTeam, opponentGroupID, isSingleOpponent);
            selectionPopup.PopupCloseCallback = () =>
            {
                opponentGroupID = selectionPopup.SelectedID;
                isSingleOpponent = selectionPopup.IsSingleOpponent;
                computerLevel = 0;

                // Opponent IDs from -1 to -10 mean a computer opponent, so -3 becomes
                // computerLevel 3. Resetting computerLevel first means any other pick clears an
                // earlier level.
                if (opponentGroupID < 0 && opponentGroupID >= -10)
                {
                    computerLevel = (int)-opponentGroupID;
                }

                selectedSinglePlayerOpponent = selectionPopup.SelectedSinglePlayerOpponent;
                UpdateButtonView();
            };

            selectionPopup.OpenClosePoint = this.gameObject;
            selectionPopup.showPopup();
        }
    }

    /// <summary>
    /// The opponent player from the last popup close; the right side displays it when
    /// opponentGroupID is 0.
    /// </summary>
    public BasePlayer SelectedSingleOpponent
    {
        get
        {
            return selectedSinglePlayerOpponent;
        }
    }

    public int ComputerLevel
    {
        get
        {
            return computerLevel;
        }
    }
}
