/*
 * Renders one tournament pairing row, with its table number, time slot, status area and each
 * team's player profiles, and sends the join, watch, time-change and completed-game requests from
 * its buttons. SetData drives the rest in order: clearAll hides the status elements,
 * checkAmIPartOfGame looks for the local player id in both teams, setPairingInfo picks which
 * status elements show and stacks them vertically, and addPlayerProfiles sizes the panel by game
 * type and fills each side from a pool of profile views. The pairing item and the membership flag
 * are kept for the click handlers and the two read-only properties. The same component can be
 * refilled again and again, because each SetData call resets the visuals before applying new data.
 */
using UnityEngine;
using UnityEngine.UI;
using Messages;
using System.Collections.Generic;
using CommonLib;
using DG.Tweening;

public class PairingLink : MonoBehaviour
{
    [SerializeField] private GameObject myProfileBG;
    [SerializeField] private GameObject myProfileHeader;
    [SerializeField] private Transform timeSlot;
    [SerializeField] private Transform requestedTime;
    [SerializeField] private Transform startsIn;
    [SerializeField] private Text currentTimeSlotText;
    [SerializeField] private Text requestedTimeSlotText;
    [SerializeField] private CountDownTimer startsInTimer;
    [SerializeField] private Text resultText;
    [SerializeField] private Image drawIcon;
    [SerializeField] private Image winIcon;
    [SerializeField] private Button watchButton;
    [SerializeField] private Button playButton;
    [SerializeField] private Button completedGamesButton;
    [SerializeField] private Button timeChangeButton;
    [SerializeField] private Transform leftProfilesHolder;
    [SerializeField] private Transform rightProfilesHolder;
    [SerializeField] private Text tableNumberText;
    [SerializeField] private Image oneVOne;
    [SerializeField] private Image fourVFour;
    [SerializeField] private GameObject teamABye;
    [SerializeField] private GameObject teamBBye;
    
    private Vector2 panelSize = new Vector2();

    /// <summary>
    /// Pools of profile views, one per side. An inactive view is free for reuse, and views are only
    /// ever added, in GetPlayerView.
    /// </summary>
    private List<PlayerViewNonGame> playerAList = new List<PlayerViewNonGame>();
    private List<PlayerViewNonGame> playerBList = new List<PlayerViewNonGame>();
    private PairingItem pairingItem;
    private bool amIPartOfGame;

    /// <summary>
    /// The panel is 240 high for one-versus-one and 320 for every other game type.
    /// </summary>
    private const int SMALL_PANEL_HEIGHT = 240;
    private const int BIG_PANEL_HEIGHT = 320;
    private const int PANEL_WIDTH = 700;
    private const float FOUR_PROFILE_SCALE = 0.8f;
    private const int PROFILE_HOLDER_WIDTH = 250;
    /// <summary>
    /// Profile slots sit at ±62.5 on x and ±65 on y around each holder's centre.
    /// </summary>
    private const float COLUMN_X = 62.5f;
    private const int ROW_PROFILE_Y = 65;

    /// <summary>
    /// Y offsets for the stacked status elements, in the order setPairingInfo adds them to its
    /// elements list. The array's length decides how many elements get positioned.
    /// </summary>
    private readonly int[] TWO_TEXTS = new int[] { 60, 25 };
    private readonly int[] FOUR_TEXTS = new int[] { 60, 25, -25, -60 };
    private readonly int[] SIX_TEXTS = new int[] { 80, 50, 15, -15, -50, -80 };


    public void SetData(PairingItem pairingItem)
    {
        // Resets every status element first, so a recycled link keeps nothing from its previous
        // pairing.
        clearAll();

        gameObject.SetActive(true);
        // Orders rows by table number: table 1 becomes the first sibling and table 3 the third.
        transform.SetSiblingIndex(pairingItem.tableNumber - 1);
        this.pairingItem = pairingItem;
        tableNumberText.text = "Table Number : " + this.pairingItem.tableNumber;

        // Must run before setPairingInfo, which reads amIPartOfGame to decide on the
        // requested-slot line, the one-hour callback and play versus watch.
        checkAmIPartOfGame();
        
        if(amIPartOfGame)
        {
            myProfileBG.SetActive(true);
            myProfileHeader.SetActive(true);
            // Registers this pairing with the lobby controller as the local player's own; the time
            // slot request popup reads it back from there.
            TournamentLobbyController.Instance.MyPairingItem = pairingItem;
        }
        else
        {
            myProfileBG.SetActive(false);
            myProfileHeader.SetActive(false);
        }
        
        setPairingInfo();
        addPlayerProfiles();
        
    }
    /// <summary>
    /// Sets amIPartOfGame when the local player id appears in either team and stops at the first
    /// match. Empty teams leave it false.
    /// </summary>
    private void checkAmIPartOfGame()
    {
        amIPartOfGame = false;
        for(int i=0; i < pairingItem.teamAPlayers.Count; i++)
        {
            if(pairingItem.teamAPlayers[i].playerId == PlayerInfo.Instance.playerId)
            {
                amIPartOfGame = true;
                return;
            }
        }
        for (int i = 0; i < pairingItem.teamBPlayers.Count; i++)
        {
            if (pairingItem.teamBPlayers[i].playerId == PlayerInfo.Instance.playerId)
            {
                amIPartOfGame = true;
                return;
            }
        }
    }

