/*
 * Fills a pooled list of GroupSelectionRow objects with chat groups or players and keeps one row
 * selected. The list type decides the source: a local SQLite query, ten computer levels built in
 * memory, or an institution list from the server. Each fill reuses the existing rows in order and
 * adds rows only when the list grew; clearAll has already hidden the rows that go unused. The
 * selected row is the one matching the id given to SetData, a row kept from before, the default
 * group's row, or the first visible row. Its group or player is reported through the callback.
 */
using System;
using System.Collections.Generic;
using Messages;
using UnityEngine;
using UnityEngine.UI;

public class TeamSelectionPanel : MonoBehaviour
{
	[SerializeField]
	private Transform					listHolder;
	[SerializeField]
	private Text						comingSoonText;

	/// <summary>
	/// True while SetData, or the institution list it is waiting for, is choosing rows. Callbacks
	/// sent then report isFromShowingView as true, which a user click does not.
	/// </summary>
	private bool						isFromSetData;
	/// <summary>
	/// Decides whether rows are compared and reported by Player or by ChatGroup. clearAll clears
	/// it, and only the three player list types set it.
	/// </summary>
	private bool						isSinglePlayerList;

	/// <summary>
	/// Kept so OnAllInstitutionsResponse can preselect using the id from the earlier SetData.
	/// </summary>
	private long						initialSelectGroupID;
	private GroupSelectionRow			selectedGroup;
	private List<GroupSelectionRow>		groupRowList = new List<GroupSelectionRow>();
	private PanelListType				listType = PanelListType.AllGroupsAndFriends;
	private SelectionChangeCallback		selectionChange;

	public void SetData(PanelListType listType, SelectionChangeCallback selectionCallback, long selectedGroupID, ChatGroup myProfileGroup = null, string emptyListText = "Coming Soon")
	{
		comingSoonText.text						= emptyListText;
		initialSelectGroupID					= selectedGroupID;
		this.listType							= listType;
		isFromSetData							= true;
		this.selectionChange					= selectionCallback;
		clearAll();
		List<ChatGroup> chatGroups				= new List<ChatGroup>();
		List<BasePlayer> playerList				= new List<BasePlayer>();
		// Passed as the last argument of most group queries; the AllFriends query does not take
		// it.
		int defaultGroupLimit					= 4;

		switch(this.listType)
		{
		case PanelListType.OnlyAcademyGroups:
			chatGroups 							= SQLiteConnection.Instance.GetChatGroupList(false, GlobalData.Instance.CurrentInstitutionID, defaultGroupLimit);
			break;

		case PanelListType.OnlyGlobalGroups:
			chatGroups 							= SQLiteConnection.Instance.GetChatGroupList(false, 0, defaultGroupLimit);
			break;

		case PanelListType.AllGroups:
			chatGroups 							= SQLiteConnection.Instance.GetChatGroupList(false, -1, defaultGroupLimit);
			break;

		case PanelListType.OnlyAcademyFriends:
			playerList 							= SQLiteConnection.Instance.GetUserProfilesList(GlobalData.Instance.CurrentInstitutionID, true, false);
			isSinglePlayerList					= true;
			break;

		case PanelListType.OnlyGlobalFriends:
			playerList 							= SQLiteConnection.Instance.GetUserProfilesList(0, true, true);
			isSinglePlayerList					= true;
			break;

		case PanelListType.AllFriends:
			chatGroups 							= SQLiteConnection.Instance.GetChatGroupList(true);
			break;

		case PanelListType.AcademyGroupsAndFriends:
			chatGroups 							= SQLiteConnection.Instance.GetChatGroupList(GlobalData.Instance.CurrentInstitutionID, defaultGroupLimit);
			break;

		case PanelListType.GlobalGroupsAndFriends:
			chatGroups 							= SQLiteConnection.Instance.GetChatGroupList(0, defaultGroupLimit);
			break;

		case PanelListType.AllGroupsAndFriends:
			chatGroups 							= SQLiteConnection.Instance.GetChatGroupList(-1, defaultGroupLimit);
			break;

		case PanelListType.OnlyCoaches:
			playerList 							= SQLiteConnection.Instance.GetUserProfilesList(GlobalData.Instance.CurrentInstitutionID, false, true);
			isSinglePlayerList					= true;
			break;

		case PanelListType.ComputerLevel:
			// Computer levels are built in memory: ten groups named "Level - 1" to "Level - 10",
			// with ids -1 to -10.
			for(int i = 1; i <= 10; i++)
			{
				ChatGroup levelGroup			= new ChatGroup();
				levelGroup.groupName			= "Level - " + i;
				levelGroup.groupId				= -i;
				levelGroup.institutionId		= GlobalData.Instance.CurrentInstitutionID;
				chatGroups.Add(levelGroup);
			}
			break;
		case PanelListType.OtherAcademyList:
			// The list for this type is asked for here and arrives through
			// OnAllInstitutionsResponse; isFromSetData stays true until then.
			MessageHandler.Instance.SendMessage(new AllInstitutionRequest());
			return;
		}
		if(myProfileGroup != null)
		{
			// The optional profile group takes the first row. For a player list type it also makes
			// chatGroups non-empty, so the group path below runs and the player list is not used.
			chatGroups.Insert(0, myProfileGroup);
		}
		// Groups are used when any were found. Otherwise the players are used, and an empty player
		// list shows the empty-list text.
		if(chatGroups.Count > 0)
		{
			setChatGroupData(chatGroups, initialSelectGroupID);
		}
		else
		{
			setPlayerListData(playerList, initialSelectGroupID);
		}
		// selectedGroup is not reset by clearAll, so a row picked in an earlier call can be kept
		// here, as long as the new list still shows its group or player in that row.
		if(selectedGroup != null)
		{
			onGroupSelection(selectedGroup);
		}
		isFromSetData							= false;
	}




