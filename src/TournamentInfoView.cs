/*
 * Shows a tournament's summary (name, dates, registrations, rounds, time control) and at most one
 * status area: a next-round countdown, the running round, or a register button. Awake blanks all
 * text and hides every status element; SetData refills the text, resets the status elements and
 * then picks one, or none when isGameEnd is true. SetTableNumber fills the table text that SetData
 * shows for joined players during a running round.
 */
using Messages;
using UnityEngine;
using UnityEngine.UI;

public class TournamentInfoView : MonoBehaviour
{
    [SerializeField]
    private Text tournamentName;
    [SerializeField]
    private Text startAndEndDate;
    [SerializeField]
    private Text playersJoined;
    [SerializeField]
    private Text roundsInfo;
    [SerializeField]
    private Text gameTime;
    [SerializeField]
    private Text runningRound;
    [SerializeField]
    private CountDownTimer nextRoundStartsIn;
    [SerializeField]
    private GameObject youAreNotPartText;
    [SerializeField]
    private Text yourTableNumberText;
    [SerializeField]
    private GameObject registerButton;

    private void Awake()
    {
        tournamentName.text = string.Empty;
        startAndEndDate.text = string.Empty;
        playersJoined.text = string.Empty;
        roundsInfo.text = string.Empty;
        gameTime.text = string.Empty;
        yourTableNumberText.text = string.Empty;

        runningRound.gameObject.SetActive(false);
        nextRoundStartsIn.gameObject.SetActive(false);
        youAreNotPartText.SetActive(false);
        yourTableNumberText.gameObject.SetActive(false);
        registerButton.SetActive(false);
    }

    public void SetData(TournamentItem tournamentItem, bool isGameEnd = false)
    {
        tournamentName.text = tournamentItem.name;
        startAndEndDate.text = Utilities.ConvertJavaDateToReadableDate(tournamentItem.startDate) + " - " + Utilities.ConvertJavaDateToReadableDate(tournamentItem.endDate);
        playersJoined.text = tournamentItem.regCount + " / " + tournamentItem.maxReg;
        // Shows "current / total", for example "3 / 5", while the tournament runs, and only the
        // total, "5", at game end.
        roundsInfo.text = ((isGameEnd) ? string.Empty : tournamentItem.currentRound + " / ") + tournamentItem.totalRounds;
        gameTime.text = Utilities.GetGameTimeDisplay(tournamentItem.template.duration, tournamentItem.template.incrementTime, tournamentItem.template.gameSubVariation);

        // SetData can be called again on the same view, so the previous countdown is stopped and
        // every status element hidden before one is chosen.
        registerButton.SetActive(false);
        nextRoundStartsIn.KillTimer(false);
        runningRound.gameObject.SetActive(false);
        nextRoundStartsIn.gameObject.SetActive(false);
        youAreNotPartText.SetActive(false);
        yourTableNumberText.gameObject.SetActive(false);

        if (!isGameEnd)
        {
            // Players who have joined, or who can no longer register, see round status; everyone
            // else sees only the register button.
            if (tournamentItem.joined || !tournamentItem.canRegister)
            {
                // startsIn is in milliseconds, as the countdown's CountdownTimeInMilli shows; more
                // than one second left shows the countdown, otherwise the round counts as running.
                if (tournamentItem.startsIn > 1000)
                {
                    nextRoundStartsIn.gameObject.SetActive(true);

                    nextRoundStartsIn.Prefix = "Round " + tournamentItem.currentRound + " starts in ";
                    nextRoundStartsIn.ShowFullCountDown = true;
                    nextRoundStartsIn.CountdownTimeInMilli = tournamentItem.startsIn;
                    nextRoundStartsIn.StartCountdown();

                    // The countdown sits at y -260 for joined players and -240 otherwise, leaving
                    // room for the "not part" text shown in the second case.
                    ViewUtils.SetYPos(nextRoundStartsIn.transform, (tournamentItem.joined ? -110 : -90) - 150);

                    youAreNotPartText.SetActive(!tournamentItem.joined);
                }
                else
                {
                    runningRound.gameObject.SetActive(true);
                    runningRound.text = "Current Round : " + tournamentItem.currentRound;

                    youAreNotPartText.SetActive(!tournamentItem.joined);
                    yourTableNumberText.gameObject.SetActive(tournamentItem.joined);
                }
            }
            else
            {
                registerButton.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Write-only setter that only changes the text; whether the text is visible is decided in
    /// SetData.
    /// </summary>
    public int SetTableNumber
    {
        set
        {
            yourTableNumberText.text = "Your Table Number : " + value;
        }
    }

    public void OnRegisterClick()
    {
        TournamentLobbyController.Instance.OnRegisterClick();
    }
}
