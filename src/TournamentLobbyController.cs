/*
 * Runs the lobby for one tournament. Awake builds the info view and the pairing, leaderboard and
 * prize panels, and onSceneLoad binds them to the TournamentItem passed in the scene data. In
 * portrait a bottom bar slides between the three panels; in landscape they sit side by side in
 * thirds of the screen. Server responses for the leaderboard, pairings, prizes and time-slot
 * changes are routed to the matching panel or popup. The time-slot flow depends on a stored slot
 * list and on MyPairingItem having been set.
 */
using CommonLib;
using CommonLib.NativeCalls;
using DG.Tweening;
using Messages;
using System;
using System.Collections.Generic;
using TransitionUI;
using UINavigation;
using UnityEngine;

public class TournamentLobbyController : BaseController
{
    private TournamentItem tournamentItem;
    private TournamentInfoView infoView;
    private TournamentBottomBar bottomBar;
    private TournamentPairing pairing;
    private TournamentLeaderboard leaderboard;
    private TournamentPrizeInfoView prizeInfoView;

    /// <summary>
    /// The local player's pairing. It is set through MyPairingItem and read by the time-slot popups
    /// and by responses to slot changes.
    /// </summary>
    private PairingItem myPairingItem;
    /// <summary>
    /// DateTime ticks recorded when the last pairing list arrived.
    /// </summary>
    private long pairingReceivedTime;

    private List<Transform> panelList = new List<Transform>();

    public static TournamentLobbyController Instance
    {
        get { return (TournamentLobbyController)BaseController.instance; }
    }

    protected override void Awake()
    {
        base.Awake();

        PrefabHandler.Instance.getNewPrefab<MenuBar>(layer1.transform);
        PrefabHandler.Instance.getNewPrefab<InfoIcon>(layer1.transform);

        infoView = PrefabHandler.Instance.getNewPrefab<TournamentInfoView>(layer1.transform);
        pairing = PrefabHandler.Instance.getNewPrefab<TournamentPairing>(layer2.transform);
        leaderboard = PrefabHandler.Instance.getNewPrefab<TournamentLeaderboard>(layer2.transform);
        prizeInfoView = PrefabHandler.Instance.getNewPrefab<TournamentPrizeInfoView>(layer2.transform);

        // Example: an info view 120 high gives topBarHeight 130, which becomes 140 after the extra
        // margin added below.
        float bottomBarHeight = 0, topBarHeight = infoView.transform.GetComponent<RectTransform>().sizeDelta.y + 10f;

        // The bottom bar and the slide list exist only in portrait; in landscape bottomBar stays
        // null and panelList stays empty.
        if (!GlobalData.Instance.IsLandscape)
        {
            bottomBar = PrefabHandler.Instance.getNewPrefab<TournamentBottomBar>(layer1.transform);
            bottomBarHeight = bottomBar.transform.GetComponent<RectTransform>().sizeDelta.y;

            panelList.Add(leaderboard.transform);
            panelList.Add(pairing.transform);
            panelList.Add(prizeInfoView.transform);
        }

        topBarHeight += 10f;
        // The landscape bottom margin is 10, while portrait with a 100-high bar gives 110.
        bottomBarHeight += 10f;

        pairing.SetSizeAndPosition(topBarHeight, bottomBarHeight);
        leaderboard.SetSizeAndPosition(topBarHeight, bottomBarHeight);
        prizeInfoView.SetSizeAndPosition(topBarHeight, bottomBarHeight);
    }

