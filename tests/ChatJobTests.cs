using System.Collections.Generic;
using System.Linq;
using Messages;
using UnityEngine.UI;
using Xunit;
using static Client;

/// <summary>
/// Chats and chat groups: the client (Alex, a coach of Lakeside Academy, group 6) and a Peer.
/// </summary>
public class ChatJobTests
{
	private const long LAKESIDE_GROUP = 6;
	private const long RIVERSIDE_GROUP = 7;

	[Fact]
	public void OpenChatsListsTheGroupsWithTheirLatestChat() => Isolated.Run(typeof(ChatJobTests), nameof(openChats));

	private static void openChats()
	{
		using (Client client = new Client())
		using (Peer blake = new Peer(client.Server, "blake@lakeside.test", "blake123"))
		{
			inLakesideChat(client, blake);
			ChatGroupRow row = rowOf(LAKESIDE_GROUP);
			Assert.Equal("Lakeside Academy", TextOf(row, "groupNameText"));
			Assert.Equal("Blake: hello", TextOf(row, "lastChatText"));
		}
	}

	[Fact]
	public void ReadingAConversationShowsItsHistoryAndClearsItsUnreadCount() => Isolated.Run(typeof(ChatJobTests), nameof(readConversation));

	private static void readConversation()
	{
		using (Client client = new Client())
		using (Peer dana = new Peer(client.Server, "dana@riverside.test", "dana123"))
		using (Peer blake = new Peer(client.Server, "blake@lakeside.test", "blake123"))
		{
			// Dana and Blake post before Alex logs in, so Alex receives them as unread history.
			// Each send is awaited so the server holds all three before the login.
			dana.Send(new SendChat { groupId = RIVERSIDE_GROUP, message = "first" });
			dana.Send(new SendChat { groupId = RIVERSIDE_GROUP, message = "second" });
			// Waiting on "second" confirms that both of Dana's messages, sent in order, have come
			// back.
			dana.Wait<SingleChat>(c => c.message == "second");
			blake.Send(new SendChat { groupId = LAKESIDE_GROUP, message = "hello" });
			blake.Wait<SingleChat>();
			client.LogIn("alex@lakeside.test", "alex123");
			toChats(client);
			// Landscape opens the latest group; the other waits unread.
			ChatGroupRow row = rowOf(RIVERSIDE_GROUP);
			// Both of Dana's messages count as unread in the Riverside row.
			Assert.Equal("2", TextOf(row, "totalUnredMessagesText"));
			row.OnChatGroupClick();
			client.Frames(5);
			Assert.Equal(new[] { "first", "second" }, shown<OpponentsChatView>());
			// A row that has been read shows an empty badge, not "0".
			Assert.Equal("", TextOf(row, "totalUnredMessagesText"));
			Assert.Equal(0, SQLiteConnection.Instance.GetUnreadChatCount(0));
		}
	}

	[Fact]
	public void AMessageReachesBothUsersAndAnEmptyOneIsNotSent() => Isolated.Run(typeof(ChatJobTests), nameof(sendMessage));

