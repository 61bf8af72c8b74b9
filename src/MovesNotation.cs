/*
 * Keeps a horizontal strip of move notations as a scene singleton. Each appended move reuses a
 * hidden text view or clones one, marks it selected, and scrolls the strip to its right end.
 * Clearing hides the texts for reuse, and selection is reset on all texts before a new one is
 * selected.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using CommonLib;

public class MovesNotation : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so Instance is null once the strip is destroyed.
    /// </summary>
    private static MovesNotation instance;
    [SerializeField]
    private NotationText notationText;
    [SerializeField]
    private ScrollRect scroller;
    private List<NotationText> normalTextList = new List<NotationText>();
    private const int TEXT_GAP = 10;

    private void Awake()
    {
        instance = this;
        notationText.gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        instance = null;
    }

    public static MovesNotation Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// Only the last entry of moveList becomes a new text. The list must be non-empty, or index
    /// moveCount - 1 throws.
    /// </summary>
    public void AppendMove(List<string[]> moveList)
    {
        int moveCount = moveList.Count;
        string prefix = string.Empty;
        string fen = string.Empty;
        string[] lastMove = moveList[moveCount - 1];
        // A non-empty second field is shown with no prefix. Otherwise the first field is shown,
        // prefixed with the entry count. Example: 3 entries whose last has an empty second field
        // gives "3.".
        if (lastMove[1] != null && lastMove[1].Length > 0)
        {
            fen = lastMove[1];
        }
        else
        {
            fen = lastMove[0];
            prefix = moveCount + ".";
        }

        ClearAllNotationSelection();
        NotationText nextText = getNextText();
        nextText.SetData(fen, prefix);
        nextText.ShowSelection();
        scrollToEnd();
    }

    public void SelectLastNotation()
    {
        ClearAllNotationSelection();
        // Entries are reused in list order, so the last active one is the latest move; inactive
        // entries after it are left over from before a clear.
        NotationText lastText = normalTextList.FindLast(text => text.gameObject.activeSelf);
        if (lastText != null)
            lastText.ShowSelection();

        scrollToEnd();
    }

    /// <summary>
    /// A horizontalNormalizedPosition of 1 is the right end, where the newest text sits. It is set
    /// after a 0.1 second delay.
    /// </summary>
    private void scrollToEnd()
    {
        Scene0Controller.Instance.CallAfterDelay(0.1f, delegate { scroller.horizontalNormalizedPosition = 1f; });
    }

    public void ClearAllMoves()
    {
        int textCount = normalTextList.Count;
        for (int i = 0; i < textCount; i++)
        {
            normalTextList[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// On the first call the template itself becomes the first pooled text. Later calls reuse the
    /// first hidden text or clone the template under its parent.
    /// </summary>
    private NotationText getNextText()
    {
        NotationText nextText = null;
        if (normalTextList.Count == 0)
        {
            normalTextList.Add(notationText);
            nextText = notationText;
        }
        else
        {
            int listCount = normalTextList.Count;
            for (int i = 0; i < listCount; i++)
            {
                if (normalTextList[i].gameObject.activeSelf == false)
                {
                    nextText = normalTextList[i];
                    break;
                }
            }

            if (nextText == null)
            {
                nextText = Instantiate<NotationText>(notationText);
                nextText.transform.SetParent(notationText.transform.parent, false);
                normalTextList.Add(nextText);
            }
        }

        nextText.gameObject.SetActive(true);
        return nextText;
    }

    public void ClearAllNotationSelection()
    {
        int textLength = normalTextList.Count;
        for (int i = 0; i < textLength; i++)
        {
            normalTextList[i].ClearSelection();
        }
    }
}
