/*
 * Chat input bar for a game screen. Awake creates a game menu button as its child, and that
 * button's click callback and chat notification update are reached through this component. Sending
 * passes the typed text to the game table controller and clears the field.
 */
using UnityEngine;
using UnityEngine.UI;
using CommonLib;

public class TextEnter : MonoBehaviour
{
    [SerializeField]
    private InputField chatInput;

    private GameMenuButton gameMenuButton;

    bool isOpponentsChat;

    void Awake()
    {
        gameMenuButton = PrefabHandler.Instance.getNewPrefab<GameMenuButton>(transform, true);
    }

    /// <summary>
    /// Sets a value indicating whether this <see cref="TextEnter"/> is opponents chat.
    /// </summary>
    public bool IsOpponentsChat
    {
        set
        {
            isOpponentsChat = value;
        }
    }

    public void SetMenuCallback(CommonUtils.GenericCallback clickCallback)
    {
        gameMenuButton.ClickCallback = clickCallback;
    }

    public void DisableChat()
    {
        chatInput.enabled = false;
    }

    /// <summary>
    /// Sends the chat message to the opponent.
    /// </summary>
    public void OnSendButtonClick()
    {
        // Sends only if the current base controller is the game table, the game is not complete
        // and text is present; otherwise the typed text stays.
        if (BaseController.Instance is GameTableController && !GameTableController.Instance.IsGameComplete && chatInput.text.Length > 0)
        {
            // Opponent chat passes -1 as the team id, and team chat passes the player's own team
            // id.
            GameTableController.Instance.OnSendGameChat(chatInput.text, isOpponentsChat ? -1L : GameTableController.Instance.MyTeamID);
            chatInput.text = string.Empty;
        }
    }

    public void UpdateGameChatNotification()
    {
        gameMenuButton.UpdateGameChatNotification();
    }
}
