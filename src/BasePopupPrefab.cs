/*
 * Drives one popup's shell: a dimming backdrop, a panel that holds the content, a header, a close
 * button, and the tweens that open and close it. Callers configure it through write-only
 * properties and then set popupPlace. That setter works out the panel's resting position from the
 * panel's current size and paddings, stores it as basePosition, and makes the popup fully visible
 * at rest. The open and close animations move and scale the panel relative to that stored
 * position, and they end by running the callbacks registered in setCloseListeners. So popupSize
 * and the paddings need setting before popupPlace, and popupPlace before any animation.
 */
using UnityEngine;
using UnityEngine.UI;
using CommonLib;
using CommonLib.PrefabReference;
using DG.Tweening;

public class BasePopupPrefab : MonoBehaviour {
    /// <summary>
    /// Where popupPlace puts the panel: at an edge or corner of the screen bounds in GameConstants,
    /// or at the center shifted by the paddings.
    /// </summary>
    public enum PopupPlace {
        CENTER,
        LEFT,
        TOP,
        RIGHT,
        BOTTOM,
        LEFT_BOTTOM,
        LEFT_TOP,
        RIGHT_TOP,
        RIGHT_BOTTOM
    }

    /// <summary>
    /// Which side the close button sits on. LEFT also mirrors the button horizontally.
    /// </summary>
    public enum CloseButtonPlace {
        LEFT,
        RIGHT
    }

    [SerializeField]
    private CanvasGroup fullPopup;
    [SerializeField]
    private Image popupBG;
    [SerializeField]
    private Image greyBG;
    [SerializeField]
    private Image texture;
    [SerializeField]
    private RectTransform popupView;
    [SerializeField]
    private RectTransform header;
    [SerializeField]
    private Text headerText;
    /// <summary>
    /// Offset added to half the panel width to get the close button's x. A width of 800 gives 400 -
    /// 35 = 365.
    /// </summary>
    private int closeButtonX = -35;
    [SerializeField]
    private Button closeButton;
    private CloseButtonPlace closeButtonPlace;
    /// <summary>
    /// Read by greyBGAlpha: when true, a nearly transparent backdrop is still kept active.
    /// </summary>
    private bool greyBGClickClose = false;

    private int paddingLeft;
    private int paddingRight;
    private int paddingTop;
    private int paddingBottom;
    /// <summary>
    /// Resting position last computed by popupPlace. Every animation starts from it or returns to
    /// it, and it stays at zero until popupPlace is set.
    /// </summary>
    private Vector2 basePosition;

    private CommonUtils.GenericCallback grayBGClickCallback;
    private CommonUtils.GenericCallback closeButtonCallback;
    private CommonUtils.GenericCallback animateOpenCallback;
    private CommonUtils.GenericCallback animateCloseCallback;

    /// <summary>
    /// Stores all four callbacks in one call, and calling again replaces all four. Any of them may
    /// be null, because each use is null-checked.
    /// </summary>
    public void setCloseListeners(CommonUtils.GenericCallback grayBGClickCallback, CommonUtils.GenericCallback closeButtonCallback, CommonUtils.GenericCallback animateOpenCallback, CommonUtils.GenericCallback animateCloseCallback) {
        this.grayBGClickCallback = grayBGClickCallback;
        this.closeButtonCallback = closeButtonCallback;
        this.animateOpenCallback = animateOpenCallback;

        this.animateCloseCallback = animateCloseCallback;
    }

    /// <summary>
    /// Moving the texture to sibling index 0 makes Unity's UI draw it first, behind its siblings.
    /// </summary>
    public void SetBackTexture() {
        this.texture.transform.SetSiblingIndex(0);
    }

    public bool showTexture {
        set {
            texture.enabled = value;
        }
    }

    public bool showPopupBG {
        set {
            popupBG.enabled = value;
        }
    }

    public int PaddingLeft {
        set { paddingLeft = value; }
    }

    public int PaddingRight {
        set { paddingRight = value; }
    }

    public int PaddingTop {
        set { paddingTop = value; }
    }

    public int PaddingBottom {
        set { paddingBottom = value; }
    }

    /// <summary>
    /// Sizes the backdrop to the full screen dimensions from GameConstants so it covers the whole
    /// view.
    /// </summary>
    public void StretchPopup() {
        greyBG.rectTransform.sizeDelta = new Vector2(GameConstants.TOTAL_SCREEN_WIDTH, GameConstants.TOTAL_SCREEN_HEIGHT);
    }

    public string HeaderText {
        set {
            headerText.text = value;
        }
    }

    public int headerFontSize {
        set {
            headerText.fontSize = value;
        }
    }

