/*
 * Popup with a tournament's final results: Awake creates an info view and a winners display under
 * contentHolder and places the winners below the info view. SetData, called after Awake, fills
 * both, with the info view in game-end mode so it shows no status area.
 */
using Messages;
using UnityEngine;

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

        float bottomPadding = 0;
        // Top padding is the info view's height plus 10, then minus 70; an info view 300 high
        // gives 240, with 10 at the bottom.
        float topPadding = ((RectTransform)infoView.transform).sizeDelta.y + 10;

        topPadding -= 70;
        bottomPadding += 10;

        winnersDisplay.SetSizeAndPosition(topPadding, bottomPadding);
    }

    public void SetData(TournamentResultResponse tournamentResult)
    {
        infoView.SetData(tournamentResult.tournamentInfo, true);
        winnersDisplay.SetTournamentPrizeList(tournamentResult);
    }
}
