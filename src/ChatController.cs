/*
 * Runs the chat scene. On scene load it builds the headers and windows from prefabs, lays them out
 * side by side in landscape or as full-width panels in portrait, and fills the group lists from
 * SQLite. Incoming group and message updates from the base controller are routed into the group
 * lists and the open chat. Navigation methods update the shared state in currentScreen,
 * currentChatGroup and amIGroupAdmin and switch headers. In landscape, Update animates the group
 * info panel frame by frame, driven only by groupInfoSlideType. onSceneLoad must run first,
 * because it creates every window the other members use.
 */
using System.Collections.Generic;
using UnityEngine;
using CommonLib;
using Messages;

public class ChatController : BaseController
{
    /// <summary>
    /// Records which portrait panel is in front; OnBackButtonClicked reads it to decide where back
    /// leads.
    /// </summary>
    public enum CurrentScreenStates
    {
        AcademyGroupList,
        GlobalGroupList,
        ChatPanel,
        GroupInfo
    }

    /// <summary>
    /// None means no slide is running; Open or Close makes Update move the group info panel each
    /// frame until it reaches its end position.
    /// </summary>
    private ValueConstants.AnimationDirection groupInfoSlideType = ValueConstants.AnimationDirection.None;

    /// <summary>
    /// Set in onSceneLoad to chatGroupInfoViewWidth / SLIDE_DURATION, so a full slide takes about
    /// SLIDE_DURATION seconds; e.g. a 300-wide panel gives 3000 units per second.
    /// </summary>
    private float SLIDE_RATE;
    private readonly float SLIDE_DURATION = 0.1f;
    private float groupListWindowWidth;
    /// <summary>
    /// Full landscape width of the chat list while group info is closed; the open width is this
    /// minus chatGroupInfoViewWidth.
    /// </summary>
    private float singleChatListWindowWidth;
    private float chatGroupInfoViewWidth;
    [SerializeField] private Transform divider1;
    [SerializeField] private Transform divider2;

    private ChatHeaderGroups chatHeaderGroups;
    private ChatHeaderSingleChat chatHeaderSingleChat;
    private ChatHeaderGroupInfo chatHeaderGroupInfo;

    private ChatGroupListWindow academyGroupListWindow;
    private ChatGroupListWindow globalGroupListWindow;
    private SingleChatListWindow chatListWindow;
    private ChatGroupInfoView chatGroupInfoView;
    private RectTransform chatListWindowTransform;
    private RectTransform chatGroupInfoTransform;
    private RectTransform chatHeaderSingleTransform;
    private RectTransform chatHeaderGroupInfoTransform;

    private CurrentScreenStates currentScreen = CurrentScreenStates.AcademyGroupList;
    private ChatGroup currentChatGroup;
    private bool amIGroupAdmin;
    /// <summary>
    /// Filled only in portrait and handed to ViewUtils.SlidePanels; in landscape it stays empty,
    /// and every SlidePanels call is guarded so it is not used there.
    /// </summary>
    private List<Transform> windowList = new List<Transform>();


    /// <summary>
    /// The as-cast yields null when the base controller's instance is not a ChatController.
    /// </summary>
    public static ChatController Instance
    {
        get { return instance as ChatController; }
    }