    public override void onSceneLoad(Dictionary<string, object> loadData)
    {
        base.onSceneLoad(loadData);
        // The indexer throws KeyNotFoundException when the scene data lacks CurrentTournament.
        tournamentItem = (TournamentItem)loadData["CurrentTournament"];

        infoView.SetData(TournamentItem);

        if (!GlobalData.Instance.IsLandscape)
        {
            TournamentBottomBar.BottomBarItems initialItem;
            //Tournament has not started yet
            if (tournamentItem.startsIn > 1000L)
            {
                if (tournamentItem.joined)
                    initialItem = TournamentBottomBar.BottomBarItems.Leaderboard;
                else
                    initialItem = TournamentBottomBar.BottomBarItems.Prizes;
            }
            else//Tournament has started
            {
                initialItem = TournamentBottomBar.BottomBarItems.Pairing;
            }
            bottomBar.Initiate(initialItem, OnBottomBarItemSelect);
        }
        else
        {
            // Example: a 1920-wide screen gives barWidth 640, which places the leaderboard at x
            // -640, pairing at 0 and prizes at 640.
            float barWidth = GameConstants.TOTAL_SCREEN_WIDTH / 3f;

            ViewUtils.SetXPos(leaderboard.transform, GameConstants.LEFT_END + (barWidth * 0.5f));
            ViewUtils.SetXPos(pairing.transform, 0);
            ViewUtils.SetXPos(prizeInfoView.transform, GameConstants.RIGHT_END - (barWidth * 0.5f));
        }

        PopupLayer.Instance.HideBusyCursor();

        // At most one popup is shown. Registration is offered when the player can still join.
        // Otherwise joined players in a started round 1 see the wishing video once, and the
        // WatchedWishingVideo flag remembers that it was shown.
        if (!tournamentItem.joined && tournamentItem.canRegister)
        {
            InformationPopup informationPopup = PrefabHandler.Instance.getSingleTonPrefabs<InformationPopup>(PopupLayer.Instance.Layer2);
            informationPopup.SetMessage("Register Now", "Register for the tournament to win the prizes.", "Register");
            informationPopup.SetCallback(()=> {
                OnRegisterClick();
            });
            informationPopup.showPopup();
        }
        else if ((tournamentItem.joined) && (tournamentItem.currentRound == 1) && (tournamentItem.startsIn <= 0) && !LocalStorageUtils.getBooleanValue("WatchedWishingVideo"))
        {
            WishingVideoPopup wishingVideoPopup = PrefabHandler.Instance.getSingleTonPrefabs<WishingVideoPopup>(PopupLayer.Instance.Layer2);
            wishingVideoPopup.showPopup(0);
            LocalStorageUtils.storeLocally("WatchedWishingVideo", true);
        }
    }

    public void OnRegisterClick()
    {
        Utilities.SendSupportMail("Register for Online Tournament");
    }