    private void setPairingInfo()
    {
        // The number of elements added in each branch must equal the length of the chosen position
        // array, because the final loop indexes both with the same i. A pending requested slot
        // adds 2+2+2 elements for SIX_TEXTS, no request adds 2+2 for FOUR_TEXTS, and the other
        // states keep only the first 2 for TWO_TEXTS.
        List<Transform> elements = new List<Transform>();

        elements.Add(timeSlot);
        elements.Add(currentTimeSlotText.transform);

        currentTimeSlotText.text = pairingItem.selectedTimeSlot.slotName;


        int[] textPositions = null;
        switch ((MessageDataConstants.PairingLinkStatus)pairingItem.gameStatus)
        {
            case MessageDataConstants.PairingLinkStatus.NotStarted:
                // The requested-slot line shows only to a participant with a pending request,
                // which is marked by a slot id above zero.
                if (amIPartOfGame == true && pairingItem.requestedTimeSlot != null && pairingItem.requestedTimeSlot.slotID > 0)
                {
                    textPositions = SIX_TEXTS;
                    requestedTime.gameObject.SetActive(true);
                    requestedTimeSlotText.gameObject.SetActive(true);
                    requestedTimeSlotText.text = pairingItem.requestedTimeSlot.slotName;
                    elements.Add(requestedTime);
                    elements.Add(requestedTimeSlotText.transform);
                }
                else
                {
                    textPositions = FOUR_TEXTS;
                }
                startsIn.gameObject.SetActive(true);
                startsInTimer.gameObject.SetActive(true);
                // gameStartsIn is the countdown in milliseconds.
                startsInTimer.CountdownTimeInMilli = pairingItem.gameStartsIn;
                startsInTimer.StartCountdown();
                // For a participant whose game is more than 3,600,000 ms (one hour) away, a
                // callback at that mark pins gameStartsIn to one hour and asks the controller for
                // a fresh pairing list. This is the same mark the time-change popups count down
                // to.
                if (amIPartOfGame == true && pairingItem.gameStartsIn > 3600000L)
                {
                    startsInTimer.SetIntermediateCallbacks((data) =>
                    {
                        pairingItem.gameStartsIn = 3600000L;
                        TournamentLobbyController.Instance.RequestNewPairingList();
                    }, 3600000L, 0, 0);

                    // The change button is offered only when no request is pending, meaning a null
                    // slot or a slot id of zero or less.
                    timeChangeButton.gameObject.SetActive(pairingItem.requestedTimeSlot == null || pairingItem.requestedTimeSlot.slotID <= 0);
                }
                elements.Add(startsIn);
                elements.Add(startsInTimer.transform);
                break;
            case MessageDataConstants.PairingLinkStatus.Running:
                textPositions = TWO_TEXTS;
                // Participants get a play button and everyone else a watch button.
                if (amIPartOfGame == true)
                {
                    playButton.gameObject.SetActive(true);
                }
                else
                {
                    watchButton.gameObject.SetActive(true);
                }
                break;
            case MessageDataConstants.PairingLinkStatus.Draw:
                textPositions = TWO_TEXTS;
                drawIcon.gameObject.SetActive(true);
                completedGamesButton.gameObject.SetActive(true);
                break;
            default:    // TEAM_A_WON or TEAM_B_WON
                textPositions = TWO_TEXTS;
                resultText.gameObject.SetActive(true);
                winIcon.gameObject.SetActive(true);
                // Takes the magnitudes of the x positions set in the scene; the signs below then
                // put the win icon on the winning side (negative, the left holder, for team A) and
                // the score text on the other side. Example: with the icon at x=150 and the text
                // at x=-90, a team A win gives icon -150 and text 90, and a team B win gives icon
                // 150 and text -90.
                float resultXPos = Mathf.Abs(resultText.transform.localPosition.x);
                float winIconXPos = Mathf.Abs(winIcon.transform.localPosition.x);
                if (pairingItem.gameStatus == (int)MessageDataConstants.PairingLinkStatus.TeamAWon)
                {
                    resultText.text = "1  -  0";
                    winIconXPos = -winIconXPos;
                }
                else
                {
                    resultText.text = "0  -  1";
                    resultXPos = -resultXPos;
                }
                ViewUtils.SetXPos(winIcon.transform, winIconXPos);
                ViewUtils.SetXPos(resultText.transform, resultXPos);
                completedGamesButton.gameObject.SetActive(true);
                break;
        }
        int counts = textPositions.Length;
        for(int i=0; i < counts; i++)
        {
            ViewUtils.SetYPos(elements[i], textPositions[i]);
        }
        
    }

