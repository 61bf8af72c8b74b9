/*
 * Drives a profile editing popup. setData fills the input fields from a stored profile and keeps
 * that profile as the baseline, then places blockers over the fields a normal member may no longer
 * change. onUpdate validates the inputs, uploads or deletes the photo, and sends an update request
 * built from the fields. hidePopup compares the fields with the baseline and asks whether to save
 * or discard before it closes. The photo picker may open only once a week has passed since the
 * last upload, with the upload time kept in local storage.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using CommonLib;

public class EditProfile : BasePopup {

	[SerializeField] private Image profileImage;
	[SerializeField] private InputField firstName, parentName, language, fideRating, country, email, place, description, mobile;
	[SerializeField] private InputField DOByear, DOBmonth, DOBday;
	[SerializeField] private Toggle maleButton, femaleButton;
	[SerializeField] private Text maleText, femaleText;
	[SerializeField] private GameObject nameBlocker, emailBlocker, mobileBlocker, dobBlocker, genderBlocker, parentNameBlocker, cityBlocker, countryBlocker;

	/// <summary>
	/// A picture chosen in the upload popup but not yet sent; onUpdate uploads it and hidePopup
	/// treats it as an unsaved change.
	/// </summary>
	private Texture2D uploadedPic;
	/// <summary>
	/// Set when the picker returns no texture for a non-default type, so onUpdate deletes the
	/// server copy instead of uploading.
	/// </summary>
	private bool removedPic;
	/// <summary>
	/// myOldProfile is the baseline for change detection and supplies playerId and fbID;
	/// myNewProfile is the last profile sent, exposed by NewProfile.
	/// </summary>
	private Messages.MyProfile myNewProfile, myOldProfile;
	private int profileImageType = -1;

	/// <summary>
	/// Must run before the popup is shown, because every other method reads myOldProfile.
	/// </summary>
	public void setData (Messages.MyProfile myProfile) {
		myOldProfile = myProfile;
		firstName.text = myProfile.name;
		parentName.text = myProfile.parentName;
		language.text = myProfile.language;
		fideRating.text = myProfile.fideRating.ToString ();
		country.text = myProfile.country;
		email.text = myProfile.email;
		place.text = myProfile.place;
		description.text = myProfile.description;
		mobile.text = myProfile.mobile;
		profileImageType = myProfile.profileImageType;

		// An empty gender leaves both toggles off and enabled, so validateInputs will demand a
		// choice.
		if (myProfile.gender == null || myProfile.gender.Length <= 0) {
			maleButton.isOn = false;
			femaleButton.isOn = false;
			maleButton.interactable = true;
			femaleButton.interactable = true;
		} else {
			if (myProfile.gender.Equals (maleText.text)) {
				genderSelected (maleButton);
			} else if (myProfile.gender.Equals (femaleText.text)) {
				genderSelected (femaleButton);
			} else {
				genderSelected (maleButton);
			}
		}
			
		// The stored form is "year-month-day time"; for example "1998-07-04 00:00:00.0" gives day
		// "04", month MONTH_LIST[6] and year "1998", because the list is zero-based.
		if (myProfile.dob != null && myProfile.dob.Length > 0) {
			string[] dateArr = myProfile.dob.Split (' ') [0].Split ('-');
			DOBday.text = dateArr [2];
			DOBmonth.text = ValueConstants.MONTH_LIST [int.Parse (dateArr [1]) - 1];
			DOByear.text = dateArr [0];
		} else {
			DOBday.text = string.Empty;
			DOBmonth.text = string.Empty;
			DOByear.text = string.Empty;
		}

		ImageHandler.Instance.DownloadProfilePic (myProfile.playerId, myProfile.fbID, profileImageType, profileImage);

		blockFields (myProfile);
	}

	/// <summary>
	/// A blocker covers a field that already has a value, for non-admins only; admins are user
	/// types above USER_MEMBER.
	/// </summary>
	private void blockFields (Messages.MyProfile myProfile) {
		string name = myProfile.name;
		bool isAdmin = PlayerInfo.Instance.userType > (int)PlayerInfo.UserMemberType.USER_MEMBER;

		emailBlocker.SetActive (!isAdmin && myProfile.email != null && myProfile.email.Length > 0);
		mobileBlocker.SetActive (!isAdmin && myProfile.mobile != null && myProfile.mobile.Length > 0);
		parentNameBlocker.SetActive (!isAdmin && myProfile.parentName != null && myProfile.parentName.Length > 0);
		countryBlocker.SetActive (!isAdmin && myProfile.country != null && myProfile.country.Length > 0);
		cityBlocker.SetActive (!isAdmin && myProfile.place != null && myProfile.place.Length > 0);
		dobBlocker.SetActive (!isAdmin && myProfile.dob != null && myProfile.dob.Length > 0);
		genderBlocker.SetActive (!isAdmin && myProfile.gender != null && myProfile.gender.Length > 0);

		nameBlocker.SetActive (true);
		if (!isAdmin && name != null && name.Length > 0) {
			if ((mobileBlocker.activeSelf && name.Equals (myProfile.mobile.Substring (0, 5))) ||
				(emailBlocker.activeSelf && name.Equals (myProfile.email.Substring (0, myProfile.email.IndexOf ("@", StringComparison.Ordinal))))) {
				nameBlocker.SetActive (false);
			}
		} else {
			nameBlocker.SetActive (false);
		}
	}

	/// <summary>
	/// Nothing is sent and no picture is touched if validation fails; the error popup comes from
	/// validateInputs.
	/// </summary>
	public void onUpdate () {
		AudioObject.Instance.PlayButtonClick ();
		if (validateInputs ()) {
			if (uploadedPic != null) {
				ImageHandler.Instance.UploadImage (uploadedPic, myOldProfile.playerId, false);
				InformationPopup informationPopup = PrefabHandler.Instance.getSingleTonPrefabs<InformationPopup> (PopupLayer.Instance.Layer2, true);
				informationPopup.SetMessage ("Photo Validation", "Your photo will be validated and will be visible to all within 24hrs.", "Okay");
				informationPopup.showPopup ();
				// The time is stored in ticks under "PhotoChangeTime", and onProfileImageClicked
				// reads it through GetTimeDifference for the one-week limit.
				LocalStorageUtils.storeLocally ("PhotoChangeTime", DateTime.Now.Ticks);
			} else if (removedPic) {
				ImageHandler.Instance.DeleteImage (myOldProfile.playerId, false);
			}
			// Both picture flags are cleared so the same change is not uploaded again and
			// hidePopup no longer counts it as unsaved.
			uploadedPic = null;
			removedPic = false;

			// The month name goes back to its 1-based number and is padded to two digits; "1998",
			// "July" and "04" become "1998-07-04 00:00:00.0".
			int month = ValueConstants.MONTH_LIST.IndexOf (DOBmonth.text) + 1;
			string day = DOBday.text;
			string monthString = (month < 10 ? "0" : string.Empty) + month;
			string year = DOByear.text;
			string dob = year + "-" + monthString + "-" + day + " 00:00:00.0";

			// Moving from a custom picture to the default one clears the image cache, so the old
			// picture is not shown from cache.
			if (profileImageType == (int)PlayerInfo.ProfilePicType.DEFAULT && myOldProfile.profileImageType != profileImageType) {
				ImageHandler.Instance.ClearCache ();
			}

			Messages.UpdateProfile updateProfileReq = new Messages.UpdateProfile ();
			myNewProfile = new Messages.MyProfile ();
			myNewProfile.playerId = myOldProfile.playerId;
			myNewProfile.fbID = myOldProfile.fbID;
			myNewProfile.name = firstName.text;
			myNewProfile.parentName = parentName.text;
			myNewProfile.language = language.text;
			// An empty rating is sent as 0, the rating of a profile without one.
			myNewProfile.fideRating = fideRating.text.Length > 0 ? int.Parse (fideRating.text) : 0;
			myNewProfile.country = country.text;
			myNewProfile.email = email.text;
			myNewProfile.place = place.text;
			myNewProfile.description = description.text;
			myNewProfile.mobile = mobile.text;
			myNewProfile.dob = dob;
			myNewProfile.gender = maleButton.isOn ? maleText.text : femaleText.text;
			myNewProfile.profileImageType = profileImageType;
			updateProfileReq.profile = myNewProfile;
			// Making the sent profile the new baseline means hidePopup sees no changes afterwards.
			myOldProfile = myNewProfile;

			Messages.MessageHandler.Instance.SendMessage (updateProfileReq);
		}
	}

	/// <summary>
	/// Checks run in order and the first failure becomes the message: empty date, a year after the
	/// current year minus 3, a day that does not exist in its month, the mobile, the email, then
	/// the gender. A failure shows one error popup and returns false.
	/// </summary>
	private bool validateInputs () {
		string errorMessage = string.Empty;

		// Only the day is checked for emptiness; the year and day are then parsed as integers.
		if (DOBday.text.Length == 0) {
			errorMessage = "Date of Birth cannot be left empty";
		} else {
			int year = int.Parse (DOByear.text);
			if (year > DateTime.Now.Year - 3) {
				errorMessage = "Please enter a valid Date of Birth";
			} else {
				int month = ValueConstants.MONTH_LIST.IndexOf (DOBmonth.text) + 1;
				int day = int.Parse (DOBday.text);
				bool isLeapYear = false;
				// Any day above 30 is rejected for February, April, June, September and November;
				// February is narrowed further below.
				if (day > 30 && (month == 2 || month == 4 || month == 6 || month == 9 || month == 11)) {
					errorMessage = "Please enter a valid Date of Birth";
				} else {
					switch (month) {
					case 2:
						// Gregorian rule: 2000 is a leap year, while 1900 is not, being divisible
						// by 100 but not by 400.
						isLeapYear = year % 400 == 0 || year % 100 != 0 && year % 4 == 0;
						if (day > 29 || (day > 28 && !isLeapYear)) {
							errorMessage = "Please enter a valid Date of Birth";
						}
						break;
					default:
						break;

					}
					if (errorMessage == string.Empty) {
						// ValidateLoginId returns either a message prefixed with "Error" or the
						// cleaned id, which is written back into the field so the saved value is
						// the cleaned one.
						string validUserId = Utilities.ValidateLoginId (mobile.text);
						if (validUserId.Contains ("Error")) {
							errorMessage = validUserId.Substring ("Error".Length);
						} else {
							mobile.text = validUserId;

							validUserId = Utilities.ValidateLoginId (email.text);
							if (validUserId.Contains ("Error")) {
								errorMessage = validUserId.Substring ("Error".Length);
							} else {
								email.text = validUserId;
								if (!maleButton.isOn && !femaleButton.isOn) {
									errorMessage = "Please select the gender";
								}
							}
						}
					}
				}
			}
		}

		if (errorMessage.Length > 0) {
			InformationPopup informationPopup = PrefabHandler.Instance.getSingleTonPrefabs<InformationPopup> (PopupLayer.Instance.Layer2, true);
			informationPopup.SetMessage ("Error", errorMessage, "Okay");
			informationPopup.showPopup ();
			return false;
		}

		return true;
	}

	/// <summary>
	/// Same as tapping the picture; the one-week check in onProfileImageClicked still applies.
	/// </summary>
	public void ShowProfilePicUploadIfValid () {
		onProfileImageClicked ();
	}

	public void onProfileImageClicked () {
		AudioObject.Instance.PlayButtonClick ();
		// Admins skip the limit; anyone else waiting shows the time left and a button that opens a
		// support mail.
		long timeDifference = Utilities.GetTimeDifference ("PhotoChangeTime");
		// ONE_HOUR_MILLI * 24 * 7 is one week (604,800,000 ms).
		if (timeDifference > ValueConstants.ONE_HOUR_MILLI * 24 * 7 || PlayerInfo.Instance.userType > (int)PlayerInfo.UserMemberType.USER_MEMBER) {
			UploadImagePopUp uploadImagePopUp = PrefabHandler.Instance.getSingleTonPrefabs<UploadImagePopUp> (PopupLayer.Instance.Layer2, true);
			uploadImagePopUp.SetData (profileImageType, myOldProfile.fbID, (profilePicType, uploadedImage) => {
				// Type 0 restores the default remote picture. Any other type uses the picked
				// texture, and a null texture means the photo was removed, so the server copy is
				// deleted when the profile is saved.
				profileImageType = profilePicType;
				if (profilePicType == (int)PlayerInfo.ProfilePicType.DEFAULT) {
					ImageHandler.Instance.DownloadProfilePic (myOldProfile.playerId, myOldProfile.fbID, profileImageType, profileImage, true, false);
					uploadedPic = null;
				} else {
					uploadedPic = uploadedImage;
					removedPic = uploadedPic == null;
					if (uploadedPic == null) {
						profileImage.sprite = CommonSprites.Instance.SingleProfilePicBig;
					} else {
						// The picked texture is shown at once as a full-size sprite; a zero pivot
						// comes from default(Vector2).
						profileImage.sprite = Sprite.Create (uploadedPic, new Rect (0f, 0f, uploadedPic.width, uploadedPic.height), default(Vector2));
					}
				}
			});
			uploadImagePopUp.showPopup ();
		} else {
			string message = Utilities.GetLeftOverTimeDisplay (ValueConstants.ONE_HOUR_MILLI * 24 * 7 - timeDifference, false);

			InformationPopup informationPopup = PrefabHandler.Instance.getSingleTonPrefabs<InformationPopup> (PopupLayer.Instance.Layer2, true);
			informationPopup.SetMessage ("Error", "You cannot change your photo for <0>.\nContact your Coach or write us at support@academyapp.example for more information.".Replace ("<0>", message), "Support");
			informationPopup.SetCallback (() => {
				Utilities.SendSupportMail ("I want to change my photo");
				informationPopup.hidePopup ();
			});
			informationPopup.showPopup ();
		}
	}

	public Messages.MyProfile NewProfile {
		get {
			return myNewProfile;
		}
	}

	/// <summary>
	/// A fresh date panel is made on each call; with no year set it opens at 2000, and the three
	/// fields are filled from the panel only when it closes.
	/// </summary>
	public void onDOBSelection () {
		AudioObject.Instance.PlayButtonClick ();
		DateSelectionPanel dateSelectionPanel = PrefabHandler.Instance.getNewPrefab<DateSelectionPanel> (PopupLayer.Instance.Layer2, true);
		string day = DOBday.text, month = DOBmonth.text, year = DOByear.text;
		if (year == null || year.Length <= 0) {
			year = "2000";
		}
		dateSelectionPanel.SetData (day, month, year);
		dateSelectionPanel.PopupCloseCallback = () => {
			DOByear.text = dateSelectionPanel.getYear;
			DOBmonth.text = dateSelectionPanel.getMonth;
			DOBday.text = dateSelectionPanel.getDay;
		};
		dateSelectionPanel.showPopup ();
	}

	public void OnNameBlocker () {
		showToast ("Name");
	}

	public void OnDOBBlocker () {
		showToast ("Date of Birth");
	}

	public void OnEmailBlocker () {
		showToast ("Email ID");
	}

	public void OnMobileBlocker () {
		showToast ("Mobile Number");
	}

	public void OnGenderBlocker () {
		showToast ("Gender");
	}

	public void OnParentNameBlocker () {
		showToast ("Parent Name");
	}

	public void OnCityBlocker () {
		showToast ("City");
	}

	public void OnCountryBlocker () {
		showToast ("Country");
	}

	/// <summary>
	/// Every blocker handler comes here, showing the field name in a five-second toast.
	/// </summary>
	private void showToast (string fieldName) {
		AudioObject.Instance.PlayButtonClick ();
		Toast.Instance.ShowToast ("Contact support@academyapp.example\nto change " + fieldName + ".", 5f);
	}

	/// <summary>
	/// genderSelected disables the chosen toggle before turning it on, so a change raised by that
	/// switch fails this check and does not run genderSelected again.
	/// </summary>
	public void OnMaleSelected () {
		if (maleButton.isOn && maleButton.interactable) {
			AudioObject.Instance.PlayButtonClick ();
			genderSelected (maleButton);
		}
	}

	public void OnFemalSelected () {
		if (femaleButton.isOn && femaleButton.interactable) {
			AudioObject.Instance.PlayButtonClick ();
			genderSelected (femaleButton);
		}
	}

	/// <summary>
	/// Behaves like a radio group: the chosen toggle is on and cannot be tapped off, while the
	/// other stays tappable.
	/// </summary>
	private void genderSelected (Toggle selected) {
		maleButton.isOn = false;
		femaleButton.isOn = false;

		maleButton.interactable = true;
		femaleButton.interactable = true;

		selected.interactable = false;
		selected.isOn = true;
	}

	/// <summary>
	/// Rebuilds dob as onUpdate does, or empty while no day is set as setData leaves a profile
	/// without one, so that the comparison with the stored string is like for like.
	/// </summary>
	public override void hidePopup () {
		int month = ValueConstants.MONTH_LIST.IndexOf (DOBmonth.text) + 1;
		string day = DOBday.text;
		string monthString = (month < 10 ? "0" : string.Empty) + month;
		string year = DOByear.text;
		string dob = day.Length > 0 ? year + "-" + monthString + "-" + day + " 00:00:00.0" : string.Empty;

		// An empty FIDE field counts as 0 and no gender counts as an empty string, matching what
		// onUpdate and setData use.
		if (uploadedPic != null || removedPic ||
			!firstName.text.Equals (myOldProfile.name) ||
			!parentName.text.Equals (myOldProfile.parentName) ||
			!language.text.Equals (myOldProfile.language) ||
			(fideRating.text.Length > 0 ? int.Parse (fideRating.text) : 0) != myOldProfile.fideRating ||
			!country.text.Equals (myOldProfile.country) ||
			!email.text.Equals (myOldProfile.email) ||
			!place.text.Equals (myOldProfile.place) ||
			!description.text.Equals (myOldProfile.description) ||
			!mobile.text.Equals (myOldProfile.mobile) ||
			!dob.Equals (myOldProfile.dob ?? string.Empty) ||
			profileImageType != myOldProfile.profileImageType ||
			!(maleButton.isOn ? maleText.text : (femaleButton.isOn ? femaleText.text : string.Empty)).Equals (myOldProfile.gender)) {
			ConfirmationPopup confirmationPopup = PrefabHandler.Instance.getSingleTonPrefabs<ConfirmationPopup> (PopupLayer.Instance.Layer2, true);
			confirmationPopup.SetMessage ("Unsaved Changes", "There are unsaved changes.\nDo you want to save it?");
			confirmationPopup.SetYesNoButtonText ("Save", "Discard");
			confirmationPopup.SetCallback (() => {
				confirmationPopup.hidePopup ();
				onUpdate ();
			}, () => {
				confirmationPopup.hidePopup ();
				uploadedPic = null;
				removedPic = false;
				base.hidePopup ();
			});
			confirmationPopup.showPopup ();
		} else {
			base.hidePopup ();
		}
	}
}
