/*
 * Represents one recorded line of moves. It renders the white and black notation text and switches
 * between an editable state, with the save button shown, and a saved, greyed-out state. Saving
 * flattens the move rows into space-separated move names and notations, which PuzzleSolver reads
 * through MoveNames and MoveNotations; IsSaved depends only on whether the save button is visible.
 * Playback, editing and deletion drive the shared Board instance. The panel tells PuzzleSolver
 * when it becomes current or is removed, so the hints and the other panels stay in sync.
 */
using System.Collections.Generic;
using CommonLib;
using Messages;
using UnityEngine;
using UnityEngine.UI;

public class PuzzleVariationPanel : MonoBehaviour
{
    [SerializeField] private RectTransform myDimension;

    [SerializeField] private Text whiteNotationText;

    [SerializeField] private Text blackNotationText;

    [SerializeField] private Toggle playButton;

    [SerializeField] private Image playImage;

    [SerializeField] private Image pauseImage;

    [SerializeField] private Button saveButton;

    [SerializeField] private Button editButton;

    [SerializeField] private Button deleteMoveButton;

    [SerializeField] private Button deleteVariationButton;

    [SerializeField] private Text variationName;

    [SerializeField] private Image greyout;

    /// <summary>
    /// Each row is a two-slot array: [0] is white's ply and [1] is black's ply, null until played;
    /// "..." in [0] marks a row whose white slot is empty. Each ply string is space-separated, with
    /// the value and notation at the GameConstants indices.
    /// </summary>
    private List<string[]> moveList;

    /// <summary>
    /// Filled by OnSaveClick or SetData; these are the strings handed to PuzzleSolver.
    /// </summary>
    private string moveNameList = string.Empty;

    private string moveNotationList = string.Empty;

    /// <summary>
    /// The board's material value captured at save; CheckValidity compares its sign with the
    /// expected winner.
    /// </summary>
    private int materialValue;

    /// <summary>
    /// True once playback has started, so the next play resumes instead of restarting; OnStopClick
    /// clears it.
    /// </summary>
    private bool isResume;

    private Vector2 mySize = new Vector2();

    /// <summary>
    /// Added to the white notation text's preferred height to give the panel height.
    /// </summary>
    private const int BASE_HEIGHT = 105;

    private CommonUtils.GenericCallback variationRemoveCallback;

    // Use this for initialization
    private void Start()
    {
        // Captures the designed size; resizePanel does nothing until this has set a positive
        // width.
        mySize = myDimension.sizeDelta;
        resizePanel();
    }

    public void SetVariationRemoveCallback(CommonUtils.GenericCallback removeCallback)
    {
        variationRemoveCallback = removeCallback;
    }

    /// <summary>
    /// Keeps the given list by reference rather than copying it, makes this panel current and
    /// editable, and redraws the notation.
    /// </summary>
    public void RecordMove(List<string[]> recordList)
    {
        gameObject.SetActive(true);
        makeItEditable(false);

        moveList = recordList;
        List<List<string>> moveNameNotations = Utilities.GetMoveNameNotations(moveList);
        ViewUtils.SetWhiteAndBlackMoves(moveNameNotations[Utilities.MOVE_NOTATION_INDEX], whiteNotationText, blackNotationText);
        resizePanel();
    }

