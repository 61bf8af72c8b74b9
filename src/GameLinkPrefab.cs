/*
 * Fills one list entry from a game link message: the variant, the rated flag, the time control
 * with its sub-variation icon, a background chosen by institution id, action buttons that depend
 * on the link status, and player profiles laid out by game type. SetGameLink is the entry point.
 * It resets the view with clearAll, chooses buttons from the status, then calls AddProfiles, which
 * sizes the panel, fills the two PlayerJoinPanels and calls InitiateTeam to place pooled
 * PlayerViewNonGame views taken from GetPlayerView. The stored message is shared with the
 * properties and click handlers, and Awake must run first to record the icons' design positions.
 */
using CommonLib;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

/// <summary>
/// The casts in AddProfiles require this component's transform to be a RectTransform, so it belongs
/// on a UI panel.
/// </summary>
public class GameLinkPrefab : MonoBehaviour
{

    #region SERIALIZE_FIELDS

    [SerializeField] Text gameVariantText;
    [SerializeField] Text ratedText;
    [SerializeField] Text gameTimeText;
    [SerializeField] Text resultText;

    [SerializeField] Image drawIcon;
    [SerializeField] Image winIcon;
    [SerializeField] Button watchButton;
    [SerializeField] Button playButton;
    [SerializeField] Button withdrawButton;
    [SerializeField] Button completedGamesButton;
    [SerializeField] Button cancelButton;
    [SerializeField] GameObject innerPanel;

    [SerializeField] Image academyIcon;
    [SerializeField] Image globalIcon;

    [SerializeField] Image academyBG;
    [SerializeField] Image globalBG;

    [SerializeField] RectTransform bulletIcon;
    [SerializeField] RectTransform blitzIcon;
    [SerializeField] RectTransform rapidIcon;
    [SerializeField] RectTransform classicIcon;
    [SerializeField] RectTransform dailyIcon;

    [SerializeField] Transform profilesHolder;
    [SerializeField] GameObject computerIcon;
    [SerializeField] Text computerName;

    [SerializeField] PlayerJoinPanel leftPlayerPanel;
    [SerializeField] PlayerJoinPanel rightPlayerPanel;

    [SerializeField] Text teamAName;
    [SerializeField] Text teamBName;

    [SerializeField] Image oneVOne;
    [SerializeField] Image oneVFour;
    [SerializeField] Image fourVFour;
    #endregion
    /// <summary>
    /// Design-time Y of each sub-variation icon, captured once in Awake; SetGameLink adds the time
    /// text's Y to one of them, so reading localPosition on each call would add that offset again
    /// when the entry is reused.
    /// </summary>
    private float bulletYPos;
    private float blitzYPos;
    private float rapidYPos;
    private float classicYPos;
    private float dailyYPos;
    /// <summary>
    /// Y slots for the text rows from top to bottom; the three texts normally take slots 0 to 2 and
    /// move down one slot when the copy layout is used, e.g. the time text goes from 0 to -30.
    /// </summary>
    private readonly int[] TEXT_POS = {60, 30, 0, -30, -60};

    /// <summary>
    /// Offsets for a decisive result; both are negated when winTeam is 1, so the trophy goes from
    /// 50 to -50 and the score text from -20 to 20.
    /// </summary>
    const int WIN_TROPHY_X_POS = 50;
    const int WIN_TEXT_X_POS = -20;

    /// <summary>
    /// One-vs-one uses the small height; every other game type keeps the big one, and the width is
    /// 600 in each case.
    /// </summary>
    const int SMALL_PANEL_HEIGHT = 240;
    const int BIG_PANEL_HEIGHT = 320;
    const int PANEL_WIDTH = 600;

    /// <summary>
    /// A lone player sits at plus or minus 185 on the centre line; four-player teams use columns at
    /// 230 and 130, rows at 65 and -65, and a scale of 0.8.
    /// </summary>
    const int SINGLE_PROFILE_X = 185;
    const float FOUR_PROFILE_SCALE = 0.8f;

