/*
 * Manages the list of puzzle variation panels. It reuses hidden panels or creates new ones, tracks
 * which panel is currently recording, and turns the active panels into PuzzleVariation data for
 * the save and submit callbacks. A single instance is published through a static accessor that is
 * set in Awake and cleared in OnDestroy. The variation panels call back into it to stop each
 * other, to toggle their buttons during playback and to refresh the create/save hint. Callers set
 * the callbacks with SetCallbacks, and set the puzzle with SetPuzzleQuestion, before a submit
 * checks the variations against that puzzle. Removing a panel only deactivates it, so activeSelf
 * is what marks a panel as a live variation.
 */
using System.Collections.Generic;
using CommonLib;
using Messages;
using UnityEngine;
using UnityEngine.UI;

public class PuzzleSolver : MonoBehaviour
{
    /// <summary>
    /// Whichever PuzzleSolver ran Awake last is the one returned by Instance; it becomes null after
    /// that object is destroyed.
    /// </summary>
    private static PuzzleSolver instance;

    [SerializeField] private RectTransform myTransform;

    [SerializeField] private Button submitButton;

    [SerializeField] private Transform variationParent;

    [SerializeField] private GameObject createVariationMessage;

    [SerializeField] private GameObject saveVariationMessage;

    [SerializeField] private ScrollRect scroller;

    [SerializeField] private RectTransform leftPanel;

    [SerializeField] private RectTransform rightPanel;

    /// <summary>
    /// The panel currently receiving recorded moves; when null, the next RecordMove starts a fresh
    /// or reused panel.
    /// </summary>
    private PuzzleVariationPanel currVariation;

    /// <summary>
    /// Holds every panel ever created, including hidden ones kept for reuse; a panel's position
    /// here fixes its "V-n" name.
    /// </summary>
    private List<PuzzleVariationPanel> variationList = new List<PuzzleVariationPanel>();

    /// <summary>
    /// Both callbacks receive a List&lt;PuzzleVariation&gt; as their data argument; the save
    /// callback may be left null.
    /// </summary>
    private CommonUtils.GenericCallbackWithData onSaveCallback;

    private CommonUtils.GenericCallbackWithData onSubmitCallback;

    private Puzzle puzzleQuestion;

    /// <summary>
    /// When true, a submit with no usable variations is refused with a popup instead of reaching
    /// the callback.
    /// </summary>
    private bool isPuzzleSolver;

    private void Awake()
    {
        instance = this;
    }

    public static PuzzleSolver Instance
    {
        get
        {
            return instance;
        }
    }

    public void OnDestroy()
    {
        instance = null;
    }

    public PuzzleVariationPanel CurrentVariation
    {
        get
        {
            return currVariation;
        }
        set
        {
            // Assigning through the property also refreshes which hint message is shown.
            currVariation = value;
            CheckForVariationMessage();
        }
    }

    /// <summary>
    /// Shows the save hint only when a variation is current and at least one panel is active;
    /// otherwise it shows the create hint, for example when a current panel is set but every panel
    /// is hidden.
    /// </summary>
    public void CheckForVariationMessage()
    {
        createVariationMessage.SetActive(true);
        saveVariationMessage.SetActive(false);
        if (currVariation != null)
        {
            for (int i = 0, count = variationList.Count; i < count; i++)
            {
                if (variationList[i].gameObject.activeSelf)
                {
                    createVariationMessage.SetActive(false);
                    saveVariationMessage.SetActive(true);
                    break;
                }
            }
        }
    }

    private void Start()
    {
        // Matches the bottom background's size and position, then splits the width 54.9% / 44.9%.
        // With a width of 1000 the left panel becomes 549 wide at x = (549 - 1000) / 2 = -225.5
        // and the right 449 wide at x = (1000 - 449) / 2 = 275.5.
        float myWidth = GameTableController.Instance.BottomBG.sizeDelta.x;
        float myHeight = GameTableController.Instance.BottomBG.sizeDelta.y;
        ((RectTransform) transform).sizeDelta = new Vector2(myWidth, myHeight);
        transform.localPosition = GameTableController.Instance.BottomBG.localPosition;

        ViewUtils.SetWidth(leftPanel, myWidth * 0.549f);
        ViewUtils.SetWidth(rightPanel, myWidth * 0.449f);

        ViewUtils.SetXPos(leftPanel, (leftPanel.sizeDelta.x - myWidth) * 0.5f);
        ViewUtils.SetXPos(rightPanel, (myWidth - rightPanel.sizeDelta.x) * 0.5f);
    }

