/*
 * Settings icon click handler: plays the click sound and asks the base controller for the settings
 * popup.
 */
using UnityEngine;

public class SettingsIcon : MonoBehaviour
{
    public void OnSettingsIconClick()
    {
        AudioObject.Instance.PlayButtonClick();
        BaseController.Instance.ShowSettingsPopUp();
    }
}