    const int COL_ONE_PROFILE_X = 230;
    const int COL_TWO_PROFILE_X = 130;

    const int ROW_PROFILE_Y = 65;

    Vector2 panelSize = new Vector2();

    /// <summary>
    /// Last message stored by SetGameLink; AddProfiles, the properties and the click handlers all
    /// read it.
    /// </summary>
    Messages.BaseGameLink gameLinkMessage;

    /// <summary>
    /// Pool of profile views created under profilesHolder; an inactive entry counts as free, and
    /// the shown code only ever adds to the list.
    /// </summary>
    List<PlayerViewNonGame> playerList = new List<PlayerViewNonGame>();

    #region EVENT_HANDLER

    // --------------------
    // FUNCTION: Awake
    // --------------------
    private void Awake()
    {
        // Captured before SetGameLink moves any icon, so later calls always start from the
        // layout's own positions.
        bulletYPos = bulletIcon.localPosition.y;
        blitzYPos = blitzIcon.localPosition.y;
        rapidYPos = rapidIcon.localPosition.y;
        classicYPos = classicIcon.localPosition.y;
        dailyYPos = dailyIcon.localPosition.y;

    }

    #endregion

    #region HELPING_FUNCTIONS

    // --------------------
    // FUNCTION: setGameLink
    // --------------------
    public bool SetGameLink(Messages.BaseGameLink gameLinkMessage)
    {
        // A status of 6 or above hides the entry and returns false before clearing or storing
        // anything, so the previous message and GameLinkID stay in place.
        if (gameLinkMessage.linkStatus >= 6)
        {
            ShrinkMe(false);
            return false;
        }

        // The view is refilled for different links, so everything a status branch can turn on is
        // turned off first.
        clearAll();

        this.gameLinkMessage = gameLinkMessage;       

        // Chooses the icon and its recorded Y for the sub-variation; the icon is shown and placed
        // only after the text rows have their final positions.
        RectTransform subVariationIcon = null;
        float subVarYPos = 0;
        switch ((Messages.MessageDataConstants.GameSubVariation)gameLinkMessage.gameTemplate.gameSubVariation)
        {
            case Messages.MessageDataConstants.GameSubVariation.Bullet: subVariationIcon = bulletIcon; subVarYPos = bulletYPos; break;
            case Messages.MessageDataConstants.GameSubVariation.Blitz: subVariationIcon = blitzIcon; subVarYPos = blitzYPos; break;
            case Messages.MessageDataConstants.GameSubVariation.Rapid: subVariationIcon = rapidIcon; subVarYPos = rapidYPos; break;
            case Messages.MessageDataConstants.GameSubVariation.Classic: subVariationIcon = classicIcon; subVarYPos = classicYPos; break;
            case Messages.MessageDataConstants.GameSubVariation.DailyChess: subVariationIcon = dailyIcon; subVarYPos = dailyYPos; break;
        }

        // A positive institution id selects the academy background, and any other value selects
        // the global one; both small icons stay hidden in either case.
        bool isAcademicWar = this.gameLinkMessage.institutionId > 0;

        academyIcon.gameObject.SetActive(false);
        globalIcon.gameObject.SetActive(false);

        academyBG.gameObject.SetActive(isAcademicWar);
        globalBG.gameObject.SetActive(!isAcademicWar);

        // Rows are reset to slots 0 to 2 (60, 30, 0) because an earlier call may have shifted them
        // down.
        ViewUtils.SetYPos(gameVariantText.transform, TEXT_POS[0]);
        ViewUtils.SetYPos(ratedText.transform, TEXT_POS[1]);
        ViewUtils.SetYPos(gameTimeText.transform, TEXT_POS[2]);
       
        
        // Concatenating the enum with a string uses its ToString, which gives the member name, or
        // the number when the value is not a defined member.
        gameVariantText.text = ((Messages.MessageDataConstants.GameVariation)this.gameLinkMessage.gameTemplate.gameVariation) + string.Empty;
        ratedText.text = this.gameLinkMessage.isRated ? "Rated" : "Non-Rated";

        gameTimeText.text = Utilities.GetGameTimeDisplay(this.gameLinkMessage.gameTemplate.duration, 
                                                            this.gameLinkMessage.gameTemplate.incrementTime, 
                                                            this.gameLinkMessage.gameTemplate.gameSubVariation);

        bool showCopyButton = false;
        bool showProfiles = false;

        // Computed once and reused for the buttons, the return value and the join rules in
        // AddProfiles.
        bool amIInTeamA = Utilities.AmIPartOfTheTeam(this.gameLinkMessage.teamAPlayers);
        bool amIInTeamB= Utilities.AmIPartOfTheTeam(this.gameLinkMessage.teamBPlayers);

        // For Open and Registering, the first team A player gets cancel, other members get
        // withdraw and outsiders get the copy layout. After the start, members get play. Completed
        // links show the result. Only the Open, Registering and GameStarted statuses set
        // showProfiles, which activates the join panels.
        switch ((Messages.MessageDataConstants.GameLinkStatus)this.gameLinkMessage.linkStatus)
        {
            case Messages.MessageDataConstants.GameLinkStatus.Open:
            case Messages.MessageDataConstants.GameLinkStatus.Registering:
                showProfiles = true;
                if (this.gameLinkMessage.teamAPlayers[0].playerId == PlayerInfo.Instance.playerId)
                {
                    cancelButton.gameObject.SetActive(true);
                }
                else if (amIInTeamA || amIInTeamB)
                {
                    withdrawButton.gameObject.SetActive(true);
                }
                else
                {
                    showCopyButton = true;
                }
                break;
            case Messages.MessageDataConstants.GameLinkStatus.GameStarted:
                showProfiles = true;
                if (amIInTeamA || amIInTeamB)
                {
                    playButton.gameObject.SetActive(true);
                }
                else
                {
                    showCopyButton = true;
                }
                break;
            case Messages.MessageDataConstants.GameLinkStatus.RegClosed:
                if(amIInTeamA || amIInTeamB)
                {
                    playButton.gameObject.SetActive(true);
                }
                else
                {
                    watchButton.gameObject.SetActive(true);
                }
                break;
            case Messages.MessageDataConstants.GameLinkStatus.Completed:
                // A winTeam of 3 shows the draw icon. Any other value shows the trophy with "0 -
                // 1" at the default offsets, mirrored with "1 - 0" when winTeam is 1.
                if (this.gameLinkMessage.winTeam == 3)
                {
                    drawIcon.gameObject.SetActive(true);
                }
                else
                {
                    winIcon.gameObject.SetActive(true);
                    resultText.text = "0 - 1";
                    int trophyXPos = WIN_TROPHY_X_POS;
                    int resultXPos = WIN_TEXT_X_POS;
                    if(this.gameLinkMessage.winTeam == 1)
                    {
                        trophyXPos = -trophyXPos;
                        resultXPos = -resultXPos;
                        resultText.text = "1 - 0";
                    }

                    ViewUtils.SetXPos(winIcon.transform, trophyXPos);
                    ViewUtils.SetXPos(resultText.transform, resultXPos);
                }
                completedGamesButton.gameObject.SetActive(true);
                break;
        }

        // Outsiders get the copy layout, so the three rows drop one slot to 30, 0 and -30.
        if(showCopyButton)
        {
            ViewUtils.SetYPos(gameVariantText.transform, TEXT_POS[1]);
            ViewUtils.SetYPos(ratedText.transform, TEXT_POS[2]);
            ViewUtils.SetYPos(gameTimeText.transform, TEXT_POS[3]);
        }



        subVariationIcon.gameObject.SetActive(true);
        // Keeps the icon level with the time row: its design Y plus the time text's Y, which is 0
        // normally or -30 after the shift.
        subVarYPos += gameTimeText.transform.localPosition.y;

        // Centres the icon and the time text as one block. With a 40-wide icon and 100-wide text
        // the block is 140 wide and starts at -70, so the icon's centre goes to -50 and the text's
        // X to -30.
        float gameTimeWidth = subVariationIcon.sizeDelta.x + gameTimeText.preferredWidth;
        float xPos = -gameTimeWidth / 2;
        ViewUtils.SetPosition(subVariationIcon, xPos + subVariationIcon.sizeDelta.x * 0.5f, subVarYPos);
        xPos += subVariationIcon.sizeDelta.x;
        ViewUtils.SetXPos(gameTimeText.transform, xPos);

        bool showCopyBtnBasedOnJoinType = AddProfiles(showProfiles, amIInTeamA, amIInTeamB);
        // True when the viewer is in either team, or when AddProfiles offered a join button on
        // either side.
        return showCopyBtnBasedOnJoinType || amIInTeamA || amIInTeamB;
    }

