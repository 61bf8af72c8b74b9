/*
 * Player view whose name label shows a computer level number instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class ComputerViewGame : BasePlayerView {
	public int ComputerLevel {
		set {
			playerName.text = string.Empty + value;
		}
	}
}
