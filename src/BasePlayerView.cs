/*
 * Base view for one player: name, an optional rating or points label, an optional rating-change
 * label and a profile picture. It keeps the player it shows so that a click on the picture can
 * request that player's profile. Awake clears it to the placeholder picture.
 */
using Messages;
using UnityEngine;
using UnityEngine.UI;

public class BasePlayerView : MonoBehaviour {
	[SerializeField]
	protected Image profilePic;
	[SerializeField]
	protected Text playerName;
	[SerializeField]
	protected Text playerRating;
	[SerializeField]
	protected Text ratingChangeText;

	private BasePlayer playerData;

	private void Awake() {
		ClearPlayer ();
	}

	/// <summary>
	/// The rating labels may be absent from the prefab, hence the null checks. With showRating set
	/// to false, the rating text is blanked rather than the label hidden.
	/// </summary>
	public void SetPlayerData(BasePlayer player, string ratingChange = "", bool showRating = true) {
		this.playerData = player;
		playerName.text = playerData.name;
		if(playerRating != null) {
			if (showRating) {
				playerRating.text = playerData.rating + string.Empty;
			} else {
				playerRating.text = string.Empty;
			}
		}
		if(ratingChangeText != null) {
			ratingChangeText.text = ratingChange;
		}
		ImageHandler.Instance.DownloadProfilePic (playerData.playerId, playerData.fbId, playerData.profilePicType, profilePic, false, true);
	}

	/// <summary>
	/// Puts the standing before the name, so standing 3 shows "3." followed by the name. The rating
	/// label shows tournament points instead of a rating.
	/// </summary>
	public void SetPlayerData(TournamentPlayer player) {
		this.playerData = player;
		playerName.text = player.currentStanding + "." + this.playerData.name;
		if(playerRating != null) {
			playerRating.text = player.points + string.Empty;
		}
		ImageHandler.Instance.DownloadProfilePic (playerData.playerId, playerData.fbId, playerData.profilePicType, profilePic, false, true);
	}

	/// <summary>
	/// Setting playerData to null makes ProfilePicClicked do nothing until new data is set.
	/// </summary>
	public virtual void ClearPlayer() {
		playerData = null;
		playerName.text = string.Empty;
		if(profilePic != null) {
			profilePic.sprite = CommonSprites.Instance.SingleProfilePic;
		}
		if(playerRating != null) {
			playerRating.text = string.Empty;
		}
	} 

	public virtual void ProfilePicClicked() {
		if (playerData != null) {
			AudioObject.Instance.PlayButtonClick ();
			BaseController.Instance.SendViewProfileRequest (playerData.playerId);
		}
	}
}