    protected override void handleChatGroup(ChatGroup chatGroup)
    {
        // A pending single-chat player id moves the app to the System scene with the group id in
        // the scene data, and the base handler still runs afterwards.
        if (initiateSingleChatPlayerID > 0L)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add("ChatGroupID", chatGroup.groupId);
            Scene0Controller.SwitchScene((short)SceneNames.System, data);
        }
        base.handleChatGroup(chatGroup);
    }

    protected override void handleSingleChatView(SingleChat singleChat)
    {
        base.handleSingleChatView(singleChat);
    }

    public void OnTournamentLeaderboardResponse(TournamentLeaderboardResponse leaderboardResponse)
    {
        leaderboard.SetLeaderboardResponse(leaderboardResponse);
    }

    public void OnPairingListResponse(PairingListResponse pairingListResponse)
    {
        // Arrival time is stored in DateTime ticks, which are 100-nanosecond units, and is exposed
        // through PairingReceivedTime.
        pairingReceivedTime = DateTime.Now.Ticks;
        pairing.SetPairingList(pairingListResponse);
    }

    public void OnTournamentPrizeInfoList(TournamentPrizeInfoList prizeInfoList)
    {
        prizeInfoView.SetTournamentPrizeList(prizeInfoList);
    }

    public void RequestAvailableSlotList()
    {
        AvailableTimeSlotRequest availableTimeSlotRequest = new AvailableTimeSlotRequest();
        availableTimeSlotRequest.tID = tournamentItem.tID;
        availableTimeSlotRequest.currentRound = tournamentItem.currentRound;
        MessageHandler.Instance.SendMessage(availableTimeSlotRequest);
        // The busy cursor shown here is hidden again in onSceneLoad.
        PopupLayer.Instance.ShowBusyCursor(1);
    }

    public void RequestNewPairingList()
    {
        PairingListRequest pairingListRequest = new PairingListRequest();
        pairingListRequest.tournamentId = tournamentItem.tID;
        pairingListRequest.roundNumber = tournamentItem.currentRound;
        MessageHandler.Instance.SendMessage(pairingListRequest);
    }

    public void OnAvailableTimeSlots(AvailableTimeSlotResponse availableTimeSlot)
    {
        // Round 0 replies are only stored in GlobalData, and OnTimeSlotChangeResponse later reads
        // them to resolve an accepted slot ID. Replies for other rounds open the change-request
        // popup with the current pairing.
        if (availableTimeSlot.currentRound == 0)
        {
            GlobalData.Instance.StoreSocketMessage(availableTimeSlot);
        }
        else
        {
            TimeslotChangeRequestPopup timeslotChangeRequestPopup = PrefabHandler.Instance.getSingleTonPrefabs<TimeslotChangeRequestPopup>(PopupLayer.Instance.Layer2);
            timeslotChangeRequestPopup.SetData(availableTimeSlot, tournamentItem, myPairingItem);
            timeslotChangeRequestPopup.showPopup();
        }
    }

    public void OnTimeSlotChangeRequest(TimeSlotChangeRequest slotChangeRequest)
    {
        TimeslotChangeResponsePopup timeslotChangeResponsePopup = PrefabHandler.Instance.getSingleTonPrefabs<TimeslotChangeResponsePopup>(PopupLayer.Instance.Layer2);
        timeslotChangeResponsePopup.SetData(slotChangeRequest, myPairingItem);
        timeslotChangeResponsePopup.showPopup();
    }

    public void OnTimeSlotChangeResponse(TimeSlotChangeResponse slotChangeResponse)
    {
        string informationHeader, informationMessage;
        string slotName = string.Empty;
        if (slotChangeResponse.accept)
        {
            AvailableTimeSlotResponse availableTimeSlot = GlobalData.Instance.GetStoredSocketMessage<AvailableTimeSlotResponse>();
            int availableSlotCount = availableTimeSlot.timeSlotList.Count;
            // If no stored slot matches slotID, the pairing keeps its old slot and the message
            // ends with an empty name.
            for (int index = 0; index < availableSlotCount; index++)
            {
                if(availableTimeSlot.timeSlotList[index].slotID == slotChangeResponse.slotID)
                {
                    myPairingItem.selectedTimeSlot = availableTimeSlot.timeSlotList[index];
                    slotName = availableTimeSlot.timeSlotList[index].slotName;
                    break;
                }
            }
            
            informationHeader = "Change Accepted";
            informationMessage = "Your opponent has Accepted Your Request. Your new timeslot is\n" + slotName;
        }
        else
        {
            informationHeader = "Change Rejected";
            informationMessage = "Your opponent has Rejected Your Request. Your game starts at\n" + myPairingItem.selectedTimeSlot.slotName;
        }

        InformationPopup informationPopup = PrefabHandler.Instance.getSingleTonPrefabs<InformationPopup>(PopupLayer.Instance.Layer2);
        informationPopup.SetMessage(informationHeader, informationMessage, "Okay");
        informationPopup.showPopup();
        // Whether the change was accepted or rejected, the pairing list is requested again to
        // refresh the panel.
        RequestNewPairingList();
    }

    private void OnBottomBarItemSelect(TournamentBottomBar.BottomBarItems selectedItem, bool isPreselection)
    {
        switch (selectedItem)
        {
            case TournamentBottomBar.BottomBarItems.Leaderboard:
                // isPreselection is inverted into SlidePanels' last argument, so the initial
                // choice from Initiate and later taps differ only in that flag.
                ViewUtils.SlidePanels(panelList, leaderboard.transform, !isPreselection);
                break;
            case TournamentBottomBar.BottomBarItems.Pairing:
                ViewUtils.SlidePanels(panelList, pairing.transform, !isPreselection);
                break;
            case TournamentBottomBar.BottomBarItems.Prizes:
                ViewUtils.SlidePanels(panelList, prizeInfoView.transform, !isPreselection);
                break;
        }
    }

    public TournamentItem TournamentItem
    {
        get
        {
            return tournamentItem;
        }
    }

    public PairingItem MyPairingItem
    {
        get
        {
            return myPairingItem;
        }
        set
        {
            myPairingItem = value;
            // Setting the pairing also pushes its table number to the info view.
            infoView.SetTableNumber = myPairingItem.tableNumber;
        }
    }

    public long PairingReceivedTime
    {
        get
        {
            return pairingReceivedTime;
        }
    }

    public override void ShowInfoPopup()
    {
        base.ShowInfoPopup();
        TournamentRulesPopup tournamentRulesPopup = PrefabHandler.Instance.getSingleTonPrefabs<TournamentRulesPopup>(PopupLayer.Instance.Layer2);
        tournamentRulesPopup.showPopup(0);
    }

    public override void OnBackButtonClicked()
    {
        // Back and exit share the same route to the lobby.
        TakeUserToLobby();
    }

    public override void OnExitClick()
    {
        TakeUserToLobby();
    }
}