    private void addPlayerProfiles()
    {
        // Hides the pooled views and bye markers, so only the views reactivated below remain
        // visible.
        clearAllPlayers();
        // Defaults for any game type not matched below: one profile per side at (-62.5, 65), full
        // scale, on the 320-high panel.
        int cellHeight = BIG_PANEL_HEIGHT;
        float scaleA = 1;
        float scaleB = 1;

        float x = -COLUMN_X;
        float y = ROW_PROFILE_Y;

        int countA = 1;
        int countB = 1;
        // The game type comes from the controller's tournament template, not from the pairing.
        switch ((MessageDataConstants.GameType)TournamentLobbyController.Instance.TournamentItem.template.gameType)
        {
            case MessageDataConstants.GameType.OneVsOne:
                cellHeight = SMALL_PANEL_HEIGHT;
                // One-versus-one centres the single profile in each holder on the 240-high panel.
                x = 0;
                y = 0;
                oneVOne.gameObject.SetActive(true);
                break;
            case MessageDataConstants.GameType.TeamVsTeam:
                countA = countB = 4;
                scaleA = scaleB = FOUR_PROFILE_SCALE;
                fourVFour.gameObject.SetActive(true);
                break;
        }
        // Reads the RectTransform's current size, then overrides both the width (700) and the
        // height before writing it back.
        panelSize = transform.GetComponent<RectTransform>().sizeDelta;
        panelSize.x = PANEL_WIDTH;
        panelSize.y = cellHeight;
        transform.GetComponent<RectTransform>().sizeDelta = panelSize;

        // Both teams start from the same x and y; InitiateTeam changes only its own copies of
        // them.
        InitiateTeam(true, countA, scaleA, x, y);
        InitiateTeam(false, countB, scaleB, x, y);
    }

    /// <summary>
    /// Fills up to teamCount slots, so extra slots stay blank after ClearPlayer. A team with no
    /// players shows its bye object instead. X is negated after each profile and Y after the second,
    /// so slots 0–3 take the four quadrants: 0 and 1 on the first row, 2 and 3 on the mirrored one.
    /// </summary>
    private void InitiateTeam(bool isTeamA, int teamCount, float teamScale, float xPos, float yPos)
    {
        List<TournamentPlayer> teamPlayers;
        List<PlayerViewNonGame> playerList;
        Transform profilesHolder;
        GameObject byeObj;
        if (isTeamA == true)
        {
            teamPlayers = pairingItem.teamAPlayers;
            profilesHolder = leftProfilesHolder;
            playerList = playerAList;
            byeObj = teamABye;
        }
        else
        {
            teamPlayers = pairingItem.teamBPlayers;
            profilesHolder = rightProfilesHolder;
            playerList = playerBList;
            byeObj = teamBBye;
        }
        
        int playerCount = teamPlayers.Count;
        // The profile width is 130 when the team has more than one player and 230 otherwise. It
        // depends on the actual players, not on the slot count.
        float layoutWidth = (playerCount > 1) ? 130 : 230;
        if (playerCount > 0)
        {
            PlayerViewNonGame view;
            for (int i = 0; i < teamCount; i++)
            {
                view = GetPlayerView(playerList, profilesHolder);
                // Clears any previous player, so slots beyond playerCount render empty.
                view.ClearPlayer();
                if (i < playerCount)
                {
                    view.SetPlayerData(teamPlayers[i]);
                }
                // Activating the view here takes it out of the pool. GetPlayerView returns the
                // first inactive view, so without this step the next slot would get the same view.
                view.gameObject.SetActive(true);

                view.transform.localScale = new Vector3(teamScale, teamScale);
                // DOTween moves the profile to its slot over 0.1 s, starting from wherever the
                // pooled view last sat.
                view.transform.DOLocalMove(new Vector3(xPos, yPos), 0.1f);
                ViewUtils.SetWidth(view.transform, layoutWidth);

                // With four slots starting at (-62.5, 65), the positions are (-62.5, 65), (62.5,
                // 65), (-62.5, -65) and (62.5, -65).
                xPos = -xPos;
                if (i == 1)
                {
                    yPos = -yPos;
                }
            }
        }
        else
        {
            byeObj.SetActive(true);
        }
    }

