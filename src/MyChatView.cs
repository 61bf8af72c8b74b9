/*
 * Shows one chat bubble for either a SingleChat or a GameChat, both funnelled into setData, with
 * the sent time and a height of the text's preferred height plus WINDOW_HEIGHT.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using CommonLib;
using Messages;

public class MyChatView : MonoBehaviour {

	[SerializeField]Text sentTimeText;
	[SerializeField]Text senderNameText;
	[SerializeField]Text messageText;
	[SerializeField]Transform bubbleDimension;

	[SerializeField]int WINDOW_HEIGHT = 45;

	public void SetData(SingleChat chat) {
		setData(chat.message, chat.sentTime, chat.chatOwner);
	}

	public void SetData(GameChat chat) {
		setData(chat.chatMessage, chat.sentTime, chat.chatOwner);
	}

	void setData(string chatMessage, long sentTime, BasePlayer chatOwner) {
		messageText.text = chatMessage;
		sentTimeText.text = Utilities.GetDateFormat(sentTime);
		// The sender label is optional, so views without it still work; the local player appears
		// as "You".
		if(senderNameText != null) {
			senderNameText.text = chatOwner.playerId == PlayerInfo.Instance.playerId ? "You" : chatOwner.name;
		}
		ViewUtils.SetHeight(bubbleDimension, messageText.preferredHeight + WINDOW_HEIGHT);
	}
}
