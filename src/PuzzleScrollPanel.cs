/*
 * A scrollable list of PuzzleLinkPrefab views for one tab, pooling the views and filtering them by
 * institution: a positive institutionId is an academy puzzle and 0 is a global one. SetPuzzlesList
 * refills the whole list, SetPuzzleLink and RemovePuzzle handle single links, and the Show methods
 * change the filter. appearanceChangeEffect shows or hides views with animation. Other methods
 * read a view's activeSelf as its visibility, and the empty message shows whenever no view is
 * active.
 */
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine;
using Messages;

public class PuzzleScrollPanel : MonoBehaviour
{
    [SerializeField]
    private GameObject listHolder;
    [SerializeField]
    private Text emptyMessage;

    /// <summary>
    /// A pool of views: hidden ones stay here, and a hidden view may still hold a puzzle that is
    /// only filtered out.
    /// </summary>
    private List<PuzzleLinkPrefab> puzzleList = new List<PuzzleLinkPrefab>();

    /// <summary>
    /// Both filters start on, so every puzzle shows until the switch changes them.
    /// </summary>
    private bool showAcademyPuzzles = true;
    private bool showGlobalPuzzles = true;
    private MessageDataConstants.PuzzleListType puzzleListType = MessageDataConstants.PuzzleListType.MyPuzzles;

    public void SetPanelType(MessageDataConstants.PuzzleListType puzzleListType)
    {
        this.puzzleListType = puzzleListType;
        switch (this.puzzleListType)
        {
            case Messages.MessageDataConstants.PuzzleListType.MyPuzzles:
                emptyMessage.text = "You did not pick or start any puzzle.\nTry posting a puzzle of your own.";
                break;
            case Messages.MessageDataConstants.PuzzleListType.PuzzleRequests:
                emptyMessage.text = "No puzzle requests.\nTry posting a puzzle of your own.";
                break;
        }
    }

