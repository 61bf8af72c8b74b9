/*
 * Builds the team-chat UI for a game or puzzle out of template views. Incoming game and puzzle
 * chats are sorted by type into plain chat rows, move suggestions, game-end proposals, info panels
 * or move separators. Each one is cloned from a hidden template under the chat or suggestion
 * holder. Suggestions and game-end panels are kept in two lists, so later votes, team changes and
 * stop or disable requests can reach them. A played move clears both lists and begins a new block
 * of suggestions.
 */
using System.Collections.Generic;
using Messages;
using UnityEngine;
using UnityEngine.UI;
using CommonLib;

public class ChatBox : MonoBehaviour
{
    /// <summary>
    /// Template views: Awake hides them, and every row shown is an activated clone of one of them.
    /// </summary>
    [SerializeField]
    private ChatText chatText;
    [SerializeField]
    private MoveSuggestion moveSuggestion;
    [SerializeField]
    private MoveBreak chatMoveBreak;
    [SerializeField]
    private MoveBreak suggestionMoveBreak;
    [SerializeField]
    private GameChatInfoPanel chatInfoPanel;
    [SerializeField]
    private GameEndSuggestionPanel endSuggestionPanel;
    [SerializeField]
    private Transform chatHolder;
    [SerializeField]
    private Transform suggestionHolder;
    [SerializeField]
    private ScrollRect chatScroller;
    [SerializeField]
    private ScrollRect suggestionScroller;

    /// <summary>
    /// Suggestions since the last played move; makeAMove empties it, but the clones stay in the
    /// holder.
    /// </summary>
    private List<MoveSuggestion> currentSuggestionList = new List<MoveSuggestion>();
    /// <summary>
    /// Draw, resign and draw-accept panels since the last played move; makeAMove clears it along
    /// with currentSuggestionList.
    /// </summary>
    private List<GameEndSuggestionPanel> currentGameEndList = new List<GameEndSuggestionPanel>();

    private void Awake()
    {
        chatText.gameObject.SetActive(false);
        moveSuggestion.gameObject.SetActive(false);
        chatMoveBreak.gameObject.SetActive(false);
        suggestionMoveBreak.gameObject.SetActive(false);
        chatInfoPanel.gameObject.SetActive(false);
        endSuggestionPanel.gameObject.SetActive(false);
    }

    public void ReceivedGameChat(GameChat gameChat)
    {
        // The raw int is cast to the enum, and any type with no case below is ignored, so nothing
        // is shown for it.
        switch ((MessageDataConstants.GameChatType)gameChat.chatType)
        {
            case MessageDataConstants.GameChatType.Suggestion:
                showSuggestion(gameChat);
                break;

            case MessageDataConstants.GameChatType.Draw:
            case MessageDataConstants.GameChatType.Resign:
            case MessageDataConstants.GameChatType.DrawAccept:
                showGameEndSuggestion(gameChat);
                break;

            case MessageDataConstants.GameChatType.MoveDisplay:
                makeAMove(gameChat);
                break;

            case MessageDataConstants.GameChatType.SimpleChat:
                showChat(gameChat.chatOwner, gameChat.chatMessage);
                break;

            case MessageDataConstants.GameChatType.Available:
            case MessageDataConstants.GameChatType.OnVacation:
                showGameChatInfo(gameChat);
                break;
        }
    }

    /// <summary>
    /// isWhiteMove is passed through to each puzzle variation row; puzzle chats have no game-end,
    /// move or info types here.
    /// </summary>
    public void ReceivedPuzzleChat(PuzzleChat puzzleChat, bool isWhiteMove)
    {
        switch ((MessageDataConstants.PuzzleChatType)puzzleChat.chatType)
        {
            case MessageDataConstants.PuzzleChatType.Variation:
                showSuggestion(puzzleChat, isWhiteMove);
                break;

            case MessageDataConstants.PuzzleChatType.SimpleChat:
                showChat(puzzleChat.chatOwner, puzzleChat.chatMessage);
                break;
        }
    }

    /// <summary>
    /// Appends one suggestion row per submitted variation, in list order, without clearing the rows
    /// already shown, so calling it twice shows each solution twice.
    /// </summary>
    public void UpdatePuzzleSolutions(List<SubmittedPuzzleVariation> puzzleSolutions, bool isWhiteMove)
    {
        int suggestionCount = puzzleSolutions.Count;
        for (int i = 0; i < suggestionCount; i++)
        {
            showSuggestion(puzzleSolutions[i], isWhiteMove);
        }
    }

    /// <summary>
    /// Move suggestions are searched before game-end panels, and only the first row whose ChatID
    /// matches gets the response. A chatId that no tracked row has, including one from before the
    /// last move, is dropped.
    /// </summary>
    public void ReceivedVote(ChatVoteResponse voteResponse)
    {
        int suggCount = currentSuggestionList.Count;

        for (int i = 0; i < suggCount; i++)
        {
            if (currentSuggestionList[i].ChatID == voteResponse.chatId)
            {
                currentSuggestionList[i].OnVoteResponse(voteResponse);
                return;
            }
        }

        suggCount = currentGameEndList.Count;
        for (int i = 0; i < suggCount; i++)
        {
            if (currentGameEndList[i].ChatID == voteResponse.chatId)
            {
                currentGameEndList[i].OnVoteResponse(voteResponse);
                return;
            }
        }
    }