    /// <summary>
    /// Sets the team labels, panel size, join panels and profiles for the game type. showJoinButton
    /// arrives as SetGameLink's showProfiles flag, and the method returns whether either side gets
    /// a join button.
    /// </summary>
    bool AddProfiles(bool showJoinButton, bool amIInTeamA, bool amIInTeamB)
    {
        clearAllPlayers();

        // The defaults fit four-a-side placement with one profile per side; each case overrides
        // only what differs, and a game type not listed keeps these values.
        int panelHeight = BIG_PANEL_HEIGHT;

        float teamAProfileScale = 1f;
        float teamBProfileScale = 1f;

        // Column X for each team, outer column first for team A and inner first for team B;
        // InitiateTeam picks entries by index modulo the array length.
        float[] teamAXPos = {-COL_ONE_PROFILE_X, -COL_TWO_PROFILE_X};
        float[] teamBXPos = { COL_TWO_PROFILE_X, COL_ONE_PROFILE_X };

        // Four-player teams use two rows at +65 and -65; a Y of 0 puts a single player on the
        // centre line.
        float teamAYPos = ROW_PROFILE_Y;
        float teamBYPos = ROW_PROFILE_Y;

        int teamACount = 1;
        int teamBCount = 1;
        string teamAName = string.Empty;
        string teamBName = string.Empty;

        switch ((Messages.MessageDataConstants.GameType)gameLinkMessage.gameTemplate.gameType)
        {
            case Messages.MessageDataConstants.GameType.OneVsOne:
                {
                    teamACount = 1;
                    teamBCount = 1;
                    panelHeight = SMALL_PANEL_HEIGHT;
                    teamAXPos[0] = -SINGLE_PROFILE_X;
                    teamBXPos[0] = SINGLE_PROFILE_X;
                    teamAYPos = 0;
                    teamBYPos = 0;
                    oneVOne.gameObject.SetActive(true);
                }
                break;
            case Messages.MessageDataConstants.GameType.OneVsTeam:
                {
                    teamACount = 1;
                    teamBCount = 4;
                    teamBProfileScale = FOUR_PROFILE_SCALE;
                    teamAXPos[0] = -SINGLE_PROFILE_X;
                    teamAYPos = 0f;
                    oneVFour.gameObject.SetActive(true);

                    // One image serves both one-versus-four types and is mirrored by the sign of
                    // its X scale: positive here, negative for TeamVsOne.
                    Vector2 oneVFourScale = oneVFour.transform.localScale;
                    oneVFourScale.x = oneVFourScale.x > 0 ? oneVFourScale.x : -oneVFourScale.x;
                    oneVFour.transform.localScale = oneVFourScale;

                    // Labels are filled only when at least one group name was selected; otherwise
                    // both stay empty from the initial values.
                    if(gameLinkMessage.selectedGroupNames != null &&  gameLinkMessage.selectedGroupNames.Count > 0)
                    {
                        teamAName = gameLinkMessage.teamAPlayers[0].name;
                        teamBName = gameLinkMessage.selectedGroupNames[0];
                    }
                }
                break;
            case Messages.MessageDataConstants.GameType.TeamVsOne:
                {
                    teamACount = 4;
                    teamBCount = 1;
                    teamAProfileScale = FOUR_PROFILE_SCALE;
                    teamBXPos[0] = SINGLE_PROFILE_X;
                    teamBYPos = 0f;
                    oneVFour.gameObject.SetActive(true);

                    Vector2 oneVFourScale = oneVFour.transform.localScale;
                    oneVFourScale.x = oneVFourScale.x < 0 ? oneVFourScale.x : -oneVFourScale.x;
                    oneVFour.transform.localScale = oneVFourScale;
                    // Team B's label falls back from the second group name to the first team B
                    // player's name, then to the team A label.
                    if (gameLinkMessage.selectedGroupNames != null && gameLinkMessage.selectedGroupNames.Count > 0)
                    {
                        teamAName = gameLinkMessage.selectedGroupNames[0];
                        if (gameLinkMessage.selectedGroupNames.Count>1)
                        {
                            teamBName = gameLinkMessage.selectedGroupNames[1];
                        }
                        else if (gameLinkMessage.teamBPlayers.Count > 0)
                        {
                            teamBName = gameLinkMessage.teamBPlayers[0].name;
                        }else
                        {
                            teamBName = teamAName;
                        }
                    }
                }
                break;
            case Messages.MessageDataConstants.GameType.TeamVsTeam:
                {
                    teamACount = 4;
                    teamBCount = 4;
                    teamAProfileScale = FOUR_PROFILE_SCALE;
                    teamBProfileScale = FOUR_PROFILE_SCALE;
                    fourVFour.gameObject.SetActive(true);
                    if (gameLinkMessage.selectedGroupNames != null && gameLinkMessage.selectedGroupNames.Count > 0)
                    {
                        teamAName = gameLinkMessage.selectedGroupNames[0];
                        if (gameLinkMessage.selectedGroupNames.Count > 1)
                        {
                            teamBName = gameLinkMessage.selectedGroupNames[1];
                        }
                        else
                        {
                            teamBName = teamAName;
                        }
                    }
                }
                break;

        }
        this.teamAName.text = teamAName;
        this.teamBName.text = teamBName;

        // Keeps the current size vector but overwrites both axes, e.g. 600 by 240 for one-vs-one
        // or 600 by 320 otherwise.
        panelSize= ((RectTransform)this.transform).sizeDelta;
        panelSize.x = PANEL_WIDTH;
        panelSize.y = panelHeight;
        ((RectTransform)this.transform).sizeDelta = panelSize;
        
        // Panels follow the unnarrowed flag, so members still see them; the next line then limits
        // join buttons to outsiders.
        leftPlayerPanel.gameObject.SetActive(showJoinButton);
        rightPlayerPanel.gameObject.SetActive(showJoinButton);

        // From here the flag means an outsider may join, so a member of either team never gets a
        // join button.
        showJoinButton = showJoinButton && !amIInTeamA && !amIInTeamB;

        // joinStatus 2 hides the left join button and 1 hides the right one; each side also needs
        // a free slot under its team size, and the right one no computer opponent.
        bool showLeftJoinBtn = showJoinButton && gameLinkMessage.joinStatus != 2 && gameLinkMessage.teamAPlayers.Count < teamACount;
        bool showRightJoinBtn = showJoinButton && gameLinkMessage.joinStatus != 1 && gameLinkMessage.teamBPlayers.Count < teamBCount && gameLinkMessage.computerLevel <= 0;

        // Button height is 85% of the panel height less 40: (320 - 40) * 0.85 = 238, or 170 for
        // the small panel.
        Vector2 joinButtonSize = new Vector2(195, (panelHeight-40) * 0.85f);
        if (leftPlayerPanel.gameObject.activeSelf)
        {
            leftPlayerPanel.SetData(joinButtonSize, gameLinkMessage.teamAPlayers.Count, teamACount, showLeftJoinBtn, true, gameLinkMessage.gameLinkId);
        }
        // Team A's profiles are placed even when the join panels are hidden.
        InitiateTeam(gameLinkMessage.teamAPlayers, teamACount, teamAProfileScale, teamAXPos, teamAYPos);

        // A positive computer level takes team B's place: the right panel gets zero slots and no
        // button, the icon shows the level number, and no team B views are made.
        if(gameLinkMessage.computerLevel > 0)
        {
            if (rightPlayerPanel.gameObject.activeSelf)
            {
                rightPlayerPanel.SetData(joinButtonSize, 0, 0, false, false, gameLinkMessage.gameLinkId);
            }
            computerIcon.gameObject.SetActive(true);
            computerName.text = string.Empty + gameLinkMessage.computerLevel;
        }else
        {
            if (rightPlayerPanel.gameObject.activeSelf)
            {
                rightPlayerPanel.SetData(joinButtonSize, gameLinkMessage.teamBPlayers.Count, teamBCount, showRightJoinBtn, false, gameLinkMessage.gameLinkId);
            }
            InitiateTeam(gameLinkMessage.teamBPlayers, teamBCount, teamBProfileScale, teamBXPos, teamBYPos);
        }

        return showLeftJoinBtn || showRightJoinBtn;
    }   

