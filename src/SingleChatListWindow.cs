using Messages;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CommonLib;

public class SingleChatListWindow : MonoBehaviour
{
    [SerializeField]
    private GameObject listHolder;
    [SerializeField]
    private ScrollRect scroll;
    [SerializeField]
    private InputField chatInput;
    [SerializeField]
    private MyChatView myChatView;
    [SerializeField]
    private OpponentsChatView opponentsChatView;
    [SerializeField]
    private GroupInfoMessageView groupInfoMessageView;

    private List<GameLinkPrefab> gameLinkPrefabList = new List<GameLinkPrefab>();
    private List<MyChatView> myChatList = new List<MyChatView>();
    private List<OpponentsChatView> opponentsChatList = new List<OpponentsChatView>();
    private List<GroupInfoMessageView> groupInfoList = new List<GroupInfoMessageView>();

    public void SetChats(List<SingleChat> chatList)
    {
        clearAllRows();
        int count = chatList.Count;
        for (int i = 0; i < count; i++)
        {
            AddChat(chatList[i], false);
        }
        scrollDown();

        //Send Group Invitation to add users automatically
        ChatGroup currentGroup = ChatController.Instance.CurrentChatGroup;
        if (currentGroup.isSingleUser == false && currentGroup.membersList.Count < 2)
        {
            ChatController.Instance.OnAddParticipants();
        }
    }

    private void clearAllRows()
    {
        int rowCount = gameLinkPrefabList.Count;
        for (int i = 0; i < rowCount; i++)
        {
            gameLinkPrefabList[i].gameObject.SetActive(false);
        }
        rowCount = myChatList.Count;
        for (int i = 0; i < rowCount; i++)
        {
            myChatList[i].gameObject.SetActive(false);
        }
        rowCount = opponentsChatList.Count;
        for (int i = 0; i < rowCount; i++)
        {
            opponentsChatList[i].gameObject.SetActive(false);
        }
        rowCount = groupInfoList.Count;
        for (int i = 0; i < rowCount; i++)
        {
            groupInfoList[i].gameObject.SetActive(false);
        }
    }

    public void AddChat(SingleChat singleChat, bool scrollDown = true)
    {
        bool wasAtTheBottom = scroll.verticalNormalizedPosition < 0.01f;

        MessageDataConstants.SingleChatType chatType = (MessageDataConstants.SingleChatType)singleChat.chatType;

        switch (chatType)
        {
            case MessageDataConstants.SingleChatType.UserAdd:
            case MessageDataConstants.SingleChatType.UserRemove:
            case MessageDataConstants.SingleChatType.UserLeft:
            case MessageDataConstants.SingleChatType.ChangeGroupName:
            case MessageDataConstants.SingleChatType.ChangeGroupIcon:
            case MessageDataConstants.SingleChatType.GroupCreated:
                {
                    addGroupInfoView(singleChat);
                    break;
                }
            case MessageDataConstants.SingleChatType.GameLink:
            case MessageDataConstants.SingleChatType.GameLinkDataChange:
                {
                    addGameLink(singleChat);
                    break;
                }
            case MessageDataConstants.SingleChatType.SimpleChat:
                {
                    if (singleChat.chatOwner.playerId == PlayerInfo.Instance.playerId)
                    {
                        addMyChatView(singleChat);
                    }
                    else
                    {
                        addOpponentsChatView(singleChat);
                    }
                    break;
                }
        }

        if (scrollDown && wasAtTheBottom)
        {
            this.scrollDown();
        }
    }

    private void scrollDown()
    {
        Scene0Controller.Instance.CallAfterDelay(0.1f, delegate ()
        {
            scroll.verticalNormalizedPosition = 0;
        });
    }

