/*
 * Window close button handler that asks the base controller to show the exit-game popup.
 */
using UnityEngine;

public class CloseButtons : MonoBehaviour
{
    public void OnCloseButtonClick()
    {
        BaseController.Instance.ShowExitGamePopup();
    }

    public void OnMinimizeClick()
    {
        
    }
}