    /// <summary>
    /// Creates all headers and windows under layer2, caches their RectTransforms for Update,
    /// computes widths, positions everything for the current orientation, loads group data, then
    /// opens either the requested group or the main list.
    /// </summary>
    public override void onSceneLoad(Dictionary<string, object> loadData)
    {
        base.onSceneLoad(loadData);

        chatHeaderGroups = PrefabHandler.Instance.getNewPrefab<ChatHeaderGroups>(layer2.transform);
        chatHeaderSingleChat = PrefabHandler.Instance.getNewPrefab<ChatHeaderSingleChat>(layer2.transform);
        chatHeaderGroupInfo = PrefabHandler.Instance.getNewPrefab<ChatHeaderGroupInfo>(layer2.transform);

        globalGroupListWindow = PrefabHandler.Instance.getNewPrefab<ChatGroupListWindow>(layer2.transform);
        academyGroupListWindow = PrefabHandler.Instance.getNewPrefab<ChatGroupListWindow>(layer2.transform);
        chatListWindow = PrefabHandler.Instance.getNewPrefab<SingleChatListWindow>(layer2.transform);
        chatGroupInfoView = PrefabHandler.Instance.getNewPrefab<ChatGroupInfoView>(layer2.transform);

        chatListWindowTransform = chatListWindow.transform as RectTransform;
        chatGroupInfoTransform = chatGroupInfoView.transform as RectTransform;

        chatHeaderSingleTransform = chatHeaderSingleChat.transform as RectTransform;
        chatHeaderGroupInfoTransform = chatHeaderGroupInfo.transform as RectTransform;

        float dividerWidth = 5;
        groupListWindowWidth = (academyGroupListWindow.transform as RectTransform).sizeDelta.x;
        // The chat list takes what the group list and a 5-unit divider leave; e.g. a total width
        // of 1280 with a 400-wide group list gives 1280 - 405 = 875.
        singleChatListWindowWidth = GameConstants.TOTAL_SCREEN_WIDTH - (groupListWindowWidth + dividerWidth);
        chatGroupInfoViewWidth = chatGroupInfoView.transform.GetComponent<RectTransform>().sizeDelta.x;

        SLIDE_RATE = chatGroupInfoViewWidth / SLIDE_DURATION;

        if (GlobalData.Instance.IsLandscape)
        {
            // Adding half the width to LEFT_END places the group list's centre so the list sits
            // against the left end.
            float leftPos = GameConstants.LEFT_END + groupListWindowWidth * 0.5f;
            ViewUtils.SetXPos(academyGroupListWindow.transform, leftPos);
            ViewUtils.SetXPos(globalGroupListWindow.transform, leftPos);
            ViewUtils.SetWidth(chatHeaderGroups.transform, groupListWindowWidth);
            ViewUtils.SetXPos(chatHeaderGroups.transform, leftPos);

            (chatListWindow.transform as RectTransform).pivot = new Vector2(0, 0.5f);
            (chatHeaderSingleChat.transform as RectTransform).pivot = new Vector2(0, 1);
            ViewUtils.SetWidth(chatListWindow.transform, singleChatListWindowWidth);
            ViewUtils.SetXPos(chatListWindow.transform, GameConstants.LEFT_END + groupListWindowWidth);
            ViewUtils.SetWidth(chatHeaderSingleChat.transform, singleChatListWindowWidth);
            ViewUtils.SetXPos(chatHeaderSingleChat.transform, GameConstants.LEFT_END + groupListWindowWidth);

            // Starts the group info view half its width past RIGHT_END, off the right edge; Update
            // slides it in from here.
            ViewUtils.SetXPos(chatGroupInfoView.transform, GameConstants.RIGHT_END + chatGroupInfoViewWidth * 0.5f);
            ViewUtils.SetWidth(chatHeaderGroupInfo.transform, chatGroupInfoViewWidth);
            ViewUtils.SetXPos(chatHeaderGroupInfo.transform, GameConstants.RIGHT_END + chatGroupInfoViewWidth * 0.5f);

            // divider1 separates the group list from the chat; divider2 stays hidden until a group
            // info slide starts.
            divider1.gameObject.SetActive(true);
            ViewUtils.SetXPos(divider1, GameConstants.LEFT_END + groupListWindowWidth + dividerWidth * 0.5f);

            divider2.gameObject.SetActive(false);
            ViewUtils.SetXPos(divider2, GameConstants.RIGHT_END);
        }
        else
        {
            // The order here is the set of panels SlidePanels switches between in portrait.
            windowList.Add(academyGroupListWindow.transform);
            windowList.Add(globalGroupListWindow.transform);
            windowList.Add(chatListWindow.transform);
            windowList.Add(chatGroupInfoView.transform);

            ViewUtils.SetWidth(chatHeaderGroups.transform, GameConstants.TOTAL_SCREEN_WIDTH);
            ViewUtils.SetWidth(chatHeaderSingleChat.transform, GameConstants.TOTAL_SCREEN_WIDTH);
            ViewUtils.SetWidth(chatHeaderGroupInfo.transform, GameConstants.TOTAL_SCREEN_WIDTH);
            divider1.gameObject.SetActive(false);
            divider2.gameObject.SetActive(false);
        }
        // Must run before opening a screen, because ChangeScreenToChatPanel and
        // ChangeScreenToMainScreen select or clear rows in these lists.
        loadChatGroupData();

        if (loadData.ContainsKey("ChatGroupID"))
        {
            // The value is unboxed with a long cast, so the loader must store the ChatGroupID as a
            // boxed long or this cast throws.
            ChatGroup chatGroup = SQLiteConnection.Instance.GetChatGroup((long)loadData["ChatGroupID"]);
            ChangeScreenToChatPanel(chatGroup, false);
        }
        else
        {
            ChangeScreenToMainScreen(true, false);
        }

        // select first chat group for landscape by default
        if (GlobalData.Instance.IsLandscape && !loadData.ContainsKey("ChatGroupID"))
        {
            // Opening the chat without a ChatGroupID would otherwise leave the landscape chat area
            // empty next to the list.
            academyGroupListWindow.SelectFirstChatGroup();
        }
    }

