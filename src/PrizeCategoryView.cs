/*
 * Shows one prize category's name and a list of prize rows, pooling PrizeInfoRow views. The
 * template row in the scene is the first pool entry. SetPrizeCategory hides all rows, reuses
 * existing rows in order and clones the template for any extra prizes, placing each clone 90 units
 * below the last.
 */
using UnityEngine;
using UnityEngine.UI;
using Messages;
using System.Collections.Generic;

public class PrizeCategoryView : MonoBehaviour
{
    [SerializeField] private Text categoryName;
    [SerializeField] private PrizeInfoRow prizeInfoRow;

    private List<PrizeInfoRow> availablePrizeRows = new List<PrizeInfoRow>();

    private const int BASE_HEIGHT = 90;
    private const int INCREMENT_HEIGHT = 90;


    void Awake()
    {
        availablePrizeRows.Add(prizeInfoRow);
    }

    public void SetPrizeCategory(PrizeCategory prizeCategory)
    {
        clearAll();
        categoryName.text = prizeCategory.name;
        
        int newCount = prizeCategory.prizeList.Count;
        int existingCount = availablePrizeRows.Count;
        // Only the first min(prizes, pooled rows) rows are reused; pooled rows past the prize
        // count stay hidden after clearAll.
        int count = newCount < existingCount ? newCount : existingCount;
        
        // Height is a 90 base plus 90 per prize, so three prizes give 90 + 3 × 90 = 360.
        ViewUtils.SetHeight(transform, BASE_HEIGHT + (newCount * INCREMENT_HEIGHT));

        for (int i = 0; i < count; i++)
        {
            availablePrizeRows[i].gameObject.SetActive(true);
            availablePrizeRows[i].SetData(prizeCategory.prizeList[i]);
        }
        // New rows start below the last pooled row. Example: one existing row and three prizes
        // place clones at templateY − 90 and templateY − 180.
        float posY = prizeInfoRow.transform.localPosition.y - (existingCount * INCREMENT_HEIGHT);
        for (int i = existingCount; i < newCount; i++)
        {
            PrizeInfoRow view = Instantiate(prizeInfoRow);
            view.transform.SetParent(prizeInfoRow.transform.parent, false);
            view.gameObject.SetActive(true);
            view.SetData(prizeCategory.prizeList[i]);
            availablePrizeRows.Add(view);
            ViewUtils.SetYPos(view.transform, posY);

            posY -= INCREMENT_HEIGHT;
        }
        
    }

    private void clearAll()
    {
        int count = availablePrizeRows.Count;
        for(int i=0; i < count; i++)
        {
            availablePrizeRows[i].gameObject.SetActive(false);
        }
    }
}
