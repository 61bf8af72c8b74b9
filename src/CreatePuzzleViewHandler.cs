/*
 * Drives puzzle authoring with a creator panel and a solver panel that slide in and out of view,
 * both working on one PostPuzzle built in the constructor. BoardIsReady creates both panels, gives
 * the creator the PostPuzzle and a callback that switches to the solver, and gives the solver the
 * submit callback. Moving to the solver rebuilds the board from the creator's FEN parts. Back from
 * the solver returns to the creator, asking for confirmation if variations exist, and back from
 * the creator leaves for the puzzle list. Submit picks participants and then sends the PostPuzzle.
 */
using System.Collections.Generic;
using CommonLib;
using Messages;
using UnityEngine;

public class CreatePuzzleViewHandler : BasePuzzleViewHandler
{
    private PuzzleCreator puzzleCreator;
    private PuzzleSolver puzzleSolver;
    private bool isPuzzleSolverView;
    private PostPuzzle postPuzzle;
    /// <summary>
    /// Holds both panels in creation order; the slide helpers use it to bring one panel into view
    /// and move the other aside.
    /// </summary>
    private List<Transform> viewList = new List<Transform>();

    public CreatePuzzleViewHandler() : base()
    {
        // The lists are created up front so the creator panel and submit can fill them without
        // null checks.
        postPuzzle = new PostPuzzle();
        postPuzzle.puzzle = new Puzzle();
        postPuzzle.selectedGroupIds = new List<long>();
        postPuzzle.solutions = new List<PuzzleVariation>();
    }

    public override void BoardIsReady()
    {
        base.BoardIsReady();
        Board.Instance.HideBothTimers();
        Board.Instance.IsRecording = true;
        // Both panels are created here, so RecordMove, AutoStopMovePlay and back handling must not
        // run before BoardIsReady.
        puzzleCreator = PrefabHandler.Instance.getNewPrefab<PuzzleCreator>(layer2.transform, true);
        puzzleSolver = PrefabHandler.Instance.getNewPrefab<PuzzleSolver>(layer2.transform, true);
        puzzleCreator.SetData(postPuzzle, showPuzzleSolverView);
        puzzleSolver.SetCallbacks(onSubmitClick, null);
        viewList.Add(puzzleCreator.transform);
        viewList.Add(puzzleSolver.transform);
        showPuzzleCreatorView(true);
    }

    private void showPuzzleCreatorView(bool slideAnimate)
    {
        // Creator mode allows free piece placement and hides the puzzle question.
        isPuzzleSolverView = false;
        Board.Instance.HidePuzzleQuestion();
        Board.Instance.FreeMovement = true;
        Board.Instance.SetPuzzleCreatorView();
        if (GlobalData.Instance.IsLandscape)
        {
            ViewUtils.SlidePanelsVertically(viewList, puzzleCreator.transform, slideAnimate);
        }
        else
        {
            ViewUtils.SlidePanels(viewList, puzzleCreator.transform, slideAnimate);
        }
    }

    /// <summary>
    /// Callback from the creator panel; it turns the authored position into a solvable board.
    /// </summary>
    private void showPuzzleSolverView(string[] currentFen, bool amIWhite)
    {
        isPuzzleSolverView = true;
        Board.Instance.FreeMovement = false;
        Board.Instance.RemovePuzzleCreatorView();
        // The string starts from the element at BOARD_SETUP_INDEX and appends elements 1 onward
        // with spaces; for a six-part array with that index at 0, this rejoins the full FEN
        // string.
        string fenToSend = currentFen[GameConstants.BOARD_SETUP_INDEX];
        int strFenLength = currentFen.Length;
        for(int i = 1; i < strFenLength; i++)
        {
            fenToSend += " " + currentFen[i];
        }
        puzzleSolver.SetPuzzleQuestion(postPuzzle.puzzle);
        Board.Instance.ShowPuzzleQuestion(postPuzzle.puzzle);
        // The joined string and the raw array are both handed to the board, and the timer value is
        // 0.
        Board.Instance.SetupInitialBoard(fenToSend, amIWhite, 0L);
        Board.Instance.setupBoard(currentFen);
        if (GlobalData.Instance.IsLandscape)
        {
            ViewUtils.SlidePanelsVertically(viewList, puzzleSolver.transform, true);
        }
        else
        {
            ViewUtils.SlidePanels(viewList, puzzleSolver.transform, true);
        }
    }