    public void SetPuzzleQuestion(Puzzle puzzle)
    {
        puzzleQuestion = puzzle;
    }

    /// <summary>
    /// Rebuilds one panel per saved variation, in order, through getNewVariation.
    /// </summary>
    public void SetSavedData(List<PuzzleVariation> puzzleVariations, int puzzleStatus)
    {
        // Open and Solving count as still editable. A later status hides the recording panel and
        // locks the board.
        bool isOpened = puzzleStatus <= (int)MessageDataConstants.PuzzleStatus.Solving;
        for (int i = 0, count = puzzleVariations.Count; i < count; i++)
        {
            PuzzleVariationPanel pvp = getNewVariation();
            pvp.SetData(puzzleVariations[i], isOpened);
        }

        // For closed statuses the recording panel is hidden and the board stays disabled, so no
        // new moves can be recorded.
        if (!isOpened)
        {
            rightPanel.gameObject.SetActive(false);
            Board.Instance.AlwaysDisableBoard = true;
        }
    }

    public void SetAsPuzzleSolver()
    {
        isPuzzleSolver = true;
        submitButton.GetComponentInChildren<Text>().text = "Submit Answer";
    }

    /// <summary>
    /// Passing no save callback leaves SaveCurrentVariation doing nothing except clearing the
    /// current variation.
    /// </summary>
    public void SetCallbacks(CommonUtils.GenericCallbackWithData submitCallback, CommonUtils.GenericCallbackWithData saveCallback = null)
    {
        onSaveCallback = saveCallback;
        onSubmitCallback = submitCallback;
    }

    /// <summary>
    /// Lazily opens a variation on the first recorded move. The panel keeps a reference to
    /// recordList, so later moves appended to that list show up in the panel.
    /// </summary>
    public void RecordMove(List<string[]> recordList)
    {
        if (CurrentVariation == null)
        {
            CurrentVariation = getNewVariation();
        }

        //Auto scroll - if user is scrolling out of vision manually, then disable auto scroll
        if (scroller.verticalNormalizedPosition < 0.01f)
        {
            // The scroller is treated as at the bottom when its normalized position is under 0.01,
            // and only then does it follow new moves.
            scrollDown();
        }

        CurrentVariation.RecordMove(recordList);
    }

    /// <summary>
    /// Reuses the first hidden panel, which keeps the name it got when it was created. A new panel
    /// is made only when every existing panel is active, and it is named after the count plus one:
    /// with three active panels the new one is "V-4". If the second panel is hidden instead, it is
    /// reused and is still called "V-2".
    /// </summary>
    private PuzzleVariationPanel getNewVariation()
    {
        PuzzleVariationPanel newVariation = null;
        int count = variationList.Count;
        int variationNumber = 1;
        for (int i = 0; i < count; i++)
        {
            if (!variationList[i].gameObject.activeSelf)
            {
                newVariation = variationList[i];
                break;
            }

            variationNumber++;
        }

        if (newVariation == null)
        {
            newVariation = PrefabHandler.Instance.getNewPrefab<PuzzleVariationPanel>(variationParent, true);

            // New panels take the left panel's width so the rows fill the list column.
            ViewUtils.SetWidth(newVariation.transform, leftPanel.sizeDelta.x);

            newVariation.VariationName = "V-" + variationNumber;
            variationList.Add(newVariation);
        }

        newVariation.gameObject.SetActive(true);
        // Moving the panel to the end puts it at the bottom of the displayed list, whether it is
        // new or reused.
        newVariation.transform.SetAsLastSibling();

        return newVariation;
    }

    /// <summary>
    /// Passing null stops every active panel; otherwise the given panel is skipped by Equals, so
    /// its own playback keeps running.
    /// </summary>
    public void StopAllOtherVariations(PuzzleVariationPanel exceptMe)
    {
        for (int i = 0, count = variationList.Count; i < count; i++)
        {
            PuzzleVariationPanel pvp = variationList[i];
            if (pvp.gameObject.activeSelf && !pvp.Equals(exceptMe))
            {
                pvp.OnStopClick();
            }
        }
    }

    /// <summary>
    /// Only active panels are touched; hidden reusable panels keep whatever button state they had.
    /// </summary>
    public void EnableButtonsOnPlay(bool isPlaying)
    {
        for (int i = 0, count = variationList.Count; i < count; i++)
        {
            PuzzleVariationPanel pvp = variationList[i];
            if (pvp.gameObject.activeSelf)
            {
                pvp.EnableButtonsOnPlay(isPlaying);
            }
        }
    }

