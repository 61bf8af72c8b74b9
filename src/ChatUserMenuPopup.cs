/*
 * Popup of actions on one group member. SetSelectedPlayer hides every option, then enables those
 * allowed by whether the member is the local player, whether the local player is an admin and
 * whether the group is the institution's default one, and sizes the popup to the count. Removal
 * and admin changes go through a confirmation popup and send a message about the current chat
 * group.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using CommonLib;
using Messages;

public class ChatUserMenuPopup : BasePopup {

	[SerializeField]GameObject viewProfile, messageUser, removeUser, adminHandler, exitGroup;
	[SerializeField]Text adminHandlerText;
	[SerializeField]Image profilePic;
	[SerializeField]Text userName;

	/// <summary>
	/// Height is a base plus a fixed step per visible option.
	/// </summary>
	const int POPUP_HEIGHT = 156, INCREMENT = 90;

	PlayerChat selectedPlayer;
	bool isPlayerAdmin;

	public void SetSelectedPlayer(PlayerChat player, bool isPlayerAdmin) {
		clearAll();
		ImageHandler.Instance.DownloadProfilePic(player.playerId, player.fbId, player.profilePicType, profilePic, false, true);
		this.selectedPlayer = player;
		this.isPlayerAdmin = isPlayerAdmin;
		int additions = 0;
		bool amAdmin = ChatController.Instance.AmIGroupAdmin;
		bool isMe = (selectedPlayer.playerId == PlayerInfo.Instance.playerId);
		// Reads ChatController.Instance.CurrentChatGroup, so a current group must be set before
		// the popup is filled.
		bool isDefaultGroup = GlobalData.Instance.CurrentInstitution != null && GlobalData.Instance.CurrentInstitution.defaultGroupId == ChatController.Instance.CurrentChatGroup.groupId;

		{
			// View profile is offered in every case.
			viewProfile.SetActive(true);
			additions++;
		}

		if(isMe) {
			if(!isDefaultGroup) {
				exitGroup.SetActive(true);
				additions++;
			}
		} else {
			messageUser.SetActive(true);
			additions++;
			// Admin options appear only for an admin outside the default group; removal only when
			// the member is not an admin.
			if(amAdmin && !isDefaultGroup) {
				adminHandler.SetActive(true);
				additions++;
				if(!isPlayerAdmin) {
					removeUser.SetActive(true);
					additions++;
				}
			}
		}

		adminHandlerText.text = this.isPlayerAdmin ? "Demote from Admin" : "Make Group Admin";
		userName.text = selectedPlayer.name;
		// Example: an admin viewing another non-admin member shows 4 options, giving 156 + 4 * 90
		// = 516; the local player in the default group shows 1, giving 246.
		resizePopup = new Vector2(popupSize.x, POPUP_HEIGHT + additions * INCREMENT);
	}

	void clearAll() {
		viewProfile.SetActive(false);
		messageUser.SetActive(false);
		removeUser.SetActive(false);
		adminHandler.SetActive(false);
		exitGroup.SetActive(false);
	}

	public void OnViewProfile() {
		AudioObject.Instance.PlayButtonClick();
		BaseController.Instance.SendViewProfileRequest(selectedPlayer.playerId);
		hidePopup();
	}

	public void OnMessageUser() {
		AudioObject.Instance.PlayButtonClick();

		ChatGroup chatGroup = SQLiteConnection.Instance.GetSingleUserChatGroup(selectedPlayer.playerId);
		// An existing one-to-one group opens at once; otherwise a new chat is requested under the
		// current group's institution and the popup stays open.
		if(chatGroup != null) {
			ChatController.Instance.ChangeScreenToChatPanel(chatGroup, true);
			hidePopup();
		} else {
			BaseController.Instance.InitiateSingleChat(selectedPlayer.playerId, ChatController.Instance.CurrentChatGroup.institutionId);
		}
	}

	public void OnRemoveUser() {
		AudioObject.Instance.PlayButtonClick();
		string groupName = ChatController.Instance.CurrentChatGroup.groupName;
		string title = "Confirm?";
		string msg = ("Remove '<0>' from '<1>'?".Replace("<0>", selectedPlayer.name));
		msg = msg.Replace("<1>", groupName);
		ConfirmationPopup confirmation = PrefabHandler.Instance.getSingleTonPrefabs<ConfirmationPopup>(PopupLayer.Instance.Layer1, true);
		confirmation.SetMessage(title, msg);
		// The message is sent only on confirmation; cancelling just hides the confirmation.
		confirmation.SetCallback(delegate {
			RemoveUserFromGroup message = new RemoveUserFromGroup();
			message.groupId = ChatController.Instance.CurrentChatGroup.groupId;
			message.userId = selectedPlayer.playerId;
			MessageHandler.Instance.SendMessage(message);
			confirmation.hidePopup();
			hidePopup();
		}, confirmation.hidePopup);
		confirmation.showPopup(0);
	}

	public void OnAdminHandler() {
		AudioObject.Instance.PlayButtonClick();
		string title = "Confirm?";
		string msg = (isPlayerAdmin ? "Demote from Admin" : "Make Group Admin") + "?";
		msg = msg.Replace("<0>", selectedPlayer.name);
		ConfirmationPopup confirmation = PrefabHandler.Instance.getSingleTonPrefabs<ConfirmationPopup>(PopupLayer.Instance.Layer1, true);
		confirmation.SetMessage(title, msg);
		confirmation.SetCallback(delegate {
			// The flag chooses between the demote and promote messages.
			if(isPlayerAdmin) {
				RemoveUserAdmin message = new RemoveUserAdmin();
				message.groupId = ChatController.Instance.CurrentChatGroup.groupId;
				message.userId = selectedPlayer.playerId;
				MessageHandler.Instance.SendMessage(message);
			} else {
				MakeUserAdmin message = new MakeUserAdmin();
				message.groupId = ChatController.Instance.CurrentChatGroup.groupId;
				message.userId = selectedPlayer.playerId;
				MessageHandler.Instance.SendMessage(message);
			}
			hidePopup();
			confirmation.hidePopup();
		}, confirmation.hidePopup);
		confirmation.showPopup(0);
	}

	public void OnExitGroup() {
		AudioObject.Instance.PlayButtonClick();
		ChatController.Instance.OnExitGroupSelect();
	}
}
