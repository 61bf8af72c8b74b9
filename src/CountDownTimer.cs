/*
 * Drives a text label that counts down to zero or counts up to an optional end time, advancing
 * once per frame in Update while a start flag is set. Callers choose a mode and starting value
 * with one of the two time setters, can register a completion callback and up to three threshold
 * callbacks, then call StartCountdown. PauseTimer stops it and KillTimer finishes it. Both modes
 * share countdownTimeInMilli as the remaining or elapsed time, and showPresentTime formats that
 * value with the prefix and postfix. Pausing the app adjusts the value when it resumes.
 */
using UnityEngine;
using UnityEngine.UI;
using CommonLib;

class CountDownTimer : MonoBehaviour {

	[SerializeField] private Text countDownText;

	/// <summary>
	/// True counts down toward zero and false counts up. The two time setters set it, and KillTimer
	/// forces it back to true.
	/// </summary>
	private bool countDown = true;
	/// <summary>
	/// Holds the remaining time when counting down and the elapsed time when counting up; both
	/// modes share this one field.
	/// </summary>
	private long countdownTimeInMilli;
	private bool startCountdown = false;

	private string prefix = string.Empty;
	private string postfix = string.Empty;
	/// <summary>
	/// A value of zero or below means a count-up has no end and runs until it is paused.
	/// </summary>
	private long countUpEndTime = 0;

	private CommonUtils.GenericCallback countdownCompleteCallback;
	private CommonUtils.GenericCallbackWithData intermediateCallback;
	private long firstCallTime;
	private long secondCallTime;
	private long thirdCallTime;
	/// <summary>
	/// When false, showPresentTime pauses the timer once the value exceeds three hours.
	/// </summary>
	private bool showFullCountdown = false;

	private void Awake() {

		// Formats the initial zero value, so countDownText must already be assigned in the
		// inspector when Awake runs.
		showPresentTime();
	}

	public string Prefix {
		set { prefix = value; }
	}

	public string Postfix {
		set { postfix = value; }
	}

	public bool ShowFullCountDown {
		set { showFullCountdown = value; }
	}

	public long CountdownTimeInMilli {

		// Sets the value and mode and redraws the label, but does not start the timer;
		// StartCountdown is still needed.
		set { countdownTimeInMilli = value; countDown = true; showPresentTime(); }
	}

	public long CountUpTimeInMilli {

		// Here the value is the starting elapsed time of a count-up.
		set { countdownTimeInMilli = value; countDown = false; showPresentTime(); }
	}

	public long CountUpEndTime {

		set { countUpEndTime = value; }
	}


	public void SetCallback(CommonUtils.GenericCallback countdownCompleteCallback) {

		this.countdownCompleteCallback = countdownCompleteCallback;
	}

	/// <summary>
	/// Thresholds are in milliseconds. A value of zero or below disables that slot, which is why
	/// the second and third default to 0.
	/// </summary>
	public void SetIntermediateCallbacks(CommonUtils.GenericCallbackWithData intermediateCallback, long firstCallTime, 
		long secondCallTime = 0, long thirdCallTime = 0) {

		this.intermediateCallback = intermediateCallback;
		this.firstCallTime = firstCallTime;
		this.secondCallTime = secondCallTime;
		this.thirdCallTime = thirdCallTime;
	}

	public void StartCountdown() {

		startCountdown = true;
	}

	public void PauseTimer() {

		startCountdown = false;
	}

	/// <summary>
	/// Leaves the timer running down with zero time, also one that counted up, so the next Update
	/// takes the finish branch: the complete callback fires there unless callback is false.
	/// </summary>
	public void KillTimer(bool callback) {

		if (!callback) {
			countdownCompleteCallback = null;
		}
		intermediateCallback = null;
		countdownTimeInMilli = 0;
		countDown = true;
		startCountdown = true;
	}

