/*
 * Shows one puzzle card: academy or global look, difficulty, side to move, goal and move count, an
 * expiry countdown and, while the puzzle is being solved, an elapsed timer, plus the owner's
 * profile. SetPuzzleLink draws the card from the message, and on expiry it advances the status and
 * redraws itself. ShrinkMe and ExpandMe hide and show the card with a scale tween that Update
 * mirrors into the card's layout size. OnButtonClick sends the request that matches the stored
 * status.
 */
using System;
using CommonLib;
using DG.Tweening;
using Messages;
using UnityEngine;
using UnityEngine.UI;

public class PuzzleLinkPrefab : MonoBehaviour { 

    [SerializeField] private Text difficultyText;
    [SerializeField] private Text toPlayText;
    [SerializeField] private Text result1Text;
    [SerializeField] private Text result2Text;
    [SerializeField] private Text movesText;
    [SerializeField] private CountDownTimer expiryTimeText;
    [SerializeField] private Button solveButton;
    [SerializeField] private Text solveButtonText;
    [SerializeField] private CountDownTimer timeElapsed;
    [SerializeField] private GameObject innerPanel;
    [SerializeField] private Image academyIcon, globalIcon;
    [SerializeField] private Image academyBG, globalBG;
    [SerializeField] private Transform profilesHolder;

    /// <summary>
    /// Y positions for up to four text lines, top to bottom.
    /// </summary>
    private readonly int[] TEXT_POS_4 = new []{ 50, 5, -25, -55};

    private PlayerViewNonGame puzzleOwner;
    private Vector2 panelSize = new Vector2();
    private PuzzleLink puzzleLinkMessage;
    private bool isAnimating = false;

    public void SetPuzzleLink(PuzzleLink puzzleLinkMessage, bool animateShrink = false) {
        this.puzzleLinkMessage = puzzleLinkMessage;
        // Size captured at every draw; ExpandMe and Update restore the card to it.
        panelSize = GetComponent<RectTransform>().sizeDelta;
        var isAcademyPuzzle = puzzleLinkMessage.puzzle.institutionId > 0;
        academyIcon.gameObject.SetActive(isAcademyPuzzle);
        globalIcon.gameObject.SetActive(!isAcademyPuzzle);
        academyBG.gameObject.SetActive(isAcademyPuzzle);
        globalBG.gameObject.SetActive(!isAcademyPuzzle);

        result2Text.gameObject.SetActive(false);
        int posCounter = 0;
        // Slot 0 is the difficulty. Without a move count, slot 1 is skipped so the two remaining
        // lines sit at slots 2 and 3. With one, side, goal and moves take slots 1, 2 and 3 (y 5,
        // -25 and -55).
        ViewUtils.SetYPos(difficultyText.transform, TEXT_POS_4[posCounter++]);

        var hasMoves = puzzleLinkMessage.puzzle.moveCount > 0;
        if (!hasMoves) {
            posCounter++;
            movesText.gameObject.SetActive(false);
        }

        ViewUtils.SetYPos(toPlayText.transform, TEXT_POS_4[posCounter++]);
        ViewUtils.SetYPos(result1Text.transform, TEXT_POS_4[posCounter++]);

        if (hasMoves) {
            ViewUtils.SetYPos(movesText.transform, TEXT_POS_4[posCounter]);
            movesText.gameObject.SetActive(true);
            movesText.text = "in " + puzzleLinkMessage.puzzle.moveCount + " Moves";
        }

        var features = GlobalData.Instance.GetStoredSocketMessage<ABFeatures>();
        // difficulty and result are 1-based indices into the lists from the stored ABFeatures
        // message.
        difficultyText.text = features.puzzleDifficultyLevel[puzzleLinkMessage.puzzle.difficulty - 1];

        toPlayText.text = (puzzleLinkMessage.puzzle.isWhiteToPlay ? "White" : "Black") + " to Play";
        result1Text.text = "and " + features.puzzleResult[puzzleLinkMessage.puzzle.result - 1];


        // Milliseconds since GameData's receive time, taken off the remaining time in the message.
        // Example: expiryTime 60000 received 5000 ms ago starts the countdown at 55000.
        long timeSinceReceived = DateTime.Now.Subtract(GameData.Instance.PuzzleReceivedTime).Ticks / TimeSpan.TicksPerMillisecond;
        expiryTimeText.CountdownTimeInMilli = puzzleLinkMessage.expiryTime - timeSinceReceived;
        expiryTimeText.StartCountdown();
        solveButton.enabled = true;
        solveButton.interactable = true;
        // The label goes back to its default height on each draw; only Solving raises it, to make
        // room for the elapsed timer.
        ViewUtils.SetYPos(solveButtonText.transform, 1.5f);
        timeElapsed.gameObject.SetActive(false);
        var changeTimeOutDynamic = true;
        switch ((MessageDataConstants.PuzzleStatus) puzzleLinkMessage.status) {
            case MessageDataConstants.PuzzleStatus.Open:
                if (puzzleLinkMessage.puzzle.owner.playerId == PlayerInfo.Instance.playerId) {
                    solveButtonText.text = "Start Discussion";
                } else {
                    solveButtonText.text = "Solve";
                }
                break;
            case MessageDataConstants.PuzzleStatus.Solving:
                solveButtonText.text = "Continue";
                // Counts up from the elapsed time plus the time since receipt and stops at elapsed
                // plus expiry. Example: 20000 elapsed, 60000 expiry and 5000 since receipt runs
                // from 25000 to 80000.
                timeElapsed.CountUpTimeInMilli = puzzleLinkMessage.timeElapsed + timeSinceReceived;
                timeElapsed.CountUpEndTime = puzzleLinkMessage.timeElapsed + puzzleLinkMessage.expiryTime;
                timeElapsed.StartCountdown();
                ViewUtils.SetYPos(solveButtonText.transform, 17);
                timeElapsed.gameObject.SetActive(true);
                break;
            case MessageDataConstants.PuzzleStatus.Solved:
                solveButtonText.text = "Solved";
                break;
            case MessageDataConstants.PuzzleStatus.Discussion:
                solveButtonText.text = "Discuss";
                break;
            case MessageDataConstants.PuzzleStatus.Completed:
                // A completed card gets no expiry callback and is hidden, animated only when this
                // draw was itself asked to animate.
                changeTimeOutDynamic = false;
                ShrinkMe(animateShrink);
                break;
        }

        if (changeTimeOutDynamic) {
            expiryTimeText.SetCallback(() => {
                // On expiry, Solving moves to Discussion and anything else to Completed. The
                // redraw then shrinks the card if it is now Completed; a card now in Discussion
                // keeps no expiry callback, since its expiry has already passed.
                puzzleLinkMessage.status = (puzzleLinkMessage.status == (int)MessageDataConstants.PuzzleStatus.Solving) ? (int)MessageDataConstants.PuzzleStatus.Discussion : (int)MessageDataConstants.PuzzleStatus.Completed;
                SetPuzzleLink(puzzleLinkMessage, true);
                if (puzzleLinkMessage.status == (int)MessageDataConstants.PuzzleStatus.Discussion) {
                    expiryTimeText.SetCallback(null);
                }
            });
        }

        // The owner view is made once and reused on later draws.
        if (puzzleOwner == null) {
            puzzleOwner = PrefabHandler.Instance.getNewPrefab<PlayerViewNonGame>(profilesHolder, true);
        }
        puzzleOwner.SetPlayerData(puzzleLinkMessage.puzzle.owner, string.Empty);
    }