    /// <summary>
    /// Returns the first inactive pooled view; when all are in use, it creates a new one under
    /// parent and adds it to the pool.
    /// </summary>
    private PlayerViewNonGame GetPlayerView(List<PlayerViewNonGame> playerList, Transform parent)
    {
        int count = playerList.Count;
        for (int i = 0; i < count; i++)
        {
            if (playerList[i].gameObject.activeSelf == false)
            {
                return playerList[i];
            }
        }
        PlayerViewNonGame newView = PrefabHandler.Instance.getNewPrefab<PlayerViewNonGame>(parent, true);
        playerList.Add(newView);
        return newView;
    }

    private void clearAllPlayers()
    {
        int count = playerAList.Count;
        for (int i = 0; i < count; i++)
        {
            playerAList[i].gameObject.SetActive(false);
        }
        count = playerBList.Count;
        for (int i = 0; i < count; i++)
        {
            playerBList[i].gameObject.SetActive(false);
        }
        teamABye.SetActive(false);
        teamBBye.SetActive(false);
    }

    /// <summary>
    /// Hides or empties each status element that setPairingInfo may turn on and stops the
    /// countdown, so every state starts from a blank row.
    /// </summary>
    private void clearAll()
    {
        amIPartOfGame = false;

        requestedTime.gameObject.SetActive(false);
        requestedTimeSlotText.text = string.Empty;

        startsIn.gameObject.SetActive(false);
        startsInTimer.KillTimer(false);
        startsInTimer.gameObject.SetActive(false);

        resultText.text = string.Empty;
        winIcon.gameObject.SetActive(false);
        drawIcon.gameObject.SetActive(false);

        watchButton.gameObject.SetActive(false);
        playButton.gameObject.SetActive(false);
        completedGamesButton.gameObject.SetActive(false);
        timeChangeButton.gameObject.SetActive(false);
        tableNumberText.text = string.Empty;
        oneVOne.gameObject.SetActive(false);
        fourVFour.gameObject.SetActive(false);
    }

    /// <summary>
    /// Resets the row and deactivates it; SetData reactivates it.
    /// </summary>
    public void ClearData()
    {
        clearAll();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows a busy cursor for 1 second and sends BaseController a join for this pairing's board.
    /// </summary>
    public void OnPlayClick()
    {
        PopupLayer.Instance.ShowBusyCursor(1f);
        AudioObject.Instance.PlayButtonClick();
        BaseController.Instance.SendPlayerJoin(pairingItem.boardId);
    }

    public void OnTimeChangeClick()
    {
        AudioObject.Instance.PlayButtonClick();
        TournamentLobbyController.Instance.RequestAvailableSlotList();
    }

    public void OnWatchClick()
    {
        AudioObject.Instance.PlayButtonClick();
        // Stores the board id locally under watchBoardID before sending the WatchWar message for
        // the same board.
        LocalStorageUtils.storeLocally("watchBoardID", pairingItem.boardId);
        WatchWar watchWar = new WatchWar();
        watchWar.boardId = pairingItem.boardId;
        MessageHandler.Instance.SendMessage(watchWar);
        PopupLayer.Instance.ShowBusyCursor(1f);
    }

    public void OnCompletedGameClick()
    {
        // Does nothing unless the pairing has a board id above zero.
        if(pairingItem.boardId > 0)
        {
            AudioObject.Instance.PlayButtonClick();
            CompletedGameInfoRequest request = new CompletedGameInfoRequest();
            request.boardId = pairingItem.boardId;
            MessageHandler.Instance.SendMessage(request);
            PopupLayer.Instance.ShowBusyCursor(1f);
        }
    }


    /// <summary>
    /// Both properties expose the values last set by SetData.
    /// </summary>
    public PairingItem PairingData { get { return pairingItem; } }
    public bool AmIPartOfGame { get { return amIPartOfGame; } }
}