	private void Update() {

		if (startCountdown) {

			if (countDown) {

				if (countdownTimeInMilli > 0) {

					// Frame time is truncated to whole milliseconds, so 0.0167 s becomes 16.
					long deltaTime = (long)(Time.deltaTime * 1000);
					if (intermediateCallback != null) {
						// Fires when this frame's step crosses the threshold. With 5010 ms left, a
						// 16 ms step and a threshold of 5000: 5010 >= 5000 and 4994 <= 5000.
						// Because of the else-if chain, at most one threshold fires per frame, and
						// the first match wins.
						if (firstCallTime > 0 && countdownTimeInMilli >= firstCallTime &&
							(countdownTimeInMilli - deltaTime) <= firstCallTime) {

							intermediateCallback(firstCallTime);
						} else if (secondCallTime > 0 && countdownTimeInMilli >= secondCallTime &&
							(countdownTimeInMilli - deltaTime) <= secondCallTime) {

							intermediateCallback(secondCallTime);
						} else if (thirdCallTime > 0 && countdownTimeInMilli >= thirdCallTime &&
							(countdownTimeInMilli - deltaTime) <= thirdCallTime) {

							intermediateCallback(thirdCallTime);
						}
					}
					// The value may drop below zero here; the next frame's else branch clamps it.
					countdownTimeInMilli -= deltaTime;
					showPresentTime();
				} else {
					// The finish runs one frame after the time reaches zero. The flag is cleared
					// before the callback, so a callback that restarts the timer is not undone.
					startCountdown = false;
					countdownTimeInMilli = 0;
					showPresentTime();
					if (countdownCompleteCallback != null) {
						countdownCompleteCallback();
					}
				}
			} else {

				// With an end time of 3000 and 2990 ms elapsed, this frame runs and may step past
				// 3000; the next frame clamps the value to 3000 and finishes.
				if (countUpEndTime <= 0 || countdownTimeInMilli < countUpEndTime) {
					
					long deltaTime = (long)(Time.deltaTime * 1000);
					if (intermediateCallback != null) {
						// Counting up, fires when this frame's step reaches the threshold, e.g.
						// 4990 ms elapsed, 16 ms step, threshold 5000.
						if (firstCallTime > 0 && countdownTimeInMilli <= firstCallTime &&
							(countdownTimeInMilli + deltaTime) >= firstCallTime) {

							intermediateCallback(firstCallTime);
						} else if (secondCallTime > 0 && countdownTimeInMilli <= secondCallTime &&
							(countdownTimeInMilli + deltaTime) >= secondCallTime) {

							intermediateCallback(secondCallTime);
						} else if (thirdCallTime > 0 && countdownTimeInMilli <= thirdCallTime &&
							(countdownTimeInMilli + deltaTime) >= thirdCallTime) {

							intermediateCallback(thirdCallTime);
						}
					}
					countdownTimeInMilli += deltaTime;
					showPresentTime();
				} else {
					startCountdown = false;
					// Clamps any overshoot back to the end time before the final redraw.
					countdownTimeInMilli = countUpEndTime;
					showPresentTime();
					if (countdownCompleteCallback != null) {
						countdownCompleteCallback();
					}
				}
			}
		}
	}

	private void showPresentTime() {

		string countdownDisplayText = Utilities.GetLeftOverTimeDisplay(countdownTimeInMilli, showFullCountdown);
		// Whole seconds, used only for the three-hour check.
		long countdownTime = countdownTimeInMilli / 1000;

		// Clearing the start flag stops Update from changing the value, but the text is still
		// refreshed below.
		if (!showFullCountdown && countdownTime > 3 * 60 * 60) {
			PauseTimer ();
		}

		countDownText.text = prefix + countdownDisplayText + postfix;
	}

	/// <summary>
	/// Time spent in the background is subtracted on resume using the stored tick count, since
	/// Update does not run while paused; a count-up adds it instead.
	/// </summary>
	private void OnApplicationPause(bool pause) {

		// Only a running timer records or adjusts its value, so a paused timer keeps its value
		// across app pauses.
		if (startCountdown) {
			if (pause) {
				LocalStorageUtils.storeLocally("timeInPause", System.DateTime.Now.Ticks);
			} else {
				long difference = Utilities.GetTimeDifference ("timeInPause");
				countdownTimeInMilli += countDown ? -difference : difference;
			}
		}
	}
}
