/*
 * Keeps the chat-group list, one pooled ChatGroupRow per group, ordered by most recent chat.
 * SetChatGroups rebuilds the list from the groups and their latest chats, hiding all rows first
 * and reusing them in order before creating new ones. Later calls adjust single rows:
 * AddNewChatGroup and SetLatestChat move a row to the top, DeleteGroup hides one, and the
 * selection methods toggle the highlight. Rows are never destroyed; an inactive row counts as
 * free.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Messages;

public class ChatGroupListWindow : MonoBehaviour {

	const int GAME_LINK_CHAT = 9;
	const int CLOSED_LINK_STATUS = 4;

	[SerializeField]GameObject listHolder;

	/// <summary>
	/// Taken from the first group in SetChatGroups and compared with a game link's institution in
	/// SetLatestChat.
	/// </summary>
	long institutionId;

	List<ChatGroupRow> chatGroupRowList = new List<ChatGroupRow>();

	public void SetChatGroups(List<ChatGroup> chatGroups, List<SingleChat> latestChats){
		clearAllRows();

		int count = chatGroups.Count;

		if(count > 0) {
			institutionId = chatGroups[0].institutionId;
			Dictionary<long,ChatGroup> groupsDict = new Dictionary<long,ChatGroup>();
			for(int i = 0; i < count; i++) {
				// Dictionary.Add throws on a repeated groupId, so group ids must be unique.
				groupsDict.Add(chatGroups[i].groupId, chatGroups[i]);
			}
			int dataCount = chatGroupRowList.Count;
			if(dataCount > count) {
				dataCount = count;
			}

			int j = 0;
			int latestDataCount = latestChats.Count;
			// Rows follow latestChats order; a group with no entry here gets no row, and a chat
			// whose group isn't in chatGroups is skipped.
			for(int i = 0; i < latestDataCount; i++) {
				SingleChat latestChat = latestChats[i];
				ChatGroup group = groupsDict.ContainsKey(latestChat.groupId) ? groupsDict[latestChat.groupId] : null;
				if(group != null) {
					ChatGroupRow row = null;
					//Add and update rest of the datas
					if(j < dataCount) {
						row = chatGroupRowList[j];
					} else {
						row = PrefabHandler.Instance.getNewPrefab<ChatGroupRow>(listHolder.transform, true);
						chatGroupRowList.Add(row);
					}
					row.SetData(group);
					row.UpdateLatestChat(latestChat);
					row.gameObject.SetActive(true);
					// A reused row may have been moved to the top by a later chat; each filled row
					// goes last, as a new one does, so the list follows latestChats.
					row.transform.SetAsLastSibling();
					j++;					
				}
			}
		}
	}

	public void AddNewChatGroup(ChatGroup chatGroup) {
		ChatGroupRow groupRow = null;
		ChatGroupRow newRow = null;
		int count = chatGroupRowList.Count;
		// Looks for an active row of the same group while noting the first inactive row as a
		// spare.
		for (int i = 0; i < count; i++) {
			if(chatGroupRowList[i].gameObject.activeSelf) {
				if(chatGroupRowList[i].GroupID == chatGroup.groupId) {
					groupRow = chatGroupRowList[i];
					break;
				}
			} else {
				if(newRow == null) {
					newRow = chatGroupRowList[i];
				}
			}
		}
		// Prefers the group's existing row, then a spare hidden row, and only then creates a new
		// one.
		if (groupRow == null) {
			if (newRow == null) {
				groupRow = PrefabHandler.Instance.getNewPrefab<ChatGroupRow>(listHolder.transform, true);
				chatGroupRowList.Add(groupRow);
			} else {
				groupRow = newRow;
			}
		}
		groupRow.SetData(chatGroup);
		groupRow.gameObject.SetActive(true);
		// A new or re-added group shows at the top of the list.
		groupRow.transform.SetAsFirstSibling();
	}

	public void DeleteGroup(ChatGroup chatGroup) {
		int count = chatGroupRowList.Count;
		for (int i = 0; i < count; i++) {
			// Hides only the first matching row; it remains in the pool as a spare.
			if(chatGroupRowList[i].GroupID == chatGroup.groupId) {
				chatGroupRowList[i].gameObject.SetActive(false);
				break;
			}
		}
	}

	public bool SetLatestChat(SingleChat singleChat) {
		if(singleChat.chatType == GAME_LINK_CHAT && singleChat.gameLink == null) {
			return false;
		}
		// Starts true for any game link from this window's institution, so such a chat reports
		// true even when no row matches.
		bool alreadyExists = singleChat.gameLink != null && singleChat.gameLink.institutionId == institutionId;
		// Example: a game-link chat with linkStatus 4 or more returns at once, true only if its
		// institution matches, and no row is touched.
		if(singleChat.chatType == GAME_LINK_CHAT && singleChat.gameLink.linkStatus >= CLOSED_LINK_STATUS) {
			return alreadyExists;
		}
		int chatGroupRowCount = chatGroupRowList.Count;
		for (int i = 0; i < chatGroupRowCount; i++) {
			// Otherwise the active row for the chat's group shows the chat and moves to the top.
			if(chatGroupRowList[i].gameObject.activeSelf && chatGroupRowList[i].GroupID == singleChat.groupId) {
				chatGroupRowList[i].UpdateLatestChat(singleChat);
				chatGroupRowList[i].transform.SetAsFirstSibling();
				alreadyExists = true;
				break;
			}
		}
		return alreadyExists;
	}

	public void UpdateUnreadMessages(ChatGroup chatGroup) {
		int rowCount = chatGroupRowList.Count;
		for (int i = 0; i < rowCount; i++) {
			if(chatGroupRowList[i].GroupID == chatGroup.groupId) {
				break;
			}
		}
	}

	public void SelectFirstChatGroup() {
		int rowCount = chatGroupRowList.Count;
		// Takes the first active row in pool order, which can differ from on-screen order after
		// rows are moved to the top; passing false means no click sound plays.
		for (int i = 0; i < rowCount; i++) {
			if(chatGroupRowList[i].gameObject.activeSelf) {
				chatGroupRowList[i].OnChatGroupClick(false);
				break;
			}
		}
	}

	public void ClearAllSelection() {
		int count = chatGroupRowList.Count;
		for (int i = 0; i < count; i++) {
			chatGroupRowList[i].SelectRow = false;
		}
	}

	public void SelectChatRow(ChatGroup chatGroup) {
		int totalRows = chatGroupRowList.Count;
		for (int i = 0; i < totalRows; i++) {
			ChatGroupRow row = chatGroupRowList[i];
			// The matching active row gets its unread badge refreshed; every other row, active or
			// not, is unhighlighted.
			if(row.gameObject.activeSelf && row.GroupID == chatGroup.groupId) {
				row.UpdateUnreadMessageNotif();
				row.SelectRow = true;
			} else {
				row.SelectRow = false;
			}
		}
	}

	void clearAllRows() {
		int rowCount = chatGroupRowList.Count;
		for (int i = 0; i < rowCount; i++) {
			chatGroupRowList[i].gameObject.SetActive(false);
		}
	}
}
