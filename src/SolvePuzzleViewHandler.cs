/*
 * Screen for solving a puzzle: BoardIsReady takes a SolvePuzzleResponse from
 * sceneLoadData["PuzzleStart"], looks the puzzle up in GameData by id and creates a PuzzleSolver
 * panel. When the puzzle is found, the board is set to its position, saved variations are restored
 * with the link status, and the Submit and Save callbacks are wired to one request builder that
 * differs only in submit type. Back warns when there are unsaved variations before returning to
 * the puzzle list.
 */
using System.Collections.Generic;
using CommonLib;
using Messages;
using UnityEngine;
using static Messages.MessageDataConstants;

public class SolvePuzzleViewHandler : BasePuzzleViewHandler
{
    private PuzzleSolver puzzleSolver;
    private Puzzle puzzleQuestion;
    private SolvePuzzleResponse puzzleResponse;

    public SolvePuzzleViewHandler() : base()
    {

    }

    public override void BoardIsReady()
    {
        base.BoardIsReady();
        Board.Instance.HideBothTimers();
        Board.Instance.IsRecording = true;
        puzzleResponse = (SolvePuzzleResponse)sceneLoadData["PuzzleStart"];
        puzzleQuestion = GameData.Instance.GetPuzzle(puzzleResponse.puzzleId);
        puzzleSolver = PrefabHandler.Instance.getNewPrefab<PuzzleSolver>(layer2.transform, true);
        puzzleSolver.SetAsPuzzleSolver();
        puzzleSolver.SetPuzzleQuestion(puzzleQuestion);
        // If the lookup finds no puzzle, the solver panel still exists but the board and callbacks
        // are never set up.
        if(puzzleQuestion != null)
        {
            setupPuzzleSolverView();
        }
    }

    private void setupPuzzleSolverView()
    {
        // Solving disallows free piece placement and removes any creator overlay before the
        // position is loaded.
        Board.Instance.FreeMovement = false;
        Board.Instance.RemovePuzzleCreatorView();
        string[] fenSplitted = puzzleQuestion.fen.Split(' ');
        Board.Instance.ShowPuzzleQuestion(puzzleQuestion);
        Board.Instance.SetupInitialBoard(puzzleQuestion.fen, puzzleQuestion.isWhiteToPlay, 0L);
        Board.Instance.setupBoard(fenSplitted);

        // The link is looked up by the same puzzle id, and its status is handed to the solver with
        // the saved variations.
        PuzzleLink puzzleLink = GameData.Instance.GetPuzzleLink(puzzleQuestion.puzzleId);
        puzzleSolver.SetSavedData(puzzleResponse.variations, puzzleLink.status);
        puzzleSolver.SetCallbacks(onSubmitClick, onSaveClick);
    }

    public override void RecordMove(List<string[]> recordList)
    {
        base.RecordMove(recordList);
        puzzleSolver.RecordMove(recordList);
    }

    public override void AutoStopMovePlay()
    {
        puzzleSolver.StopAllOtherVariations(null);
    }

    private void onSaveClick(object puzzleVariationList)
    {
        sendPuzzleSubmitRequest(PuzzleVariationSubmitType.Save, (List<PuzzleVariation>)puzzleVariationList);
    }

    private void onSubmitClick(object puzzleVariationList)
    {
        sendPuzzleSubmitRequest(PuzzleVariationSubmitType.Submit, (List<PuzzleVariation>)puzzleVariationList);
    }

    /// <summary>
    /// Save and submit share this path; the busy cursor is shown before the request is sent.
    /// </summary>
    private void sendPuzzleSubmitRequest(PuzzleVariationSubmitType submitType, List<PuzzleVariation> puzzleVariations)
    {
        PopupLayer.Instance.ShowBusyCursor(1f);
        PuzzleVariationSubmitRequest puzzleVariationSubmitRequest = new PuzzleVariationSubmitRequest();
        puzzleVariationSubmitRequest.puzzleId = puzzleQuestion.puzzleId;
        puzzleVariationSubmitRequest.solutions = puzzleVariations;
        puzzleVariationSubmitRequest.submitType = (int)submitType;
        MessageHandler.Instance.SendMessage(puzzleVariationSubmitRequest);
    }

    public override void OnBackButtonClicked()
    {
        // Both branches open the main menu on my puzzle list; the confirmation appears only when
        // unsaved variations would be lost.
        if (puzzleSolver.HasAnyUnsavedVariation)
        {
            ConfirmationPopup confirmationPopup = PrefabHandler.Instance.getSingleTonPrefabs<ConfirmationPopup>(PopupLayer.Instance.Layer1, true);
            confirmationPopup.SetMessage("Confirm?", "You will lose all the unsaved variations.\nAre you sure you want to go back?");
            confirmationPopup.SetCallback(delegate
            {
                Dictionary<string, object> sceneLoadData = new Dictionary<string, object>();
                sceneLoadData.Add("PuzzlePopup", PuzzleListType.MyPuzzles);
                Scene0Controller.SwitchScene((int)GlobalData.ScenesIndex.MAIN_MENU_SCENE, sceneLoadData);
                confirmationPopup.hidePopup();
            }, delegate
            {
                confirmationPopup.hidePopup();
            });
            confirmationPopup.showPopup(0f);
        }
        else
        {
            Dictionary<string, object> sceneLoadData = new Dictionary<string, object>();
            sceneLoadData.Add("PuzzlePopup", PuzzleListType.MyPuzzles);
            Scene0Controller.SwitchScene((int)GlobalData.ScenesIndex.MAIN_MENU_SCENE, sceneLoadData);
        }
    }
}
