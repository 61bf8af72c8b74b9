/*
 * Shows the winners of one prize category as a title plus one row per prize. The four inspector
 * rows form a pool in which the first three rows show trophies; prizes beyond the pool get clones
 * of the last row stacked 110 units apart. The panel hides itself in Awake, and its height grows
 * by 110 for each prize past the third.
 */
using Messages;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TournamentCategoryWinners : MonoBehaviour
{
    [SerializeField]
    private Text categoryName;
    [SerializeField]
    private TournamentWinnerRow firstPrizeRow;
    [SerializeField]
    private TournamentWinnerRow secondPrizeRow;
    [SerializeField]
    private TournamentWinnerRow thirdPrizeRow;
    [SerializeField]
    private TournamentWinnerRow otherPrizeRow;

    private const int BASE_HEIGHT = 600;
    private const int INCREMENT_HEIGHT = 110;
    private const int TROPHY_PRIZE_COUNT = 3;

    private List<TournamentWinnerRow> prizeRowList = new List<TournamentWinnerRow>();

    private void Awake()
    {
        prizeRowList.Add(firstPrizeRow);
        prizeRowList.Add(secondPrizeRow);
        prizeRowList.Add(thirdPrizeRow);
        prizeRowList.Add(otherPrizeRow);

        gameObject.SetActive(false);
    }

    public void SetPrizeCategory(PrizeCategory prizeCategory, TournamentItem tournamentItem)
    {
        // Hides every pooled row, clones included, so a shorter prize list leaves no stale rows
        // visible.
        clearAll();
        categoryName.text = prizeCategory.name;

        int totalPrizes = prizeCategory.prizeList.Count;

        int viewCount = prizeRowList.Count;

        int minCount = (totalPrizes < viewCount) ? totalPrizes : viewCount;

        // Height is 600 for three prizes; five prizes give 600 + 2 * 110 = 820, and one prize
        // gives 600 - 2 * 110 = 380.
        ViewUtils.SetHeight(transform, BASE_HEIGHT + (totalPrizes - TROPHY_PRIZE_COUNT) * INCREMENT_HEIGHT);

        for (int i = 0; i < minCount; i++)
        {
            prizeRowList[i].gameObject.SetActive(true);
            // Only the first three prize positions show a trophy.
            prizeRowList[i].SetData(prizeCategory.prizeList[i], tournamentItem, (i < TROPHY_PRIZE_COUNT));
        }

        // The first new clone goes just below the last pooled row: on the first call the pool has
        // 4 rows, so it sits 110 below otherPrizeRow; after a 6-prize call the pool has 6 rows and
        // the next clone starts 330 below.
        float ypos = otherPrizeRow.transform.localPosition.y - ((viewCount - TROPHY_PRIZE_COUNT) * INCREMENT_HEIGHT);

        for (int i = viewCount; i < totalPrizes; i++)
        {
            TournamentWinnerRow row = Instantiate(otherPrizeRow);
            row.transform.SetParent(otherPrizeRow.transform.parent, false);
            row.gameObject.SetActive(true);
            row.SetData(prizeCategory.prizeList[i], tournamentItem, false);
            // Clones stay in the pool, so later calls reuse them before creating more.
            prizeRowList.Add(row);

            ViewUtils.SetYPos(row.transform, ypos);
            ypos -= INCREMENT_HEIGHT;
        }
    }

    private void clearAll()
    {
        int totalViews = prizeRowList.Count;
        for (int i = 0; i < totalViews; i++)
            prizeRowList[i].gameObject.SetActive(false);
    }
}
