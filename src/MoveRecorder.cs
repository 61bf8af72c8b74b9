/*
 * Records a line of moves made on the board and shows it as white and black notation columns. The
 * player can replay it, stop, delete the last move, close, or post it as a move suggestion. The
 * shared state is moveList, where each entry pairs a space-separated white record at index 0 with
 * a black record at index 1. Index 0 may hold "..." when the line opens on black, and index 1
 * stays null until black moves.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MoveRecorder : MonoBehaviour
{
    [SerializeField] private Text whiteNotationText;
    [SerializeField] private Text blackNotationText;
    [SerializeField] private Text postButtonText;

    [SerializeField] private Toggle playButton;

    [SerializeField] private Image playImage;
    [SerializeField] private Image pauseImage;

    [SerializeField] private GameObject stopButton;

    List<string[]> moveList;

    /// <summary>
    /// False until the first play starts Board playback, then true so that later plays resume
    /// instead of restarting; Stop clears it.
    /// </summary>
    bool isResume;

    void Start()
    {
        if (GameTableController.Instance.IsPuzzleView)
        {
            postButtonText.text = "Post Variation";
        }
    }

    /// <summary>
    /// Record replay moves for the move recorder.
    /// </summary>
    /// <param name="recordList">Move list.</param>
    public void RecordMove(List<string[]> recordList)
    {
        gameObject.SetActive(true);

        // Keeps the caller's list itself, not a copy, so the Clear and RemoveAt calls below change
        // the list that was passed in.
        moveList = recordList;

        List<List<string>> moveNameNotations = Utilities.GetMoveNameNotations(moveList);

        ViewUtils.SetWhiteAndBlackMoves(moveNameNotations[Utilities.MOVE_NOTATION_INDEX], whiteNotationText, blackNotationText);
    }

    /// <summary>
    /// Actually start the animation in Play mode.
    /// or
    /// Do pause and show move recorder call toggles.
    /// </summary>
    public void OnPlayClick(bool play)
    {
        playImage.gameObject.SetActive(!play);
        pauseImage.gameObject.SetActive(play);
        stopButton.SetActive(play);

        if (play)
        {
            if (isResume)
            {
                Board.Instance.ResumeMoveList();
            }
            else
            {
                // A fresh play empties both columns, and the callback then appends each played
                // white and black notation as the board animates.
                whiteNotationText.text = string.Empty;
                blackNotationText.text = string.Empty;

                List<List<string>> moveNameNotations = Utilities.GetMoveNameNotations(moveList);

                Board.Instance.PlayMoveList(moveNameNotations[Utilities.MOVE_NAME_INDEX], moveNameNotations[Utilities.MOVE_NOTATION_INDEX], (string whiteNotation, string blackNotation) =>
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

    public void OnStopClick()
    {
        isResume = false;
        playButton.isOn = false;

        OnPlayClick(false);

        // Names and notations are read before moveList is cleared, because the loop below still
        // needs the move names.
        List<List<string>> moveNameNotations = Utilities.GetMoveNameNotations(moveList);

        ViewUtils.SetWhiteAndBlackMoves(moveNameNotations[Utilities.MOVE_NOTATION_INDEX], whiteNotationText, blackNotationText);

        Board.Instance.StopMoveList();

        moveList.Clear();
        // The board is reset to an empty record and recording is turned on before the moves are
        // re-issued, so the position is rebuilt from the start.
        Board.Instance.setupBoard(new string[0]);
        Board.Instance.IsRecording = true;

        List<string> moveNames = moveNameNotations[Utilities.MOVE_NAME_INDEX];

        int count = moveNames.Count;
        for (int i = 0; i < count; i++)
        {
            // Moves are re-issued in order, and only the last one gets true as the third argument;
            // with 5 moves, only i = 4 passes true.
            Board.Instance.makeMovePawnRequest(moveNames[i], false, i == count - 1);
        }
    }

    public void OnDeleteClick()
    {
        OnStopClick();

        int index = moveList.Count;
        string[] lastItem = moveList[index - 1];
        string[] currentBoard = new string[0];

        // Black has moved in the last entry, so black's record is dropped. If white's slot holds
        // "..." the entry is now empty and is removed; otherwise the board goes back to white's
        // record.
        if (lastItem[1] != null)
        {
            lastItem[1] = null;

            if ("...".Equals(lastItem[0]))
            {
                moveList.RemoveAt(index - 1);
            }
            else
            {
                currentBoard = lastItem[0].Split(' ');
            }
        }
        else
        {
            // Only white has moved, so the board goes back to the previous entry's black record,
            // or to an empty board if this was the only entry, and the entry is removed. With
            // [[w1, b1], [w2, null]] the board returns to b1 and the list keeps [[w1, b1]].
            if (index > 1)
            {
                currentBoard = moveList[index - 2][1].Split(' ');
            }

            moveList.RemoveAt(index - 1);
        }

        setupBoard(currentBoard);
    }

    public void OnCloseClick()
    {
        if (this.gameObject.activeSelf)
        {
            // The play image is hidden only while playback runs, so playback is stopped before the
            // list is cleared.
            if (!playImage.gameObject.activeSelf)
            {
                OnStopClick();
            }
            moveList.Clear();
            setupBoard(new string[0]);
        }
    }

    void setupBoard(string[] newBoard)
    {
        Board.Instance.setupBoard(newBoard);
        // RecordMove activates the panel, so the empty-list check has to come after it to hide the
        // panel again.
        RecordMove(moveList);

        if (moveList.Count <= 0)
        {
            gameObject.SetActive(false);
        }
    }

    public void OnPostClick()
    {
        string moveNames = string.Empty;
        string moveNotations = string.Empty;
        int count = moveList.Count;
        string nextMove = string.Empty;
        // Each board string is split on spaces; field 7 goes into the move names and field 6 into
        // the notations.
        for (int i = 0; i < count; i++)
        {
            // A leading "..." in white's slot is skipped, and black's record in the last entry is
            // added only if black has moved; [[w1, b1], [w2, null]] yields three moves.
            if (i > 0 || !"...".Equals(moveList[0][0]))
            {
                nextMove = moveList[i][0];
                string[] moveParts = nextMove.Split(' ');

                moveNames += moveParts[GameConstants.MOVE_VALUE_INDEX] + " ";
                moveNotations += moveParts[GameConstants.MOVE_NOTATION_INDEX] + " ";
            }
            if (i < count - 1 || moveList[i][1] != null)
            {
                nextMove = moveList[i][1];
                string[] moveParts = nextMove.Split(' ');

                moveNames += moveParts[GameConstants.MOVE_VALUE_INDEX] + " ";
                moveNotations += moveParts[GameConstants.MOVE_NOTATION_INDEX] + " ";
            }
        }
        moveNames = moveNames.Substring(0, moveNames.Length - 1);
        moveNotations = moveNotations.Substring(0, moveNotations.Length - 1);

        bool isWhite = "w".Equals(Board.Instance.NextMoveColor);
        int moveCount = Board.Instance.MoveCount;

        GameTableController.Instance.SendMoveSuggestion(0, moveNames, moveNotations, moveCount, isWhite);
        OnCloseClick();
    }
}
