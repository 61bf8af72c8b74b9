/*
 * Shows the game chat shared with the opponents, split into rows for your own team and rows for
 * the other team. Rows come from two pools of clones that are hidden and reused rather than
 * destroyed. A running count of the chats shown is passed to GameTableController, and it is stored
 * locally under the board ID while the panel is open. Predefined messages are offered from a
 * popup, and entry is disabled once the game is complete.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Messages;
using CommonLib;

public class GameChattingPanel : BasePopup
{
    [SerializeField]
    private OpponentsChatView opponentsChatView;
    [SerializeField]
    private MyChatView myChatView;
    [SerializeField]
    private TextEnter textEnter;
    [SerializeField]
    private ScrollRect scroll;
    [SerializeField]
    private Button selectChatPanel;
    /// <summary>
    /// Chats shown since the last SetChats; it feeds the stored count and the notification badge.
    /// </summary>
    private int latestChatCount;
    private List<MyChatView> myChatList = new List<MyChatView>();
    private List<OpponentsChatView> opponentsChatList = new List<OpponentsChatView>();

    private void Start()
    {
        // Entry here is flagged as opponents chat. The team-chat selector button exists only when
        // your team has more than one player.
        textEnter.IsOpponentsChat = true;
        textEnter.SetMenuCallback(OnChatMenu);
        selectChatPanel.gameObject.SetActive(GameTableController.Instance.MyTeamStrength > 1);
    }

    public void OnChatMenu()
    {
        // Once the game is complete the menu does nothing. Otherwise a tapped predefined message
        // is sent as game chat and the list closes.
        if (!GameTableController.Instance.IsGameComplete)
        {
            PredefinedChatListPopup predefinedChat = PrefabHandler.Instance.getSingleTonPrefabs<PredefinedChatListPopup>(PopupLayer.Instance.Layer2);
            predefinedChat.SetData(ValueConstants.PREDEFINED_CHAT_LIST, delegate(object chatMessage)
            {
                // Concatenating with string.Empty turns the object into a string, and a null
                // becomes "".
                GameTableController.Instance.OnSendGameChat(chatMessage + string.Empty);
                predefinedChat.hidePopup();
            });
            predefinedChat.SlidePopup(SLIDE_FROM_BOTTOM);
            predefinedChat.showPopup();
        }
    }

    public void SetChats(List<GameChat> chatList)
    {
        clearAllRows();
        // The full list is counted afresh, so a second call does not add to the first.
        latestChatCount = 0;
        int chatCount = chatList.Count;
        for (int i = 0; i < chatCount; i++)
        {
            // Passing false stops each row from scheduling its own scroll; one scroll is scheduled
            // after the loop.
            AddChat(chatList[i], false);
        }

        scrollDown();
    }

    public void AddChat(GameChat singleChat, bool scrollDown = true)
    {
        // Measured before the row is added. Auto-scroll happens only if the reader was already
        // within 0.01 of the bottom, so someone reading older messages is not moved.
        bool isAtBottom = scroll.verticalNormalizedPosition < 0.01f;
        if (isPlayerFromMyTeam(singleChat))
        {
            addMyChatView(singleChat);
        }
        else
        {
            addOpponentsChatView(singleChat);
        }

        if (scrollDown && isAtBottom)
            this.scrollDown();

        // Counted for every chat, including those loaded by SetChats, and the notification is
        // updated each time.
        latestChatCount++;
        updateGameChatNotification();
    }

    public override void showPopup(float autoCloseInSeconds = 0)
    {
        base.showPopup(autoCloseInSeconds);
        // Opening the panel stores the current count, since updateGameChatNotification writes
        // local storage only while IsOpen is true.
        updateGameChatNotification();
        if (GameTableController.Instance.IsGameComplete)
        {
            textEnter.DisableChat();
            // Only the Button component is disabled here, so the selector stays visible but no
            // longer reacts.
            selectChatPanel.enabled = false;
        }
    }

    private void updateGameChatNotification()
    {
        // The key is the board ID as a string and the value is latestChatCount, so it holds how
        // many chats had been seen while the panel was open.
        if (IsOpen)
            CommonLib.LocalStorageUtils.storeLocally(GameTableController.Instance.BoardID + string.Empty, latestChatCount);

        GameTableController.Instance.UpdateGameChatNotification(latestChatCount);
    }

    /// <summary>
    /// A sender not found among the stored white team players counts as black. The chat is "mine"
    /// when that team's ID equals MyTeamID.
    /// </summary>
    private bool isPlayerFromMyTeam(GameChat chat)
    {
        PlayerList playerList = GlobalData.Instance.GetStoredSocketMessage<PlayerList>();
        List<PlayerGame> whitePlayers = playerList.whiteTeamPlayers;
        int whitePlayerCount = whitePlayers.Count;
        bool isChatOwnerFromWhiteTeam = false;
        for (int i = 0; i < whitePlayerCount; i++)
        {
            if (chat.chatOwner.playerId == whitePlayers[i].playerId)
            {
                isChatOwnerFromWhiteTeam = true;
                break;
            }
        }

        return (isChatOwnerFromWhiteTeam && GameTableController.Instance.MyTeamID == playerList.whiteTeamId) ||
            !isChatOwnerFromWhiteTeam && GameTableController.Instance.MyTeamID == playerList.blackTeamId;
    }

    private void addMyChatView(GameChat singleChat)
    {
        // Reuses the first hidden pooled view. Only if none is free does it clone the template
        // under the template's own parent.
        MyChatView nextView = null;
        int chatCount = myChatList.Count;
        for (int i = 0; i < chatCount; i++)
        {
            if (!myChatList[i].gameObject.activeSelf)
            {
                nextView = myChatList[i];
                break;
            }
        }

        if (nextView == null)
        {
            nextView = Instantiate<MyChatView>(myChatView);
            nextView.transform.SetParent(myChatView.transform.parent, false);
            myChatList.Add(nextView);
        }

        nextView.gameObject.SetActive(true);
        // Moving it to the last sibling puts a reused view at the bottom of the list instead of
        // its old slot.
        nextView.transform.SetAsLastSibling();
        nextView.SetData(singleChat);
    }

    private void addOpponentsChatView(GameChat singleChat)
    {
        OpponentsChatView nextView = null;
        int chatCount = opponentsChatList.Count;
        for (int i = 0; i < chatCount; i++)
        {
            if (!opponentsChatList[i].gameObject.activeSelf)
            {
                nextView = opponentsChatList[i];
                break;
            }
        }

        if (nextView == null)
        {
            nextView = Instantiate<OpponentsChatView>(opponentsChatView);
            nextView.transform.SetParent(opponentsChatView.transform.parent, false);
            opponentsChatList.Add(nextView);
        }

        nextView.gameObject.SetActive(true);
        nextView.transform.SetAsLastSibling();
        nextView.SetData(singleChat);
    }

    /// <summary>
    /// Rows are only hidden, so the pools keep their size for reuse.
    /// </summary>
    private void clearAllRows()
    {
        int chatCount = myChatList.Count;
        for (int i = 0; i < chatCount; i++)
        {
            myChatList[i].gameObject.SetActive(false);
        }
        chatCount = opponentsChatList.Count;
        for (int i = 0; i < chatCount; i++)
        {
            opponentsChatList[i].gameObject.SetActive(false);
        }
    }

    private void scrollDown()
    {
        Scene0Controller.Instance.CallAfterDelay(0.1f, delegate { scroll.verticalNormalizedPosition = 0f; });
    }
}
