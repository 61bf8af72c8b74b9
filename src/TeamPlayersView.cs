/*
 * Shows a team name and, when asked, opens the team players popup below itself. SetTeamPlayers
 * must be called before ShowTeamPlayers, which hands the stored list to the popup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TeamPlayersView : MonoBehaviour 
{
	[SerializeField]
	private Text teamNameText;

	List<Messages.PlayerGame> players;

	public string TeamName 
	{
		set { teamNameText.text = value; }
	}

	void Start()
	{
		RectTransform topBG = GameTableController.Instance.TopBG;
		// Aligns this view's right edge with the right edge of TopBG. In landscape it uses TopBG's
		// height instead of its width.
		float xOffset = topBG.sizeDelta.x * 0.5f;
		if (GlobalData.Instance.IsLandscape) 
		{
			xOffset = topBG.sizeDelta.y * 0.5f;
		}
		ViewUtils.SetXPos (transform, topBG.localPosition.x + xOffset - GetComponent<RectTransform> ().sizeDelta.x * 0.5f);
	}

	public void SetTeamPlayers(List<Messages.PlayerGame> players)
	{
		this.players = players;
	}

	public void ShowTeamPlayers()
	{
		TeamPlayersPopup teamPlayersPopup = PrefabHandler.Instance.getSingleTonPrefabs<TeamPlayersPopup>(PopupLayer.Instance.Layer1 , true);
		teamPlayersPopup.SetPlayers (players);
		// The popup's top padding is the distance from GameConstants.TOP_END down to this view.
		teamPlayersPopup.SetPaddingTop ((int)(GameConstants.TOP_END - transform.localPosition.y));
		teamPlayersPopup.SlidePopup (BasePopup.SLIDE_FROM_RIGHT);
		teamPlayersPopup.showPopup (0);
	}
}
