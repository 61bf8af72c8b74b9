/*
 * Lets the user pick players from the group's institution who are not yet in a chat group, then
 * asks the server to add them. SetData must run first: it stores the group, filters the
 * institution's profiles down to non-members and fills pooled selection rows through
 * refreshPlayers. Each tap adds a row to the pending selection or removes it. OnAddButtonClick
 * turns that selection into one AddUserToGroup message and then closes the popup.
 */
using CommonLib;
using DG.Tweening;
using Messages;
using System;
using System.Collections.Generic;
using TransitionUI;
using UINavigation;
using UnityEngine;
using UnityEngine.UI;

public class AddParticipantsPopup : BasePopup
{
    [SerializeField]
    private Transform nonMembersParent;

    private ChatGroup chatGroup;
    /// <summary>
    /// Row views created so far. They are reused on later SetData calls, so this list only grows
    /// and surplus rows are hidden rather than removed.
    /// </summary>
    private List<GroupSelectionRow> nonMembersViewList = new List<GroupSelectionRow>();
    /// <summary>
    /// Rows the user has toggled on. Membership is tested by row object, and each row's Player
    /// supplies the id that is sent.
    /// </summary>
    private List<GroupSelectionRow> newMembersList = new List<GroupSelectionRow>();

    public void SetData(ChatGroup chatGroup)
    {
        this.chatGroup = chatGroup;

        List<BasePlayer> membersList = new List<BasePlayer>();
        List<BasePlayer> nonMembers = new List<BasePlayer>();

        int memberCount = chatGroup.membersList.Count;
        for (int index = 0; index < memberCount; index++)
        {
            membersList.Add(chatGroup.membersList[index]);
        }

        List<BasePlayer> profileList = SQLiteConnection.Instance.GetUserProfilesList(chatGroup.institutionId, true, true);
        int totalCount = profileList.Count;
        for (int index = 0; index < totalCount; index++)
        {
            BasePlayer person = profileList[index];

            bool isMember = false;
            // A profile is kept only when its playerId matches none of the group's members, so the
            // check costs members × profiles comparisons.
            for (int mIndex = 0; mIndex < memberCount; mIndex++)
            {
                if(membersList[mIndex].playerId == person.playerId)
                {
                    isMember = true;
                    break;
                }
            }

            if(!isMember)
                nonMembers.Add(person);
        }

        refreshPlayers(nonMembers, nonMembersViewList, nonMembersParent);
    }

    private void refreshPlayers(List<BasePlayer> dataList, List<GroupSelectionRow> viewList, Transform parent)
    {
        int dataCount = dataList.Count;
        int viewListCount = viewList.Count;
        // Existing rows are rebound first. Example: 5 rows and 3 players rebinds rows 0–2 and
        // hides rows 3–4, while 2 rows and 6 players rebinds both and creates 4 more.
        for (int index = 0; (index < viewListCount) && (index < dataCount); index++)
        {
            viewList[index].SetData(dataList[index], onRowSelection);
        }

        int additionalRowCount = dataCount - viewListCount;
        if (additionalRowCount > 0)
        {
            List<GroupSelectionRow> newRows = PrefabHandler.Instance.getPrefabList<GroupSelectionRow>(additionalRowCount, parent);
            for (int index = viewListCount; index < dataCount; index++)
            {
                GroupSelectionRow row = newRows[index - viewListCount];
                // Passing false for worldPositionStays keeps the row's local layout under the list
                // parent instead of preserving its world position.
                row.transform.SetParent(parent, false);
                row.SetData(dataList[index], onRowSelection);
                viewList.Add(row);
            }
        }
        else
        {
            for (int index = dataCount; index < viewListCount; index++)
            {
                viewList[index].gameObject.SetActive(false);
            }
        }
    }

    private void onRowSelection(object selectedPlayer)
    {
        // The callback receives the tapped row itself, not a player, which is why the cast is to
        // GroupSelectionRow.
        GroupSelectionRow groupSelectionRow = (GroupSelectionRow)selectedPlayer;
        if (newMembersList.Contains(groupSelectionRow))
        {
            groupSelectionRow.UnselectGroup();
            newMembersList.Remove(groupSelectionRow);
        }
        else
        {
            groupSelectionRow.SelectGroup();
            newMembersList.Add(groupSelectionRow);
        }
    }

    public override void hidePopup(bool hardClose = false)
    {
        base.hidePopup(hardClose);
    }

    public void OnAddButtonClick()
    {
        // With nothing selected no message is sent; an error popup on Layer2 explains why and this
        // popup stays open.
        if(newMembersList.Count == 0)
        {
            InformationPopup informationPopup = PrefabHandler.Instance.getSingleTonPrefabs<InformationPopup>(PopupLayer.Instance.Layer2);
            informationPopup.SetMessage("Error", "Please select one or more members to add", "Okay");
            informationPopup.showPopup();
            return;
        }

        List<long> userIdList = new List<long>();
        int newMemberCount = newMembersList.Count;
        for(int index = 0; index < newMemberCount; index++)
        {
            userIdList.Add(newMembersList[index].Player.playerId);
        }

        AddUserToGroup addUserToGroup = new AddUserToGroup();
        addUserToGroup.groupId = chatGroup.groupId;
        addUserToGroup.userIdList = userIdList;

        // The ids are sent in the order the rows were selected.
        MessageHandler.Instance.SendMessage(addUserToGroup);

        hidePopup();
    }
}