	private static void sendMessage()
	{
		using (Client client = new Client())
		using (Peer blake = new Peer(client.Server, "blake@lakeside.test", "blake123"))
		{
			client.LogIn("alex@lakeside.test", "alex123");
			blake.Send(new SendChat { groupId = LAKESIDE_GROUP, message = "hi Alex" });
			// The badge must read "1" before the chats are entered, so Blake's message has arrived
			// by then.
			client.Until(() => TextOf(Client.Find<PlayerButtons>(), "chatNotifText") == "1", "the lobby's chat badge");
			toChats(client);
			Assert.Equal(new[] { "hi Alex" }, shown<OpponentsChatView>());

			// An empty input must not be sent. The single-message assertion below checks this.
			send(client, "");
			send(client, "hi Blake");
			client.Until(() => blake.Find<SingleChat>(c => c.message == "hi Blake" && c.chatOwner.playerId == 1450) != null, "Blake gets the message");
			// Alex's own message appears once, as his bubble, after it has gone through.
			client.Until(() => shown<MyChatView>().Length == 1, "the echo");
			Assert.Equal("hi Blake", shown<MyChatView>()[0]);
			// Exactly one SENDCHAT comes from Alex, player 1450, so the empty message tried first
			// never left the client.
			Assert.Single(client.Server.ReceivedMessages(), m => m.MessageId == MessageIDConstants.SENDCHAT && m.PlayerId == 1450);

			blake.Send(new SendChat { groupId = LAKESIDE_GROUP, message = "again" });
			client.Until(() => shown<OpponentsChatView>().Length == 2, "Blake's reply");
			Assert.Equal("Blake: again", TextOf(rowOf(LAKESIDE_GROUP), "lastChatText"));

			// A one-to-one chat Blake starts: its group reaches Alex before its first message.
			blake.Send(new InitiateSingleChat { recepientId = 1450 });
			ChatGroup single = blake.Wait<ChatGroup>(g => g.isSingleUser);
			blake.Send(new SendChat { groupId = single.groupId, message = "just us" });
			client.Until(() => rows().Any(r => r.GroupID == single.groupId && TextOf(r, "lastChatText") == "Blake: just us"), "the one-to-one row with its message");
			// A one-to-one row is named after the partner and counts the one unread message.
			Assert.Equal(new[] { "Blake", "1" }, new[] { TextOf(rowOf(single.groupId), "groupNameText"), TextOf(rowOf(single.groupId), "totalUnredMessagesText") });
			rowOf(single.groupId).OnChatGroupClick();
			client.Frames(5);
			Assert.Equal(new[] { "just us" }, shown<OpponentsChatView>());
			Assert.NotNull(blake.Find<SingleChat>(c => c.groupId == single.groupId));
		}
	}

	[Fact]
	public void AMembersMenuOrAProfileInTheLobbyOpensAOneToOneChat() => Isolated.Run(typeof(ChatJobTests), nameof(startOneToOne));

	private static void startOneToOne()
	{
		using (Client client = new Client())
		using (Peer blake = new Peer(client.Server, "blake@lakeside.test", "blake123"))
		{
			inLakesideChat(client, blake);
			memberMenu(client, "Blake").OnMessageUser();
			oneToOneWith(client, "Blake");
			// Starting the chat closes the member menu.
			client.Until(() => Client.Popup<ChatUserMenuPopup>() == null, "the menu closed");
			Assert.Equal("Blake", TextOf(rowOf(ChatController.Instance.CurrentChatGroup.groupId), "groupNameText"));
			// Only one INITIATESINGLECHAT is sent. It names Blake, 1451, with institutionId 0.
			InitiateSingleChat request = (InitiateSingleChat)client.Server.ReceivedMessages().Single(m => m.MessageId == MessageIDConstants.INITIATESINGLECHAT).Message;
			Assert.Equal(new long[] { 1451, 0 }, new long[] { request.recepientId, request.institutionId });

			ChatController.Instance.TakeUserToLobby();
			client.InScene((int)BaseController.ControllerType.LobbyController);
			// The second route to a one-to-one chat goes through Casey's profile, player 1452,
			// opened from the lobby, and then its chat icon.
			BaseController.Instance.SendViewProfileRequest(1452);
			client.Until(() => Client.Popup<ProfileViewPopUp>() != null, "Casey's profile");
			Client.Popup<ProfileViewPopUp>().onClickChatIcon();
			client.InScene((int)BaseController.ControllerType.ChatController);
			oneToOneWith(client, "Casey");
		}
	}

	[Fact]
	public void ACoachCreatesAGroupWithANameOfFiveLettersOrMore() => Isolated.Run(typeof(ChatJobTests), nameof(createGroup));

	private static void createGroup()
	{
		using (Client client = new Client())
		{
			client.LogIn("alex@lakeside.test", "alex123");
			toChats(client, false);
			// "Club" has four letters, one short of the minimum, so the popup refuses it and no
			// CREATEGROUP goes out.
			newGroup(client, "Club");
			Assert.Equal("Group name should be at least 5 letters in length.", TextOf(Client.Popup<InformationPopup>(), "messageText"));
			Assert.DoesNotContain(client.Server.ReceivedMessages(), m => m.MessageId == MessageIDConstants.CREATEGROUP);

			newGroup(client, "Chess Club");
			client.Until(() => shown<GroupInfoMessageView>().Length == 1, "the group-created line");
			Assert.Equal("Alex created the group 'Chess Club'", shown<GroupInfoMessageView>()[0]);
			Assert.Equal("Chess Club", TextOf(Client.Field<ChatHeaderSingleChat>(ChatController.Instance, "chatHeaderSingleChat"), "groupNameText"));
			// A new group opens the add participants popup for itself.
			Assert.NotNull(Client.Popup<AddParticipantsPopup>());
		}
	}