    /// <summary>
    /// Restores a saved variation by replaying its move names on the board, then saves it straight
    /// away to lock it. When canEdit is false, all edit controls are also hidden.
    /// </summary>
    public void SetData(PuzzleVariation puzzleVariation, bool canEdit)
    {
        gameObject.SetActive(true);
        makeItEditable(false);

        moveNameList = puzzleVariation.moveNames;
        moveNotationList = puzzleVariation.moveNotations;

        // Move names are split on single spaces, matching how OnSaveClick joins them.
        List<string> moveNames = new List<string>(puzzleVariation.moveNames.Split(' '));
        resetMoveNotations(moveNames);
        resizePanel();

        OnSaveClick();  //making it Non-Editable

        //DONT Move this line and break-down any line before this. Dont call anything except MakeItNonEditable!
        if (!canEdit)
        {
            editButton.gameObject.SetActive(false);
            saveButton.gameObject.SetActive(false);
            deleteMoveButton.gameObject.SetActive(false);
            deleteVariationButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Grows only when there is more than one row; for example, a preferred text height of 60 gives
    /// a height of 105 + 60 = 165.
    /// </summary>
    private void resizePanel()
    {
        if (moveList.Count > 1 && mySize.x > 0)
        {
            mySize.y = BASE_HEIGHT + whiteNotationText.preferredHeight;
            myDimension.sizeDelta = mySize;
        }
    }

    //when clicking on pencil icon (so that user can edit whole list of moves)
    public void OnEditClick()
    {
        // Any current variation, including this one, triggers the prompt. Choosing "Save" saves
        // the current variation before this panel becomes editable.
        if (PuzzleSolver.Instance.CurrentVariation != null)
        {
            string title = "Unsaved Variation";
            string message = "Variation '<0>' is not saved.\nPlease save it before editing Variation '<1>'.".
                Replace("<0>", PuzzleSolver.Instance.CurrentVariation.VariationName);
            message = message.Replace("<1>", variationName.text);
            ConfirmationPopup confirmationPopup = PrefabHandler.Instance.getSingleTonPrefabs<ConfirmationPopup>(PopupLayer.Instance.Layer1, true);
            confirmationPopup.SetMessage(title, message);
            confirmationPopup.SetYesNoButtonText("Save", "Go Back", 40);
            confirmationPopup.SetCallback(
                delegate
                {
                    PuzzleSolver.Instance.CurrentVariation.OnSaveClick();
                    makeItEditable(true);
                    confirmationPopup.hidePopup();
                },
                confirmationPopup.hidePopup);
            confirmationPopup.showPopup(0f);
        }
        else
        {
            makeItEditable(true);
        }
    }

    /// <summary>
    /// Makes this panel current. When reached from the edit button, the board also records into
    /// this panel's list and playback is stopped; since this panel is then current, OnStopClick
    /// replays its moves on the board.
    /// </summary>
    private void makeItEditable(bool fromEditClick)
    {
        greyout.gameObject.SetActive(false);
        deleteMoveButton.enabled = true;
        saveButton.gameObject.SetActive(true);
        editButton.gameObject.SetActive(false);

        PuzzleSolver.Instance.CurrentVariation = this;
        if (fromEditClick)
        {
            Board.Instance.SetRecordList(moveList);
            OnStopClick();
        }
    }

    public void MakeItNonEditable()
    {
        greyout.gameObject.SetActive(true);
        deleteMoveButton.enabled = false;
        saveButton.gameObject.SetActive(false);
        editButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// The first play stops other panels, disables the buttons, clears the text and plays the whole
    /// list, appending each ply's notation as it is played. Later plays resume, and an untoggle
    /// pauses.
    /// </summary>
    public void OnPlayClick(bool play)
    {
        playImage.gameObject.SetActive(!play);
        pauseImage.gameObject.SetActive(play);
        if (play)
        {
            if (isResume)
            {
                Board.Instance.ResumeMoveList();
            }
            else
            {
                PuzzleSolver.Instance.StopAllOtherVariations(this);
                PuzzleSolver.Instance.EnableButtonsOnPlay(true);
                whiteNotationText.text = string.Empty;
                blackNotationText.text = string.Empty;
                List<List<string>> moveNameNotations = Utilities.GetMoveNameNotations(moveList);
                Board.Instance.PlayMoveList(moveNameNotations[Utilities.MOVE_NAME_INDEX], moveNameNotations[Utilities.MOVE_NOTATION_INDEX],
                    delegate(string whiteNotation, string blackNotation)
                    {
                        whiteNotationText.text += whiteNotation;
                        blackNotationText.text += blackNotation;
                    });
                isResume = true;
            }
        }
        else
        {
            Board.Instance.PauseMoveList();
        }
    }

    /// <summary>
    /// Resets the play toggle and icons, restores the full notation and stops the board. If this
    /// panel is current, the board is rebuilt by replaying its move names so editing continues from
    /// the last move.
    /// </summary>
    public void OnStopClick()
    {
        PuzzleSolver.Instance.EnableButtonsOnPlay(false);
        isResume = false;
        playButton.isOn = false;
        playImage.gameObject.SetActive(true);
        pauseImage.gameObject.SetActive(false);
        List<List<string>> moveNameNotations = Utilities.GetMoveNameNotations(moveList);
        ViewUtils.SetWhiteAndBlackMoves(moveNameNotations[Utilities.MOVE_NOTATION_INDEX], whiteNotationText, blackNotationText);
        Board.Instance.StopMoveList();

        if (Equals(PuzzleSolver.Instance.CurrentVariation))
        {
            resetMoveNotations(moveNameNotations[Utilities.MOVE_NAME_INDEX]);
        }
    }

    /// <summary>
    /// Resets all records in the board for making moves in the list
    /// </summary>
    private void resetMoveNotations(List<string> moveNames)
    {
        // The board is reset to an empty setup with recording on before the names are replayed.
        if (moveList != null)
        {
            moveList.Clear();
        }

        Board.Instance.ClearRecordList();
        Board.Instance.setupBoard(new string[0]);
        Board.Instance.IsRecording = true;
        int count = moveNames.Count;
        for (int i = 0; i < count; i++)
        {
            // The last argument is true only for the final move of the replay.
            Board.Instance.makeMovePawnRequest(moveNames[i], false, i == count - 1);
        }
    }

    /// <summary>
    /// Play and pause stay usable; only save, edit and delete-move are switched.
    /// </summary>
    public void EnableButtonsOnPlay(bool isPlaying)
    {
        saveButton.enabled = !isPlaying;
        editButton.enabled = !isPlaying;
        deleteMoveButton.enabled = !isPlaying;
    }

    //while playing/editing, clicking on delete icon
    public void OnDeleteClick()
    {
        // Removes the last ply. If the last row has a black ply, that ply is cleared; a row that
        // then holds only "..." is dropped, otherwise the board is set from the white ply's split
        // string. If the last row has no black ply, the row is dropped and the board is set from
        // the previous row's black ply, or left empty when it was the only row.
        int count = moveList.Count;
        var moves = moveList[count - 1];
        string[] newBoard = new string[0];
        if (moves[1] != null) //adding the access to the moves before if last move is of black
        {
            moves[1] = null;

            if ("...".Equals(moves[0])) // fresh null entry, so remove the whole key/index in dictionary
            {
                moveList.RemoveAt(count - 1);
            }
            else //move from the ... key to the new key
            {
                newBoard = moves[0].Split(' '); //move value goes to the new key, hence split it
            }
        }
        else
        {
            if (count > 1)
            {
                newBoard = moveList[count - 2][1].Split(' ');
            }

            moveList.RemoveAt(count - 1);
        }

        SetupBoardToCurrentMoves(newBoard);
    }

    /// <summary>
    /// Stops playback on all panels before asking to confirm the deletion.
    /// </summary>
    public void OnRemoveClick()
    {
        PuzzleSolver.Instance.StopAllOtherVariations(null);
        string title = "Delete '<0>'".Replace("<0>", variationName.text);
        string message = "Are you sure you want to delete the variation '<0>'?\nYou cannot retrieve it.".
            Replace("<0>", variationName.text);
        ConfirmationPopup confirmationPopup = PrefabHandler.Instance.getSingleTonPrefabs<ConfirmationPopup>(PopupLayer.Instance.Layer1, true);
        confirmationPopup.SetMessage(title, message);
        confirmationPopup.SetCallback(
            delegate
            {
                RemoveMe();
                confirmationPopup.hidePopup();
            },
            confirmationPopup.hidePopup);
        confirmationPopup.showPopup(0f);
    }

    /// <summary>
    /// Re-records the same list to refresh the text and size; once no rows remain, the whole
    /// variation is removed.
    /// </summary>
    public void SetupBoardToCurrentMoves(string[] newBoard)
    {
        Board.Instance.setupBoard(newBoard);
        RecordMove(moveList);
        if (moveList.Count <= 0) //removing variation itself
        {
            RemoveMe();
        }
    }

    /// <summary>
    /// If this panel is current, its moves and the board are cleared and the current variation is
    /// released. The panel is then hidden but stays in PuzzleSolver's list for reuse.
    /// </summary>
    public void RemoveMe()
    {
        if (Equals(PuzzleSolver.Instance.CurrentVariation))
        {
            moveList.Clear();
            clearBoard();
            PuzzleSolver.Instance.CurrentVariation = null;
        }
        gameObject.SetActive(false);

        if (variationRemoveCallback != null)
        {
            variationRemoveCallback();
        }
        PuzzleSolver.Instance.CheckForVariationMessage();
    }

    /// <summary>
    /// Flattens the rows into names and notations, skipping a leading "..." white slot and a
    /// trailing empty black slot. For example, rows ["...", b1], [w2, null] produce "b1 w2". The
    /// trailing space is trimmed, moveList is replaced by a new list holding the same rows, and the
    /// board is emptied before PuzzleSolver is told to save.
    /// </summary>
    public void OnSaveClick()
    {
        materialValue = Board.Instance.GetMaterialValue();
        moveNameList = string.Empty;
        moveNotationList = string.Empty;
        int moveListCount = moveList.Count;
        string moveValue = string.Empty;
        for (int i = 0; i < moveListCount; i++)
        {
            if (i > 0 || !"...".Equals(moveList[0][0]))
            {
                moveValue = moveList[i][0];
                moveNameList += moveValue.Split(' ')[GameConstants.MOVE_VALUE_INDEX] + " ";
                moveNotationList += moveValue.Split(' ')[GameConstants.MOVE_NOTATION_INDEX] + " ";
            }

            if (i < moveListCount - 1 || moveList[i][1] != null)
            {
                moveValue = moveList[i][1];
                moveNameList += moveValue.Split(' ')[GameConstants.MOVE_VALUE_INDEX] + " ";
                moveNotationList += moveValue.Split(' ')[GameConstants.MOVE_NOTATION_INDEX] + " ";
            }
        }

        moveNameList = moveNameList.Substring(0, moveNameList.Length - 1);
        moveNotationList = moveNotationList.Substring(0, moveNotationList.Length - 1);
        moveList = new List<string[]>(moveList);
        Board.Instance.ClearRecordList();
        MakeItNonEditable();

        Board.Instance.setupBoard(new string[0]);

        PuzzleSolver.Instance.SaveCurrentVariation();
    }

    /// <summary>
    /// Returns an empty string when valid, otherwise the first failing rule. The row count must not
    /// exceed the puzzle's move count when that is positive. The last ply must belong to the
    /// expected side: for results under 4 this is the side to move, otherwise the opponent. Result
    /// 2 requires a "#" in the last notation, result 3 skips the remaining checks, and other
    /// results check the sign of the material value unless the line ends in "#".
    /// </summary>
    public string CheckValidity(Puzzle puzzle)
    {
        if (puzzle.moveCount > 0 && puzzle.moveCount < moveList.Count)
        {
            return "A solution should not contain more than <0>".Replace("<0>", puzzle.moveCount +
                                                                                (puzzle.moveCount > 1 ? " moves." : " move."));
        }

        var lastMove = moveList[moveList.Count - 1];
        string[] lastPly;
        if (puzzle.result < 4) //only white WIN or black WIN or DRAW
        {
            //being here, last should be white's move if white to play
            if ((puzzle.isWhiteToPlay && lastMove[1] == null) ||
                (!puzzle.isWhiteToPlay && lastMove[1] != null))
            {
                lastPly = puzzle.isWhiteToPlay ? lastMove[0].Split(' ') : lastMove[1].Split(' ');
            }
            else
            {
                return "A solution should end with <0>'s move.".Replace("<0>", puzzle.isWhiteToPlay ? "White" : "Black");
            }
        }
        else
        {
            //being here, last should be black's move if white to play
            if ((puzzle.isWhiteToPlay && lastMove[1] != null) ||
                (!puzzle.isWhiteToPlay && lastMove[1] == null))
            {
                lastPly = puzzle.isWhiteToPlay ? lastMove[1].Split(' ') : lastMove[0].Split(' ');
            }
            else
            {
                return "A solution should end with <0>'s move.".Replace("<0>", puzzle.isWhiteToPlay ? "Black" : "White");
            }
        }

        if (puzzle.result == 2)
        {
            if (!lastPly[GameConstants.MOVE_NOTATION_INDEX].Contains("#")) //should be a checkmate
            {
                return "A solution should end with Checkmate";
            }
        }
        else if (puzzle.result != 3) //dont do validation for draw
        {
            // An unsaved panel has no stored value yet, so the current board position is measured
            // instead.
            if (!IsSaved)
            {
                materialValue = Board.Instance.GetMaterialValue();
            }

            if (!lastPly[GameConstants.MOVE_NOTATION_INDEX].Contains("#")) //dont check 'WinLoose score' when checkmate
            {
                if (puzzle.result == 1) //white WIN
                {
                    if ((puzzle.isWhiteToPlay && materialValue < 0) ||
                        (!puzzle.isWhiteToPlay && materialValue > 0))
                    {
                        return "A solution should end with a WINNING position for <0>".Replace("<0>", puzzle.isWhiteToPlay ? "White" : "Black");
                    }
                }
                else //black WIN
                {
                    if ((puzzle.isWhiteToPlay && materialValue > 0) ||
                        (!puzzle.isWhiteToPlay && materialValue < 0))
                    {
                        return "A solution should end with a LOSING position for <0>".Replace("<0>", puzzle.isWhiteToPlay ? "White" : "Black");
                    }
                }
            }
        }

        return string.Empty;
    }

    public string VariationName
    {
        get
        {
            return variationName.text;
        }
        set
        {
            variationName.text = value;
        }
    }

    /// <summary>
    /// Reading this saves an unsaved panel first, which also resets the board and triggers
    /// PuzzleSolver's save.
    /// </summary>
    public string MoveNames
    {
        get
        {
            if (!IsSaved)
            {
                OnSaveClick();
            }
            return moveNameList;
        }
    }

    public string MoveNotations
    {
        get
        {
            return moveNotationList;
        }
    }

    /// <summary>
    /// Derived only from the save button's visibility, so anything that shows or hides that button
    /// changes this value.
    /// </summary>
    public bool IsSaved
    {
        get
        {
            return !saveButton.gameObject.activeSelf;
        }
    }

    /// <summary>
    /// Empties the board, then re-records the now empty list so the text and size are refreshed.
    /// </summary>
    private void clearBoard()
    {
        Board.Instance.setupBoard(new string[0]);
        RecordMove(moveList);
    }
}