    public CurrentScreenStates CurrentScreen
    {
        get { return currentScreen; }
    }

    public bool AmIGroupAdmin
    {
        get { return this.amIGroupAdmin; }
    }

    public ChatGroup CurrentChatGroup
    {
        get { return currentChatGroup; }
        // Assigns the field only; it does not refresh headers, history or amIGroupAdmin the way
        // ChangeScreenToChatPanel does.
        set
        {
            currentChatGroup = value;
        }
    }

    /// <summary>
    /// Reads the stored groups and the latest message of each, and hands the lists to both group
    /// list windows.
    /// </summary>
    private void loadChatGroupData()
    {
        List<ChatGroup> chatGroupList = SQLiteConnection.Instance.GetChatGroupList(-1, -1);
        List<ChatGroup> academyChatGroupList = new List<ChatGroup>();
        List<ChatGroup> globalChatGroupList = new List<ChatGroup>();
        int groupCount = chatGroupList.Count;
        for (int i = 0; i < groupCount; i++)
        {
            academyChatGroupList.Add(chatGroupList[i]);
        }

        List<SingleChat> latestSingleChatList = SQLiteConnection.Instance.GetLatestSingleChatList();
        academyGroupListWindow.SetChatGroups(academyChatGroupList, latestSingleChatList);
        globalGroupListWindow.SetChatGroups(globalChatGroupList, latestSingleChatList);
    }

    /// <summary>
    /// Reacts to a changed group: if the local player is no longer listed as a member, the group is
    /// removed from the list and the screen leaves it; otherwise the group is added or updated and
    /// any open view of it refreshed. The base handler always runs last.
    /// </summary>
    protected override void handleChatGroup(ChatGroup chatGroup)
    {
        bool amIGroupMember = false;

        int memberCount = chatGroup.membersList.Count;

        // Linear scan of the members for the local player's id; an empty member list counts as not
        // a member.
        for (int j = 0; j < memberCount; j++)
        {
            if (chatGroup.membersList[j].playerId == PlayerInfo.Instance.playerId)
            {
                amIGroupMember = true;
                break;
            }
        }

        if (!amIGroupMember)
        {
            this.academyGroupListWindow.DeleteGroup(chatGroup);
            if (currentChatGroup != null && currentChatGroup.groupId == chatGroup.groupId)
            {
                // Landscape always shows a chat, so another group is selected; in portrait the
                // view falls back to the main list only if the chat or info panel is showing.
                if (GlobalData.Instance.IsLandscape)
                {
                    academyGroupListWindow.SelectFirstChatGroup();
                }
                else if (chatGroupInfoView.gameObject.activeSelf || chatListWindow.gameObject.activeSelf)
                {
                    ChangeScreenToMainScreen(chatGroup.institutionId > 0, true);
                }
            }
        }
        else
        {
            // The user menu popup is closed whenever the local player is still a member.
            ChatUserMenuPopup popup = PrefabHandler.Instance.getSingleTonPrefabs<ChatUserMenuPopup>();
            if (popup.IsOpen)
            {
                popup.hidePopup();
            }
            // A pending single-chat request, or an open create-group popup, means this group was
            // just made for the player, so its chat is opened at once.
            if (initiateSingleChatPlayerID > 0)
            {
                ChangeScreenToChatPanel(chatGroup);
            }
            else if (PrefabHandler.Instance.HasInstantiatedPrefab<CreateGroupPopup>() && PrefabHandler.Instance.getSingleTonPrefabs<CreateGroupPopup>().IsOpen)
            {
                CreateGroupPopup createGroupPopup = PrefabHandler.Instance.getSingleTonPrefabs<CreateGroupPopup>();
                createGroupPopup.hidePopup();
                ChangeScreenToChatPanel(chatGroup);
            }
            this.academyGroupListWindow.AddNewChatGroup(chatGroup);

            // Refreshes the visible info or chat header with the new group data when no group is
            // current or this group is current.
            if (currentChatGroup == null || currentChatGroup.groupId == chatGroup.groupId)
            {
                if (this.chatGroupInfoView.gameObject.activeSelf)
                {
                    this.currentChatGroup = chatGroup;
                    this.chatGroupInfoView.SetData(chatGroup);
                }
                else if (this.chatListWindow.gameObject.activeSelf)
                {
                    this.currentChatGroup = chatGroup;
                    this.chatHeaderSingleChat.LoadingChatWindow(chatGroup);
                }
            }
        }
        base.handleChatGroup(chatGroup);
    }

