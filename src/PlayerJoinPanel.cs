/*
 * Lays out one team's open-seat area: four quarter cells, a join status marker, and either a join
 * button or a waiting text. It also sends the join request for the game and team stored by the
 * last SetData.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerJoinPanel : MonoBehaviour {

    [SerializeField]
    private Transform topLeft, topRight, bottomLeft, bottomRight;
    [SerializeField]
    private Button joinButton;
    [SerializeField]
    private Text waitingText;
    [SerializeField]
    private Transform joinStatus;

    private long gameLinkId;
    private bool isTeamA;

    public void SetData(Vector2 size, int numberOfJoinedPlayers, int maxTeamPlayers, bool showJoinButton, bool isTeamA, long gameLinkId) {
        // Hidden once the team is full.
        gameObject.SetActive(numberOfJoinedPlayers < maxTeamPlayers);
        this.isTeamA = isTeamA;
        this.gameLinkId = gameLinkId;

        ViewUtils.SetSize(transform, size);

        Vector2 newSize = new Vector2(size.x * 0.5f, size.y * 0.5f);

        ViewUtils.SetSize(topLeft, newSize);
        ViewUtils.SetSize(topRight, newSize);
        ViewUtils.SetSize(bottomLeft, newSize);
        ViewUtils.SetSize(bottomRight, newSize);

        // Empty cells are shown counting down from the top left, and with a single seat all three
        // are shown. Example: 4 seats with 2 joined shows only bottomLeft. bottomRight is not
        // toggled here.
        topLeft.gameObject.SetActive(maxTeamPlayers == 1 || numberOfJoinedPlayers < (maxTeamPlayers - 3));
        topRight.gameObject.SetActive(maxTeamPlayers == 1 || numberOfJoinedPlayers < (maxTeamPlayers - 2));
        bottomLeft.gameObject.SetActive(maxTeamPlayers == 1 || numberOfJoinedPlayers < (maxTeamPlayers - 1));

        Vector2 pos = new Vector2();
        // The marker moves down a quarter of the panel once anyone has joined, and right with
        // scale 0.7 once more than two have. For a 200 by 200 panel, 3 joined gives (50, -50).
        pos.x = numberOfJoinedPlayers > 2 ? newSize.x * 0.5f : 0;
        pos.y = numberOfJoinedPlayers > 0 ? (-1) * newSize.y * 0.5f : 0;
        float scale = numberOfJoinedPlayers > 2 ? 0.7f : 1f;
        ViewUtils.SetPosition(joinStatus.transform, pos);
        joinStatus.transform.localScale = new Vector3(scale, scale);
        joinButton.gameObject.SetActive(showJoinButton);
        waitingText.gameObject.SetActive(!showJoinButton);
    }

    public void OnJoinClick() {
        // Acts only while the button is shown, using the game and team stored by the last SetData.
        if (joinButton.gameObject.activeSelf) {
            PopupLayer.Instance.ShowBusyCursor(1);
            AudioObject.Instance.PlayButtonClick();
            BaseController.Instance.SendAcceptGameRequest(gameLinkId, isTeamA);
        }
    }
}