    private void addGroupInfoView(SingleChat singleChat)
    {
        GroupInfoMessageView groupInfo = null;
        int count = groupInfoList.Count;
        for (int i = 0; i < count; i++)
        {
            if (groupInfoList[i].gameObject.activeSelf == false)
            {
                groupInfo = groupInfoList[i];
                break;
            }
        }

        if (groupInfo == null)
        {
            groupInfo = Instantiate(groupInfoMessageView);
            groupInfo.transform.SetParent(groupInfoMessageView.transform.parent, false);
            groupInfoList.Add(groupInfo);
        }

        groupInfo.gameObject.SetActive(true);
        groupInfo.transform.SetAsLastSibling();
        groupInfo.SetData(singleChat);
    }

    private void addMyChatView(SingleChat singleChat)
    {
        MyChatView myChat = null;
        int count = myChatList.Count;
        for (int i = 0; i < count; i++)
        {
            if (myChatList[i].gameObject.activeSelf == false)
            {
                myChat = myChatList[i];
                break;
            }
        }

        if (myChat == null)
        {
            myChat = Instantiate(myChatView);
            myChat.transform.SetParent(myChatView.transform.parent, false);
            myChatList.Add(myChat);
        }

        myChat.gameObject.SetActive(true);
        myChat.transform.SetAsLastSibling();
        myChat.SetData(singleChat);
    }

    private void addOpponentsChatView(SingleChat singleChat)
    {
        OpponentsChatView opponentsChat = null;
        int count = opponentsChatList.Count;
        for (int i = 0; i < count; i++)
        {
            if (opponentsChatList[i].gameObject.activeSelf == false)
            {
                opponentsChat = opponentsChatList[i];
                break;
            }
        }

        if (opponentsChat == null)
        {
            opponentsChat = Instantiate(opponentsChatView);
            opponentsChat.transform.SetParent(opponentsChatView.transform.parent, false);
            opponentsChatList.Add(opponentsChat);
        }

        opponentsChat.gameObject.SetActive(true);
        opponentsChat.transform.SetAsLastSibling();
        opponentsChat.SetData(singleChat);
    }

    private void addGameLink(SingleChat singleChat)
    {
        GameLinkPrefab gameLinkPrefab = null;
        GameLinkPrefab emptyGameLinkPrefab = null;
        bool animateForData = true;
        int count = gameLinkPrefabList.Count;
        for (int i = 0; i < count; i++)
        {
            if (gameLinkPrefabList[i].gameObject.activeSelf)
            {
                if (singleChat.gameLink != null && gameLinkPrefabList[i].GameLinkID == singleChat.gameLink.gameLinkId)
                {
                    gameLinkPrefab = gameLinkPrefabList[i];
                    animateForData = false;
                    break;
                }
            }
            else if (emptyGameLinkPrefab == null)
            {
                emptyGameLinkPrefab = gameLinkPrefabList[i];
            }
        }

        if (singleChat.chatType == (int)MessageDataConstants.SingleChatType.GameLinkDataChange)
        {
            if (singleChat.gameLink == null || singleChat.gameLink.linkStatus >= (int)MessageDataConstants.GameLinkStatus.Declined)
            {
                if (gameLinkPrefab != null)
                {
                    gameLinkPrefab.ShrinkMe(true);
                }
                return;
            }
        }

        if (gameLinkPrefab == null)
        {
            if (emptyGameLinkPrefab == null)
            {
                gameLinkPrefab = PrefabHandler.Instance.getNewPrefab<GameLinkPrefab>(myChatView.transform.parent, true);
                gameLinkPrefabList.Add(gameLinkPrefab);
            }
            else
            {
                gameLinkPrefab = emptyGameLinkPrefab;
            }
        }

        gameLinkPrefab.ExpandMe(animateForData);
        gameLinkPrefab.SetGameLink(singleChat.gameLink);
        gameLinkPrefab.transform.SetAsLastSibling();
    }

    public void OnSendChatButtonClick()
    {
        if (chatInput.text.Length > 0)
        {
            ChatController.Instance.OnSendChat(chatInput.text);
            chatInput.text = string.Empty;
        }
    }
}
