/*
 * A yes/no dialog built on BasePopup. Callers set the header, the message, optional custom button
 * labels and the two callbacks. Each button handler plays a click sound and runs the matching
 * callback. When closing completes, the popup drops the callbacks and restores the default buttons
 * and close behaviour, so the same instance starts fresh next time.
 */
using UnityEngine;
using UnityEngine.UI;


using CommonLib;

public class ConfirmationPopup : BasePopup {
    public delegate void YesCallback();
    public delegate void NoCallback();

    [SerializeField]
    private Text messageText;
    [SerializeField]
    private Text yesButtonText;
    [SerializeField]
    private Text noButtonText;
    [SerializeField]
    private Image yesButtonImage;
    [SerializeField]
    private Image noButtonImage;

    [SerializeField]
    private Text customYesText;
    [SerializeField]
    private Text customNoText;

    private YesCallback yesCallback;
    private NoCallback noCallback;

    public void SetCallback(YesCallback yesCallback, NoCallback noCallback) {
        this.yesCallback = yesCallback;
        this.noCallback = noCallback;
    }

    public void SetMessage(string header, string message) {
        HeaderText = header;
        this.messageText.text = message;
    }

    /// <summary>
    /// Custom labels replace the default ones: the default texts and images are hidden, and both
    /// custom texts get the same font size, 40 unless one is given.
    /// </summary>
    public void SetYesNoButtonText(string yesButtonText, string noButtonText,int fontSize = 40) {
        this.yesButtonText.gameObject.SetActive(false);
        this.noButtonText.gameObject.SetActive(false);
        this.yesButtonImage.gameObject.SetActive(false);
        this.noButtonImage.gameObject.SetActive(false);
        customYesText.text = yesButtonText;
        customNoText.text = noButtonText;
        customYesText.fontSize = fontSize;
        customNoText.fontSize = fontSize;
    }

    /// <summary>
    /// handler for the Yes Button Click
    /// </summary>
    public void OnYesClick() {
        AudioObject.Instance.PlayButtonClick();
        if (yesCallback != null) {
            yesCallback();
        }
    }

    /// <summary>
    /// handler for the No button click
    /// </summary>
    public void OnNoClick() {
        AudioObject.Instance.PlayButtonClick();
        if (noCallback != null) {
            noCallback();
        }
    }

    /// <summary>
    /// Undoes SetYesNoButtonText and turns the close button, back-button close and outside-click
    /// close back on, whatever they were set to for this showing.
    /// </summary>
    protected override void onCloseComplete() {
        base.onCloseComplete();
        yesCallback = null;
        noCallback = null;
        this.yesButtonText.gameObject.SetActive(true);
        this.noButtonText.gameObject.SetActive(true);
        this.yesButtonImage.gameObject.SetActive(true);
        this.noButtonImage.gameObject.SetActive(true);
        customYesText.text = string.Empty;
        customNoText.text = string.Empty;
        ShowCloseButton = true;
        CloseWithBackButton = true;
        CloseWithOutsideClick = true;
    }
}
