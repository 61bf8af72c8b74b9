/*
 * Lists prize categories in pooled PrizeCategoryView panels sized like the other tournament
 * panels. The inspector template is the first pool entry and is hidden in Awake. Each call hides
 * all panels, fills the first min(categories, pool) panels and clones the template for the rest,
 * keeping the clones for later calls.
 */
using Messages;
using System.Collections.Generic;
using UnityEngine;

public class TournamentPrizeInfoView : MonoBehaviour
{
    [SerializeField]
    private PrizeCategoryView prizeCategoryView;
    
    private List<PrizeCategoryView> categoryViewList = new List<PrizeCategoryView>();

    private void Awake()
    {
        categoryViewList.Add(prizeCategoryView);
        prizeCategoryView.gameObject.SetActive(false);
    }

    public void SetSizeAndPosition(float topPadding, float bottomPadding)
    {
        ViewUtils.SetHeight(transform, GameConstants.TOTAL_SCREEN_HEIGHT - (topPadding + bottomPadding));
        ViewUtils.SetYPos(transform, GameConstants.TOP_END - (topPadding + ((RectTransform)transform).sizeDelta.y * 0.5f));
    }

    public void SetTournamentPrizeList(TournamentPrizeInfoList prizeInfoList)
    {
        hideAll();

        int totalPrizes = prizeInfoList.prizeCategoryList.Count;

        int viewCount = categoryViewList.Count;

        // With a pool of one and three categories, the template is filled and two clones are
        // added; a later call with two categories reuses two panels and leaves the third hidden.
        int minCount = (totalPrizes < viewCount) ? totalPrizes : viewCount;

        for (int i = 0; i < minCount; i++)
        {
            categoryViewList[i].gameObject.SetActive(true);
            categoryViewList[i].SetPrizeCategory(prizeInfoList.prizeCategoryList[i]);
        }

        for (int i = viewCount; i < totalPrizes; i++)
        {
            PrizeCategoryView view = Instantiate(prizeCategoryView);
            view.transform.SetParent(prizeCategoryView.transform.parent, false);
            view.gameObject.SetActive(true);
            view.SetPrizeCategory(prizeInfoList.prizeCategoryList[i]);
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