	/// <summary>
	/// Turns each institution other than the current one into a group named after it, using its
	/// default group id as the id. The selection here is marked on the rows without sending a
	/// callback, unlike in SetData.
	/// </summary>
	public void OnAllInstitutionsResponse(AllInstitutionResponse allInstitution)
	{
		List<ChatGroup> chatGroups				= new List<ChatGroup>();
		int institutionCount					= allInstitution.institutionList.Count;
		for(int i = 0; i < institutionCount; i++)
		{
			Institution institution				= allInstitution.institutionList[i];
			if(institution.institutionId != GlobalData.Instance.CurrentInstitutionID)
			{
				ChatGroup group					= new ChatGroup();
				group.isSingleUser				= false;
				group.groupId					= institution.defaultGroupId;
				group.groupName					= institution.institutionName;
				chatGroups.Add(group);
			}
		}

		// Needed here because setChatGroupData, which also sets it, is skipped for an empty list.
		comingSoonText.gameObject.SetActive(chatGroups.Count <= 0);
		if(chatGroups.Count > 0)
		{
			setChatGroupData(chatGroups, initialSelectGroupID);
		}
		if(selectedGroup != null)
		{
			onGroupSelection(selectedGroup, false);
		}
		isFromSetData							= false;
	}

	private void setChatGroupData(List<ChatGroup> chatGroups, long selectedGroupID)
	{
		comingSoonText.gameObject.SetActive(chatGroups.Count <= 0);
		// Example: 3 pooled rows and 5 groups gives listDiff 2, so rows 0 to 2 are refilled and 2
		// new rows are made for groups 3 and 4. With 5 rows and 3 groups the last 2 rows stay
		// hidden.
		int pastListCount						= groupRowList.Count;
		int currentListCount					= chatGroups.Count;
		int listDiff							= currentListCount - pastListCount;
		for(int i = 0; i < pastListCount && i < currentListCount; i++)
		{
			GroupSelectionRow groupSelection	= groupRowList[i];
			// A row picked earlier stays picked only while it keeps its group or player.
			if(groupSelection == selectedGroup && (groupSelection.ChatGroup == null || groupSelection.ChatGroup.groupId != chatGroups[i].groupId))
			{
				selectedGroup					= null;
			}
			groupSelection.SetData(chatGroups[i], onGroupSelection);
			groupSelection.gameObject.SetActive(true);
			// A later match replaces an earlier one, so with duplicate ids the last matching row
			// is selected.
			if(chatGroups[i].groupId == selectedGroupID)
			{
				selectedGroup					= groupSelection;
			}
		}

		if(listDiff > 0)
		{
			List<GroupSelectionRow> rowList		= PrefabHandler.Instance.getPrefabList<GroupSelectionRow>(listDiff, listHolder);
			for(int i = 0; i < listDiff; i++)
			{
				GroupSelectionRow groupSelection= rowList[i];
				groupSelection.SetData(chatGroups[pastListCount + i], onGroupSelection);
				groupSelection.gameObject.SetActive(true);
				groupRowList.Add(groupSelection);
				if(chatGroups[pastListCount + i].groupId == selectedGroupID)
				{
					selectedGroup					= groupSelection;
				}
			}
		}
		// Used when nothing matched or the kept row is hidden: the default group's row if
		// chatGroups contains that group, otherwise the first visible row.
		if(selectedGroup == null || !selectedGroup.gameObject.activeSelf)
		{
			ChatGroup defaultGroup				= SQLiteConnection.Instance.GetDefaultChatGroup();
			if(defaultGroup == null || !chatGroups.Contains(defaultGroup))
			{
				int rowCount					= groupRowList.Count;
				for(int i = 0; i < rowCount; i++)
				{
					if(groupRowList[i].gameObject.activeSelf)
					{
						selectedGroup			= groupRowList[i];
						break;
					}
				}
			} 
			else
			{
				int rowCount					= groupRowList.Count;
				for(int i = 0; i < rowCount; i++)
				{
					if(groupRowList[i].ChatGroup.groupId == defaultGroup.groupId)
					{
						selectedGroup			= groupRowList [i];
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Uses the same pooling and matching as setChatGroupData but compares playerId, and always
	/// falls back to the first visible row.
	/// </summary>
	private void setPlayerListData(List<BasePlayer> playerList, long selectedGroupID)
	{
		comingSoonText.gameObject.SetActive(playerList.Count <= 0);
		int pastListCount						= groupRowList.Count;
		int currentListCount					= playerList.Count;
		int listDiff							= currentListCount - pastListCount;
		for(int i = 0; i < pastListCount && i < currentListCount; i++)
		{
			GroupSelectionRow groupSelection	= groupRowList[i];
			if(groupSelection == selectedGroup && (groupSelection.Player == null || groupSelection.Player.playerId != playerList[i].playerId))
			{
				selectedGroup					= null;
			}
			groupSelection.SetData(playerList[i], onGroupSelection);
			groupSelection.gameObject.SetActive(true);
			if(playerList[i].playerId == selectedGroupID)
			{
				selectedGroup					= groupSelection;
			}
		}

		if(listDiff > 0)
		{
			List<GroupSelectionRow> rowList		= PrefabHandler.Instance.getPrefabList<GroupSelectionRow>(listDiff, listHolder);
			for(int i = 0; i < listDiff; i++)
			{
				GroupSelectionRow groupSelection= rowList[i];
				groupSelection.SetData(playerList[pastListCount + i], onGroupSelection);
				groupSelection.gameObject.SetActive(true);
				groupRowList.Add(groupSelection);
				if(playerList[pastListCount + i].playerId == selectedGroupID)
				{
					selectedGroup					= groupSelection;
				}
			}
		}

		if(selectedGroup == null || !selectedGroup.gameObject.activeSelf)
		{
			int rowCount						= groupRowList.Count;
			for(int i = 0; i < rowCount; i++)
			{
				if(groupRowList[i].gameObject.activeSelf)
				{
					selectedGroup				= groupRowList[i];
					break;
				}
			}
		}
	}

	private void onGroupSelection(object selectObject)
	{
		onGroupSelection(selectObject, true);
	}

	/// <summary>
	/// Every pooled row is marked selected or unselected by id, including hidden rows left over
	/// from a longer list. Several rows with the same id all show as selected.
	/// </summary>
	private void onGroupSelection(object selectObject, bool sendCallback)
	{
		selectedGroup							= (GroupSelectionRow) selectObject;

		long selectedID							= 0;
		int rowCount							= groupRowList.Count;

		if(isSinglePlayerList)
		{
			selectedID							= selectedGroup.Player.playerId;
			for(int i = 0; i < rowCount; i++)
			{
				if(selectedID != groupRowList[i].Player.playerId)
				{
					groupRowList[i].UnselectGroup();
				}
				else
				{
					groupRowList[i].SelectGroup();
				}
			}
		}
		else
		{
			selectedID							= selectedGroup.ChatGroup.groupId;
			for(int i = 0; i < rowCount; i++)
			{
				if(selectedID != groupRowList[i].ChatGroup.groupId)
				{
					groupRowList[i].UnselectGroup();
				}
				else
				{
					groupRowList[i].SelectGroup();
				}
			}
		}
		// A user click arrives through the one-argument overload and sends the callback;
		// isFromSetData tells it apart from selection made during a fill.
		if(sendCallback)
		{
			sendSelectionCallback(isFromSetData);
		}
	}

	public void SelectAcademy()
	{

	}

	public void SelectGlobal()
	{

	}

	public void SelectBoth()
	{

	}

	/// <summary>
	/// Resends the current selection unchanged, flagged as coming from a showing view.
	/// </summary>
	public void ShowingView()
	{
		sendSelectionCallback(true);
	}

	private void sendSelectionCallback(bool isFromShowingView)
	{
		// Nothing is sent until a row is selected, so an empty list gives no callback.
		if(selectedGroup != null
		   && selectionChange != null)
		{
			object selectedObject						= null;
			if(isSinglePlayerList)
			{
				selectedObject							= selectedGroup.Player;
			}
			else
			{
				selectedObject							= selectedGroup.ChatGroup;
			}
			// The last argument is always false here; TeamOpponentSelectionPanel replaces it with
			// its switch side.
			selectionChange.Invoke(selectedObject, isFromShowingView, isSinglePlayerList, false);

		}
	}

	/// <summary>
	/// Rows are hidden, not destroyed, so later fills can reuse them.
	/// </summary>
	private void clearAll()
	{
		int rowCount							= groupRowList.Count;
		for(int i = 0; i < rowCount; i++)
		{
			groupRowList[i].gameObject.SetActive(false);
		}
		isSinglePlayerList						= false;
	}

	/// <summary>
	/// Every value except ComputerLevel and OtherAcademyList runs a SQLite query in SetData.
	/// </summary>
	public enum PanelListType
	{
		OnlyAcademyGroups,
		OnlyGlobalGroups,
		AllGroups,
		OnlyAcademyFriends,
		OnlyGlobalFriends,
		AllFriends,
		AcademyGroupsAndFriends,
		GlobalGroupsAndFriends,
		AllGroupsAndFriends,
		OnlyCoaches,
		ComputerLevel,
		OtherAcademyList
	}

	/// <summary>
	/// selectedGroup is a BasePlayer when isSinglePlayerGroup is true and a ChatGroup otherwise.
	/// </summary>
	public delegate void SelectionChangeCallback(object selectedGroup, bool isFromShowingView, bool isSinglePlayerGroup, bool isSingleOpponent);
}