	[Fact]
	public void AddingAParticipantShowsOnBothUsers() => Isolated.Run(typeof(ChatJobTests), nameof(addParticipant));

	private static void addParticipant()
	{
		using (Client client = new Client())
		using (Peer blake = new Peer(client.Server, "blake@lakeside.test", "blake123"))
		{
			ChatGroup group = groupWithBlake(client, blake);
			// The created line comes first, then the added line.
			Assert.Equal(new[] { "Alex created the group 'Chess Club'", "Alex added Blake" }, shown<GroupInfoMessageView>());
			Assert.NotNull(blake.Find<SingleChat>(c => c.groupId == group.groupId && c.chatType == (int)MessageDataConstants.SingleChatType.UserAdd));
		}
	}

	[Fact]
	public void MakingAndDemotingAnAdminShowsInTheGroupInfo() => Isolated.Run(typeof(ChatJobTests), nameof(makeAndDemoteAdmin));

	private static void makeAndDemoteAdmin()
	{
		using (Client client = new Client())
		using (Peer blake = new Peer(client.Server, "blake@lakeside.test", "blake123"))
		{
			ChatGroup group = groupWithBlake(client, blake);
			ChatUserMenuPopup menu = memberMenu(client, "Blake");
			Assert.Equal("Make Group Admin", TextOf(menu, "adminHandlerText"));
			menu.OnAdminHandler();
			Client.Popup<ConfirmationPopup>().OnYesClick();
			client.Until(() => Client.Field<Text>(memberRow("Blake"), "adminText").gameObject.activeSelf, "Blake shown as admin");
			// Blake's copy of the group lists 1451 among its admins.
			Assert.NotNull(blake.Find<ChatGroup>(g => g.groupId == group.groupId && g.adminList.Contains(1451)));

			// The menu is fetched again, and its label must now read "Demote from Admin".
			menu = memberMenu(client, "Blake");
			Assert.Equal("Demote from Admin", TextOf(menu, "adminHandlerText"));
			menu.OnAdminHandler();
			Client.Popup<ConfirmationPopup>().OnYesClick();
			client.Until(() => !Client.Field<Text>(memberRow("Blake"), "adminText").gameObject.activeSelf, "Blake no longer admin");
		}
	}

	[Fact]
	public void RemovingAMemberShowsOnBothUsers() => Isolated.Run(typeof(ChatJobTests), nameof(removeMember));

	private static void removeMember()
	{
		using (Client client = new Client())
		using (Peer blake = new Peer(client.Server, "blake@lakeside.test", "blake123"))
		{
			ChatGroup group = groupWithBlake(client, blake);
			memberMenu(client, "Blake").OnRemoveUser();
			Client.Popup<ConfirmationPopup>().OnYesClick();
			// The removed line is the third one, after the created and added lines.
			client.Until(() => shown<GroupInfoMessageView>().Length == 3, "the removed line");
			Assert.Equal("Alex removed Blake", shown<GroupInfoMessageView>()[2]);
			// Only Alex remains, shown as "You".
			Assert.Equal(new[] { "You" }, memberNames());
			// The group refetched for the info line leaves the screen as it is.
			client.Frames(60);
			Assert.Equal(ChatController.CurrentScreenStates.GroupInfo, ChatController.Instance.CurrentScreen);
			Assert.Null(Client.Popup<AddParticipantsPopup>());
			// Blake receives the group with one member left.
			client.Until(() => blake.Find<ChatGroup>(g => g.groupId == group.groupId && g.membersList.Count == 1) != null, "Blake told");
			Assert.NotNull(blake.Find<SingleChat>(c => c.groupId == group.groupId && c.chatType == (int)MessageDataConstants.SingleChatType.UserRemove));
		}
	}

