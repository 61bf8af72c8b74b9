/*
 * Shows or hides one scene overlay through static calls and records a matching connected flag.
 * Awake hides it, so it starts connected.
 */
using UnityEngine;


public class DisconnectionView : MonoBehaviour {

	private static DisconnectionView instance;

	private bool isConnected;

	DisconnectionView () {
	}

	private void Awake() {

		instance = this;
		Hide ();
	}

	private void OnDestroy() {

		instance = null;
	}

	/// <summary>
	/// Every static member dereferences instance, so an overlay must have woken first.
	/// </summary>
	public static void Show () {
		
		instance.isConnected = false;
		instance.gameObject.SetActive (true);
	}

	public static void Hide () {

		instance.isConnected = true;	
		instance.gameObject.SetActive (false);
	}

	public static bool IsConnected {
		get { return instance.isConnected; }
	}
}
