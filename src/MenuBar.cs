/*
 * Menu button handler: plays the click sound and asks the base controller for the menu popup.
 */
using UnityEngine;

public class MenuBar : MonoBehaviour
{
    public void OnMenuClick()
    {
        AudioObject.Instance.PlayButtonClick();
        BaseController.Instance.ShowMenuPopUp();
    }
}
