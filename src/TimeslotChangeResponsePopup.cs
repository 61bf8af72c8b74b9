/*
 * Popup shown to a player who is asked to move their pairing to another time slot. SetData shows
 * the current and proposed slot names, finding the proposed one by id in the stored tournament
 * slot list, and shows the counter button only when more than ten seconds remain before the
 * one-hour mark. Accept and reject send a TimeSlotChangeResponse that echoes the request's
 * tournament, table, round and slot, then close the popup; counter only asks for the available
 * slot list.
 */
using UnityEngine;
using Messages;
using UnityEngine.UI;
using CommonLib;

public class TimeslotChangeResponsePopup : BasePopup
{
    [SerializeField] private Text newTimeSlotText;
    [SerializeField] private Text currentTimeSlotText;
    [SerializeField] private Text acceptNewTimeSlotText;
    [SerializeField] private Text keepCurrentTimeSlotText;
    [SerializeField] private GameObject counterTimeButton;
    private TimeSlotChangeRequest slotChangeRequest;
    private PairingItem myPairingItem;

    public void SetData(TimeSlotChangeRequest slotChangeRequest, PairingItem myPairingItem)
    {
        this.slotChangeRequest = slotChangeRequest;
        this.myPairingItem = myPairingItem;
        currentTimeSlotText.text = keepCurrentTimeSlotText.text = myPairingItem.selectedTimeSlot.slotName;
        AvailableTimeSlotResponse tournamentSlots = GlobalData.Instance.GetStoredSocketMessage<AvailableTimeSlotResponse>();
        int count = tournamentSlots.timeSlotList.Count;
        for (int i = 0; i < count; i++)
        {
            // If no slot matches, the new-slot texts keep their previous content.
            if (slotChangeRequest.slotID == tournamentSlots.timeSlotList[i].slotID)
            {
                newTimeSlotText.text = acceptNewTimeSlotText.text = tournamentSlots.timeSlotList[i].slotName;
                break;
            }
        }
        long elapsedMillis = (System.DateTime.Now.Ticks - TournamentLobbyController.Instance.PairingReceivedTime) / System.TimeSpan.TicksPerMillisecond;
        // Same arithmetic as the request popup: the time left before the game is one hour away.
        long timeLeft = myPairingItem.gameStartsIn - elapsedMillis - 3600000L;
        // 10000 ms means the counter button appears only with more than ten seconds left.
        counterTimeButton.SetActive(timeLeft > 10000L);
    }

    public void OnAcceptTimeSlot()
    {
        AvailableTimeSlotResponse tournamentSlots = GlobalData.Instance.GetStoredSocketMessage<AvailableTimeSlotResponse>();
        int count = tournamentSlots.timeSlotList.Count;
        for (int i = 0; i < count; i++)
        {
            if (slotChangeRequest.slotID == tournamentSlots.timeSlotList[i].slotID)
            {
                // Updates the local pairing's slot right away, before the refreshed list arrives.
                // Together with sendSlotChangeResponse, accepting requests the pairing list twice.
                myPairingItem.selectedTimeSlot = tournamentSlots.timeSlotList[i];
                TournamentLobbyController.Instance.RequestNewPairingList();
                break;
            }
        }
        sendSlotChangeResponse(true);
        hidePopup();
    }

    public void OnRejectTimeSlot()
    {
        sendSlotChangeResponse(false);
        hidePopup();
    }

    public void OnCounterTimeSlot()
    {
        // Only asks the controller for the available slot list. This popup stays open until
        // TimeslotChangeRequestPopup hides it after sending a request.
        TournamentLobbyController.Instance.RequestAvailableSlotList();
    }

    private void sendSlotChangeResponse(bool accept)
    {
        TimeSlotChangeResponse response = new TimeSlotChangeResponse();
        response.tID = slotChangeRequest.tID;
        response.tableNumber = slotChangeRequest.tableNumber;
        response.currentRound = slotChangeRequest.currentRound;
        response.slotID = slotChangeRequest.slotID;
        response.accept = accept;
        // respondedPlayerID marks the local player as the responder.
        response.respondedPlayerID = PlayerInfo.Instance.playerId;
        MessageHandler.Instance.SendMessage(response);

        TournamentLobbyController.Instance.RequestNewPairingList();
    }
}
