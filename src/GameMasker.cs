using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Overlay with a button that leaves the game scene and switches to scene 3.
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
        Scene0Controller.SwitchScene(3);
    }
}