    /// <summary>
    /// After the base handler runs, a new message updates the latest-chat preview in both lists and
    /// is appended to the open chat only if it belongs to the current group.
    /// </summary>
    protected override void handleSingleChatView(SingleChat singleChat)
    {
        base.handleSingleChatView(singleChat);
        if (singleChat != null)
        {
            int groupInstitutionId = SQLiteConnection.Instance.GetInstitutionId(singleChat.groupId);
            // Messages pass only when their group's institution id matches the current institution
            // or is 0.
            if (groupInstitutionId == GlobalData.Instance.CurrentInstitutionID || groupInstitutionId == 0)
            {
                academyGroupListWindow.SetLatestChat(singleChat);
                globalGroupListWindow.SetLatestChat(singleChat);
                if (currentChatGroup != null && currentChatGroup.groupId == singleChat.groupId)
                {
                    chatListWindow.AddChat(singleChat);
                }
            }
        }
    }

    public override void OnBackButtonClicked()
    {
        // In landscape every panel is visible together, so back always leaves the scene.
        if (GlobalData.Instance.IsLandscape)
        {
            this.TakeUserToLobby();
            return;
        }
        switch (this.currentScreen)
        {
            case CurrentScreenStates.AcademyGroupList:
            case CurrentScreenStates.GlobalGroupList:
                this.TakeUserToLobby();
                break;

            case CurrentScreenStates.GroupInfo:
                ChangeScreenToChatPanel(currentChatGroup);
                break;

            case CurrentScreenStates.ChatPanel:
                // Needs currentChatGroup set, which holds while the chat panel is showing because
                // ChangeScreenToChatPanel assigns it.
                ChangeScreenToMainScreen(currentChatGroup.institutionId > 0);
                break;
        }
    }

    /// <summary>
    /// Opens a group's chat: loads stored history, sets it as current, shows the chat panel
    /// (portrait) or closes group info (landscape), marks its messages read, highlights its row in
    /// both lists, and recomputes admin rights.
    /// </summary>
    public void ChangeScreenToChatPanel(ChatGroup chatGroup, bool slideAnimate = true)
    {
        List<SingleChat> chatHistory = SQLiteConnection.Instance.GetSingleChatList(chatGroup.groupId, 0, 100);
        currentChatGroup = chatGroup;

        if (!GlobalData.Instance.IsLandscape)
        {
            chatHeaderGroups.gameObject.SetActive(false);
            chatHeaderGroupInfo.gameObject.SetActive(false);
            chatHeaderSingleChat.gameObject.SetActive(true);
            ViewUtils.SlidePanels(this.windowList, this.chatListWindow.transform, slideAnimate);
        }
        else
        {
            // If info is already closed, Update's first Close step pushes the width past
            // singleChatListWindowWidth, so it clamps and stops in the same frame.
            CloseGroupInfoPanel();
        }

        chatListWindow.SetChats(chatHistory);
        SQLiteConnection.Instance.MarkSingleChatAsRead(chatGroup.groupId);
        academyGroupListWindow.SelectChatRow(chatGroup);
        globalGroupListWindow.SelectChatRow(chatGroup);
        // A null adminList counts as no admin rights.
        amIGroupAdmin = currentChatGroup.adminList != null && currentChatGroup.adminList.Contains(PlayerInfo.Instance.playerId);

        chatHeaderSingleChat.LoadingChatWindow(currentChatGroup);

        this.currentScreen = CurrentScreenStates.ChatPanel;
        // Ends the busy cursor in both orientations once the chat is shown.
        PopupLayer.Instance.HideBusyCursor();
    }

