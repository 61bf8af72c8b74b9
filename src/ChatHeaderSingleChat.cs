/*
 * Header of a chat window. For group chats it lists a few member names under the group name; for
 * one-to-one chats it shows the other member's picture. Tapping the header opens group info or
 * that member's profile.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using CommonLib;
using Messages;

public class ChatHeaderSingleChat : MonoBehaviour {

	[SerializeField]GameObject backButton;
	[SerializeField]GameObject infoPanel;
	[SerializeField]Text groupNameText;
	[SerializeField]Text groupMembersText;
	[SerializeField]Image groupImage;

	void Awake() {
		if(GlobalData.Instance.IsLandscape) {
			backButton.SetActive(false);
			// In landscape the back button is hidden and the info panel's left edge moves 20 units
			// in.
			infoPanel.transform.GetComponent<RectTransform>().offsetMin = new Vector2(20f, 0);
		}
	}

	public void LoadingChatWindow(ChatGroup chatGroup) {
		groupNameText.text = chatGroup.groupName;
		int count = chatGroup.membersList.Count;
		if(chatGroup.isSingleUser == false) {
			ViewUtils.SetYPos(groupNameText.transform, 15f);
			groupMembersText.gameObject.SetActive(true);
			// Up to 10 members are scanned in landscape, 4 in portrait.
			int total = (GlobalData.Instance.IsLandscape ? 10 : 4);
			total = total > count ? count : total;
			bool meIn = false;
			string membersName = string.Empty;
			for (int i = 0; i < total; i++) {
				if(chatGroup.membersList[i].playerId != PlayerInfo.Instance.playerId) {
					membersName += (chatGroup.membersList[i].name + ", ");
				} else {
					// Skipping the local player extends the scan by one when more members remain;
					// otherwise "You" is added last. Example: members A, me, B, C, D in portrait
					// list "A, B, C, D"; members A, B, me list "A, B, You".
					if(total<count) {
						total++;
					} else {
						meIn = true;
					}
				}
			}
			
			if(meIn) {
				membersName += ("You");
			} else {
				// Drops the trailing ", " left by the last name.
				membersName = membersName.Substring(0,membersName.Length-2);
			}
			groupMembersText.text = membersName;
			groupImage.sprite = CommonSprites.Instance.GroupProfilePic;
		} else {
			ViewUtils.SetYPos(groupNameText.transform, 0);
			groupMembersText.gameObject.SetActive(false);

			for (int i = 0; i < count; i++) {
				PlayerChat playerChat = chatGroup.membersList[i];
				if(playerChat.playerId != PlayerInfo.Instance.playerId) {
					ImageHandler.Instance.DownloadProfilePic(playerChat.playerId, playerChat.fbId, playerChat.profilePicType, groupImage, false, true);
					break;
				}
			}
		}
	}

	public void OnGroupInfoClicked() {
		AudioObject.Instance.PlayButtonClick();
		if(ChatController.Instance.CurrentChatGroup.isSingleUser == false) {
			ChatController.Instance.ChangeScreenToGroupInfo(true);
		} else {
			long playerId = 0;
			int count = ChatController.Instance.CurrentChatGroup.membersList.Count;
			for (int i = 0; i < count; i++) {
				if(ChatController.Instance.CurrentChatGroup.membersList[i].playerId != PlayerInfo.Instance.playerId) {
					playerId = ChatController.Instance.CurrentChatGroup.membersList[i].playerId;
					break;
				}
			}
			// Sends the profile request only if a member other than the local player was found.
			if(playerId > 0) {
				BaseController.Instance.SendViewProfileRequest(playerId);
			}
		}
	}

	public void OnBackButtonClicked() {
		AudioObject.Instance.PlayButtonClick();
		ChatController.Instance.OnBackButtonClicked();
		
	}


}