    /// <summary>
    /// Takes teamCount views from the pool, and slots beyond the players received stay cleared as
    /// placeholders. After the second view the Y is negated, so team A's four views go to (-230,
    /// 65), (-130, 65), (-230, -65) and (-130, -65). Each view tweens to its place over 0.1
    /// seconds.
    /// </summary>
    void InitiateTeam(List<Messages.BasePlayer> playerData, int teamCount, float teamScale, float[] xPos, float yPos)
    {
        int count = playerData.Count;
        for (int i = 0; i < teamCount; i++)
        {
            PlayerViewNonGame player = GetPlayerView();
            player.ClearPlayer();
            if (i < count)
            {
                player.SetPlayerData(playerData[i], string.Empty, true);
            }
            player.gameObject.SetActive(true);
            player.transform.localScale = new Vector3(teamScale, teamScale);
            player.transform.DOLocalMove(new Vector3(xPos[i % xPos.Length], yPos), 0.1f);
            if(i ==1)
            {
                yPos = -yPos;
            }
        }

    }
    
    /// <summary>
    /// Returns the first inactive view, or creates one under profilesHolder and pools it. A view
    /// counts as used only once it is active, so each returned view must be activated before the
    /// next request, as InitiateTeam does.
    /// </summary>
    PlayerViewNonGame GetPlayerView()
    {
        int count = playerList.Count;
        for (int i = 0; i < count; i++)
        {
            if (!playerList[i].gameObject.activeSelf)
            {
                return playerList[i];
            }
        }

        PlayerViewNonGame newView = PrefabHandler.Instance.getNewPrefab<PlayerViewNonGame>(profilesHolder, true);

        playerList.Add(newView);

        return newView;
    }