    /// <summary>
    /// Hides every view, then fills by position, reusing views before creating new ones. Completed
    /// puzzles are skipped. Example: 3 active links and 1 existing view reuse view 0 and create two
    /// new views.
    /// </summary>
    public void SetPuzzlesList(List<PuzzleLink> puzzleDataList)
    {
        int puzzlesCount = puzzleDataList.Count;
        int currentCount = puzzleList.Count;

        for (int i = 0; i < currentCount; i++)
        {
            puzzleList[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < puzzlesCount; i++)
        {
            MessageDataConstants.PuzzleStatus status = (MessageDataConstants.PuzzleStatus)puzzleDataList[i].status;
            if (status != MessageDataConstants.PuzzleStatus.Completed)
            {
                PuzzleLink puzzleData = puzzleDataList[i];

                bool showThisPuzzle = (showGlobalPuzzles && puzzleData.puzzle.institutionId == 0) || (showAcademyPuzzles && puzzleData.puzzle.institutionId > 0);

                if (i >= currentCount)
                {
                    PuzzleLinkPrefab puzzleView = PrefabHandler.Instance.getNewPrefab<PuzzleLinkPrefab>(listHolder.transform, showThisPuzzle);
                    puzzleView.SetPuzzleLink(puzzleData);
                    puzzleList.Add(puzzleView);
                }
                else
                {
                    puzzleList[i].SetPuzzleLink(puzzleData);
                    puzzleList[i].gameObject.SetActive(showThisPuzzle);
                }
            }
        }
        displayEmptyMessage();
    }

    /// <summary>
    /// Tries three steps in order: update the view already showing this puzzle, reuse a hidden
    /// view, or create a new one.
    /// </summary>
    public void SetPuzzleLink(PuzzleLink puzzleLink)
    {
        PuzzleLinkPrefab view;
        bool showThisPuzzle = (showGlobalPuzzles && puzzleLink.puzzle.institutionId == 0) || (showAcademyPuzzles && puzzleLink.puzzle.institutionId > 0);
        int pCount = puzzleList.Count;
        for (int i = 0; i < pCount; i++)
        {
            view = puzzleList[i];
            // Updates a view that already shows this puzzle, visible or hidden by the filter.
            if ((view.gameObject.activeSelf || !showThisPuzzle) && view.PuzzleID == puzzleLink.puzzle.puzzleId)
            {
                view.SetPuzzleLink(puzzleLink);
                return;
            }
        }
        // Reuses the first hidden view that the filter would show, so one hidden only by the
        // filter keeps its puzzle, before making a new one; the reused view follows the filter.
        for (int i = 0; i < pCount; i++)
        {
            view = puzzleList[i];
            if (!view.gameObject.activeSelf && (view.isAcademicPuzzle ? showAcademyPuzzles : showGlobalPuzzles))
            {
                view.SetPuzzleLink(puzzleLink, true);
                // Shows or hides the reused view to match this puzzle's filter state, animating
                // only if its visibility changes.
                appearanceChangeEffect(view, true, showThisPuzzle);
                displayEmptyMessage();
                return;
            }
        }

        // A new view takes its visibility from the filter when it is created.
        view = PrefabHandler.Instance.getNewPrefab<PuzzleLinkPrefab>(listHolder.transform, showThisPuzzle);
        view.SetPuzzleLink(puzzleLink);
        puzzleList.Add(view);
        displayEmptyMessage();
    }

    /// <summary>
    /// Shrinks only a visible matching view and returns; the empty message is rechecked only when
    /// no view matched.
    /// </summary>
    public void RemovePuzzle(PuzzleLink puzzleLink)
    {
        int count = puzzleList.Count;

        for (int i = 0; i < count; i++)
        {
            PuzzleLinkPrefab view = puzzleList[i];
            if (view.gameObject.activeSelf && view.PuzzleID == puzzleLink.puzzle.puzzleId)
            {
                view.ShrinkMe();
                return;
            }
        }
        displayEmptyMessage();
    }

    /// <summary>
    /// The message shows unless at least one view is active.
    /// </summary>
    private void displayEmptyMessage()
    {
        emptyMessage.gameObject.SetActive(true);
        int pCount = puzzleList.Count;
        for (int i = 0; i < pCount; i++)
        {
            if (puzzleList[i].gameObject.activeSelf)
            {
                emptyMessage.gameObject.SetActive(false);
                break;
            }
        }
    }

    /// <summary>
    /// Each Show method sets the filter flags and then animates every view to match them.
    /// </summary>
    public void ShowAllPuzzles()
    {
        showGlobalPuzzles = showAcademyPuzzles = true;
        int pCount = puzzleList.Count;
        for (int i = 0; i < pCount; i++)
        {
            appearanceChangeEffect(puzzleList[i], true, true);
        }
    }

    public void ShowOnlyGlobalPuzzles()
    {
        showGlobalPuzzles = true;
        showAcademyPuzzles = false;
        int pCount = puzzleList.Count;
        for (int i = 0; i < pCount; i++)
        {
            appearanceChangeEffect(puzzleList[i], true, !puzzleList[i].isAcademicPuzzle);
        }
    }
    public void ShowOnlyAcademyPuzzles()
    {
        showGlobalPuzzles = false;
        showAcademyPuzzles = true;
        int pCount = puzzleList.Count;
        for (int i = 0; i < pCount; i++)
        {
            appearanceChangeEffect(puzzleList[i], true, puzzleList[i].isAcademicPuzzle);
        }
    }

    /// <summary>
    /// Does nothing when the view is already in the wanted state; otherwise it expands or shrinks
    /// the view.
    /// </summary>
    private void appearanceChangeEffect(PuzzleLinkPrefab view, bool animate, bool show)
    {
        if (view.gameObject.activeSelf == show)
        {
            return;
        }
        if (show)
        {
            view.ExpandMe(animate);
        }
        else
        {
            view.ShrinkMe(animate);
        }
    }
}