    public bool isAcademicPuzzle {
        // Before the first SetPuzzleLink this gives false, and PuzzleID gives 0.
        get { return puzzleLinkMessage != null && puzzleLinkMessage.puzzle.institutionId > 0; }
    }

    public long PuzzleID {
        get { return puzzleLinkMessage != null ? puzzleLinkMessage.puzzle.puzzleId : 0; }
    }

    public void ShrinkMe(bool animate = false) {
        if (animate) {
            isAnimating = true;
            // The inner panel shrinks over 0.3 seconds, and the card is deactivated only when the
            // tween ends.
            innerPanel.transform.DOScale(0, 0.3f).OnComplete(() => {
                isAnimating = false;
                gameObject.SetActive(false);
            });
        } else {
            isAnimating = false;
            gameObject.SetActive(false);
        }
    }

    public void ExpandMe(bool animate) {
        // Cards that are completed or were never drawn stay hidden.
        if (puzzleLinkMessage != null && puzzleLinkMessage.status != (int)MessageDataConstants.PuzzleStatus.Completed) {
            if (animate) {
                isAnimating = true;
                // Animated expansion starts from zero size and scale; Update grows the layout size
                // as the tween raises the scale.
                GetComponent<RectTransform>().sizeDelta = new Vector2(0, 0);
                innerPanel.transform.localScale = new Vector3(0, 0);
                innerPanel.transform.DOScale(1, 0.3f).OnComplete(() => { isAnimating = false; });
            } else {
                isAnimating = false;
                GetComponent<RectTransform>().sizeDelta = panelSize;
                innerPanel.transform.localScale = new Vector3(1, 1);
            }
            gameObject.SetActive(true);
        }
    }

    private void Update() {
        if (isAnimating) {
            var innerScale = innerPanel.transform.localScale;
            // Above 0.99 the card snaps to its full size and stops tracking. Below that, its size
            // is the inner scale times the captured size; for example, scale 0.5 on a 300 by 100
            // card gives 150 by 50.
            if (innerScale.x > 0.99) {
                isAnimating = false;
                GetComponent<RectTransform>().sizeDelta = panelSize;
            } else {
                GetComponent<RectTransform>().sizeDelta = new Vector2(innerScale.x * panelSize.x, innerScale.y * panelSize.y);
            }
        }
    }

    public void OnButtonClick() {
        // Needs SetPuzzleLink to have run. For statuses numbered below Discussion, other players
        // send a solve request while the owner starts a discussion instead. Discussion opens the
        // discussion, and any other status does nothing.
        if (puzzleLinkMessage.status < (int)MessageDataConstants.PuzzleStatus.Discussion) {
            if (puzzleLinkMessage.puzzle.owner.playerId == PlayerInfo.Instance.playerId) {
                // The owner has to confirm before a discussion starts.
                var popup = PrefabHandler.Instance.getSingleTonPrefabs<ConfirmationPopup>(PopupLayer.Instance.Layer2, true);
                popup.SetMessage("Confirm?", "Others' non submitted variations may be deleted.\nDo you want to Continue?");
                // Confirming sends the start request and closes the popup; cancelling only closes
                // it.
                popup.SetCallback(() => {
                    var message = new StartPuzzleDiscussionRequest();
                    message.puzzleId = puzzleLinkMessage.puzzle.puzzleId;
                    MessageHandler.Instance.SendMessage(message);
                    popup.hidePopup();
                }, popup.hidePopup);
                popup.showPopup();
            } else {
                SolvePuzzleRequest message = new SolvePuzzleRequest();
                message.puzzleId = PuzzleID;
                MessageHandler.Instance.SendMessage(message);
            }
        } else if (puzzleLinkMessage.status == (int)MessageDataConstants.PuzzleStatus.Discussion) {
            var message = new DiscussPuzzleRequest();
            message.puzzleId = PuzzleID;
            MessageHandler.Instance.SendMessage(message);
        }
    }
}
