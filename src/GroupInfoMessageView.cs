/*
 * Shows an informational chat line, sizing its bubble to the text's preferred height plus 30; text
 * 40 high gives a bubble 70 high.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Messages;

public class GroupInfoMessageView : MonoBehaviour {

	[SerializeField]Text messageText;
	[SerializeField]Transform bubbleDimension;

	const int WINDOW_HEIGHT = 30;

	SingleChat chatData;

	public void SetData(SingleChat chat) {
		chatData = chat;
		messageText.text = chatData.message;
		ViewUtils.SetHeight(bubbleDimension, messageText.preferredHeight + WINDOW_HEIGHT);
	}
}
