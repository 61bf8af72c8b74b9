/*
 * Renders one group member row, showing "You" for the local player, an admin label and the profile
 * picture, and on click opens the member menu popup with the stored player and admin flag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using CommonLib;
using Messages;

public class ChatGroupMemberInfo : MonoBehaviour {

	[SerializeField]Image memberDP;
	[SerializeField]Text memberName;
	[SerializeField]Text adminText;

	PlayerChat playerChat;
	bool isMe, isAdmin;

	/// <summary>
	/// Uses the data from the last SetData call, so SetData must run first.
	/// </summary>
	public void ClickedOnMember() {
		ChatUserMenuPopup popup = PrefabHandler.Instance.getSingleTonPrefabs<ChatUserMenuPopup>(PopupLayer.Instance.Layer1, true);
		popup.SetSelectedPlayer(playerChat, isAdmin);
		popup.showPopup(0);
	}

	public void SetData(PlayerChat playerChat, bool isAdmin) {
		this.playerChat = playerChat;
		this.isAdmin = isAdmin;
		this.isMe = (playerChat.playerId == PlayerInfo.Instance.playerId);

		this.memberName.text = isMe ? "You" : this.playerChat.name;
		adminText.gameObject.SetActive(this.isAdmin);

		ImageHandler.Instance.DownloadProfilePic(playerChat.playerId, playerChat.fbId, playerChat.profilePicType, memberDP, false, true);
	}
}
