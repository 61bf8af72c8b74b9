/*
 * Info icon click handler: plays the click sound, then asks the base controller for the info
 * popup.
 */
using UnityEngine;

public class InfoIcon : MonoBehaviour
{
    public void OnInfoClicked()
    {
        AudioObject.Instance.PlayButtonClick();
        BaseController.Instance.ShowInfoPopup();
    }
}
