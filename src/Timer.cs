/*
 * Wraps a CountDownTimer with a clock face. Starting lights the glow effects and spins the
 * needles, while pausing or stopping dims the face and resets the needles. The time and completion
 * callback are passed to the countdown, and StopTimer forwards whether the callback should fire
 * when the countdown is killed.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using CommonLib;

/// <summary>
/// This class handles the TIMER - 
/// 		placed in right bottom of screen when its player's turn to play
/// 		on left top when its opponent player's turn to play
/// </summary>
public class Timer : MonoBehaviour {

	[SerializeField]
	private CountDownTimer timerText;
	[SerializeField]
	private GameObject dullEffect;
	[SerializeField]
	private GameObject glowEffect;
	[SerializeField]
	private GameObject bgGlowEffect;

	[SerializeField]
	private Transform smallNeedle;

	[SerializeField]
	private Transform bigNeedle;

	public void SetTime( long timeInMilli ) {
		timerText.CountdownTimeInMilli = timeInMilli;
	}

	public void SetCallback(CommonUtils.GenericCallback timeCompleteCallback) {
		timerText.SetCallback(timeCompleteCallback);
	}

	public void StartTimer() {
		dullEffect.SetActive(false);
		glowEffect.SetActive(true);
		bgGlowEffect.SetActive(true);
		timerText.StartCountdown();
		startNeedleAnimation();
	}

	public void PauseTimer(){
		dullEffect.SetActive(true);
		glowEffect.SetActive(false);
		bgGlowEffect.SetActive(false);
		timerText.PauseTimer();
		stopNeedleAnimation();

	}

	public void StopTimer(bool callback) {
		dullEffect.SetActive(true);
		glowEffect.SetActive(false);
		bgGlowEffect.SetActive(false);
		timerText.KillTimer(callback);
		stopNeedleAnimation();
	}

	#region private methods

	/// <summary>
	/// DOKill(false) stops the tweens without completing them. The needles then snap to their rest
	/// angles, 270 degrees for the small needle and 0 for the big one.
	/// </summary>
	private void stopNeedleAnimation(){
		smallNeedle.DOKill(false);
		bigNeedle.DOKill(false);
		smallNeedle.eulerAngles = new Vector3(0f,0f,270f);
		bigNeedle.eulerAngles = new Vector3(0f,0f,0);
	}

	private void startNeedleAnimation(){
		// Resetting first removes old tweens and gives both needles a known starting angle.
		stopNeedleAnimation();
		// Both tweens loop forever with LoopType.Incremental, so each loop carries on from where
		// the last one ended instead of jumping back to the start.
		smallNeedle.DORotate(new Vector3(0f,0f,90f), 6f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental);
		bigNeedle.DORotate(new Vector3(0f,0f,-180f), 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental);
	}



	#endregion private methods
}
