/*
 * Shows one round's pairings as link rows ordered by table number, using a pool that grows by
 * cloning the template. With no pairings it shows either a wait message or a countdown to the
 * round, based on registration. After filling, it scrolls to the local player's pairing one second
 * later, and UpdatePairing refreshes a single row by table number.
 */
using CommonLib;
using Messages;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TournamentPairing : MonoBehaviour
{
    [SerializeField]
    private PairingLink pairingLink;
    [SerializeField]
    private CountDownTimer nextRoundStartsIn;
    [SerializeField]
    private Text roundYetToStart;
    [SerializeField]
    private ScrollRect scrollRect;
    [SerializeField]
    private RectTransform contentPanel;

    private List<PairingLink> pairingList = new List<PairingLink>();
    private List<PairingItem> pairingItemList;

    private void Awake()
    {
        pairingList.Add(pairingLink);
        pairingLink.ClearData();
    }

    public void SetSizeAndPosition(float topPadding, float bottomPadding)
    {
        ViewUtils.SetHeight(transform, GameConstants.TOTAL_SCREEN_HEIGHT - (topPadding + bottomPadding));
        ViewUtils.SetYPos(transform, GameConstants.TOP_END - (topPadding + ((RectTransform)transform).sizeDelta.y * 0.5f));
    }

    public void SetPairingList(PairingListResponse pairingListResponse)
    {
        hideAll();

        int totalPairings = pairingListResponse.pairingList.Count;

        if (totalPairings > 0)
        {
            // Sorts the response list in place by ascending table number, so row i shows the i-th
            // table.
            pairingListResponse.pairingList.Sort(sortTableList);

            int totalViews = pairingList.Count;
            PairingLink myPairing = null;

            // Clones are created first so the pool has at least one row per pairing; pooled rows
            // past the count stay cleared.
            for (int i = totalViews; i < totalPairings; i++)
            {
                PairingLink link = Instantiate(pairingLink);
                link.transform.SetParent(pairingLink.transform.parent, false);
                link.ClearData();
                pairingList.Add(link);
            }

            for (int i = 0; i < totalPairings; i++)
            {
                pairingList[i].SetData(pairingListResponse.pairingList[i]);

                // If several rows report the local player, the last one is the one scrolled to.
                if (pairingList[i].AmIPartOfGame)
                {
                    myPairing = pairingList[i];
                }
            }

            if (myPairing != null)
            {
                // The scroll runs one second later through Scene0Controller and uses the row
                // captured here.
                Scene0Controller.Instance.CallAfterDelay(1f, delegate 
                {
                    SnapTo(myPairing.transform as RectTransform);
                });
            }
        }
        else
        {
            TournamentItem tournamentItem = TournamentLobbyController.Instance.TournamentItem;

            // Joined players, or anyone who can no longer register, see the wait message; others
            // see a countdown from startsIn.
            if (tournamentItem.joined || !tournamentItem.canRegister)
            {
                roundYetToStart.gameObject.SetActive(true);
                roundYetToStart.text = "Please wait for the Round " + tournamentItem.currentRound + " Pairing.";
            }
            else
            {
                nextRoundStartsIn.gameObject.SetActive(true);
                nextRoundStartsIn.Prefix = "Round " + tournamentItem.currentRound + " starts in ";
                nextRoundStartsIn.CountdownTimeInMilli = tournamentItem.startsIn;
                nextRoundStartsIn.StartCountdown();
            }
        }
    }

    /// <summary>
    /// Updates the first pooled row whose table number matches; with no match nothing changes.
    /// </summary>
    public void UpdatePairing(PairingItem pairingItem)
    {
        int totalPairings = pairingList.Count;

        for (int i = 0; i < totalPairings; i++)
        {
            if (pairingList[i].PairingData.tableNumber == pairingItem.tableNumber)
            {
                pairingList[i].SetData(pairingItem);
                break;
            }
        }
    }

    private int sortTableList(PairingItem item1, PairingItem item2)
    {
        return item1.tableNumber.CompareTo(item2.tableNumber);
    }

    private void hideAll()
    {
        int totalViews = pairingList.Count;
        for (int i = 0; i < totalViews; i++)
            pairingList[i].ClearData();

        nextRoundStartsIn.KillTimer(false);
        nextRoundStartsIn.gameObject.SetActive(false);
        roundYetToStart.gameObject.SetActive(false);
    }

    public void SnapTo(RectTransform target)
    {
        // Forces a canvas layout pass so the positions read below are current.
        Canvas.ForceUpdateCanvases();

        // The target's position is taken in the scroll view's local space and raised by 1.5 row
        // heights, so the target ends up that far below the top.
        Vector2 offsetPos = scrollRect.transform.InverseTransformPoint(target.position);
        offsetPos.y += target.sizeDelta.y * 1.5f;

        // Moves the content so the target lands at that point: content at local (0, 0), target at
        // (0, -500) with height 100 gives offset (0, -350) and anchoredPosition (0, 350).
        contentPanel.anchoredPosition = (Vector2)scrollRect.transform.InverseTransformPoint(contentPanel.position) - offsetPos;
    }
}