    /// <summary>
    /// Relies on currentChatGroup already being set by ChangeScreenToChatPanel; the landscape slide
    /// only starts here and is carried out by Update.
    /// </summary>
    public void ChangeScreenToGroupInfo(bool slideAnimate = true)
    {
        this.currentScreen = CurrentScreenStates.GroupInfo;
        if (GlobalData.Instance.IsLandscape)
        {
            groupInfoSlideType = ValueConstants.AnimationDirection.Open;
        }
        else
        {
            chatHeaderGroups.gameObject.SetActive(false);
            chatHeaderGroupInfo.gameObject.SetActive(true);
            chatHeaderSingleChat.gameObject.SetActive(false);
            ViewUtils.SlidePanels(this.windowList, this.chatGroupInfoView.transform, slideAnimate);
        }
        chatHeaderGroupInfo.LoadingChatGroupInfoView(currentChatGroup);
        chatGroupInfoView.SetData(currentChatGroup);
    }

    /// <summary>
    /// Returns to the group list: clears selection in both lists and resets currentChatGroup and
    /// amIGroupAdmin, so later calls that read the current group need a new ChangeScreenToChatPanel
    /// first.
    /// </summary>
    public void ChangeScreenToMainScreen(bool selectAcademy, bool slideAnimate = true)
    {
        if (!GlobalData.Instance.IsLandscape)
        {
            chatHeaderGroups.gameObject.SetActive(true);
            chatHeaderGroupInfo.gameObject.SetActive(false);
            chatHeaderSingleChat.gameObject.SetActive(false);
        }

        academyGroupListWindow.ClearAllSelection();
        globalGroupListWindow.ClearAllSelection();
        currentChatGroup = null;
        amIGroupAdmin = false;
        selectAcademy = true;
        if (selectAcademy)
        {
            currentScreen = CurrentScreenStates.AcademyGroupList;
            chatHeaderGroups.SelectAcademyIcon();
            if (!GlobalData.Instance.IsLandscape)
            {
                ViewUtils.SlidePanels(this.windowList, this.academyGroupListWindow.transform, slideAnimate);
            }
        }
        else
        {
            currentScreen = CurrentScreenStates.GlobalGroupList;
            chatHeaderGroups.SelectGlobalIcon();
            if (!GlobalData.Instance.IsLandscape)
            {
                ViewUtils.SlidePanels(this.windowList, this.globalGroupListWindow.transform, slideAnimate);
            }
        }
    }

    /// <summary>
    /// Does nothing in portrait, where group info is left by sliding panels instead.
    /// </summary>
    public void CloseGroupInfoPanel()
    {
        if (GlobalData.Instance.IsLandscape)
        {
            groupInfoSlideType = ValueConstants.AnimationDirection.Close;
        }
    }

