/*
 * Shows a player's profile from a ProfileInfoResponse: the picture, FIDE rating, age, address,
 * description and academy statistics. setData clears the view, stacks the text lines that have
 * values and centres them vertically, and shows edit or other-user controls outside the game
 * table. The statistics show a summary polygon by default; its "more" button swaps in one totals
 * table plus one table per game format, and the tables are reused across calls.
 */
using System;
using System.Collections.Generic;
using Messages;
using UnityEngine;
using UnityEngine.UI;
using CommonLib;

public class ProfileViewPopUp : BasePopup {

	[SerializeField] private Image profilePicture;
	[SerializeField] private Text fideRating, userAge, userAddress, userDateOfJoin;
	[SerializeField] private InputField userInfo;
	[SerializeField] private GameObject academyPanel;
	[SerializeField] private RectTransform academyPanelSize;
	[SerializeField] private GameObject userSubscriptionHolder, editImage, gold, silver, bronze, otherUserSpecific;

	private ProfileInfoResponse profileResponse;
	/// <summary>
	/// The summary chart, created in Awake under academyPanel.
	/// </summary>
	private GlobalOrAcademyPanel highLevelAcademyStatistics;
	/// <summary>
	/// Index 0 holds the totals and index k holds game format k; entries are only ever added.
	/// </summary>
	private List<StatisticsTable> statisticsTableList = new List<StatisticsTable> ();

	/// <summary>
	/// Only POSITION_INCREMENT is used.
	/// </summary>
	private const int MAX_HEIGHT = 780, MIN_HEIGHT = 20, INCREMENT_HEIGHT = 360, PANEL_WIDTH = 630, POSITION_INCREMENT = -30;

	protected override void Awake () {
		base.Awake ();
		highLevelAcademyStatistics = PrefabHandler.Instance.getNewPrefab<GlobalOrAcademyPanel> (academyPanel.transform);
	}

	/// <summary>
	/// Only replaces the profile part of the response already shown, so
	/// setData(ProfileInfoResponse) must have run first.
	/// </summary>
	public void SetData (MyProfile myProfile) {
		profileResponse.myProfile = myProfile;
		setData (profileResponse);
	}

	public void setData (ProfileInfoResponse response) {
		clearAll ();
		profileResponse = response;
		List<Text> textHolderList = new List<Text> ();

		HeaderText = response.myProfile.name;
		if (response.myProfile.fideRating > 0) {
			fideRating.text = "FIDE : " + response.myProfile.fideRating;
			textHolderList.Add (fideRating);
		}

		if (response.myProfile.dob != null && response.myProfile.dob.Length > 0) {
			string[] dateArr = response.myProfile.dob.Split (' ') [0].Split ('-');
			int day = int.Parse (dateArr [2]), month = int.Parse (dateArr [1]), year = int.Parse (dateArr [0]);
			DateTime birthdayDate = new DateTime (year, month, day);
			TimeSpan diff = DateTime.Now.Subtract (birthdayDate);
			// Age is the days since birth divided by 365 and truncated, so it ignores leap days.
			int age = (int)(diff.TotalDays / 365d);
			userAge.text = "Age :  " + age + " yrs";
			textHolderList.Add (userAge);
		}

		string address = string.Empty;
		if (response.myProfile.place != null && response.myProfile.place.Length > 0) {
			address = response.myProfile.place;
		}
		if (response.myProfile.country != null && response.myProfile.country.Length > 0) {
			address += (address.Length > 0 ? ", " : string.Empty) + response.myProfile.country;
		}
		if (address.Length > 0) {
			userAddress.text = address;
			textHolderList.Add (userAddress);
		}

		// With no description the lines start 35 units lower; with one they start at 0.
		int beginPos = POSITION_INCREMENT - 5;
		if (response.myProfile.description != null && response.myProfile.description.Length > 0) {
			userInfo.text = response.myProfile.description;
			beginPos = 0;
		}

		int lineSpacing = 35;
		// The lines are centred on beginPos using integer division: three lines with no
		// description give (2 * 35) / 2 - 35 = 0, so they land at 0, -35 and -70.
		int yPos = ((textHolderList.Count - 1) * lineSpacing) / 2 + beginPos;
		for (int index = 0; index < textHolderList.Count; index++) {
			ViewUtils.SetYPos (textHolderList[index].transform, yPos);
			yPos -= lineSpacing;
		}

		// Neither control is shown on the game table; elsewhere the edit icon is for the viewer's
		// own profile and the other-user controls for anyone else's.
		if (!(BaseController.Instance is GameTableController)) {
			if (PlayerInfo.Instance.playerId == response.selectedPlayerId) {
				editImage.SetActive (true);
			} else {
				otherUserSpecific.SetActive (true);
			}
		} else {
			editImage.SetActive (false);
			otherUserSpecific.SetActive (false);
		}
		ImageHandler.Instance.DownloadProfilePic (response.selectedPlayerId, response.myProfile.fbID, response.myProfile.profileImageType, profilePicture);

		addStatistics ();
	}
		
