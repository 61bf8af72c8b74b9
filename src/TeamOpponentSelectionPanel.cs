/*
 * Wraps a TeamSelectionPanel with a two-position switch and passes its selections on, putting the
 * switch side in place of the last callback argument. Initiate must run before the other methods,
 * since they all use the panel it creates.
 */
using Messages;
using UnityEngine;
using UnityEngine.UI;

public class TeamOpponentSelectionPanel : MonoBehaviour
{
	[SerializeField]
	private Image			switchThumb;
	[SerializeField]
	private Transform		panelHolder;

	private TeamSelectionPanel	teamSelectionPanel;
	private TeamSelectionPanel.SelectionChangeCallback selectionCallback;

	public void Initiate()
	{
		teamSelectionPanel						= PrefabHandler.Instance.getNewPrefab<TeamSelectionPanel>(panelHolder);
	}

	public void OnSwitchSelect()
	{
		AudioObject.Instance.PlayButtonClick();
		Vector2 thumbPosition					= switchThumb.transform.localPosition;
		// Negating x mirrors the thumb about the centre. A positive x is passed on as the
		// single-opponent side.
		thumbPosition.x							= -thumbPosition.x;
		switchThumb.transform.localPosition		= thumbPosition;
		// Each flip resends the current selection, so the caller sees the new switch side.
		teamSelectionPanel.ShowingView();
	}

	public void SetData(TeamSelectionPanel.PanelListType listType, TeamSelectionPanel.SelectionChangeCallback selectionCallback, long selectedGroupID)
	{
		this.selectionCallback					= selectionCallback;
		// onOpponentSelection sits between the panel and the caller's callback, so the switch
		// state can be added.
		teamSelectionPanel.SetData(listType, onOpponentSelection, selectedGroupID, null, "Coming Soon");
	}

	private void onOpponentSelection(object selectedGroup, bool isFromShowingView, bool isSinglePlayerGroup, bool isSingleOpponent)
	{
		if(selectionCallback != null)
		{
			selectionCallback(selectedGroup, isFromShowingView, isSinglePlayerGroup, (switchThumb.transform.localPosition.x > 0f));
		}
	}

	public void OnAllInstitutionResponse(AllInstitutionResponse allInstitution)
	{
		teamSelectionPanel.OnAllInstitutionsResponse(allInstitution);
	}

	public void ShowingView()
	{
		teamSelectionPanel.ShowingView();
	}
}
