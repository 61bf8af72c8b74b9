/*
 * Shows one row in a player list: the profile's name, its contact fields and a medal chosen from
 * the package name. The row also shows or hides itself as search text changes. The stored profile
 * drives PlayerID, the search filter and edit requests. Remove clears the profile and hides the
 * row. A row with no profile reports ID 0 and removes itself on the next search. The edit button
 * sends a GetSinglePlayerProfile message for this player and shows a busy cursor.
 */
using UnityEngine;
using UnityEngine.UI;
using Messages;

public class UserLinkPrefab : MonoBehaviour
{
	[SerializeField] Text username;
	[SerializeField] Text email;
	[SerializeField] Text mobile;
	[SerializeField] GameObject goldMedal;
	[SerializeField] GameObject silverMedal;
	[SerializeField] GameObject bronzeMedal;

	private BasicPlayerProfile playerProfile;

	private Vector2 panelSize = new Vector2 ();

	public void SetUserLink(BasicPlayerProfile playerProfile)
	{
		this.playerProfile = playerProfile;

		string profileEmail = this.playerProfile.email;
		string profileMobile = this.playerProfile.mobile;

		username.text = this.playerProfile.name;
		// If an email or mobile value is null or empty, a placeholder label is shown instead, so
		// the field is never blank.
		email.text = "" + ((profileEmail != null && !profileEmail.Equals(string.Empty)) ? profileEmail : "Email : -");
		mobile.text = "" + ((profileMobile != null && !profileMobile.Equals(string.Empty)) ? profileMobile : "Mobile : -");

		// All medals are hidden first because the same row can be filled again with another
		// profile. A package name other than the three listed leaves no medal shown.
		goldMedal.SetActive (false);
		silverMedal.SetActive (false);
		bronzeMedal.SetActive (false);

		switch (this.playerProfile.packageName) {
		case "Bronze":
			bronzeMedal.SetActive (true);
			break;
		case "Silver":
			silverMedal.SetActive (true);
			break;
		case "Gold":
			goldMedal.SetActive (true);
			break;
		}
	}

	/// <summary>
	/// Returns 0 when no profile is held, so a removed row reports ID 0 to callers that compare
	/// IDs.
	/// </summary>
	public long PlayerID
	{
		get {
			if (this.playerProfile != null)
				return playerProfile.playerId;
			else
				return 0;
		}
	}

	// On search input name field change
	public void OnSearchInput(string searchString)
	{
		if (this.playerProfile != null) {
			// A null or empty search shows every row that holds a profile.
			if (searchString == null || searchString.Length == 0) {
				gameObject.SetActive (true);
				return;
			}
			// Each check is a case-insensitive substring match, tried against the name, then the
			// email, then the mobile. The first match shows the row. A null email or mobile is
			// skipped.
			if (playerProfile.name.IndexOf (searchString, System.StringComparison.OrdinalIgnoreCase) > -1) {
				gameObject.SetActive (true);
				return;
			}
			if (playerProfile.email != null && playerProfile.email.IndexOf (searchString, System.StringComparison.OrdinalIgnoreCase) > -1) {
				gameObject.SetActive (true);
				return;
			}
			if (playerProfile.mobile != null && playerProfile.mobile.IndexOf (searchString, System.StringComparison.OrdinalIgnoreCase) > -1) {
				gameObject.SetActive (true);
				return;
			}
			gameObject.SetActive (false);
		} else
			Remove ();
	}

	public void Remove()
	{
		playerProfile = null;
		gameObject.SetActive (false);
	}

	public void OnProfileEditClick()
	{
		AudioObject.Instance.PlayButtonClick ();

		GetSinglePlayerProfile message = new GetSinglePlayerProfile ();
		message.selectedPlayerId = playerProfile.playerId;
		MessageHandler.Instance.SendMessage (message);
		PopupLayer.Instance.ShowBusyCursor ();
	}

	public void OnStatisticsClick()
	{
		AudioObject.Instance.PlayButtonClick ();
	}
}
