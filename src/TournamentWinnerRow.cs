/*
 * Fills one winner row from a prize item: position, cash prize in rupee format, player name,
 * points out of the total rounds and a downloaded profile picture, plus a trophy when asked. It
 * keeps the player id so a tap can open that player's profile.
 */
using Messages;
using UnityEngine;
using UnityEngine.UI;

public class TournamentWinnerRow : MonoBehaviour
{
    [SerializeField]
    private Text prizePosition;
    [SerializeField]
    private Text cashPrize;
    [SerializeField]
    private Transform trophyHolder;
    [SerializeField]
    private Text playerName;
    [SerializeField]
    private Text pointsGained;
    [SerializeField]
    private Image profilePic;

    private long playerID;

    public void SetData(PrizeItem prizeItem, TournamentItem tournamentItem, bool showTrophy)
    {
        TournamentPlayer player = prizeItem.player;

        playerID = player.playerId;

        // Appending string.Empty turns the position into its text form.
        prizePosition.text = prizeItem.position + string.Empty;
        cashPrize.text = Utilities.GetRupeeDisplay(prizeItem.cashPrize, false);
        playerName.text = player.name;
        pointsGained.text = "Points : " + player.points + " / " + tournamentItem.totalRounds;

        ImageHandler.Instance.DownloadProfilePic(player.playerId, player.fbId, player.profilePicType, profilePic, true, true);

        if (showTrophy)
            PrefabHandler.Instance.getNewPrefab<ShiningTrophy>(trophyHolder, true);
    }

    public void OnViewProfile()
    {
        // playerID stays 0 until SetData runs, so tapping an unfilled row sends no request.
        if (playerID > 0)
        {
            AudioObject.Instance.PlayButtonClick();
            BaseController.Instance.SendViewProfileRequest(playerID);
        }
    }
}
