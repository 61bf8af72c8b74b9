/*
 * Header of the group-info screen: shows the group name and, by screen orientation, either a back
 * button in portrait or a close button in landscape, each passing to the matching ChatController
 * action.
 */
using UnityEngine;
using UnityEngine.UI;
using Messages;

public class ChatHeaderGroupInfo : MonoBehaviour {

	[SerializeField]GameObject backButton, closeButton;
	[SerializeField]Text groupNameText;


	void Awake() {
		backButton.SetActive(!GlobalData.Instance.IsLandscape);
		closeButton.SetActive(GlobalData.Instance.IsLandscape);
	}

	public void LoadingChatGroupInfoView(ChatGroup chatGroup){
		groupNameText.text = chatGroup.groupName;
	}

	public void OnGroupInfoClicked() {
	}

	public void OnBackButtonClicked() {
		AudioObject.Instance.PlayButtonClick();
		ChatController.Instance.OnBackButtonClicked();
	}

	public void OnCloseButtonClicked() {
		AudioObject.Instance.PlayButtonClick();
		ChatController.Instance.CloseGroupInfoPanel();
	}
}
