/*
 * Lose result popup; all its behaviour comes from BaseGameEndPopup.
 */
using Messages;
using UnityEngine;
using UnityEngine.UI;
using CommonLib;

public class LosePopup : BaseGameEndPopup
{
	

}
