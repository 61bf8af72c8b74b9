using Messages;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Team game chat area. It keeps one instance in a static field, which Awake sets and OnDestroy
/// clears.
/// </summary>
public class TeamGameChat : MonoBehaviour
{
    static TeamGameChat instance;
    public static TeamGameChat Instance
    {
        get { return instance; }
    }

    [SerializeField]
    private MoveRecorder moveRecorder; //To record moves like lichess
    [SerializeField]
    private ChatBox chatBox; //To show game chats.
    [SerializeField]
    private TextEnter textEnter; //To type game chats.

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        instance = null;
    }

    void Start()
    {
        textEnter.IsOpponentsChat = false;

        RectTransform bg = GameTableController.Instance.BottomBG;

        // Fits inside the bottom background with 10 units of margin on each side. Portrait drops
        // the side margin and moves the panel 10 units down.
        Vector2 size = new Vector2(bg.sizeDelta.x - 20, bg.sizeDelta.y - 20f);
        Vector2 position = bg.localPosition;

        if(!GlobalData.Instance.IsLandscape)
        {
            position.y -= 10f;
            size.x += 20f;
        }

        ViewUtils.SetSize(transform, size);
        transform.localPosition = position;
    }

    public void RecordMove(List<string[]> recordList)
    {
        moveRecorder.RecordMove(recordList);
    }

    /// <summary>
    /// When new Move is made just stop playing the move logs
    /// Move plays one by one
    /// Auto play only in move recorder
    /// </summary>
    public void AutoStopMovePlay()
    {
        if (moveRecorder.gameObject.activeSelf)
        {
            moveRecorder.OnStopClick();
        }
        else
        {
            chatBox.AutoStopMovePlay();
        }
    }

    public void ReceivedGameChat(GameChat gameChat)
    {
        // A move display chat closes the move recorder before the chat is shown.
        if (gameChat.chatType == (int)MessageDataConstants.GameChatType.MoveDisplay)
        {
            moveRecorder.OnCloseClick();
        }
        chatBox.ReceivedGameChat(gameChat);
    }

    public void DisableAllSuggestions()
    {
        chatBox.DisableAllSuggestions();
    }

    public void ReceivedPuzzleChat(PuzzleChat puzzleChat,bool isWhiteMove)
    {
        chatBox.ReceivedPuzzleChat(puzzleChat,isWhiteMove);
    }

    public void UpdatePuzzleSolutions(List<SubmittedPuzzleVariation> puzzleSolutions, bool isWhiteMove)
    {
        chatBox.UpdatePuzzleSolutions(puzzleSolutions,isWhiteMove);
    }

    public void ReceivedChatVoteResponse(ChatVoteResponse voteResponse)
    {
        chatBox.ReceivedVote(voteResponse);
    }

    public void TeamPlayersUpdated()
    {
        chatBox.TeamPlayersUpdated();
    }

    public void UpdateGameChatNotification()
    {
        textEnter.UpdateGameChatNotification();
    }

    public void DisableChat()
    {
        textEnter.DisableChat();
    }
}
