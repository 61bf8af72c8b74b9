/*
 * Header of the group-list screen, hosting an academy/global switch created on wake-up and
 * forwarding its choices to ChatController as a main-screen change.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using CommonLib;

/// <summary>
/// Implements the switch's callback interface; AcademySelected and GlobalSelected pass true and
/// false as the first ChangeScreenToMainScreen argument.
/// </summary>
public class ChatHeaderGroups : MonoBehaviour, AcademyGlobalSwitch.SwitchChanged {
	[SerializeField]Button menuButton;

	AcademyGlobalSwitch academyGlobal;

	void Awake() {
		// The switch is created as this header's child with neither side selected, then registers
		// this object for its callbacks.
		academyGlobal = PrefabHandler.Instance.getNewPrefab<AcademyGlobalSwitch>(transform, true);
		academyGlobal.HideSelectionOfBoth();
		academyGlobal.SetCallback(this);
		ViewUtils.SetXPos(academyGlobal.transform, 50);


		// The menu that leads to group creation appears only for userType above USER_MEMBER.
		menuButton.gameObject.SetActive(PlayerInfo.Instance.userType > (int)PlayerInfo.UserMemberType.USER_MEMBER);
	}

	public void OnBackButtonClicked() {
		AudioObject.Instance.PlayButtonClick();
		ChatController.Instance.OnBackButtonClicked();
	}

	public void OnMenuButtonClicked() {
		ChatMenuPopup popup = PrefabHandler.Instance.getSingleTonPrefabs<ChatMenuPopup>(PopupLayer.Instance.Layer1, true);
		popup.SlidePopup(BasePopup.SLIDE_FROM_TOP);
		popup.showPopup(0);
	}

	public void OnSearchButtonClicked() {
		
	}
		
	public void SelectAcademyIcon() {
		academyGlobal.AcademySelected();
	}

	public void SelectGlobalIcon() {
		academyGlobal.GlobalSelected();
	}

	public void AcademySelected() {
		ChatController.Instance.ChangeScreenToMainScreen(true, true);
	}

	public void BothSelected() {
		
	}

	public void GlobalSelected() {
		ChatController.Instance.ChangeScreenToMainScreen(false, true);
	}
}
