/*
 * Shows a teammate's draw or resign suggestion and lets the local player vote on it. SetData fills
 * the texts and icons and calls RefreshVote, which rebuilds the toggle and the count from the
 * chat's voter list. A toggle change made by the player goes to the game table controller as a
 * vote request. The vote response then replaces the voter list and refreshes again.
 */
using Messages;
using UnityEngine;
using UnityEngine.UI;

public class GameEndSuggestionPanel : MonoBehaviour
{
    [SerializeField] private Text senderName;
    [SerializeField] private Text message;
    [SerializeField] private Text voteCount;

    [SerializeField] private Image drawIcon;
    [SerializeField] private Image resignIcon;

    [SerializeField] private Toggle voteButton;

    const int BARE_PANEL_HEIGHT = 75;

    GameChat suggestionChat;

    /// <summary>
    /// True while RefreshVote sets the toggle in code, so a call to OnVoteClicked during that time
    /// sends no request.
    /// </summary>
    bool manualVoteChange;

    public void SetData(GameChat chat)
    {
        suggestionChat = chat;
        senderName.text = suggestionChat.chatOwner.name;
        message.text = suggestionChat.chatMessage;
        // Draw offers and accepted draws show the draw icon; resignations show the resign icon.
        drawIcon.gameObject.SetActive(chat.chatType == (int)MessageDataConstants.GameChatType.Draw || chat.chatType == (int)MessageDataConstants.GameChatType.DrawAccept);
        resignIcon.gameObject.SetActive(chat.chatType == (int)MessageDataConstants.GameChatType.Resign);

        RefreshVote();

        RectTransform myPanel = (RectTransform)transform;

        myPanel.sizeDelta = new Vector2(myPanel.sizeDelta.x, message.preferredHeight + BARE_PANEL_HEIGHT);
    }

    public long ChatID
    {
        // -1 until SetData has been called.
        get { return suggestionChat != null ? suggestionChat.chatId : -1; }
    }

    public void OnVoteClicked(bool vote)
    {
        if (!manualVoteChange)
        {
            GameTableController.Instance.SendVoteRequest(suggestionChat.chatId, vote);
        }
    }

    public void RefreshVote()
    {
        manualVoteChange = true;

        // Cleared first; it is switched on only if the local player's id is found among the
        // voters.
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

        // Shown as votes over team size, so 2 votes in a team of 3 reads "2/3".
        voteCount.text = count + "/" + GameTableController.Instance.MyTeamStrength;

        // The &= can only turn interaction off: once the count reaches team strength, e.g. 3 of 3,
        // voting stays disabled even if later responses list fewer votes.
        voteButton.interactable &= count < GameTableController.Instance.MyTeamStrength;

        manualVoteChange = false;
    }

    public void OnVoteResponse(ChatVoteResponse voteResponse)
    {
        suggestionChat.votedPlayers = voteResponse.votedPlayers;
        RefreshVote();
    }

    public void DisableSuggestion()
    {
        // This lasts for the panel's life, since RefreshVote never sets interactable back to true.
        voteButton.interactable = false;
    }
}
