/*
 * One clickable notation entry in the move strip. It keeps the full position string it was built
 * from, so a click can set the board to that position. It draws itself bold when selected and
 * faded when not.
 */
using UnityEngine;
using UnityEngine.UI;

public class NotationText : MonoBehaviour
{
    [SerializeField]
    private Text textView;
    private string fenString = string.Empty;
    private string prefix = string.Empty;

    /// <summary>
    /// Field 6 of the split string is shown, so fen must have at least 7 space-separated fields or
    /// indexing throws.
    /// </summary>
    public void SetData(string fen, string prefix)
    {
        fenString = fen;
        this.prefix = prefix;
        string[] fenArr = fenString.Split(' ');
        // The optional prefix, such as "3.", is put before the chosen field.
        textView.text = this.prefix + fenArr[GameConstants.MOVE_NOTATION_INDEX];
        gameObject.SetActive(true);
        transform.SetAsLastSibling();
        // Sizes the text to its preferred width, so entries of different lengths sit side by side
        // in the strip.
        textView.rectTransform.sizeDelta = new Vector2(textView.preferredWidth, textView.preferredHeight);
    }

    public string FEN
    {
        get
        {
            return fenString;
        }
    }

    public string Prefix
    {
        get 
        { 
            return prefix;
        }
    }

    public void OnNotationClick()
    {
        // In analysis mode the recorded moves are cleared before the board is set to this entry's
        // position. The selection is updated even when there is no Board.
        if (Board.Instance != null)
        {
            if (Board.Instance.IsAnalysis)
            {
                Board.Instance.ClearRecordList();
            }
            Board.Instance.setupBoard(fenString.Split(' '));
        }
        MovesNotation.Instance.ClearAllNotationSelection();
        ShowSelection();
    }

    public void ShowSelection()
    {
        textView.font = CommonSprites.Instance.BoldFont;
        ViewUtils.SetAlpha(textView, 1f);
        // Board moves are enabled only when this entry is the last child, i.e. the newest move.
        // Selecting an earlier entry locks the board.
        bool isLastText = transform.GetSiblingIndex() == transform.parent.childCount - 1;
        Board.Instance.EnableBoardAccess = isLastText;
    }

    public void ClearSelection()
    {
        textView.font = CommonSprites.Instance.RegularFont;
        ViewUtils.SetAlpha(textView, 0.6f);
    }
}
