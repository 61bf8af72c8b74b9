/*
 * A popup that spreads up to four player views across the full screen width. Awake creates the
 * four views once. SetPlayers shows one view per entry, centred in equal sections, and hides the
 * rest.
 */
using System.Collections.Generic;
using UnityEngine;

public class TeamPlayersPopup : BasePopup 
{
	[SerializeField]
	private GameObject playersHolder;

	private List<PlayerViewGame> players = new List<PlayerViewGame>();

	protected override void Awake()
	{
		for (int i = 0; i < 4; i++) 
		{
			players.Add(PrefabHandler.Instance.getNewPrefab<PlayerViewGame>(playersHolder.transform,false));
		}

		popupSize.x = GameConstants.TOTAL_SCREEN_WIDTH;
		base.Awake ();
	}

	public void SetPlayers(List<Messages.PlayerGame> playersData)
	{
		int playerCount 	= playersData.Count;
		float sectionLength = popupSize.x / playerCount;
		float mainSectionLength = popupSize.x * 0.5f;

		// The loop always runs four times, so entries after the fourth are ignored.
		for (int i = 0; i < 4; i++) 
		{
			PlayerViewGame playerView = players [i];
			if (i < playerCount) 
			{
				playerView.gameObject.SetActive (true);
				playerView.SetPlayerData (playersData [i], string.Empty, true);
				// Centres view i in section i, measured from the popup centre. Example: with a
				// width of 800 and two players, each section is 400, giving x = 400-400-200 = -200
				// and x = 800-400-200 = 200.
				ViewUtils.SetXPos(playerView.transform , sectionLength  * (i + 1) - mainSectionLength - sectionLength * 0.5f);
			}
			else 
			{
				playerView.gameObject.SetActive (false);
			}
		}
	}

	public void SetPaddingTop(int paddingTop)
	{
		setPadding (0, 0, (int)(paddingTop - popupSize.y * 0.5f), 0);
	}

	void OnDestroy()
	{
		players.Clear ();
	}
}
