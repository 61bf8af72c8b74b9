/*
 * A one-button message popup: SetMessage fills header, body and button label and sizes the button,
 * SetCallback registers what a click and the close do, and removePopup drops both callbacks and
 * restores the close options.
 */
using CommonLib;
using Messages;
using UnityEngine;
using UnityEngine.UI;

public class InformationPopup : BasePopup {
	[SerializeField]private Text messageText,buttonText;
	[SerializeField]private Transform buttonSize;
	private CommonUtils.GenericCallback buttonClickCallback;
	private CommonUtils.GenericCallback closeCallback;
	const int MIN_TEXT_WIDTH = 140;
	const int TEXT_GAP=60;
	public void SetCallback(CommonUtils.GenericCallback buttonClickCallback,CommonUtils.GenericCallback closeCallback=null)
	{
		this.buttonClickCallback = buttonClickCallback;
		this.closeCallback = closeCallback;
	}
	public void SetMessage(string header,string message, string buttonText = "Okay")
	{
		HeaderText = header;
		messageText.text = message;
		this.buttonText.text = buttonText;
		// Button width is the label's preferred width, at least 140, plus 60: a 90-wide label
		// gives 200, a 180-wide one 240.
		float minWidth = MIN_TEXT_WIDTH;
		if(this.buttonText.preferredWidth>minWidth)
		{
			minWidth = this.buttonText.preferredWidth;
		}
		ViewUtils.SetWidth(buttonSize,minWidth+TEXT_GAP);
	}
	public void OnButtonClick()
	{
		AudioObject.Instance.PlayButtonClick();
		// Without a callback the click just hides the popup; the callback is cleared after one
		// use, so a second click hides.
		if(buttonClickCallback!=null)
		{
			buttonClickCallback();
		}
		else
		{
			hidePopup();
		}
		buttonClickCallback = null;
	}
	public override void hidePopup (bool hardClose)
	{
		// A popup hidden while it isn't showing never reaches removePopup, so it drops the
		// callbacks it was prepared with here.
		if (!gameObject.activeSelf) {
			buttonClickCallback = null;
			closeCallback = null;
		}
		base.hidePopup (hardClose);
	}
	protected override void removePopup ()
	{
		base.removePopup ();
		if (closeCallback != null)
			closeCallback ();
		closeCallback = null;
		buttonClickCallback = null;
		// Close options go back to true so the next message starts from the defaults.
		ShowCloseButton = true;
		CloseWithBackButton = true;
		CloseWithOutsideClick = true;
	}
}
