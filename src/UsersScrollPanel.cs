/*
 * Keeps a pool of player rows under listHolder and reuses them as the list changes. SetUsersList
 * hides every row, then fills rows in order, creating new ones through PrefabHandler only when the
 * list is longer than the pool. UpdateUserInfo refreshes a visible row with the same player ID.
 * Otherwise it puts the profile into a hidden row moved to the top, or into a new row. RemoveUser
 * clears a row but leaves it in the pool. Search text is passed to every row, and each row decides
 * whether it is shown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Messages;

public class UsersScrollPanel : MonoBehaviour
{
	[SerializeField] GameObject listHolder;
	private Messages.MessageDataConstants.PuzzleListType userListType = Messages.MessageDataConstants.PuzzleListType.MyPuzzles;

	private List<UserLinkPrefab> userList = new List<UserLinkPrefab> ();
	private bool showAcademyPuzzles = true, showGlobalPuzzles = true;

	public void SetPanelType(Messages.MessageDataConstants.PuzzleListType userListType)
	{
		this.userListType = userListType;
	}

	public void SetUsersList (List <BasicPlayerProfile> userDataList)
	{
		int length = userDataList.Count;
		int oldLength = userList.Count;

		// Hiding every row first keeps leftover rows from a longer earlier list hidden. For
		// example, a pool of 5 given 3 profiles reuses rows 0 to 2 and leaves rows 3 and 4 hidden.
		for (int i = 0; i < oldLength; i++)
			userList [i].gameObject.SetActive (false);

		for (int i = 0; i < length; i++) {
			var userData = userDataList [i];

			if (i >= oldLength) {
				var userLink = PrefabHandler.Instance.getNewPrefab<UserLinkPrefab>(listHolder.transform);
				userLink.SetUserLink (userData);
				userList.Add (userLink);
			} else {
				userList [i].SetUserLink (userData);
				userList [i].gameObject.SetActive (true);
			}
		}
	}

	// On search input name field change
	public void OnSearchUser(string searchString)
	{
		int length = userList.Count;
		for (int i = 0; i < length; i++) {
			userList [i].OnSearchInput (searchString);
		}
	}

	public void UpdateUserInfo(BasicPlayerProfile profile)
	{
		int length = userList.Count;

		for (int i = 0; i < length; i++) {
			// Only active rows count as a match. A hidden row that still holds this player's
			// profile is not refreshed here.
			if (profile.playerId == userList [i].PlayerID && userList [i].gameObject.activeSelf) {
				userList [i].SetUserLink (profile);
				return;
			}
		}

		UserLinkPrefab userLink = null;
		for (int i = 0; i < length; i++) {
			// The first hidden row is reused and moved to the first sibling position, so this
			// player appears at the top of the list.
			if (!userList[i].gameObject.activeSelf) {
				userLink = userList [i];
				userLink.transform.SetAsFirstSibling ();
				userLink.gameObject.SetActive (true);
				break;
			}
		}

		// If there is no hidden row to reuse, a new row is created and added to the pool.
		if (userLink == null) {
			userLink = PrefabHandler.Instance.getNewPrefab<UserLinkPrefab> (listHolder.transform);
			userList.Add (userLink);
		}
				
		userLink.SetUserLink (profile);
	}

	public void RemoveUser(long playerID)
	{
		int length = userList.Count;

		for (int i = 0; i < length; i++) {
			// Only the first row with this ID is cleared. Remove hides the row and makes its ID
			// read 0, so UpdateUserInfo can reuse it later.
			if (playerID == userList [i].PlayerID) {
				userList [i].Remove ();
				break;
			}
		}
	}
}
