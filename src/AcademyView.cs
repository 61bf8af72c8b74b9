/*
 * Shows one institution as a card with its name, a joined date rebuilt from the record's date
 * string and a logo fetched asynchronously. The switch button appears only when this institution
 * is not the current one. Confirming the switch makes this institution current and restarts login.
 */
using Messages;
using UnityEngine;
using UnityEngine.UI;

public class AcademyView : MonoBehaviour {
	[SerializeField]
	private Image academyLogo;
	[SerializeField]
	private Text academyName;
	[SerializeField]
	private Text joinedDate;
	[SerializeField]
	private GameObject switchButton;

	private Institution institution;

	public void SetData(Institution institution) {
		this.institution = institution;
		// The logo stays hidden until the download callback supplies a sprite, so an earlier image
		// never shows in the meantime.
		academyLogo.gameObject.SetActive (false);
		ImageHandler.Instance.DownloadAcademyLogo(this.institution.institutionId, (Sprite sprite) => {
			academyLogo.gameObject.SetActive (true);
			academyLogo.sprite = sprite;
			academyLogo.SetNativeSize();
		}, true);
		// Keeps the text before the first space and splits it on hyphens as year-month-day. A
		// month part of "03" selects MONTH_LIST[2], and the output is ordered day-month-year. The
		// string must have at least three hyphen-separated parts or the indexing below throws.
		string[] joinedDateParts = this.institution.joinedDate.Split(' ')[0].Split('-');
		academyName.text = this.institution.institutionName;
		joinedDate.text = "Joined : " + joinedDateParts[2] + "-" + ValueConstants.MONTH_LIST[int.Parse(joinedDateParts[1]) - 1] + "-" + joinedDateParts[0];
		switchButton.SetActive(this.institution.institutionId != GlobalData.Instance.CurrentInstitutionID);
	}
	public void OnSwitchClick() {
		AudioObject.Instance.PlayButtonClick ();
		ConfirmationPopup confirmationPopup = PrefabHandler.Instance.getSingleTonPrefabs<ConfirmationPopup>(PopupLayer.Instance.Layer2, true);
		confirmationPopup.SetMessage ("Switch Academy", "Do you want to switch to '"+ institution.institutionName + "'?");
		// The new current institution is assigned before login restarts. The cancel action only
		// hides the popup.
		confirmationPopup.SetCallback (() => {
			GlobalData.Instance.CurrentInstitution = institution;
			LoginHandler.Instance.StartLogin();
			confirmationPopup.hidePopup();
		}, confirmationPopup.hidePopup);
		confirmationPopup.showPopup();
	}
}