	[Fact]
	public void LeavingAGroupDropsItsRowAndTellsTheOthers() => Isolated.Run(typeof(ChatJobTests), nameof(leaveGroup));

	private static void leaveGroup()
	{
		using (Client client = new Client())
		using (Peer blake = new Peer(client.Server, "blake@lakeside.test", "blake123"))
		{
			ChatGroup group = groupWithBlake(client, blake);
			groupInfo(client).OnExitGroupClicked();
			Client.Popup<ConfirmationPopup>().OnYesClick();
			client.Until(() => blake.Find<SingleChat>(c => c.message == "Alex left") != null, "Blake told");
			// The left group's row disappears from Alex's list once Blake has been told.
			client.Until(() => rows().All(r => r.GroupID != group.groupId), "the row dropped");
			Assert.NotNull(blake.Find<ChatGroup>(g => g.groupId == group.groupId && g.membersList.All(m => m.playerId != 1450)));
		}
	}

	[Fact]
	public void GroupInfoListsTheMembersWithMeLastAndAOneToOneChatsThePartnersProfile() => Isolated.Run(typeof(ChatJobTests), nameof(groupInfoScreen));

	private static void groupInfoScreen()
	{
		using (Client client = new Client())
		using (Peer blake = new Peer(client.Server, "blake@lakeside.test", "blake123"))
		{
			inLakesideChat(client, blake);
			ChatGroupInfoView view = groupInfo(client);
			Assert.Equal("Lakeside Academy", TextOf(Client.Field<ChatHeaderGroupInfo>(ChatController.Instance, "chatHeaderGroupInfo"), "groupNameText"));
			// Members are listed in display order, with Alex last as "You".
			Assert.Equal(new[] { "Blake", "Casey", "You" }, memberNames());
			// The academy's default group can be neither added to nor left.
			Assert.Equal("(3 Participants)", TextOf(view, "addParticipantsText"));
			Assert.False(Client.Field<UnityEngine.GameObject>(view, "exitGroupButton").activeSelf);

			memberMenu(client, "Blake").OnMessageUser();
			oneToOneWith(client, "Blake");
			// In a one-to-one chat, group info opens the partner's profile, and the chat panel
			// stays the current screen.
			Client.Field<ChatHeaderSingleChat>(ChatController.Instance, "chatHeaderSingleChat").OnGroupInfoClicked();
			client.Until(() => HeaderOf(Client.Popup<ProfileViewPopUp>()) == "Blake", "Blake's profile");
			Assert.Equal(ChatController.CurrentScreenStates.ChatPanel, ChatController.Instance.CurrentScreen);
		}
	}

	[Fact]
	public void ChatsNeedAnAcademyOrAFriend() => Isolated.Run(typeof(ChatJobTests), nameof(noFriends));

	private static void noFriends()
	{
		using (Client client = new Client())
		{
			client.LogIn("eli@nowhere.test", "eli123");
			Client.Find<PlayerButtons>().OnClickChat();
			client.Frames(5);
			// A user with no academy and no friend gets the "No Friends" popup and stays in the
			// lobby.
			Assert.Equal("No Friends", HeaderOf(Client.Popup<InformationPopup>()));
			Assert.Equal((int)BaseController.ControllerType.LobbyController, client.Scene);
		}
	}

	[Fact]
	public void AChatOfAnUnknownGroupOrAGroupChangeFetchesTheGroupOnce() => Isolated.Run(typeof(ChatJobTests), nameof(unknownGroupFetched));