    /// <summary>
    /// Every tracked suggestion and game-end panel recomputes its vote display, for example after
    /// the team roster changes.
    /// </summary>
    public void TeamPlayersUpdated()
    {
        int suggCount = currentSuggestionList.Count;
        for (int i = 0; i < suggCount; i++)
        {
            currentSuggestionList[i].RefreshVote();
        }

        suggCount = currentGameEndList.Count;
        for (int i = 0; i < suggCount; i++)
        {
            currentGameEndList[i].RefreshVote();
        }
    }

    /// <summary>
    /// Reaches only move suggestions; game-end panels have no stop action here.
    /// </summary>
    public void AutoStopMovePlay()
    {
        int suggCount = currentSuggestionList.Count;
        for (int i = 0; i < suggCount; i++)
        {
            currentSuggestionList[i].OnStopClicked();
        }
    }

    /// <summary>
    /// Move suggestions only; makeAMove disables the game-end panels separately before calling
    /// this.
    /// </summary>
    public void DisableAllSuggestions()
    {
        int suggCount = currentSuggestionList.Count;
        for (int i = 0; i < suggCount; i++)
        {
            currentSuggestionList[i].DisableSuggestion();
        }
    }

    private void showSuggestion(GameChat gameChat)
    {
        // Each overload clones the template, attaches it with SetParent(..., false) so it keeps
        // its local layout rather than its world position, activates it, fills it, tracks it and
        // scrolls to the bottom.
        MoveSuggestion sugg = Instantiate<MoveSuggestion>(moveSuggestion);
        sugg.transform.SetParent(suggestionHolder, false);
        sugg.gameObject.SetActive(true);
        sugg.SetData(gameChat);
        currentSuggestionList.Add(sugg);
        scrollDown(suggestionScroller);
    }

    private void showSuggestion(PuzzleChat puzzleChat, bool isWhiteMove)
    {
        MoveSuggestion sugg = Instantiate<MoveSuggestion>(moveSuggestion);
        sugg.transform.SetParent(suggestionHolder, false);
        sugg.gameObject.SetActive(true);
        sugg.SetData(puzzleChat, isWhiteMove);
        currentSuggestionList.Add(sugg);
        scrollDown(suggestionScroller);
    }

    private void showSuggestion(SubmittedPuzzleVariation submittedVariation, bool isWhiteMove)
    {
        MoveSuggestion sugg = Instantiate<MoveSuggestion>(moveSuggestion);
        sugg.transform.SetParent(suggestionHolder, false);
        sugg.gameObject.SetActive(true);
        sugg.SetData(submittedVariation, isWhiteMove);
        currentSuggestionList.Add(sugg);
        scrollDown(suggestionScroller);
    }

    private void showGameEndSuggestion(GameChat gameChat)
    {
        GameEndSuggestionPanel sugg = Instantiate<GameEndSuggestionPanel>(endSuggestionPanel);
        sugg.transform.SetParent(suggestionHolder, false);
        sugg.gameObject.SetActive(true);
        sugg.SetData(gameChat);
        currentGameEndList.Add(sugg);
        scrollDown(suggestionScroller);
    }

    private void showGameChatInfo(GameChat gameChat)
    {
        // Info panels go into no list, so votes, refreshes and makeAMove never reach them
        // afterwards.
        GameChatInfoPanel chatPanel = Instantiate<GameChatInfoPanel>(chatInfoPanel);
        chatPanel.transform.SetParent(suggestionHolder, false);
        chatPanel.gameObject.SetActive(true);
        chatPanel.SetData(gameChat);
        scrollDown(suggestionScroller);
    }

    private void showChat(BasePlayer chatOwner, string chatMessage)
    {
        ChatText chat = Instantiate<ChatText>(chatText);
        chat.transform.SetParent(chatHolder, false);
        chat.gameObject.SetActive(true);
        chat.SetChat(chatOwner, chatMessage);
        scrollDown(chatScroller);
    }

    /// <summary>
    /// Suggestions and proposals from the previous turn are disabled in place and then dropped from
    /// tracking, so later votes and refreshes ignore them. A separator row then marks the move.
    /// </summary>
    private void makeAMove(GameChat gameChat)
    {
        int suggCount = currentGameEndList.Count;
        for (int i = 0; i < suggCount; i++)
        {
            currentGameEndList[i].DisableSuggestion();
        }

        DisableAllSuggestions();
        currentGameEndList.Clear();
        currentSuggestionList.Clear();
        // Example: startingMoveNumber 4 with isWhiteMove true gives "5. " plus the move. With
        // isWhiteMove false it stays 4 and the text becomes "4.  ...  " plus the move.
        int moveCount = gameChat.startingMoveNumber;
        if (gameChat.isWhiteMove)
            moveCount++;

        // Only the first space-separated token of moveNotations is shown, so "e4 e5" shows as
        // "e4".
        string notation = moveCount + "." + (gameChat.isWhiteMove ? " " : "  ...  ") + gameChat.moveNotations.Split(' ')[0];
        MoveBreak moveBreak = Instantiate<MoveBreak>(suggestionMoveBreak);
        moveBreak.transform.SetParent(suggestionHolder, false);
        moveBreak.gameObject.SetActive(true);
        moveBreak.SetMoveName(notation);
        // Both views are scrolled, although the separator goes only into the suggestion holder.
        scrollDown(chatScroller);
        scrollDown(suggestionScroller);
    }

    /// <summary>
    /// The scroll is deferred by 0.1 seconds through Scene0Controller and not set at once. A
    /// verticalNormalizedPosition of 0 is the bottom of a ScrollRect.
    /// </summary>
    private void scrollDown(ScrollRect scroller)
    {
        Scene0Controller.Instance.CallAfterDelay(0.1f, delegate { scroller.verticalNormalizedPosition = 0f; });
    }
}
