using UnityEngine;
using UnityEngine.UI;

public class GameMenuPopup : BasePopup {
	const int POPUP_HEIGHT = 56;
	const int INCREMENT = 90;
	[SerializeField]
	private GameObject offerDraw;
	[SerializeField]
	private GameObject resign;
	[SerializeField]
	private GameObject onVacation;
	[SerializeField]
	private GameObject iAmBack;
	[SerializeField]
	private GameObject analyze;
	[SerializeField]
	private GameObject chatWithOpponents;
	[SerializeField]
	private GameObject endDiscussion;

	[SerializeField]
	private GameObject chatNotifIcon;
	[SerializeField]
	private Text chatNotifText;

	public override void SlidePopup(int slidePlace)
	{
		// Counts rows to size the popup. It starts at 1 for the row that is always there, and each
		// row that gets turned on adds 1.
		int rowCount = 1;
		analyze.SetActive(false);
		endDiscussion.SetActive(false);
		if (GameTableController.Instance.IsPuzzleView) 
		{
			// I am spectator and watching a Puzzle. No Menu Options Yet
			offerDraw.SetActive(false);
			resign.SetActive(false);
			iAmBack.SetActive(false);
			onVacation.SetActive(false);
			chatWithOpponents.SetActive(false);

			// If puzzle is created by me, let me end discussion for everyone
			if (GameTableController.Instance.PuzzleQuestion.owner.playerId == CommonLib.PlayerInfo.Instance.playerId )
			{
				rowCount ++;
				endDiscussion.SetActive(true);
			}
		} 
		else if (GameTableController.Instance.IsSpectator) 
		{
			// I am spectator and just watching. No Menu Options
			offerDraw.SetActive(false);
			resign.SetActive(false);
			onVacation.SetActive(false);
			iAmBack.SetActive (false);
			chatWithOpponents.SetActive (false);
		} 
		else 
		{
			// I am not spectator and I have chats with someone as well
			if (GameTableController.Instance.IsGameComplete) 
			{
				// Game is already complete. No Menu Options
				offerDraw.SetActive(false);
				resign.SetActive(false);
				onVacation.SetActive(false);
				iAmBack.SetActive(false);
			} 
			else 
			{
				// Game is not over yet, I can offer draw or resign
				rowCount ++;
				offerDraw.SetActive(true);
				rowCount ++;
				resign.SetActive(true);
				iAmBack.SetActive(false);
				onVacation.SetActive(false);
			}
			// A level of zero or less means a human opponent, so chat is offered only then.
			if (GameTableController.Instance.ComputerLevel <= 0){
				rowCount ++;
				chatWithOpponents.SetActive(true);
			}
			else{
				chatWithOpponents.SetActive(false);
			}
		}
		
		// With draw, resign and chat shown, rowCount is 4, giving a height of 56 + 4 * 90 = 416.
		popupSize.y = POPUP_HEIGHT + rowCount * INCREMENT;

		// The height has to be set before the base slide runs, because the slide uses popupSize.
		updateView ();
		base.SlidePopup (slidePlace);

		UpdateGameChatNotification ();
	}

	public void OnOfferDraw()
	{
		hidePopup ();
		GameTableController.Instance.OnGameEndClick (true);
	}

	public void OnResign()
	{
		hidePopup ();
		GameTableController.Instance.OnGameEndClick (false);
	}

	public void OnFlipBoard()
	{
		hidePopup ();
		GameTableController.Instance.OnFlipBoardClick ();
	}

	public void OnVacation()
	{
		hidePopup ();
		GameTableController.Instance.OnAvailabilityChange (false);
	}

	public void OnIAmBack()
	{
		hidePopup ();
		GameTableController.Instance.OnAvailabilityChange (true);
	}

	public void OnAnalyze()
	{
		hidePopup ();
	}

	public void OnChatWithOpponents()
	{
		hidePopup ();
		GameTableController.Instance.ShowOpponentsChatWindow ();
	}

	public void OnEndDiscussion()
	{
		hidePopup ();
		GameTableController.Instance.RequestPuzzleDiscussionEnd ();
	}

	public void UpdateGameChatNotification()
	{
		int totalMessages = GameTableController.Instance.TotalUnreadMessages;
		if( totalMessages > 0 )
		{
			// The badge is capped at 999 so the number stays short.
			if( totalMessages > 999 )
				totalMessages = 999;

			chatNotifIcon.SetActive (true);
			chatNotifText.text = totalMessages + string.Empty;
		}
		else
		{
			chatNotifIcon.SetActive (false);
			chatNotifText.text = string.Empty;
		}
	}
}
