/*
 * Exposes the most recently awakened TrackingUtility through a static Instance, which is cleared
 * when any instance is destroyed.
 */
using UnityEngine;

public class TrackingUtility : MonoBehaviour {
	private static TrackingUtility instance;

	public TrackingUtility() {
	}

	void Awake() {
		instance = this;
	}

	void OnDestroy() {
		instance = null;
	}

	public static TrackingUtility Instance {
		get {
			return instance;
		}
	}

	public void logEvent(string name, string valueName, string value) {
	}
}
