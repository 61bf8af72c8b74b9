/*
 * Renders one entry of the chat-group list: picture, name, last message with its time, and an
 * unread badge read from the local SQLite store. SetData must run before the other members, since
 * they read the stored group. Clicking opens that group's chat panel unless the row is already
 * highlighted.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using CommonLib;
using Messages;

public class ChatGroupRow : MonoBehaviour {

	const int TEXT_CHAT = 1;
	const int GAME_LINK_CHAT = 9;

	[SerializeField]Image academyBG, globalBG;
	[SerializeField]GameObject selectedImage;

	[SerializeField]Image displayPic;
	[SerializeField]Text groupNameText;
	[SerializeField]Text lastChatText;
	[SerializeField]Text lastChatReceivedTimeText;
	[SerializeField]GameObject unredMessageIcon;
	[SerializeField]Text totalUnredMessagesText;

	ChatGroup chatGroupData;

	public void SetData(ChatGroup chatGroup) {
		this.chatGroupData = chatGroup;
		// A one-to-one chat shows the first member other than the local player; if none is found
		// the picture stays as it was.
		if(this.chatGroupData.isSingleUser) {
			int count = chatGroup.membersList.Count;
			for (int i = 0; i < count; i++) {
				PlayerChat playerChat = chatGroup.membersList[i];
				if(playerChat.playerId != PlayerInfo.Instance.playerId) {
					ImageHandler.Instance.DownloadProfilePic(playerChat.playerId, playerChat.fbId, playerChat.profilePicType, displayPic, false, true);
					break;
				}
			}
		} else {
			displayPic.sprite = CommonSprites.Instance.GroupProfilePic;
		}

		this.groupNameText.text = this.chatGroupData.groupName;
		academyBG.enabled = true;
		globalBG.enabled = false;
	}

	public void UpdateLatestChat(SingleChat singleChat) {
		string text = singleChat.chatOwner.name + ": " + singleChat.message;
		// Example: owner "Ana" with message "hi" gives "Ana: hi"; a game-link chat gives "Ana :
		// <Challenged a War>"; any other non-text type shows only the message.
		if(singleChat.chatType == GAME_LINK_CHAT) {
			text = singleChat.chatOwner.name + " : <Challenged a War>";
		} else if(singleChat.chatType != TEXT_CHAT) {
			text = singleChat.message;
		}
		this.lastChatText.text = text;
		this.lastChatReceivedTimeText.text = Utilities.GetDateFormat(singleChat.sentTime);
		UpdateUnreadMessageNotif();
	}

	public void UpdateUnreadMessageNotif() {
		int count = SQLiteConnection.Instance.GetUnreadChatCount(chatGroupData.groupId);
		if(count > 0) {
			unredMessageIcon.SetActive(true);
			totalUnredMessagesText.text = count + "";
		} else {
			unredMessageIcon.SetActive(false);
			totalUnredMessagesText.text = string.Empty;
		}
	}

	public long GroupID {
		get {
			// 0 for a row never given data.
			return chatGroupData == null ? 0 : chatGroupData.groupId;
		}
	}

	public void OnChatGroupClick() {
		OnChatGroupClick(true);
	}

	public void OnChatGroupClick(bool playSound) {
		// Ignored while the row is highlighted, so clicking the selected row does nothing.
		if (!selectedImage.activeSelf) {
			if (playSound) {
				AudioObject.Instance.PlayButtonClick();
			}
			PopupLayer.Instance.ShowBusyCursor(0);
			ChatController.Instance.ChangeScreenToChatPanel(chatGroupData, true);
		}
	}

	public bool SelectRow {
		set {
			selectedImage.gameObject.SetActive(value);
		}
	}
}