    public float greyBGAlpha {
        set {
			// Below 0.01 the backdrop is active only if clicking it should close the popup, even
			// one hidden earlier by openFromAPoint; otherwise it is switched off so it neither
			// shows nor catches clicks.
			if (value < 0.01f) {
				if (greyBGClickClose) {
					ViewUtils.SetAlpha (greyBG, value);
					greyBG.gameObject.SetActive (true);
				} else {
					greyBG.gameObject.SetActive (false);
				}
			} else {
				ViewUtils.SetAlpha (greyBG, value);
				greyBG.gameObject.SetActive (true);
			}			
        }
    }
    /// <summary>
    /// Plays the click sound before running the close-button callback. clickedGrayBG plays no
    /// sound.
    /// </summary>
    public void clickedCloseButton() {
        AudioObject.Instance.PlayButtonClick();
        if (closeButtonCallback != null) {
            closeButtonCallback();
        }
    }

    public void clickedGrayBG() {
        if (grayBGClickCallback != null) {
            grayBGClickCallback();
        }
    }

    /// <summary>
    /// With worldPositionStays false, the child keeps its local layout values, so it sits inside
    /// the panel as laid out rather than staying where it was on screen.
    /// </summary>
    public void setPopupChild(Transform child) {
        child.SetParent(popupView, false);
    }

    public bool showHeader {
        set {
            header.gameObject.SetActive(value);
        }
    }

    public bool GreyBGClickClose {
        set {
            greyBGClickClose = value;
        }
    }

    public CloseButtonPlace CloseBtnPlace {
        set {
            closeButtonPlace = value;
        }
    }

    /// <summary>
    /// The panel size is applied at once, but the close button is placed 0.1 s later. The lambda
    /// reads closeButtonPlace when it runs, so a CloseBtnPlace set within that delay still takes
    /// effect. For a width of 800 the button goes to x = 365, or to x = -365 with its x scale
    /// flipped to -1 when placed LEFT.
    /// </summary>
    public Vector2 popupSize {
        set {
            popupView.sizeDelta = value;
            try {
                Scene0Controller.Instance.CallAfterDelay(0.1f, () => {
                    Vector2 buttonScale = Vector2.one;
                    float xPos = value.x * 0.5f + closeButtonX;
                    if (closeButtonPlace == CloseButtonPlace.LEFT) {
                        xPos *= -1;
                        buttonScale.x = -1;
                    }
                    closeButton.transform.localScale = buttonScale;
                    ViewUtils.SetXPos(closeButton.transform, xPos);
                });
            } catch {
                Vector2 buttonScale = Vector2.one;
                float xPos = value.x * 0.5f + closeButtonX;
                if (closeButtonPlace == CloseButtonPlace.LEFT) {
                    xPos *= -1;
                    buttonScale.x = -1;
                }
                closeButton.transform.localScale = buttonScale;
                ViewUtils.SetXPos(closeButton.transform, xPos);
            }
        }
    }
    public int headerHeight {
        set {
            // Only the height comes from the value; the width offset is held at -5.
            header.sizeDelta = new Vector2(-5, value);
        }
    }

    public bool showCloseButton {
        set {
            closeButton.gameObject.SetActive(value);
        }
    }

    /// <summary>
    /// Panel center x that puts the panel's left edge paddingLeft units inside LEFT_END. For
    /// example, a 600-wide panel with padding 20 sits at LEFT_END + 300 + 20. The next three
    /// properties mirror this for the other edges, subtracting for right and top. All four read
    /// popupView.rect, so they follow the size set by popupSize.
    /// </summary>
    private float leftPosition {
        get {
            return (GameConstants.LEFT_END + (popupView.rect.width * 0.5f) + paddingLeft);
        }
    }

    private float rightPosition {
        get {
            return (GameConstants.RIGHT_END - popupView.rect.width * 0.5f - paddingRight);
        }
    }

    private float topPosition {
        get {
            return (GameConstants.TOP_END - popupView.rect.height * 0.5f - paddingTop);
        }
    }

    private float bottomPosition {
        get {
            return (GameConstants.BOTTOM_END + popupView.rect.height * 0.5f + paddingBottom);
        }
    }

    /// <summary>
    /// Axes that a case does not set stay at zero, so LEFT and RIGHT are centered vertically and
    /// TOP and BOTTOM horizontally. CENTER offsets by the padding differences: paddingLeft 30 and
    /// paddingRight 10 give x = 20. This setter also resets scale and alpha, so it shows the popup
    /// at rest without any animation.
    /// </summary>
    public PopupPlace popupPlace {
        set {
            Vector2 position = Vector2.zero;
            switch (value) {
                case PopupPlace.LEFT:
                    position.x = leftPosition;
                    break;

                case PopupPlace.RIGHT:
                    position.x = rightPosition;
                    break;

                case PopupPlace.TOP:
                    position.y = topPosition;
                    break;

                case PopupPlace.BOTTOM:
                    position.y = bottomPosition;
                    break;

                case PopupPlace.LEFT_BOTTOM:
                    position.x = leftPosition;
                    position.y = bottomPosition;
                    break;

                case PopupPlace.LEFT_TOP:
                    position.x = leftPosition;
                    position.y = topPosition;
                    break;

                case PopupPlace.RIGHT_TOP:
                    position.x = rightPosition;
                    position.y = topPosition;
                    break;

                case PopupPlace.RIGHT_BOTTOM:
                    position.x = rightPosition;
                    position.y = bottomPosition;
                    break;

                case PopupPlace.CENTER:
                    position.x = paddingLeft - paddingRight;
                    position.y = paddingBottom - paddingTop;
                    break;
            }
            basePosition = position;
            popupView.transform.localPosition = position;
            popupView.transform.localScale = Vector3.one;
            fullPopup.alpha = 1;
        }
    }