	private void addStatistics () {
		highLevelAcademyStatistics.SetData (profileResponse, onShowFullDetails);
		List<GameFormatStatistics> academyStatistics = profileResponse.academyStatistics;
		ABFeatures abfeatures = GlobalData.Instance.GetStoredSocketMessage<ABFeatures> ();
		int academyStatisticsLength = academyStatistics.Count;
		// One table per statistics entry plus the totals table; only the shortfall is created, so
		// an earlier, longer list needs none.
		int requiredTableNumber = academyStatisticsLength - statisticsTableList.Count + 1;
		if (requiredTableNumber > 0) {
			List<StatisticsTable> tempList = PrefabHandler.Instance.getPrefabList<StatisticsTable> (requiredTableNumber, academyPanel.transform);
			for (int index = 0; index < requiredTableNumber; index++) {
				statisticsTableList.Add (tempList [index]);
			}
		}
		int totalWW = 0, totalWB = 0, totalLW = 0, totalLB = 0, totalDW = 0, totalDB = 0;
		for (int wrIndex = 0; wrIndex < academyStatisticsLength; wrIndex++) {
			for (int index = 0; index < academyStatisticsLength; index++) {
				if ((wrIndex + 1) == academyStatistics[index].winRatio.gameFormat) {
					statisticsTableList [wrIndex + 1].SetData (academyStatistics [index], abfeatures.gameFormatList[wrIndex]);
					break;
				}
			}
			// The totals add up every entry in list order, whatever its format number.
			WinRatioStatistics winRatio = academyStatistics [wrIndex].winRatio;
			totalWW += winRatio.ww;
			totalWB += winRatio.wb;
			totalLW += winRatio.lw;
			totalLB += winRatio.lb;
			totalDW += winRatio.dw;
			totalDB += winRatio.db;
		}
		statisticsTableList[0].SetTotalData (totalWW, totalWB, totalLW, totalLB, totalDW, totalDB);

		// Ends with the summary polygon shown and the tables hidden.
		onShowFullDetails (false);
	}

	/// <summary>
	/// Takes an object because it is also the polygon panel's more-click callback; it must hold a
	/// bool. True hides the polygon and shows tables 0 to the chart's display count.
	/// </summary>
	private void onShowFullDetails (object showFullDetails) {
		highLevelAcademyStatistics.gameObject.SetActive (!(bool)showFullDetails);
		int size = highLevelAcademyStatistics.GetDisplayCount + 1;
		for (int index = 0; index < size; index++) {
			statisticsTableList[index].gameObject.SetActive ((bool)showFullDetails);
		}
	}

	public void OnImageClick () {
		if (!(BaseController.Instance is GameTableController)) {
			editUserInformationPopup ();
		}
	}

	/// <summary>
	/// Own profile opens EditProfile with this profile; for an admin viewing someone else, the full
	/// profile is requested from the server and a busy cursor is shown. Other cases do nothing.
	/// </summary>
	public void editUserInformationPopup () {
		if (profileResponse.selectedPlayerId == PlayerInfo.Instance.playerId) {
			AudioObject.Instance.PlayButtonClick ();
			EditProfile userProfile = PrefabHandler.Instance.getSingleTonPrefabs<EditProfile> (PopupLayer.Instance.Layer2, true);
			userProfile.setData (profileResponse.myProfile);
			userProfile.SlidePopup (2);
			userProfile.showPopup ();
		} else if (PlayerInfo.Instance.userType > (int)PlayerInfo.UserMemberType.USER_MEMBER) {
			AudioObject.Instance.PlayButtonClick ();
			GetSinglePlayerProfile getSinglePlayerProfile = new GetSinglePlayerProfile ();
			getSinglePlayerProfile.selectedPlayerId = profileResponse.selectedPlayerId;
			MessageHandler.Instance.SendMessage (getSinglePlayerProfile);
			PopupLayer.Instance.ShowBusyCursor ();
		}
	}

	private void showSubscription (MyStorePackage storePackageResponse) {
		if (storePackageResponse.packageName == "Gold") {
			gold.SetActive (true);
		} else if (storePackageResponse.packageName == "Silver") {
			silver.SetActive (true);
		} else if (storePackageResponse.packageName == "Bronze") {
			bronze.SetActive (true);
		}
	}

	private void clearAll () {
		fideRating.text = string.Empty;
		userAge.text = string.Empty;
		userAddress.text = string.Empty;
		userInfo.text = string.Empty;
		userDateOfJoin.text = string.Empty;
		editImage.SetActive (false);
		gold.SetActive (false);
		silver.SetActive (false);
		bronze.SetActive (false);
		otherUserSpecific.SetActive (false);
		profilePicture.sprite = CommonSprites.Instance.SingleProfilePicBig;
	}

	public void onClickChatIcon () {
		AudioObject.Instance.PlayButtonClick ();
		// An existing one-to-one chat group is opened in place when already in the chat screen,
		// otherwise through a switch to the chat scene, and the popup closes. Without one, a new
		// chat in the current institution is started and the popup stays open.
		ChatGroup chatGroup = SQLiteConnection.Instance.GetSingleUserChatGroup (profileResponse.selectedPlayerId);
		if (chatGroup != null) {
			if (BaseController.Instance is ChatController) {
				ChatController.Instance.ChangeScreenToChatPanel (chatGroup, true);
			} else {
				Dictionary<string, object> values = new Dictionary<string, object> ();
				values.Add ("ChatGroupID", chatGroup.groupId);
				Scene0Controller.SwitchScene (GameConstants.CHAT_SCENE, values);
			}
			hidePopup ();
		} else {
			BaseController.Instance.InitiateSingleChat (
				profileResponse.selectedPlayerId,
				GlobalData.Instance.CurrentInstitutionID
			);
		}
	}
}
