using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Toast : MonoBehaviour {
	private static Toast instance;
    [SerializeField] private Text messageText;
	[SerializeField] private CanvasGroup canvasGroup;
	/// <summary>
	/// Starts true so HideToast is a no-op before any toast has been shown.
	/// </summary>
	private bool hideCalled = true;
	private int shownCount;
	private Toast () {

	}

	/// <summary>
	/// The last Toast to wake becomes the shared instance, and it starts hidden.
	/// </summary>
	private void Awake() {
		instance = this;
		gameObject.SetActive(false);
	}

    public static Toast Instance {
		get {
			return instance;
		}
	}

	public void OnDestroy() {
		if (instance == this) {
			instance = null;
		}
	}

	/// <summary>
	/// Fades in over 0.3 s, waits duration seconds, then hides, so the default toast stays about
	/// 2.6 s in all.
	/// </summary>
	public void ShowToast(string message, float duration = 2.0f) {
		hideCalled = false;
		int shown = ++shownCount;
        gameObject.SetActive(true);
        canvasGroup.alpha = 0;
        messageText.text = message;
        // Size the box to the text plus 100 px horizontal and 50 px vertical padding, e.g. 300x40
        // text gives a 400x90 toast.
        float width = messageText.preferredWidth + 100;
        float height = messageText.preferredHeight + 50;
        ViewUtils.SetSize(transform, new Vector2(width, height));
        DOTween.To(()=> canvasGroup.alpha, x=> canvasGroup.alpha = x, 1, 0.3f).OnComplete(()=> {
			// Relies on Scene0Controller.Instance being present when the fade-in finishes. Only the
			// latest toast's timer hides it, so an earlier toast's timer cannot cut a later one short.
			Scene0Controller.Instance.CallAfterDelay(duration, ()=> {
				if (shown == shownCount) {
					HideToast();
				}
			});
		});
    }

	/// <summary>
	/// Guarded so a manual hide and the timed hide do not both start a fade-out.
	/// </summary>
	public void HideToast() {
		if (!hideCalled) {
			DOTween.To(() => canvasGroup.alpha, x => canvasGroup.alpha = x, 0, 0.3f).OnComplete(() => {
				// A toast shown during the fade-out stays.
				if (hideCalled) {
					gameObject.SetActive(false);
				}
			});
		}
		hideCalled = true;
	}
}