    public Vector2 BasePosition {
        get {
            return new Vector2(basePosition.x, basePosition.y);
        }
    }

    public void ResetToBasePosition() {
        popupView.localPosition = basePosition;
    }

    /// <summary>
    /// openPoint packs the start rectangle: x and y are its local position, and z and w are its
    /// width and height, turned into a scale against the panel's sizeDelta. For an 800 by 600 panel
    /// with z = 80 and w = 60, the panel starts at scale 0.1 and grows to 1 while moving to
    /// basePosition. The joined tweens run in parallel over 0.2 s. With withAlpha, the whole popup
    /// also fades from 0 to 1.
    /// </summary>
    public void openFromAPoint(Vector4 openPoint, bool withAlpha, bool hideAndShowGreyBg) {
        Vector2 originalSize = popupView.sizeDelta;

        popupView.localPosition = new Vector2(openPoint.x, openPoint.y);
        popupView.localScale = new Vector2(openPoint.z / originalSize.x, openPoint.w / originalSize.y);
        fullPopup.alpha = 1;
        float animationPeriodInSeconds = 0.2f;

        if (hideAndShowGreyBg) {
            greyBG.gameObject.SetActive(false);
        }

        Sequence moveSc = DOTween.Sequence();
        if (withAlpha) {
            fullPopup.alpha = 0;
            moveSc.Join(DOTween.To(() => fullPopup.alpha, x => fullPopup.alpha = x, 1, animationPeriodInSeconds).SetEase(Ease.OutQuad));
        }
        // The snapping flag makes DOTween round the moved position to whole values.
        moveSc.Join(popupView.DOLocalMove(basePosition, animationPeriodInSeconds, true));
        moveSc.Join(popupView.DOScale(Vector3.one, animationPeriodInSeconds));
        moveSc.OnComplete(() => {
            // Writing the backdrop's current alpha back through the setter re-runs its show
            // rules, so a backdrop hidden at the start comes back, with or without an open
            // callback.
            greyBGAlpha = greyBG.color.a;
            if (animateOpenCallback != null) {
                animateOpenCallback();
            }
        });
    }

    /// <summary>
    /// Reverse of openFromAPoint. The panel first jumps to basePosition at full scale. It then
    /// moves to the closePoint rectangle's position, scales to that rectangle's size ratio, and
    /// fades only down to 0.2, all in parallel over 0.2 s. animateCloseCallback runs afterwards.
    /// </summary>
    public void closeToAPoint(Vector4 closePoint) {
        Vector2 finalPosition = new Vector2(closePoint.x, closePoint.y);
        Vector2 originalSize = popupView.sizeDelta;
        Vector2 finalScale = new Vector2(closePoint.z / originalSize.x, closePoint.w / originalSize.y);

        popupView.localPosition = basePosition;
        popupView.localScale = Vector2.one;
        fullPopup.alpha = 1;
        float animationPeriodInSeconds = 0.2f;


        Sequence moveSc = DOTween.Sequence();
        moveSc.Join(popupView.DOLocalMove(finalPosition, animationPeriodInSeconds, true));
        moveSc.Join(popupView.DOScale(finalScale, animationPeriodInSeconds));
        moveSc.Join(DOTween.To(() => fullPopup.alpha, x => fullPopup.alpha = x, 0.2f, animationPeriodInSeconds).SetEase(Ease.InQuad));
        moveSc.OnComplete(() => {
            if (animateCloseCallback != null) {
                animateCloseCallback();
            }
        });
    }

    /// <summary>
    /// Scales the panel from 0.9 to 1 over 0.6 s with an elastic overshoot, leaving position and
    /// backdrop as they are. animateOpenCallback runs when the scale finishes.
    /// </summary>
    public void bubbleOpen() {
        fullPopup.alpha = 1;
        popupView.localScale = new Vector2(0.9f, 0.9f);
        Tweener scaleTween = popupView.DOScale(Vector3.one, 0.6f).SetEase(Ease.OutElastic);
        scaleTween.OnComplete(() => {
            if (animateOpenCallback != null) {
                animateOpenCallback();
            }
        });
    }

    /// <summary>
    /// Shrinks the panel to half size and fades the popup to 0 over 0.3 s, as two independent
    /// tweens. animateCloseCallback is tied only to the fade's completion.
    /// </summary>
    public void fadeClose() {
        popupView.localScale = Vector3.one;
        fullPopup.alpha = 1;
        float animationPeriodInSeconds = 0.3f;
        popupView.transform.DOScale(new Vector3(0.5f, 0.5f), animationPeriodInSeconds);
        DOTween.To(() => fullPopup.alpha, x => fullPopup.alpha = x, 0, animationPeriodInSeconds).OnComplete(() => {
            if (animateCloseCallback != null) {
                animateCloseCallback();
            }
        });
    }
}
