using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Overlay with a button that leaves the game scene and switches to the main menu scene.
/// </summary>
public class GameMasker : MonoBehaviour
{
    [SerializeField]
    private Button backToLobbyButton;

    public void HideBackToLobby()
    {
        backToLobbyButton.gameObject.SetActive(false);
    }

    public void OnBackToLobbyClicked()
    {
        Scene0Controller.SwitchScene((int)GlobalData.ScenesIndex.MAIN_MENU_SCENE);
    }
}
