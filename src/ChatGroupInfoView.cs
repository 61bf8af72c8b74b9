/*
 * Shows a chat group's member list and header controls, reusing a pool of row objects cloned from
 * a template row. SetData first hides every pooled row through clearAll, then refills pooled rows
 * in member order and clones the template only for members beyond the pool's size, so rows are
 * created once and kept for later groups. The local player's row ends up last among the rows. The
 * add-participants and exit controls depend on whether the player is a group admin and whether the
 * group is the institution's default group.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using CommonLib;
using Messages;

public class ChatGroupInfoView : MonoBehaviour {

	[SerializeField]ScrollRect scroller;
	[SerializeField]Image groupIcon;
	[SerializeField]Text totalMembersText;
	[SerializeField]ChatGroupMemberInfo memberInfo;
	[SerializeField]Image addParticipantsIcon;
	[SerializeField]Image addParticipantsArrow;
	[SerializeField]Text addParticipantsText;
	[SerializeField]GameObject exitGroupButton;

	/// <summary>
	/// Kept so OnAddParticipantsClicked can repeat the default-group check for the group last
	/// shown.
	/// </summary>
	ChatGroup currentChatGroup;

	/// <summary>
	/// Pool of every row created so far; hidden rows stay here for reuse rather than being
	/// destroyed.
	/// </summary>
	List<ChatGroupMemberInfo> memberInfoList = new List<ChatGroupMemberInfo>();

	public void SetData(ChatGroup chatGroup) {
		clearAll();
		currentChatGroup = chatGroup;
		string participantsText = "(" + chatGroup.membersList.Count + " Participants)";
		// False when there is no current institution, so then every group counts as non-default.
		bool isDefaultGroup = GlobalData.Instance.CurrentInstitution != null && chatGroup.groupId == GlobalData.Instance.CurrentInstitution.defaultGroupId;
		bool canAddParticipants = ChatController.Instance.AmIGroupAdmin && !isDefaultGroup;
		addParticipantsIcon.enabled = canAddParticipants;
		addParticipantsArrow.enabled = canAddParticipants;
		totalMembersText.enabled = canAddParticipants;
		if(canAddParticipants) {
			addParticipantsText.text = "Add Participants";
			totalMembersText.text = participantsText;
		} else {
			// Without add rights the count moves into the add-participants label, since
			// totalMembersText is disabled.
			addParticipantsText.text = participantsText;
		}
		exitGroupButton.SetActive(!isDefaultGroup);
		int dataCount = memberInfoList.Count;
		int membersCount = chatGroup.membersList.Count;
		// Example: 5 pooled rows and 3 members update 3 rows and create none, leaving 2 hidden; 2
		// pooled rows and 5 members update 2 and create 3.
		if(dataCount > membersCount) {
			dataCount = membersCount;
		}
		membersCount -= dataCount;

		int index = 0;
		ChatGroupMemberInfo meInfo = null;
		//Update datas
		for (int i = 0; i < dataCount; i++, index++) {
			ChatGroupMemberInfo mem = memberInfoList[i];
			mem.SetData(chatGroup.membersList[index], chatGroup.adminList.Contains(chatGroup.membersList[index].playerId));
			mem.gameObject.SetActive(true);
			// Moves the row to the second-to-last child, so rows follow member order while the
			// parent's final child stays after them.
			mem.transform.SetSiblingIndex(memberInfo.transform.parent.childCount-2);
			if(chatGroup.membersList[index].playerId == PlayerInfo.Instance.playerId) {
				meInfo = mem;
			}
		}

		//Add and update rest of the datas
		for (int i = 0; i < membersCount; i++, index++) {
			ChatGroupMemberInfo mem = Instantiate(memberInfo);
			mem.SetData(chatGroup.membersList[index], chatGroup.adminList.Contains(chatGroup.membersList[index].playerId));
			mem.transform.SetParent(memberInfo.transform.parent, false);
			mem.gameObject.SetActive(true);
			mem.transform.SetSiblingIndex(memberInfo.transform.parent.childCount-2);
			memberInfoList.Add(mem);
			if(chatGroup.membersList[index].playerId == PlayerInfo.Instance.playerId) {
				meInfo = mem;
			}
		}

		// Moving the local player's row once more puts it after all other member rows.
		if(meInfo != null) {
			meInfo.transform.SetSiblingIndex(memberInfo.transform.parent.childCount-2);
		}
	}



	void OnDisable() {
		clearAll();
	}

	void clearAll() {
		// A vertical normalized position of 0 scrolls the list to its bottom.
		scroller.verticalNormalizedPosition = 0f;
		int count = memberInfoList.Count;
		for(int i = 0; i < count;i++) {
			memberInfoList[i].gameObject.SetActive(false);
		}
	}

	public void OnGroupIconClicked() {
	}

	public void OnAddParticipantsClicked() {
		// Repeats SetData's rule, so the action is ignored when the option isn't offered.
		if(ChatController.Instance.AmIGroupAdmin && (GlobalData.Instance.CurrentInstitution == null || currentChatGroup.groupId != GlobalData.Instance.CurrentInstitution.defaultGroupId)) {
			AudioObject.Instance.PlayButtonClick();
			ChatController.Instance.OnAddParticipants();
		}
	}

	public void OnExitGroupClicked() {
		AudioObject.Instance.PlayButtonClick();
		ChatController.Instance.OnExitGroupSelect();
	}
}