	private static void unknownGroupFetched()
	{
		using (Client client = new Client())
		{
			// Blake is logged in here, so Lakeside is already stored and Riverside is not.
			client.LogIn("blake@lakeside.test", "blake123");
			push(chat(1, RIVERSIDE_GROUP, MessageDataConstants.SingleChatType.SimpleChat));
			push(chat(2, RIVERSIDE_GROUP, MessageDataConstants.SingleChatType.SimpleChat));
			push(chat(3, LAKESIDE_GROUP, MessageDataConstants.SingleChatType.SimpleChat));
			push(chat(4, LAKESIDE_GROUP, MessageDataConstants.SingleChatType.UserAdd));
			client.Until(() => SQLiteConnection.Instance.GetChatGroup(RIVERSIDE_GROUP) != null, "the unknown group fetched");
			// Sixty more frames give any second request for Riverside time to reach the server
			// before the requests are counted.
			client.Frames(60);
			IEnumerable<long> fetched = client.Server.ReceivedMessages().Where(m => m.MessageId == MessageIDConstants.REQUESTCHATGROUP).Select(m => ((RequestChatGroup)m.Message).groupId);
			// Riverside is requested once although two of its chats came in. Lakeside, already
			// stored, is requested only for the UserAdd change and not for its plain chat. The
			// order follows the pushes.
			Assert.Equal(new[] { RIVERSIDE_GROUP, LAKESIDE_GROUP }, fetched);
		}
	}

	/// <summary>
	/// A message as if the socket had received it.
	/// </summary>
	private static void push(BaseMessage message)
	{
		// The JSON goes through the same parser that handles socket input.
		SocketMessageParser.Instance.messageReceiver(message.toJSON());
	}

	private static SingleChat chat(long chatId, long groupId, MessageDataConstants.SingleChatType type)
	{
		// sentTime equals chatId, so the pushed chats sort in push order. Each comes from Dana,
		// player 1453.
		return new SingleChat { chatId = chatId, groupId = groupId, chatType = (int)type, message = "m" + chatId, sentTime = chatId,
			chatOwner = new PlayerChat { playerId = 1453, name = "Dana" } };
	}

	/// <summary>
	/// From the lobby to the chat scene, once the lobby's badge shows a chat if one is expected.
	/// </summary>
	private static void toChats(Client client, bool unread = true)
	{
		// When unread is false the badge is not awaited. An empty badge means no chat has arrived.
		client.Until(() => !unread || TextOf(Client.Find<PlayerButtons>(), "chatNotifText") != "", "the lobby's chat badge");
		Client.Find<PlayerButtons>().OnClickChat();
		client.InScene((int)BaseController.ControllerType.ChatController);
	}

	/// <summary>
	/// Logged in as Alex, with Blake's chat in the academy's group open.
	/// </summary>
	private static void inLakesideChat(Client client, Peer blake)
	{
		blake.Send(new SendChat { groupId = LAKESIDE_GROUP, message = "hello" });
		blake.Wait<SingleChat>();
		client.LogIn("alex@lakeside.test", "alex123");
		toChats(client);
	}

	private static void send(Client client, string message)
	{
		SingleChatListWindow window = Client.Field<SingleChatListWindow>(ChatController.Instance, "chatListWindow");
		Client.Field<InputField>(window, "chatInput").text = message;
		window.OnSendChatButtonClick();
		// Two frames let the send handler run.
		client.Frames(2);
	}

	/// <summary>
	/// The chat menu's new group, named and set to the academy, created.
	/// </summary>
	private static void newGroup(Client client, string name)
	{
		ChatHeaderGroups header = Client.Field<ChatHeaderGroups>(ChatController.Instance, "chatHeaderGroups");
		// The menu button must be visible before the new-group path can be used.
		Assert.True(Client.Field<Button>(header, "menuButton").gameObject.activeSelf);
		header.OnMenuButtonClicked();
		client.Frames(2);
		Client.Popup<ChatMenuPopup>().OnNewGroup();
		client.Frames(2);
		CreateGroupPopup popup = Client.Popup<CreateGroupPopup>();
		Client.Field<Text>(popup, "groupName").text = name;
		popup.OnCreateClick();
		client.Frames(2);
	}

	/// <summary>
	/// Alex logged in has made the academy group "Chess Club" and added Blake through the popup
	/// that opens on it; the group as Blake got it.
	/// </summary>
	private static ChatGroup groupWithBlake(Client client, Peer blake)
	{
		client.LogIn("alex@lakeside.test", "alex123");
		toChats(client, false);
		newGroup(client, "Chess Club");
		client.Until(() => Client.Popup<AddParticipantsPopup>() != null, "the add participants popup");
		AddParticipantsPopup popup = Client.Popup<AddParticipantsPopup>();
		// Blake is picked from the non-members list. Single fails if he is missing or listed
		// twice.
		Client.Field<List<GroupSelectionRow>>(popup, "nonMembersViewList").Single(r => r.Player.name == "Blake").OnRowClick();
		popup.OnAddButtonClick();
		// Blake's copy of the group and Alex's second info line must both be in before the test
		// goes on.
		client.Until(() => blake.Find<ChatGroup>(g => g.groupName == "Chess Club") != null && shown<GroupInfoMessageView>().Length == 2, "Blake added");
		// Sixty frames let the client settle after the add before the group is returned.
		client.Frames(60);
		return blake.Find<ChatGroup>(g => g.groupName == "Chess Club");
	}

