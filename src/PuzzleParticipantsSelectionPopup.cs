/*
 * A popup lists chat groups and then players as reusable selection rows, lets the user toggle any
 * number of them, and passes the selected rows to a callback on posting. SetData loads the groups
 * and picks the player source: the default group's members inside an institution, or the profile
 * list otherwise. refreshPlayers refills existing rows, creates more through PrefabHandler, or
 * hides the extras. onRowSelection adds rows to selectedGroupList or takes them out.
 */
using Messages;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CommonLib;
using System;
using static CommonLib.CommonUtils;

public class PuzzleParticipantsSelectionPopup : BasePopup
{
    [SerializeField]
    private Transform groupHolder;

    private GenericCallbackWithData selectionCallback = null;
    /// <summary>
    /// Holds every row created, shown or hidden, in display order.
    /// </summary>
    private List<GroupSelectionRow> groupsList = new List<GroupSelectionRow>();
    /// <summary>
    /// Holds the rows toggled on; OnPostPuzzleClick hands this list to the callback.
    /// </summary>
    private List<GroupSelectionRow> selectedGroupList = new List<GroupSelectionRow>();

    public void SetData(GenericCallbackWithData selectionCallback)
    {
        this.selectionCallback = selectionCallback;
        // Each SetData starts with an empty selection.
        selectedGroupList.Clear();
        List<ChatGroup> groups = SQLiteConnection.Instance.GetChatGroupList(false, GlobalData.Instance.CurrentInstitutionID, -1);
        List<BasePlayer> playerDataList = new List<BasePlayer>();
        // With a positive institution id, players are copied one by one from the default group's
        // member list.
        if (GlobalData.Instance.CurrentInstitutionID > 0)
        {
            ChatGroup defaultGroup = SQLiteConnection.Instance.GetDefaultChatGroup();
            int membersCount = defaultGroup.membersList.Count;
            for (int i = 0; i < membersCount; i++)
            {
                playerDataList.Add(defaultGroup.membersList[i]);
            }
        }
        else
        {
            playerDataList = SQLiteConnection.Instance.GetUserProfilesList(GlobalData.Instance.CurrentInstitutionID, true, true);
        }
        refreshPlayers(groups, playerDataList);
    }
    /// <summary>
    /// Groups fill the first rows and players the rest. playerIndex is shared by both loops, so the
    /// second loop carries on where the first stopped. Example: 2 groups, 3 players and 4 existing
    /// rows give rows 0–1 the groups, rows 2–3 players 0–1, and one new row for player 2.
    /// </summary>
    private void refreshPlayers(List<ChatGroup> groupDataList, List<BasePlayer> playerDataList)
    {
        int groupsCount = groupDataList.Count;
        int playerCount = playerDataList.Count;
        int totalRowCount = groupsCount + playerCount;
        int currentCount = groupsList.Count;

        int rowIndex = 0;
        int playerIndex = 0;

        for (; rowIndex < currentCount && rowIndex < totalRowCount; rowIndex++)
        {
            groupsList[rowIndex].gameObject.SetActive(true);
            if (rowIndex < groupsCount)
            {
                groupsList[rowIndex].SetData(groupDataList[rowIndex], onRowSelection);
            }
            else
            {
                groupsList[rowIndex].SetData(playerDataList[playerIndex++], onRowSelection);
            }
        }

        // This is zero or negative when there are at least as many rows as items; the surplus rows
        // are then hidden.
        int remainingDataCount = totalRowCount - currentCount;

        if (remainingDataCount > 0)
        {
            List<GroupSelectionRow> playerRows = PrefabHandler.Instance.getPrefabList<GroupSelectionRow>(remainingDataCount, groupHolder);
            rowIndex = currentCount;
            for (; rowIndex < totalRowCount; rowIndex++)
            {
                // New prefabs are numbered from 0, hence the offset by currentCount.
                GroupSelectionRow item = playerRows[rowIndex - currentCount];
                item.transform.SetParent(groupHolder, false);

                if (rowIndex < groupsCount)
                {
                    item.SetData(groupDataList[rowIndex], onRowSelection);
                }
                else
                {
                    item.SetData(playerDataList[playerIndex++], onRowSelection);
                }
                groupsList.Add(item);
            }
        }
        else
        {
            rowIndex = totalRowCount;
            // Hidden rows stay in the list for reuse; refilling makes them visible again.
            for (; rowIndex < currentCount; rowIndex++)
            {
                groupsList[rowIndex].gameObject.SetActive(false);
            }
        }
    }

    private void onRowSelection(System.Object selectedPlayer)
    {
        // The row itself arrives as the object argument; a second tap on a selected row unselects
        // it.
        GroupSelectionRow groupSelectionRow = (GroupSelectionRow)selectedPlayer;
        if (selectedGroupList.Contains(groupSelectionRow))
        {
            groupSelectionRow.UnselectGroup();
            selectedGroupList.Remove(groupSelectionRow);
        }
        else
        {
            groupSelectionRow.SelectGroup();
            selectedGroupList.Add(groupSelectionRow);
        }
    }

    public override void hidePopup(bool hardClose = false)
    {
        base.hidePopup(hardClose);
    }

    public void OnPostPuzzleClick()
    {
        // Without a selection, an error shows on Layer2 and this popup stays open.
        if (selectedGroupList.Count == 0)
        {
            InformationPopup errorPopup = PrefabHandler.Instance.getSingleTonPrefabs<InformationPopup>(PopupLayer.Instance.Layer2);
            errorPopup.SetMessage("Error", "Please select at least one group or friend.", "Okay");
            errorPopup.showPopup();
        }
        else
        {
            if (selectionCallback != null)
            {
                // The callback receives the selection list object itself before the popup hides.
                selectionCallback(selectedGroupList);
            }
            hidePopup();
        }
    }
}
