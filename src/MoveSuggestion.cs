/*
 * Shows a suggested line of moves as white and black notation columns, with its own replay on
 * Board and a vote toggle for team game chats. Three SetData overloads fill it. A game chat shows
 * the sender, the votes and, if allowed, the toggle. A submitted puzzle variation shows an info
 * button listing its submitters, and a puzzle chat shows the sender only. Each overload keeps the
 * names, the notations and the first move's colour and number for play, pause and stop.
 */
using Messages;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MoveSuggestion : MonoBehaviour
{
    [SerializeField] private Text senderName;
    [SerializeField] private Text whiteMoves;
    [SerializeField] private Text blackMoves;
    [SerializeField] private Text voteCount;

    [SerializeField] private Toggle voteButton;
    [SerializeField] private Toggle playButton;

    [SerializeField] private Button stopButton;
    [SerializeField] private Button infoButton;

    [SerializeField] private Image voteImage;
    [SerializeField] private Image noVoteImage;
    [SerializeField] private Image playImage;
    [SerializeField] private Image pauseImage;

    /// <summary>
    /// Set once the first play starts Board playback, so that later plays resume; Stop clears it.
    /// </summary>
    bool isResume;

    bool manualVoteChange;
    GameChat suggestionChat;
    SubmittedPuzzleVariation submittedVariation;
    List<string> moveNames;
    List<string> moveNotations;
    // The colour and number the line starts with, so a stopped replay can show it as before.
    bool firstMoveWhite;
    int firstMoveNumber;

	const int BARE_PANEL_HEIGHT = 55;

    void Awake()
    {
        // The guard is raised so that the initial toggle reset sends no vote.
        manualVoteChange = true;
        voteButton.isOn = false;
        manualVoteChange = false;

        // Stop shows only while playing, as OnPlayClicked sets it.
        stopButton.gameObject.SetActive(false);
    }

    public void SetData(GameChat suggestion)
    {
        suggestionChat = suggestion;
        senderName.text = suggestionChat.chatOwner.name;
        RefreshVote();
        // Names and notations are split on single spaces and stay index-aligned for PlayMoveList.
        moveNames = new List<string>(suggestionChat.moveNames.Split(' '));
        moveNotations = new List<string>(suggestionChat.moveNotations.Split(' '));

        firstMoveWhite = suggestion.isWhiteMove;
        firstMoveNumber = suggestion.startingMoveNumber;
        ViewUtils.SetWhiteAndBlackMoves(moveNotations, suggestion.isWhiteMove, suggestion.startingMoveNumber, whiteMoves, blackMoves);

        RectTransform myPanel = (RectTransform)transform;

		// Height is the white column's preferred height plus 55, so a 100-unit column gives 155.
		myPanel.sizeDelta = new Vector2(myPanel.sizeDelta.x, whiteMoves.preferredHeight + BARE_PANEL_HEIGHT);

        // Voting controls show only when the chat says this player can vote, and the info button
        // is hidden for game chats.
        bool canVote = suggestion.canVote;

        voteButton.gameObject.SetActive(canVote);
        voteCount.gameObject.SetActive(canVote);
        infoButton.gameObject.SetActive(false);
    }

    public void SetData(SubmittedPuzzleVariation submitted, bool isWhiteMove)
    {
        submittedVariation = submitted;
        moveNames = new List<string>(submittedVariation.variation.moveNames.Split(' '));
        moveNotations = new List<string>(submittedVariation.variation.moveNotations.Split(' '));

        firstMoveWhite = isWhiteMove;
        // Puzzle lines start numbering at 0 when white moves first and at 1 when black does.
        firstMoveNumber = isWhiteMove ? 0 : 1;
        ViewUtils.SetWhiteAndBlackMoves(moveNotations, isWhiteMove, isWhiteMove ? 0 : 1, whiteMoves, blackMoves);

        RectTransform myPanel = (RectTransform)transform;

        myPanel.sizeDelta = new Vector2(myPanel.sizeDelta.x, whiteMoves.preferredHeight + BARE_PANEL_HEIGHT);

        voteButton.gameObject.SetActive(false);
        voteCount.gameObject.SetActive(false);

        infoButton.gameObject.SetActive(true);
    }

    public void SetData(PuzzleChat suggestion, bool isWhiteMove)
    {
        senderName.gameObject.SetActive(true);
        senderName.text = suggestion.chatOwner.name;
        moveNames = new List<string>(suggestion.variation.moveNames.Split(' '));
        moveNotations = new List<string>(suggestion.variation.moveNotations.Split(' '));

        firstMoveWhite = isWhiteMove;
        firstMoveNumber = isWhiteMove ? 0 : 1;
        ViewUtils.SetWhiteAndBlackMoves(moveNotations, isWhiteMove, isWhiteMove ? 0 : 1, whiteMoves, blackMoves);

        RectTransform myPanel = (RectTransform)transform;

        myPanel.sizeDelta = new Vector2(myPanel.sizeDelta.x, whiteMoves.preferredHeight + BARE_PANEL_HEIGHT);

        voteButton.gameObject.SetActive(false);
        voteCount.gameObject.SetActive(false);
    }

    public long ChatID
    {
        // Only SetData(GameChat) sets suggestionChat, so puzzle items report -1.
        get { return suggestionChat != null ? suggestionChat.chatId : -1; }
    }

    public void DisableSuggestion()
    {
        voteButton.interactable = false;
        playButton.gameObject.SetActive(false);
    }

    public void OnVoteClicked(bool vote)
    {
        // Puzzle items have no chat, so their toggle sends nothing.
        if (!manualVoteChange && suggestionChat != null)
        {
            GameTableController.Instance.SendVoteRequest(suggestionChat.chatId, vote);
        }
    }

    public void OnVoteResponse(ChatVoteResponse voteResponse)
    {
        suggestionChat.votedPlayers = voteResponse.votedPlayers;
        RefreshVote();
    }

    public void RefreshVote()
    {
        manualVoteChange = true;

        voteButton.isOn = false;

        int count = suggestionChat.votedPlayers.Count;
        for (int i = 0; i < count; i++)
        {
            if (suggestionChat.votedPlayers[i] == CommonLib.PlayerInfo.Instance.playerId)
            {
                voteButton.isOn = true;
                break;
            }
        }

        // Unlike the draw and resign panel, a full vote count does not lock the toggle here.
        voteCount.text = count + "/" + GameTableController.Instance.MyTeamStrength;

        manualVoteChange = false;
    }
	
    public void ShowInfo()
    {
        // Only submitted variations carry the submitter list, so this does nothing for other
        // items.
        if(submittedVariation != null)
        {
            PuzzleSubmittedPlayersPopup submittedPopup = PrefabHandler.Instance.getSingleTonPrefabs<PuzzleSubmittedPlayersPopup>(PopupLayer.Instance.Layer2,true);
            submittedPopup.ShowPlayers(submittedVariation);
            submittedPopup.SlidePopup((int)SlideWindowDirection.UP_TO_DOWN);
            submittedPopup.showPopup(0.0f);
        }
    }

    public void OnStopClicked()
    {
        isResume = false;
        playButton.isOn = false;

        OnPlayClicked(false);

        // The columns are rebuilt with the saved first colour and number, since playback left only
        // the notations played so far.
        ViewUtils.SetWhiteAndBlackMoves(moveNotations, firstMoveWhite, firstMoveNumber, whiteMoves, blackMoves);

        Board.Instance.StopMoveList();
    }

    public void OnPlayClicked(bool play)
    {
        playImage.gameObject.SetActive(!play);
        pauseImage.gameObject.SetActive(play);
        stopButton.gameObject.SetActive(play);

        if (play)
        {
            if (isResume)
            {
                Board.Instance.ResumeMoveList();
            }
            else
            {
                // A fresh play empties the columns, and the callback appends each played notation
                // pair.
                whiteMoves.text = string.Empty;
                blackMoves.text = string.Empty;
                Board.Instance.PlayMoveList(moveNames, moveNotations, (string whiteNotation, string blackNotation) =>
                {
                    whiteMoves.text += whiteNotation;
                    blackMoves.text += blackNotation;
                });
                isResume = true;
            }
        }
        else
        {
            Board.Instance.PauseMoveList();
        }
    }
}