    /// <summary>
    /// Deactivating every view returns all of them to the pool before a new layout is built.
    /// </summary>
    void clearAllPlayers()
    {
        int playerViewCount = playerList.Count;
        for (int i = 0; i < playerViewCount; i++)
        {
            playerList[i].gameObject.SetActive(false);
        }
    }

    public long GameLinkID
    {
        get {
            // Reports 0 until SetGameLink has stored a message, and JoinType does the same.
            return gameLinkMessage != null ? gameLinkMessage.gameLinkId : 0;
        }
    }

    public int JoinType
    {
        get
        {
            return gameLinkMessage != null ? gameLinkMessage.joinStatus : 0;
        }
    }

    public bool isAcademicWar
    {
        get
        {
            return gameLinkMessage != null && gameLinkMessage.institutionId > 0;
        }
    }

    // --------------------
    // FUNCTION: shrinkMe
    // --------------------
    public void ShrinkMe(bool animate)
    {
        // The argument is overwritten with false, so the entry is hidden immediately.
        animate = false;
        if (animate)
        {   //not used rite nw
            transform.DOScale(0f, 0.3f).OnComplete(() =>
            {
                gameObject.SetActive(false);
            });
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    // --------------------
    // FUNCTION: expandMe
    // --------------------
    public void ExpandMe(bool animate)
    {
        // Activates first, then sets the scale to 1 directly, because animate is overwritten with
        // false.
        gameObject.SetActive(true);
        animate = false;
        if (animate)
        {
            transform.localScale = new Vector3(0f, 0f);
            transform.DOScale(1f, 0.3f);
        }
        else
        {
            transform.localScale = new Vector3(1f, 1f);
        }
    }

    /// <summary>
    /// Resets every element that the status and game type can turn on; AddProfiles clears the
    /// profile views separately.
    /// </summary>
    private void clearAll()
    {
        bulletIcon.gameObject.SetActive(false);
        blitzIcon.gameObject.SetActive(false);
        rapidIcon.gameObject.SetActive(false);
        classicIcon.gameObject.SetActive(false);
        dailyIcon.gameObject.SetActive(false);

        resultText.text = string.Empty;
        winIcon.gameObject.SetActive(false);
        drawIcon.gameObject.SetActive(false);

        watchButton.gameObject.SetActive(false);
        playButton.gameObject.SetActive(false);
        withdrawButton.gameObject.SetActive(false);
        completedGamesButton.gameObject.SetActive(false);
        cancelButton.gameObject.SetActive(false);

        teamAName.text = string.Empty;
        teamBName.text = string.Empty;

        computerIcon.SetActive(false);
        computerName.text = string.Empty;

        oneVOne.gameObject.SetActive(false);
        oneVFour.gameObject.SetActive(false);
        fourVFour.gameObject.SetActive(false);
    }
    #endregion

    #region BUTTON_CALLBACK
    // --------------------
    // FUNCTION: onPlayClick
    // --------------------
    public void OnPlayClick()
    {
        // Shows the busy cursor before asking the controller to join the running board.
        PopupLayer.Instance.ShowBusyCursor(1);
        AudioObject.Instance.PlayButtonClick();
        BaseController.Instance.SendPlayerJoin(gameLinkMessage.runningBoardId);
    }

    public void OnCancelClick()
    {
        AudioObject.Instance.PlayButtonClick();
        BaseController.Instance.OnCancelClick(GameLinkID);
    }

    public void OnWithdrawClick()
    {
        AudioObject.Instance.PlayButtonClick();
        BaseController.Instance.OnWithdrawClick(GameLinkID);
    }

    public void OnWatchClick()
    {
        AudioObject.Instance.PlayButtonClick();
        // Saves the board id under watchBoardID before sending the WatchWar request for the same
        // board.
        CommonLib.LocalStorageUtils.storeLocally("watchBoardID", gameLinkMessage.runningBoardId);
        Messages.WatchWar watchWar = new Messages.WatchWar();
        watchWar.boardId = gameLinkMessage.runningBoardId;
        Messages.MessageHandler.Instance.SendMessage(watchWar);
    }

    public void OnCompletedGameClick()
    {
        AudioObject.Instance.PlayButtonClick();
        // Requests the completed game's information by the same running board id that the play and
        // watch buttons use.
        Messages.CompletedGameInfoRequest request = new Messages.CompletedGameInfoRequest();
        request.boardId = gameLinkMessage.runningBoardId;
        Messages.MessageHandler.Instance.SendMessage(request);
    }

    #endregion

}
