/*
 * Shows one informational game chat entry: the sender, the message, and an icon for on-vacation or
 * available status chats. It then resizes itself to fit the message.
 */
using Messages;
using UnityEngine;
using UnityEngine.UI;

public class GameChatInfoPanel : MonoBehaviour {

	[SerializeField] private Text senderName;
	[SerializeField] private Text message;

	[SerializeField] private Image vacationIcon;
	[SerializeField] private Image iAmbackIcon;

	const int BARE_PANEL_HEIGHT = 45;

	GameChat infoChat;

	public void SetData(GameChat gameChat)
	{
		infoChat = gameChat;
		senderName.text = infoChat.chatOwner.name;
		message.text = infoChat.chatMessage;

		vacationIcon.enabled = infoChat.chatType == (int)MessageDataConstants.GameChatType.OnVacation;
		iAmbackIcon.enabled = infoChat.chatType == (int)MessageDataConstants.GameChatType.Available;

		RectTransform myPanel = (RectTransform)transform;

		// Height is the message's preferred height plus the fixed 45-unit frame, so a 60-unit
		// message gives a 105-unit panel; the width is kept.
		myPanel.sizeDelta = new Vector2(myPanel.sizeDelta.x, message.preferredHeight + BARE_PANEL_HEIGHT);
	}
}
