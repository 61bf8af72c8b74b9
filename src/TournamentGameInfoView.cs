/*
 * Fills three labels from a TournamentGameInfo: the tournament name, and the round and table
 * numbers each placed on the line under its caption.
 */
using Messages;
using UnityEngine;
using UnityEngine.UI;

public class TournamentGameInfoView : MonoBehaviour
{
    [SerializeField]
    private Text tournamentName;
    [SerializeField]
    private Text currentRound;
    [SerializeField]
    private Text tableNumber;

    public void SetData(TournamentGameInfo gameInfo)
    {
        tournamentName.text = gameInfo.name;
        currentRound.text = "Current Round\n" + gameInfo.roundNo;
        tableNumber.text = "Table Number\n" + gameInfo.tableNo;
    }
}