    public override void RecordMove(List<string[]> recordList)
    {
        puzzleSolver.RecordMove(recordList);
    }

    public override void AutoStopMovePlay()
    {
        puzzleSolver.StopAllOtherVariations(null);
    }

    public override void OnBackButtonClicked()
    {
        if (isPuzzleSolverView)
        {
            // Going back only asks for confirmation when the solver holds variations, because
            // leaving clears them.
            if (puzzleSolver.HasAnyVariation)
            {
                ConfirmationPopup confirmationPopup = PrefabHandler.Instance.getSingleTonPrefabs<ConfirmationPopup>(PopupLayer.Instance.Layer1, true);
                confirmationPopup.SetMessage("Confirm?", "You will lose all the variations.\nAre you sure you want to go back?");
                confirmationPopup.SetCallback(delegate
                {
                    puzzleSolver.ClearAllVariations();
                    Board.Instance.setupBoard(new string[0]);
                    showPuzzleCreatorView(true);
                    confirmationPopup.hidePopup();
                }, delegate
                {
                    confirmationPopup.hidePopup();
                });
                confirmationPopup.showPopup(0f);
            }
            else
            {
                Board.Instance.setupBoard(new string[0]);
                showPuzzleCreatorView(true);
            }
        }
        else
        {
            // Back from the creator view leaves the scene and opens the main menu on my puzzle
            // list.
            Dictionary<string, object> sceneLoadData = new Dictionary<string, object>();
            sceneLoadData.Add("PuzzlePopup", MessageDataConstants.PuzzleListType.MyPuzzles);
            Scene0Controller.SwitchScene((int)GlobalData.ScenesIndex.MAIN_MENU_SCENE, sceneLoadData);
        }
    }

    private void onSubmitClick(object puzzleVariationList)
    {
        // The solutions are replaced by the solver's list on every submit.
        postPuzzle.solutions = (List<PuzzleVariation>)puzzleVariationList;
        // The recipient lists are reset before each selection so that earlier picks do not carry
        // over.
        postPuzzle.selectedGroupIds = new List<long>();
        postPuzzle.selectedPlayerIds = new List<long>();
        PuzzleParticipantsSelectionPopup participantSelection = PrefabHandler.Instance.getSingleTonPrefabs<PuzzleParticipantsSelectionPopup>(PopupLayer.Instance.Layer2, true);
        participantSelection.SetData(returnData =>
        {
            PopupLayer.Instance.ShowBusyCursor(1f);
            List<GroupSelectionRow> selectedList = (List<GroupSelectionRow>)returnData;
            for(int i = 0, selectedListCount = selectedList.Count; i < selectedListCount; i ++)
            {
                // A row with a player counts as a player even if it also has a group; rows with
                // neither are skipped.
                if (selectedList[i].Player != null) {
                    postPuzzle.selectedPlayerIds.Add(selectedList[i].Player.playerId);
                } else if(selectedList[i].ChatGroup != null) {
                    postPuzzle.selectedGroupIds.Add(selectedList[i].ChatGroup.groupId);
                }
            }
            // The institution id is filled in just before sending, after the recipients are
            // collected.
            postPuzzle.puzzle.institutionId = GlobalData.Instance.CurrentInstitutionID;
            MessageHandler.Instance.SendMessage(postPuzzle);
        });
        participantSelection.showPopup(0f);
    }
}
