/*
 * Fills one prize row with the position as plain text and the cash prize formatted by
 * Utilities.GetRupeeDisplay.
 */
using UnityEngine;
using UnityEngine.UI;
using Messages;

public class PrizeInfoRow : MonoBehaviour
{
    [SerializeField] private Text prizePosition;
    [SerializeField] private Text cashPrize;

    public void SetData(PrizeItem prizeItem)
    {
        prizePosition.text = prizeItem.position + string.Empty;
        cashPrize.text = Utilities.GetRupeeDisplay(prizeItem.cashPrize, false);
    }
}