	private static ChatGroupInfoView groupInfo(Client client)
	{
		Client.Field<ChatHeaderSingleChat>(ChatController.Instance, "chatHeaderSingleChat").OnGroupInfoClicked();
		// Thirty frames let the group info view fill in.
		client.Frames(30);
		return Client.Field<ChatGroupInfoView>(ChatController.Instance, "chatGroupInfoView");
	}

	private static ChatGroupMemberInfo memberRow(string name)
	{
		ChatGroupInfoView view = Client.Field<ChatGroupInfoView>(ChatController.Instance, "chatGroupInfoView");
		// Inactive rows are skipped. Single fails unless exactly one shown member has that name.
		return Client.Field<List<ChatGroupMemberInfo>>(view, "memberInfoList").Single(m => m.gameObject.activeSelf && TextOf(m, "memberName") == name);
	}

	private static string[] memberNames()
	{
		ChatGroupInfoView view = Client.Field<ChatGroupInfoView>(ChatController.Instance, "chatGroupInfoView");
		// Sibling index gives the on-screen order, which the list order need not match.
		return Client.Field<List<ChatGroupMemberInfo>>(view, "memberInfoList").Where(m => m.gameObject.activeSelf)
			.OrderBy(m => m.transform.GetSiblingIndex()).Select(m => TextOf(m, "memberName")).ToArray();
	}

	/// <summary>
	/// The member's menu, from the open chat's group info.
	/// </summary>
	private static ChatUserMenuPopup memberMenu(Client client, string name)
	{
		groupInfo(client);
		memberRow(name).ClickedOnMember();
		client.Frames(30);
		return Client.Popup<ChatUserMenuPopup>();
	}

	/// <summary>
	/// Waits for the open chat to be the one-to-one chat with that member, shown under their name.
	/// </summary>
	private static void oneToOneWith(Client client, string name)
	{
		client.Until(() => ChatController.Instance.CurrentChatGroup != null && ChatController.Instance.CurrentChatGroup.isSingleUser, "the one-to-one chat");
		Assert.Equal(name, TextOf(Client.Field<ChatHeaderSingleChat>(ChatController.Instance, "chatHeaderSingleChat"), "groupNameText"));
		Assert.Equal(ChatController.CurrentScreenStates.ChatPanel, ChatController.Instance.CurrentScreen);
	}

	private static List<ChatGroupRow> rows()
	{
		ChatGroupListWindow window = Client.Field<ChatGroupListWindow>(ChatController.Instance, "academyGroupListWindow");
		// Rows are kept in the list while inactive, so only the shown ones count.
		return Client.Field<List<ChatGroupRow>>(window, "chatGroupRowList").Where(r => r.gameObject.activeSelf).ToList();
	}

	private static ChatGroupRow rowOf(long groupId)
	{
		return rows().Single(r => r.GroupID == groupId);
	}

	/// <summary>
	/// The messages of the chat bubbles of that kind shown in the open chat, top to bottom.
	/// </summary>
	private static string[] shown<T>() where T : UnityEngine.Component
	{
		SingleChatListWindow window = Client.Field<SingleChatListWindow>(ChatController.Instance, "chatListWindow");
		// Any type other than the two bubble views reads the group info lines.
		string list = typeof(T) == typeof(MyChatView) ? "myChatList" : typeof(T) == typeof(OpponentsChatView) ? "opponentsChatList" : "groupInfoList";
		return Client.Field<System.Collections.IList>(window, list).Cast<T>()
			.Where(v => v.gameObject.activeSelf).OrderBy(v => v.transform.GetSiblingIndex()).Select(v => TextOf(v, "messageText")).ToArray();
	}
}
