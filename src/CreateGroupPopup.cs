/*
 * Popup for creating a chat group, with two toggles acting as a pair to choose an academy group or
 * a global one. A name of at least 5 characters sends a CreateGroup message and shows a busy
 * cursor, which is hidden when the popup finishes closing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Messages;

public class CreateGroupPopup : BasePopup {

	[SerializeField]Text groupName;
	[SerializeField]Toggle academyButton, globalButton;
	[SerializeField]Text academyNameText;
	[SerializeField]GameObject academySelectionPanel;

	[SerializeField]Transform groupNameInput, createButton;

	// Use this for initialization
	void Start () {
		AcademySelected(true);
		// Without a positive institution id the academy panel is hidden and the name input and
		// create button move up to fill its space.
		if (GlobalData.Instance.CurrentInstitutionID > 0) {
			academyNameText.text = GlobalData.Instance.CurrentInstitution.institutionName;
		} else {
			academySelectionPanel.SetActive(false);
			ViewUtils.SetYPos(groupNameInput, -170f);
			ViewUtils.SetYPos(createButton, -300f);
		}
	}

	public void OnCreateClick() {
		string name = groupName.text;
		if(name.Length >= 5) {
			// 0 marks a global group.
			int institutionId = (academyButton.isOn ? GlobalData.Instance.CurrentInstitutionID : 0);
			PopupLayer.Instance.ShowBusyCursor(1);
			CreateGroup message = new CreateGroup();
			message.groupName = name;
			message.institutionId = institutionId;
			MessageHandler.Instance.SendMessage(message);
		} else {
			InformationPopup popup = PrefabHandler.Instance.getSingleTonPrefabs<InformationPopup> (PopupLayer.Instance.Layer2, true);
			popup.SetMessage("Invalid Group Name", "Group name should be at least 5 letters in length.", "Okay");
			popup.showPopup (0);
		}
	}

	public void GlobalSelected(bool isOn) {
		// The chosen toggle becomes non-interactable so it can't be clicked off, and the other is
		// re-enabled and unchecked.
		if(isOn && globalButton.interactable) {
			globalButton.interactable = false;
			academyButton.interactable = true;
			academyButton.isOn = false;
		}
	}

	public void AcademySelected(bool isOn) {
		if(isOn && academyButton.interactable) {
			academyButton.interactable = false;
			globalButton.interactable = true;
			globalButton.isOn = false;
		}
	}

	protected override void onCloseComplete () {
		base.onCloseComplete();
		PopupLayer.Instance.HideBusyCursor();
	}
}
