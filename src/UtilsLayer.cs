/*
 * Keeps its object alive across scene loads and exposes the latest awakened instance statically.
 */
using UnityEngine;

public class UtilsLayer : MonoBehaviour {

	private static UtilsLayer instance;
	
	public UtilsLayer(){
	}
	
	public static UtilsLayer Instance {
		get {
			return instance;
		}
	}
	
	void Awake(){
		DontDestroyOnLoad (this);
		instance = this;
	}
}
