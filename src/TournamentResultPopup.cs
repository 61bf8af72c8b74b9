using Messages;
using UnityEngine;

/// <summary>
/// End-of-tournament popup: the info header above and the category winners below it.
/// </summary>
public class TournamentResultPopup : BasePopup
{
    [SerializeField]
    private Transform contentHolder;

    private TournamentInfoView infoView;
    private TournamentWinnersDisplay winnersDisplay;

    protected override void Awake()
    {
        base.Awake();

        infoView = PrefabHandler.Instance.getNewPrefab<TournamentInfoView>(contentHolder, true);
        winnersDisplay = PrefabHandler.Instance.getNewPrefab<TournamentWinnersDisplay>(contentHolder, true);

        float ypos = 0;
        // The winners panel's top padding is the info view height plus 10, less 70; the bottom
        // padding is 10.
        float height = ((RectTransform)infoView.transform).sizeDelta.y + 10;

        height -= 70;
        ypos += 10;

        winnersDisplay.SetSizeAndPosition(height, ypos);
    }

    public void SetData(TournamentResultResponse tournamentResult)
    {
        infoView.SetData(tournamentResult.tournamentInfo, true);
        winnersDisplay.SetTournamentPrizeList(tournamentResult);
    }
}
