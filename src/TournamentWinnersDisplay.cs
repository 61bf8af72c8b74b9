/*
 * Shows the winners of every prize category, one TournamentCategoryWinners panel per category, and
 * passes the tournament info on so rows can show points out of total rounds. The inspector
 * template is the first pool entry; each call hides all panels, fills the first min(categories,
 * pool) and clones the template for the rest, keeping the clones for later calls.
 */
using Messages;
using System.Collections.Generic;
using UnityEngine;

public class TournamentWinnersDisplay : MonoBehaviour
{
    [SerializeField]
    private TournamentCategoryWinners tournamentCategoryWinners;

    private List<TournamentCategoryWinners> categoryViewList = new List<TournamentCategoryWinners>();

    private void Awake()
    {
        // The template is not hidden here; TournamentCategoryWinners hides itself in its own
        // Awake.
        categoryViewList.Add(tournamentCategoryWinners);
    }

    /// <summary>
    /// Height is 1280 minus both paddings, and the panel's top edge sits topPadding below the
    /// screen top.
    /// </summary>
    public void SetSizeAndPosition(float topPadding, float bottomPadding)
    {
        ViewUtils.SetHeight(transform, GameConstants.TOTAL_SCREEN_HEIGHT - (topPadding + bottomPadding));
        ViewUtils.SetYPos(transform, GameConstants.TOP_END - (topPadding + ((RectTransform)transform).sizeDelta.y * 0.5f));
    }

    public void SetTournamentPrizeList(TournamentResultResponse tournamentResult)
    {
        hideAll();

        int totalPrizes = tournamentResult.prizeCategoryList.Count;

        int viewCount = categoryViewList.Count;

        // With a pool of one and two categories, the template takes the first and one clone is
        // added for the second.
        int minCount = (totalPrizes < viewCount) ? totalPrizes : viewCount;

        for (int i = 0; i < minCount; i++)
        {
            categoryViewList[i].gameObject.SetActive(true);
            categoryViewList[i].SetPrizeCategory(tournamentResult.prizeCategoryList[i], tournamentResult.tournamentInfo);
        }

        for (int i = viewCount; i < totalPrizes; i++)
        {
            TournamentCategoryWinners view = Instantiate(tournamentCategoryWinners);
            view.transform.SetParent(tournamentCategoryWinners.transform.parent, false);
            view.gameObject.SetActive(true);
            view.SetPrizeCategory(tournamentResult.prizeCategoryList[i], tournamentResult.tournamentInfo);
            categoryViewList.Add(view);
        }
    }

    /// <summary>
    /// Hides every panel in the pool, clones included, so a shorter list shows no leftovers.
    /// </summary>
    private void hideAll()
    {
        int totalViews = categoryViewList.Count;
        for (int i = 0; i < totalViews; i++)
            categoryViewList[i].gameObject.SetActive(false);
    }
}