    /// <summary>
    /// Builds a SendChat for the current group and sends it; any exception, including a missing
    /// current group, is caught and only its message is logged.
    /// </summary>
    public void OnSendChat(string message)
    {
        try
        {
            SendChat sendChatObj = new SendChat();
            sendChatObj.message = message;
            sendChatObj.groupId = currentChatGroup.groupId;
            MessageHandler.Instance.SendMessage(sendChatObj);
        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex.Message);
        }
    }

    /// <summary>
    /// Each call creates a new popup on PopupLayer's Layer2 for the current group.
    /// </summary>
    public void OnAddParticipants()
    {
        AddParticipantsPopup popup = PrefabHandler.Instance.getNewPrefab<AddParticipantsPopup>(PopupLayer.Instance.Layer2);
        popup.SetData(this.currentChatGroup);
        popup.showPopup();
    }

    /// <summary>
    /// Asks for confirmation before leaving the current group; cancelling just hides the dialog.
    /// </summary>
    public void OnExitGroupSelect()
    {
        string groupName = this.currentChatGroup.groupName;
        string messageTitle = "Confirm?";
        string messageContent = "Exit from '<0>'?".Replace("<0>", groupName);

        ConfirmationPopup confirmation = PrefabHandler.Instance.getSingleTonPrefabs<ConfirmationPopup>(PopupLayer.Instance.Layer1);
        confirmation.SetMessage(messageTitle, messageContent);
        // The group id is read from currentChatGroup when the confirm button runs, not when the
        // dialog opens.
        confirmation.SetCallback(() =>
        {
            ExitGroup exitGroup = new ExitGroup();
            exitGroup.groupId = currentChatGroup.groupId;
            MessageHandler.Instance.SendMessage(exitGroup);
            confirmation.hidePopup();
            ChatUserMenuPopup popup = PrefabHandler.Instance.getSingleTonPrefabs<ChatUserMenuPopup>();
            if (popup.IsOpen)
            {
                popup.hidePopup();
            }
        }, 
        confirmation.hidePopup);
        confirmation.showPopup();
    }

    /// <summary>
    /// Steps the landscape group info slide. Each frame the chat list width and the info panel X
    /// move by deltaTime * SLIDE_RATE (negated for Open), the header and divider2 follow, and the
    /// motion clamps and stops at the end position.
    /// </summary>
    private void Update()
    {
        if (groupInfoSlideType != ValueConstants.AnimationDirection.None)
        {
            divider2.gameObject.SetActive(true);
            // E.g. SLIDE_RATE 3000 at a deltaTime of 0.016 gives a step of 48; Open makes it -48,
            // shrinking the chat list and moving the panel left.
            float slideStep = Time.deltaTime * SLIDE_RATE;
            if (groupInfoSlideType == ValueConstants.AnimationDirection.Open)
                slideStep *= -1;

            Vector2 chatListSize = chatListWindowTransform.sizeDelta;
            Vector2 chatHeaderSingleSize = chatHeaderSingleTransform.sizeDelta;
            Vector2 chatGroupInfoPos = chatGroupInfoTransform.localPosition;
            Vector2 chatHeaderGroupInfoPos = chatHeaderGroupInfoTransform.localPosition;
            Vector2 divider2Pos = divider2.localPosition;

            chatListSize.x += slideStep;
            chatGroupInfoPos.x += slideStep;

            // Open ends once the chat list is narrower than the room left beside the info panel;
            // the values snap to the exact end so overshoot from a long frame is removed.
            if (groupInfoSlideType == ValueConstants.AnimationDirection.Open && chatListSize.x < singleChatListWindowWidth - chatGroupInfoViewWidth)
            {
                chatListSize.x = singleChatListWindowWidth - chatGroupInfoViewWidth;
                chatGroupInfoPos.x = GameConstants.RIGHT_END - chatGroupInfoViewWidth * 0.5f;
                groupInfoSlideType = ValueConstants.AnimationDirection.None;
            }
            else if (groupInfoSlideType == ValueConstants.AnimationDirection.Close && chatListSize.x > singleChatListWindowWidth)
            {
                chatListSize.x = singleChatListWindowWidth;
                chatGroupInfoPos.x = GameConstants.RIGHT_END + chatGroupInfoViewWidth * 0.5f;
                divider2.gameObject.SetActive(false);
                groupInfoSlideType = ValueConstants.AnimationDirection.None;
            }
            chatHeaderSingleSize.x = chatListSize.x;
            chatHeaderGroupInfoPos.x = chatGroupInfoPos.x;
            // Places divider2 half of (panel width + 5) left of the panel centre, just before its
            // left edge.
            divider2Pos.x = chatGroupInfoPos.x - (chatGroupInfoViewWidth + 5) * 0.5f;

            // The values are read into locals, changed, and written back, because sizeDelta and
            // localPosition return copies.
            chatListWindowTransform.sizeDelta = chatListSize;
            chatHeaderSingleTransform.sizeDelta = chatHeaderSingleSize;
            chatGroupInfoTransform.localPosition = chatGroupInfoPos;
            chatHeaderGroupInfoTransform.localPosition = chatHeaderGroupInfoPos;
            divider2.localPosition = divider2Pos;
        }
    }
}
