/*
 * Puzzle discussion screen built on the team-game handler: it takes a DiscussPuzzleResponse from
 * sceneLoadData["DiscussPuzzle"], feeds its submitted variations to TeamGameChat and sets the
 * board to the puzzle's position. Chat messages and move suggestions go out as puzzle-scoped
 * messages keyed by puzzle id. It creates no notation view and no player views. Back returns to
 * the puzzle list, and ending the discussion asks for confirmation first.
 */
using System.Collections.Generic;
using CommonLib;
using Messages;
using UnityEngine;

public class DiscussPuzzleViewHandler : TeamGameViewHandler
{
    private Puzzle puzzleQuestion;
    private DiscussPuzzleResponse puzzleResponse;

    public DiscussPuzzleViewHandler() : base()
    {

    }

    public override void CreateNotationsView()
    {
    }

    public override void CreateOtherPeripherals()
    {
        base.CreateOtherPeripherals();
        // sceneLoadData must contain "DiscussPuzzle" before peripherals and the board are created.
        // The question is kept here already, since the chat list can arrive before the board is ready.
        puzzleResponse = (DiscussPuzzleResponse)sceneLoadData["DiscussPuzzle"];
        puzzleQuestion = puzzleResponse.puzzleLink.puzzle;
        TeamGameChat.Instance.UpdatePuzzleSolutions(puzzleResponse.submittedVariations,  puzzleResponse.puzzleLink.puzzle.isWhiteToPlay);
    }

    public override void BoardIsReady()
    {
        base.BoardIsReady();
        Board.Instance.HideBothTimers();
        Board.Instance.IsRecording = true;

        // Read again here; if the response has no puzzle, the board is left unset.
        puzzleResponse = (DiscussPuzzleResponse)sceneLoadData["DiscussPuzzle"];
        puzzleQuestion = puzzleResponse.puzzleLink.puzzle;
        if (puzzleQuestion != null)
        {
            setupBoard();
        }
    }

    /// <summary>
    /// The whole FEN goes to SetupInitialBoard, the space-split parts go to setupBoard, and the
    /// side to play sets the board colour.
    /// </summary>
    private void setupBoard()
    {
        string[] fenSplitted = puzzleQuestion.fen.Split(' ');
        Board.Instance.ShowPuzzleQuestion(puzzleQuestion);
        Board.Instance.SetupInitialBoard(puzzleQuestion.fen, puzzleQuestion.isWhiteToPlay, 0L);
        Board.Instance.setupBoard(fenSplitted);
    }

    /// <summary>
    /// The suggestion is sent as a variation reply to the given chat of this puzzle.
    /// </summary>
    public override void SendMoveSuggestion(int replyChatId, string moveNames, string moveNotations, int startingMoveNumber, bool isWhiteMove)
    {
        PuzzleVariation variation = new PuzzleVariation();
        variation.moveNames = moveNames;
        variation.moveNotations = moveNotations;

        SendPuzzleChatVariation sendGamePuzzle = new SendPuzzleChatVariation();
        sendGamePuzzle.puzzleId = puzzleQuestion.puzzleId;
        sendGamePuzzle.variation = variation;
        sendGamePuzzle.replyChatId = replyChatId;

        MessageHandler.Instance.SendMessage(sendGamePuzzle);
    }

    public override void OnSendGameChat(string message, long chatTeamID)
    {
        SendPuzzleChat sendPuzzleChat = new SendPuzzleChat();
        sendPuzzleChat.puzzleId = puzzleQuestion.puzzleId;
        sendPuzzleChat.chatMessage = message;
        // Plain chat messages use reply id 0.
        sendPuzzleChat.replyChatId = 0L;
        MessageHandler.Instance.SendMessage(sendPuzzleChat);
    }

    public override void OnPuzzleChat(PuzzleChat puzzleChat)
    {
        base.OnPuzzleChat(puzzleChat);
        // The side to play is passed along with each chat so that move text can be read from the
        // right colour.
        TeamGameChat.Instance.ReceivedPuzzleChat(puzzleChat, puzzleQuestion.isWhiteToPlay);
    }

    public override void CreatePlayers()
    {
    }

    public override void OnBackButtonClicked()
    {
        Dictionary<string, object> sceneLoadData = new Dictionary<string, object>();
        sceneLoadData.Add("PuzzlePopup", MessageDataConstants.PuzzleListType.MyPuzzles);
        Scene0Controller.SwitchScene((int)GlobalData.ScenesIndex.MAIN_MENU_SCENE, sceneLoadData);
    }

    public override void RequestPuzzleDiscussionEnd()
    {
        ConfirmationPopup confirmationPopup = PrefabHandler.Instance.getSingleTonPrefabs<ConfirmationPopup>(PopupLayer.Instance.Layer2, true);
        confirmationPopup.SetMessage("Confirm?", "End Discussion?");
        // Confirming sends an end-discussion request for the current puzzle; cancelling just hides
        // the popup.
        confirmationPopup.SetCallback(delegate
        {
            EndDiscussionRequest endDiscussionRequest = new EndDiscussionRequest();
            endDiscussionRequest.puzzleId = puzzleQuestion.puzzleId;
            MessageHandler.Instance.SendMessage(endDiscussionRequest);
        }, delegate
        {
            confirmationPopup.hidePopup();
        });
        confirmationPopup.showPopup(0f);
    }
}