    /// <summary>
    /// The callback receives all active, distinct variations, not just the current one; clearing
    /// the current variation then also refreshes the hint.
    /// </summary>
    public void SaveCurrentVariation()
    {
        if (onSaveCallback != null)
        {
            onSaveCallback(GetPuzzleVariations());
        }

        CurrentVariation = null;
    }

    /// <summary>
    /// Validates every active panel first. The first invalid one shows its message and aborts,
    /// without calling the callback or clearing the current variation.
    /// </summary>
    public void OnSubmitClick()
    {
        if (onSubmitCallback != null)
        {
            for (int i = 0, count = variationList.Count; i < count; i++)
            {
                PuzzleVariationPanel pvp = variationList[i];
                if (pvp.gameObject.activeSelf)
                {
                    string msg = pvp.CheckValidity(puzzleQuestion);
                    if (msg != string.Empty)
                    {
                        InformationPopup invalidMsgPopup = PrefabHandler.Instance.getSingleTonPrefabs<InformationPopup>(PopupLayer.Instance.Layer2, true);
                        invalidMsgPopup.SetMessage("Invalid '" + pvp.VariationName + "'", msg, "Okay");
                        invalidMsgPopup.showPopup(0f);
                        return;
                    }
                }
            }

            List<PuzzleVariation> puzzleVariations = GetPuzzleVariations();
            // In solver mode an empty result, for instance when every active panel has no moves,
            // is refused with a popup.
            if (isPuzzleSolver && puzzleVariations.Count == 0)
            {
                InformationPopup emptyMsgPopup = PrefabHandler.Instance.getSingleTonPrefabs<InformationPopup>(PopupLayer.Instance.Layer2, true);
                emptyMsgPopup.SetMessage("No Solutions", "Please provide solution for the puzzle", "Okay");
                emptyMsgPopup.showPopup(0f);
                return;
            }

            onSubmitCallback(puzzleVariations);
        }

        // Also reached when no submit callback is set, so the current variation is always released
        // on that path.
        CurrentVariation = null;
    }

    /// <summary>
    /// Collects active panels into PuzzleVariation records, skipping panels with empty move names
    /// or move names already seen. For example, V-1 "e4 e5", V-2 "e4 e5" and an empty V-3 give only
    /// V-1. Reading MoveNames saves any unsaved panel as a side effect.
    /// </summary>
    private List<PuzzleVariation> GetPuzzleVariations()
    {
        List<PuzzleVariation> puzzleVariations = new List<PuzzleVariation>();
        List<string> uniqueVariations = new List<string>();
        for (int i = 0, count = variationList.Count; i < count; i++)
        {
            PuzzleVariationPanel pvp = variationList[i];
            if (pvp.gameObject.activeSelf)
            {
                string moveNames = pvp.MoveNames;
                if (uniqueVariations.Contains(moveNames) || moveNames == null || moveNames.Length == 0)
                {
                    continue;
                }

                PuzzleVariation puzzleVariation = new PuzzleVariation();
                puzzleVariation.variationName = pvp.VariationName;
                puzzleVariation.moveNames = moveNames;
                puzzleVariation.moveNotations = pvp.MoveNotations;
                puzzleVariations.Add(puzzleVariation);
                uniqueVariations.Add(moveNames);
            }
        }

        return puzzleVariations;
    }

    /// <summary>
    /// Playback on every panel is stopped before each active panel removes itself; the panels stay
    /// in the list, hidden, for reuse.
    /// </summary>
    public void ClearAllVariations()
    {
        StopAllOtherVariations(null);
        for (int i = 0, count = variationList.Count; i < count; i++)
        {
            if (variationList[i].gameObject.activeSelf)
            {
                variationList[i].RemoveMe();
            }
        }
    }

    public bool HasAnyVariation
    {
        get
        {
            for (int i = 0, count = variationList.Count; i < count; i++)
            {
                if (variationList[i].gameObject.activeSelf)
                {
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// A panel counts as unsaved while its save button is visible, as defined by IsSaved.
    /// </summary>
    public bool HasAnyUnsavedVariation
    {
        get
        {
            for (int i = 0, count = variationList.Count; i < count; i++)
            {
                if (variationList[i].gameObject.activeSelf && !variationList[i].IsSaved)
                {
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Jumps to the bottom 0.1 s later through Scene0Controller's delayed call rather than
    /// immediately.
    /// </summary>
    private void scrollDown()
    {
        Scene0Controller.Instance.CallAfterDelay(0.1f, delegate { scroller.verticalNormalizedPosition = 0; });
    }
}
