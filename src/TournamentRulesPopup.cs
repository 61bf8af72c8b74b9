/*
 * Popup type that adds nothing to BasePopup; all its behaviour comes from the base class.
 */
using CommonLib;
using Messages;
using UnityEngine;

public class TournamentRulesPopup : BasePopup
{
}
