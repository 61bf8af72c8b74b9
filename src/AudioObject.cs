using UnityEngine;
using CommonLib;

/// <summary>
/// Scene-wide sound player; the last instance to wake becomes Instance, and Instance is null once
/// that instance is destroyed.
/// </summary>
public class AudioObject : MonoBehaviour {
	private static AudioObject instance;

	[SerializeField] private AudioSource source;

	public AudioClip BUTTON_CLICK;
	public AudioClip PAWN_MOVE;
	public AudioClip PAWN_KILL;

	private bool playSound = true;

	private void Awake() {

		instance = this;
		// Restores the saved sound preference before any clip can play.
		SoundState = LocalStorageUtils.getBooleanValue("sound on/off");
	}

	private void OnDestroy() {

		if (instance == this) {
			instance = null;
		}
	}

	public static AudioObject Instance {
		get { return instance; }
	}

	public void PlayButtonClick() {

		PlaySound(BUTTON_CLICK);
	}

	/// <summary>
	/// When sound is off the call is a no-op, so callers need not check the setting.
	/// </summary>
	public void PlaySound(AudioClip clip) {

		if (playSound) {
			source.PlayOneShot(clip);
		}
	}

	/// <summary>
	/// A looping clip keeps playing after sound is turned off until StopSound is called.
	/// </summary>
	public void PlayLoopSound(AudioClip clip) {

		if (playSound) {
			source.clip = clip;
			source.loop = true;
			source.Play();
		}
	}

	public void StopSound() {

		source.Stop();
	}

	public bool SoundState {
		set { playSound = value; }
	}
}
