/*
 * Popup where the local player picks a new time slot for their own pairing and sends a change
 * request. SetData stores the tournament and pairing, fills one view per tournament slot other
 * than the current one, and starts a countdown that closes the popup at the one-hour-before-start
 * mark. A slot is choosable when the server response lists it and it is not already requested;
 * picking one deselects the others and relabels the request button. OnRequestTimeSelect sends the
 * chosen slot, confirms with an information popup, refreshes the pairing list and closes any open
 * response popup as well as itself.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Messages;
using CommonLib;

public class TimeslotChangeRequestPopup : BasePopup
{
    [SerializeField] private Text currentTimeslot;
    [SerializeField] private CountDownTimer changeWithin;
    [SerializeField] private List<TimeSlotView> timeSlotViewList;
    [SerializeField] private Text requestButtonText;

    private TimeSlotView selectedTimeSlot;
    private AvailableTimeSlotResponse availableTimeSlot;

    private TournamentItem tournamentItem;
    private PairingItem myPairingItem;

    public void SetData(AvailableTimeSlotResponse timeSlotResponse, TournamentItem tournamentItem, PairingItem myPairingItem)
    {
        this.tournamentItem = tournamentItem;
        this.myPairingItem = myPairingItem;

        setTimeSlotData(timeSlotResponse);
        currentTimeslot.text = this.myPairingItem.selectedTimeSlot.slotName;

        // Ticks are 100 ns each, so dividing by TicksPerMillisecond gives the milliseconds since
        // the pairing list was received.
        long elapsedMillis = (System.DateTime.Now.Ticks - TournamentLobbyController.Instance.PairingReceivedTime) / System.TimeSpan.TicksPerMillisecond;
        // Time left until the game is one hour away. Example: gameStartsIn of 5,400,000 ms with
        // 600,000 ms elapsed leaves 5,400,000 − 600,000 − 3,600,000 = 1,200,000 ms, which is
        // twenty minutes.
        long timeLeft = this.myPairingItem.gameStartsIn - elapsedMillis - 3600000L;
        changeWithin.CountdownTimeInMilli = timeLeft;
        changeWithin.SetCallback(() =>
        {
            hidePopup();
        });
        changeWithin.StartCountdown();
    }

    private void setTimeSlotData(AvailableTimeSlotResponse timeSlotResponse)
    {
        // The stored AvailableTimeSlotResponse supplies the full tournament slot list; the
        // response passed in decides which of those slots can be chosen.
        AvailableTimeSlotResponse tournamentSlots = GlobalData.Instance.GetStoredSocketMessage<AvailableTimeSlotResponse>();
        availableTimeSlot = timeSlotResponse;
        TimeSlotView initialSelectedView = null;
        int tournamentSlotsCount = tournamentSlots.timeSlotList.Count;
        int availableSlotCount = timeSlotResponse.timeSlotList.Count;
        // The pending request is read from the controller's MyPairingItem, which PairingLink sets
        // for the local player's row.
        PairingItem currentPairing = TournamentLobbyController.Instance.MyPairingItem;

        // viewIndex advances only for slots that are shown, so skipping the current slot leaves no
        // gap. timeSlotViewList therefore needs at least one view for each other tournament slot.
        int viewIndex = 0;
        for (int i = 0; i < tournamentSlotsCount; i++)
        {
            if (tournamentSlots.timeSlotList[i].slotID != myPairingItem.selectedTimeSlot.slotID)
            {
                bool canChoose = false;
                for(int itr=0; itr < availableSlotCount; itr++)
                {
                    if(timeSlotResponse.timeSlotList[itr].slotID == tournamentSlots.timeSlotList[i].slotID)
                    {
                        // A slot that is already requested stays disabled even when it is
                        // available.
                        if(currentPairing.requestedTimeSlot == null || currentPairing.requestedTimeSlot.slotID != tournamentSlots.timeSlotList[i].slotID)
                        {
                            canChoose = true;
                            break;
                        }
                    }
                }
                // The first choosable slot becomes the default selection.
                if(canChoose == true && initialSelectedView == null)
                {
                    initialSelectedView = timeSlotViewList[viewIndex];
                }
                timeSlotViewList[viewIndex++].SetTimeSlot(tournamentSlots.timeSlotList[i], canChoose, (data) => 
                {
                    // Runs when a view selects itself; every other view is deselected, so at most
                    // one stays marked.
                    selectedTimeSlot = (TimeSlotView)data;
                    int count = timeSlotViewList.Count;
                    for(int itr=0; itr < count; itr++)
                    {
                        if(selectedTimeSlot.Equals(timeSlotViewList[itr]) == false)
                        {
                            timeSlotViewList[itr].Deselect();
                        }
                    }
                    requestButtonText.text = "Request for\n" + selectedTimeSlot.TimeSlot.slotName;
                });
            }
        }
        if(initialSelectedView != null)
        {
            // Selecting through the view runs the callback above, which sets selectedTimeSlot and
            // the button label, provided the view was not already marked.
            initialSelectedView.OnTimeSlotSelect();
        }
        else
        {
            requestButtonText.text = "No Slots\nAvailable";
        }
    }

    public void OnRequestTimeSelect()
    {
        AudioObject.Instance.PlayButtonClick();
        // Nothing is sent unless a slot is available and one is selected.
        if (availableTimeSlot.timeSlotList.Count > 0 && selectedTimeSlot != null)
        {
            TimeSlotChangeRequest request = new TimeSlotChangeRequest();
            request.tID = tournamentItem.tID;
            request.tableNumber = myPairingItem.tableNumber;
            request.currentRound = tournamentItem.currentRound;
            request.slotID = selectedTimeSlot.TimeSlot.slotID;
            request.requestedPlayerID = PlayerInfo.Instance.playerId;
            MessageHandler.Instance.SendMessage(request);

            InformationPopup info = PrefabHandler.Instance.getSingleTonPrefabs<InformationPopup>(PopupLayer.Instance.Layer2, true);
            info.SetMessage("Time Requested", "Please wait for your opponent to accept the time slot " + selectedTimeSlot.TimeSlot.slotName + ".", "Okay");
            info.showPopup(0f);
            TournamentLobbyController.Instance.RequestNewPairingList();
            // A counter request started from the response popup leaves that popup open; it is
            // closed here once the request has been sent.
            if (PrefabHandler.Instance.HasInstantiatedPrefab<TimeslotChangeResponsePopup>())
            {
                TimeslotChangeResponsePopup responsePopup = PrefabHandler.Instance.getSingleTonPrefabs<TimeslotChangeResponsePopup>(null, true);
                responsePopup.hidePopup();
            }
            hidePopup();
        }
    }
}
