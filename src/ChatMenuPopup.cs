/*
 * Menu popup whose new-group option closes it and opens the group-creation popup.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ChatMenuPopup : BasePopup {
	public void OnNewGroup() {
		hidePopup();
		BaseController.Instance.ShowCreateChatGroupPopup();
	}

	public void OnNewChat() {
		
	}
}
