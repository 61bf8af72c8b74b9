/*
 * Fills one leaderboard row from either a lobby player (rating-based ranking) or a tournament
 * player (points-based standing). Each SetData overload shows the row, moves it to the matching
 * position among its siblings, fills the texts, starts the profile picture download, and remembers
 * the player id. OnViewProfile later uses that id, so a row must be filled before it is clicked.
 */
using Messages;
using UnityEngine;
using UnityEngine.UI;

public class RankRow : MonoBehaviour
{
    [SerializeField] private bool isMyRankDisplay;

    [SerializeField] private GameObject goldMedal;
    [SerializeField] private GameObject silverMedal;
    [SerializeField] private GameObject bronzeMedal;

    [SerializeField] private GameObject goldBar;
    [SerializeField] private GameObject silverBar;
    [SerializeField] private GameObject bronzeBar;

    [SerializeField] private Text rankText;
    [SerializeField] private Text nameText;
    [SerializeField] private Text ratingText;

    [SerializeField] private Image profilePic;

    private long playerID;

    public void SetData(LobbyPlayer playerData, int format, bool isCurrentSeason, int rank)
    {
        gameObject.SetActive(true);
        // Rank 1 becomes sibling index 0, so rows sit in rank order under their parent whatever
        // order they are filled in.
        transform.SetSiblingIndex(rank - 1);

        playerID = playerData.playerId;
        // Medals are handled only for the top three and only on rows that have the medal objects
        // assigned. All six are hidden first so a reused row shows just one medal and bar.
        if (rank < 4 && goldBar != null)
        {
            goldBar.SetActive(false);
            goldMedal.SetActive(false);
            silverBar.SetActive(false);
            silverMedal.SetActive(false);
            bronzeBar.SetActive(false);
            bronzeMedal.SetActive(false);
            if (rank == 1)
            {
                goldBar.SetActive(true);
                goldMedal.SetActive(true);
            }
            else if (rank == 2)
            {
                silverBar.SetActive(true);
                silverMedal.SetActive(true);
            }
            else
            {
                bronzeBar.SetActive(true);
                bronzeMedal.SetActive(true);
            }
        }

        rankText.text = rank + ".";
        nameText.text = playerData.name;
        // format indexes both rating lists. Rank 5 with rating 1500 shows "5." and "(1500)".
        ratingText.text = "(" + (isCurrentSeason ? playerData.currentSeasonRatingList[format] : playerData.allTimeRatingList[format]) + ")";

        ImageHandler.Instance.DownloadProfilePic(playerData.playerId, playerData.fbId, playerData.profilePicType, profilePic, false);
    }

    public void SetData(TournamentPlayer tournamentPlayer)
    {
        gameObject.SetActive(true);
        transform.SetSiblingIndex(tournamentPlayer.currentStanding - 1);

        playerID = tournamentPlayer.playerId;

        rankText.text = tournamentPlayer.currentStanding + ".";
        nameText.text = tournamentPlayer.name;
        // Tournament rows show points, with no brackets and no medal handling.
        ratingText.text = tournamentPlayer.points + "";

        ImageHandler.Instance.DownloadProfilePic(tournamentPlayer.playerId, tournamentPlayer.fbId, tournamentPlayer.profilePicType, profilePic, false);
    }

    public void OnViewProfile()
    {
        AudioObject.Instance.PlayButtonClick();
        BaseController.Instance.SendViewProfileRequest(playerID);
    }

    public void ClearData()
    {
        // Only hides the row; the stored id and texts stay until the next SetData.
        gameObject.SetActive(false);
    }

}
