/*
 * Builds a puzzle description from four snap scrollers (side to play, result, move count,
 * difficulty), keeps a sentence in puzzleStatement in step with the choices, and on upload turns
 * the current board into a FEN record for the PostPuzzle message. SetData stores the message and
 * callback, then creates and lays out the scrollers. Each scroller callback writes its chosen text
 * into a field and rebuilds the sentence. OnUploadSolution reads those same fields and derives
 * castling rights from the board's back ranks. It then asks the board to validate the position,
 * and either fills postPuzzle and calls the callback or shows an error popup.
 */
using Messages;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class PuzzleCreator : MonoBehaviour
{
    [SerializeField]
    private Transform snapScrollerParent;
    [SerializeField]
    private Text puzzleStatement;

    private SnapScroller whomToPlay;
    private SnapScroller result;
    private SnapScroller moveNumber;
    private SnapScroller difficulty;

    /// <summary>
    /// Starts as "White", the first entry of the side scroller; the other texts stay empty until
    /// their scroller reports a choice.
    /// </summary>
    private string whomToPlayText = "White";
    private string resultText = string.Empty;
    private string moveNumberText = string.Empty;
    private string difficultyText = string.Empty;
    /// <summary>
    /// Entry i becomes moveCount i + 1 on upload; the last entry, "Unlimited", becomes 0 and is
    /// left out of the sentence.
    /// </summary>
    private readonly List<string> MOVE_COUNT_NAMES = new List<string>() { "1 Move", "2 Moves", "3 Moves", "4 Moves", "5 Moves", "6 Moves", "7 Moves", "8 Moves", "9 Moves", "10 Moves", "Unlimited" };

    public delegate void UploadSolutionCallback(string[] fen, bool amIWhite);

    private UploadSolutionCallback uploadSolutionCallback;
    PostPuzzle postPuzzle;

    /// <summary>
    /// Sizes the panel 20 units narrower than the bottom background, then places it on that
    /// background in landscape or just above GameConstants.BOTTOM_END otherwise.
    /// </summary>
    void Start()
    {
        Vector2 sizeData = transform.GetComponent<RectTransform>().sizeDelta;
        sizeData.x = GameTableController.Instance.BottomBG.sizeDelta.x - 20f;
        transform.GetComponent<RectTransform>().sizeDelta = sizeData;

        if (GlobalData.Instance.IsLandscape)
        {
            transform.localPosition = GameTableController.Instance.BottomBG.localPosition;
        }
        else
        {
            // Centring at half the panel height plus 10 above BOTTOM_END puts the panel's lower
            // edge 10 units above it.
            transform.localPosition = new Vector3(transform.localPosition.x, GameConstants.BOTTOM_END + (sizeData.y * 0.5f) + 10f);
        }
    }

    public void SetData(PostPuzzle postPuzzleMessage, UploadSolutionCallback callback)
    {
        postPuzzle = postPuzzleMessage;
        uploadSolutionCallback = callback;
        addDataPoints();
    }
    /// <summary>
    /// The result and difficulty options come from the stored ABFeatures message; OnUploadSolution
    /// later reads the same lists to turn the chosen text back into an index.
    /// </summary>
    private void addDataPoints()
    {
        whomToPlay = PrefabHandler.Instance.getNewPrefab<SnapScroller>(snapScrollerParent);
        result = PrefabHandler.Instance.getNewPrefab<SnapScroller>(snapScrollerParent);
        moveNumber = PrefabHandler.Instance.getNewPrefab<SnapScroller>(snapScrollerParent);
        difficulty = PrefabHandler.Instance.getNewPrefab<SnapScroller>(snapScrollerParent);

        Messages.ABFeatures features = GlobalData.Instance.GetStoredSocketMessage<Messages.ABFeatures>();

        // The board flips only when the choice differs from the current side, so flipping happens
        // once per real change.
        whomToPlay.SetData(new List<string>() { "White", "Black" }, (string selectedItem, int selectedIndex) =>
        {
            if (!whomToPlayText.Equals(selectedItem))
            {
                GameTableController.Instance.OnFlipBoardClick();
            }
            whomToPlayText = selectedItem;
            createDisplayText();
        });

        result.SetData(features.puzzleResult, (string selectedItem, int selectedIndex) =>
        {
            resultText = selectedItem;
            createDisplayText();
        });
        
        moveNumber.SetData(MOVE_COUNT_NAMES, (string selectedItem, int selectedIndex) =>
        {
            moveNumberText = selectedItem;
            createDisplayText();
        });
        
        difficulty.SetData(features.puzzleDifficultyLevel, (string selectedItem, int selectedIndex) =>
        {
            difficultyText = selectedItem;
            createDisplayText();
        });

        // Five equal gaps share the leftover width: one at each edge and three between scrollers.
        // Example: panel 1000 wide, widths summing to 600, gap = 400 / 5 = 80, so the first
        // scroller's centre is -500 + 80 + w / 2.
        float whomToPlayWidth = whomToPlay.MaxWidth;
        float resultWidth = result.MaxWidth;
        float moveWidth = moveNumber.MaxWidth;
        float difficultyWidth = difficulty.MaxWidth;
        float maxWidth = whomToPlayWidth + resultWidth + moveWidth + difficultyWidth;

        float popupWidth = transform.GetComponent<RectTransform>().sizeDelta.x;
        float gap = (popupWidth - maxWidth) / 5f;
        float startPosition = -popupWidth * 0.5f + gap;

        ViewUtils.SetXPos(whomToPlay.transform, startPosition + (whomToPlayWidth * 0.5f));
        startPosition += whomToPlayWidth + gap;
        ViewUtils.SetXPos(result.transform, startPosition + (resultWidth * 0.5f));
        startPosition += resultWidth + gap;
        ViewUtils.SetXPos(moveNumber.transform, startPosition + (moveWidth * 0.5f));
        startPosition += moveWidth + gap;
        ViewUtils.SetXPos(difficulty.transform, startPosition + (difficultyWidth * 0.5f));
    }

    void createDisplayText()
    {
        // With "2 Moves" chosen, " in 2 Moves" is added; with "Unlimited" that clause is dropped.
        puzzleStatement.text = whomToPlayText + " to Play and " + resultText;
        if (!MOVE_COUNT_NAMES[MOVE_COUNT_NAMES.Count - 1].Equals(moveNumberText))
        {
            puzzleStatement.text += " in " + moveNumberText;
        }
        puzzleStatement.text += " with " + difficultyText + " Difficulty.";
    }

    public void OnUploadSolution()
    {
        bool amIWhite = whomToPlayText.Equals("White");
        string fenStr = Board.Instance.GetCurrentBoardSetup();

        string castlingString = string.Empty;
        // FEN lists ranks from 8 down to 1, so ranks[7] is White's back rank and ranks[0] is
        // Black's.
        string[] ranks = fenStr.Split('/');

        castlingString += getCastlingString(ranks[7], "K", "Q", "R");
        castlingString += getCastlingString(ranks[0], "k", "q", "r");

        // FEN writes an empty castling field as "-".
        if (castlingString.Length == 0)
        {
            castlingString = "-";
        }

        // Starts from the INITIAL_BOARD fields and replaces only the board, side to move and
        // castling; the remaining fields keep their initial values.
        string[] fen = GameConstants.INITIAL_BOARD.Split(' ');
        fen[GameConstants.BOARD_SETUP_INDEX] = fenStr;
        fen[GameConstants.MOVE_COLOR_INDEX] = amIWhite ? "w" : "b";
        fen[GameConstants.CASTLING_INDEX] = castlingString;

        string error = Board.Instance.GetPuzzleError(fen);

        if (error.Length == 0)
        {
            if (uploadSolutionCallback != null)
            {
                // Joins the board field with fields 1 to 5 into one six-field string.
                string updatedFenString = fen[GameConstants.BOARD_SETUP_INDEX];
                for (int i = 1; i < 6; i++)
                {
                    updatedFenString += " " + fen[i];
                }

                Messages.ABFeatures features = GlobalData.Instance.GetStoredSocketMessage<Messages.ABFeatures>();

                int index = MOVE_COUNT_NAMES.IndexOf(moveNumberText);

                postPuzzle.puzzle.isWhiteToPlay = amIWhite;
                // IndexOf + 1 gives 1-based codes; text not found in the list, such as an empty
                // one, gives 0.
                postPuzzle.puzzle.difficulty = features.puzzleDifficultyLevel.IndexOf(difficultyText) + 1;
                postPuzzle.puzzle.result = features.puzzleResult.IndexOf(resultText) + 1;
                postPuzzle.puzzle.fen = updatedFenString;
                // Example: "3 Moves" is at index 2 and gives 3; "Unlimited" is at index 10 and
                // gives 0.
                postPuzzle.puzzle.moveCount = (index == MOVE_COUNT_NAMES.Count - 1) ? 0 : index + 1;
                uploadSolutionCallback(fen, amIWhite);
            }
        }
        else
        {
            InformationPopup errorPopup = PrefabHandler.Instance.getSingleTonPrefabs<InformationPopup>(PopupLayer.Instance.Layer1);
            errorPopup.SetMessage("Improper Puzzle", error, "Okay");
            errorPopup.SetCallback(errorPopup.hidePopup, null);
            errorPopup.showPopup();
        }
    }

    /// <summary>
    /// Walks a FEN rank counting files: a letter is one piece on one file, and a digit adds that
    /// many empty files. Example "R3K2R": R makes the count 1, '3' makes it 4, and K at count 4
    /// (the e-file) marks the king as home. The last character 'R' then adds "K" and the first 'R'
    /// adds "Q", giving "KQ".
    /// </summary>
    private string getCastlingString(string row, string king, string queen, string rook)
    {
        string value = string.Empty;
        // A one-character rank such as "8" is skipped.
        if (row.Length > 1)
        {
            int length = row.Length;

            bool kingOnStartSquare = false;
            int tileCount = 0;
            for (int i = 0; i < length; i++)
            {
                if (System.Text.RegularExpressions.Regex.IsMatch(row[i] + string.Empty, "[a-zA-Z]"))
                {
                    if (tileCount == 4 && king.Equals(row[i] + string.Empty))
                    {
                        kingOnStartSquare = true;
                        // The count is no longer needed once the king is found; only the rank's
                        // end characters are checked after this.
                        break;
                    }
                    tileCount++;
                }
                else
                {
                    tileCount += int.Parse(row[i] + string.Empty);
                }
            }
            if (kingOnStartSquare)
            {
                if (rook.Equals(row[row.Length - 1] + string.Empty))
                {
                    value += king;
                }
                if (rook.Equals(row[0] + string.Empty))
                {
                    value += queen;
                }
            }
        }
        return value;
    }
}
