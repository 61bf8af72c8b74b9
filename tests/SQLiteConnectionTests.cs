/*
 * Exercises the SQLiteConnection singleton's chat store through its public calls: chat groups and
 * their ordering, user profiles, unread counts, history paging, and the game-link lists behind the
 * War Zone. The constructor points Application.persistentDataPath at a new temporary folder and
 * sets the static player id and institution that the store's queries compare against. Dispose
 * closes the connection, puts those static values back and deletes every folder created. Helper
 * methods build groups, chats and game links with names derived from their ids, and turn results
 * into id sequences so each test compares plain numbers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CommonLib;
using Messages;
using UnityEngine;
using Xunit;

/// <summary>
/// The local chat store: each test starts on an empty database in a fresh folder, as the player
/// ME of academy ACADEMY, whose default group is DEFAULT_GROUP.
/// </summary>
public class SQLiteConnectionTests : IDisposable
{
	/// <summary>
	/// ME appears in member lists and as a chat owner; groups and chats without it show what the
	/// store treats as someone else's.
	/// </summary>
	private const long ME = 1450;
	private const int ACADEMY = 7;
	private const int OTHER_ACADEMY = 8;
	private const long DEFAULT_GROUP = 1;

	/// <summary>
	/// Every folder handed out by newFolder, including the second one in the reopen test, so
	/// Dispose can delete them all.
	/// </summary>
	private readonly List<string> folders = new List<string>();
	/// <summary>
	/// Field initializers run before the constructor body, so these capture the engine's values
	/// before the constructor overwrites them.
	/// </summary>
	private readonly string previousDataPath = Application.persistentDataPath;
	private readonly long previousPlayerId = PlayerInfo.Instance.playerId;
	private readonly Institution previousInstitution = GlobalData.Instance.CurrentInstitution;

	public SQLiteConnectionTests()
	{
		// The store's database follows persistentDataPath, as the reopen test shows when it
		// switches folders, so a new folder means an empty store.
		Application.persistentDataPath = newFolder();
		PlayerInfo.Instance.playerId = ME;
		GlobalData.Instance.CurrentInstitution = new Institution { institutionId = ACADEMY, defaultGroupId = DEFAULT_GROUP };
	}

	public void Dispose()
	{
		// Closed before the folders go, so the database file is not held open while its folder is
		// deleted.
		SQLiteConnection.Instance.CloseConnection();
		// The engine state is static: the next tests find it as it was.
		Application.persistentDataPath = previousDataPath;
		PlayerInfo.Instance.playerId = previousPlayerId;
		GlobalData.Instance.CurrentInstitution = previousInstitution;
		foreach (string folder in folders)
		{
			Directory.Delete(folder, true);
		}
	}

	[Fact]
	public void ChatGroupListSeparatesGroupsFromFriendsAndFiltersByInstitution()
	{
		SQLiteConnection store = SQLiteConnection.Instance;
		store.InsertChatGroup(group(1, ACADEMY, false, ME, 20));
		store.InsertChatGroup(group(2, 0, false, ME, 21));
		store.InsertChatGroup(group(3, OTHER_ACADEMY, false, ME, 22));
		// Another academy's group, stored only to show its name: not one of my groups.
		store.InsertChatGroup(group(4, ACADEMY, false, 30, 31));
		store.InsertChatGroup(group(5, 0, true, ME, 23));
		// Group 6 is one-to-one and lacks ME, yet the friend lists below include it; only the
		// multi-member group 4 is dropped for lacking ME.
		store.InsertChatGroup(group(6, ACADEMY, true, 24));

		// Flag false keeps multi-member groups of the given institution: group 3 is
		// OTHER_ACADEMY's and group 4 lacks ME, leaving only group 1.
		Assert.Equal(new long[] { 1 }, ids(store.GetChatGroupList(false, ACADEMY, -1)));
		// Institution 0 matches only groups stored with 0, here group 2, not every institution.
		Assert.Equal(new long[] { 2 }, ids(store.GetChatGroupList(false, 0, -1)));
		// -1 as institution lifts that filter; the last argument is the limit, with -1 for none,
		// as the limit of 2 in the ordering test shows.
		Assert.Equal(new long[] { 1, 2, 3 }, ids(store.GetChatGroupList(false, -1, -1)));
		// Given only the flag, one-to-one groups come back from every institution: 5 has
		// institution 0 and 6 has ACADEMY.
		Assert.Equal(new long[] { 5, 6 }, ids(store.GetChatGroupList(true)));
		// Without the flag both kinds come back for one institution: group 1 and one-to-one group
		// 6.
		Assert.Equal(new long[] { 1, 6 }, ids(store.GetChatGroupList(ACADEMY, -1)));
		Assert.Equal(new long[] { 2, 5 }, ids(store.GetChatGroupList(0, -1)));
		Assert.Equal(new long[] { 1, 2, 3, 5, 6 }, ids(store.GetChatGroupList(-1, -1)));
	}

	[Fact]
	public void ChatGroupListPutsLatestActivityFirstAndStopsAtLimit()
	{
		SQLiteConnection store = SQLiteConnection.Instance;
		store.InsertChatGroup(group(1, ACADEMY, false, ME));
		store.InsertChatGroup(group(2, ACADEMY, false, ME));
		store.InsertChatGroup(group(3, ACADEMY, false, ME));
		// Latest chat times per group: group 1 at 100, group 2 at 300, group 3 at 200.
		store.InsertSingleChatList(new List<SingleChat> { chat(1, 1, 20, 100), chat(2, 2, 20, 300), chat(3, 3, 20, 200) });
		// A chat can arrive before its group; the group then starts at that chat's time.
		store.InsertSingleChat(chat(4, 4, 20, 250));
		store.InsertChatGroup(group(4, ACADEMY, false, ME));
		ChatGroup renamed = group(2, ACADEMY, false, ME);
		renamed.groupName = "Renamed";
		// Inserting an existing group id again replaces its name; the list below still has four
		// entries, so the group is not added twice.
		store.InsertChatGroup(renamed);

		List<ChatGroup> groups = store.GetChatGroupList(false, ACADEMY, -1);
		// Newest activity first: 300, 250, 200, 100; storing group 2 again kept its 300 instead of
		// moving it down.
		Assert.Equal(new long[] { 2, 4, 3, 1 }, groups.Select(g => g.groupId));
		Assert.Equal("Renamed", groups[0].groupName);
		// All institutions and both kinds, cut to the two groups with the latest chats.
		Assert.Equal(new long[] { 2, 4 }, store.GetChatGroupList(-1, 2).Select(g => g.groupId));
	}

	[Fact]
	public void UserProfilesListTakesFriendsAndStudentsByFlagOnceEachWithoutMe()
	{
		SQLiteConnection store = SQLiteConnection.Instance;
		store.InsertChatGroup(group(1, ACADEMY, false, ME, 20, 21));
		store.InsertChatGroup(group(2, ACADEMY, false, ME, 21, 22));
		store.InsertChatGroup(group(3, ACADEMY, true, ME, 23));
		store.InsertChatGroup(group(4, 0, true, ME, 24));
		store.InsertChatGroup(group(5, 0, false, ME, 25));

		// Ordered by name: player 20 is "Player 20", and so on.
		Assert.Equal(new long[] { 23 }, playerIds(store.GetUserProfilesList(ACADEMY, true, false)));
		// The second flag takes members of multi-member groups: 21 is in groups 1 and 2 yet listed
		// once, and ME is never listed.
		Assert.Equal(new long[] { 20, 21, 22 }, playerIds(store.GetUserProfilesList(ACADEMY, false, true)));
		Assert.Equal(new long[] { 20, 21, 22, 23 }, playerIds(store.GetUserProfilesList(ACADEMY, true, true)));
		// Institution 0 takes both the one-to-one member 24 and group 5's member 25.
		Assert.Equal(new long[] { 24, 25 }, playerIds(store.GetUserProfilesList(0, true, true)));
		// With no institution filter and friends only, 23 and 24 come from two institutions while
		// 25, from a multi-member group, stays out.
		Assert.Equal(new long[] { 23, 24 }, playerIds(store.GetUserProfilesList(-1, true, false)));
	}

	[Fact]
	public void LookupsFindDefaultAndOneToOneGroups()
	{
		SQLiteConnection store = SQLiteConnection.Instance;
		store.InsertChatGroup(group(DEFAULT_GROUP, ACADEMY, false, ME, 20));
		store.InsertChatGroup(group(2, 0, true, ME, 20));

		// DEFAULT_GROUP is both the stored group id and the defaultGroupId set on
		// CurrentInstitution in the constructor, so the two must agree.
		Assert.Equal(DEFAULT_GROUP, store.GetDefaultChatGroup().groupId);
		// Player 20 shares two groups with me; only the one-to-one one is his chat.
		Assert.Equal(2, store.GetSingleUserChatGroup(20).groupId);
		// A player sharing no group with me gives null rather than an exception.
		Assert.Null(store.GetSingleUserChatGroup(21));
		Assert.True(store.HasPrimaryKey(2, SQLiteConnection.TBL_CHATGROUPS));
		// HasPrimaryKey takes the key and one of the store's table-name constants.
		Assert.False(store.HasPrimaryKey(3, SQLiteConnection.TBL_CHATGROUPS));
		Assert.Equal(ACADEMY, store.GetInstitutionId(DEFAULT_GROUP));
		// An unknown group gives 0, the same value used for groups with no institution.
		Assert.Equal(0, store.GetInstitutionId(3));
	}

	[Fact]
	public void UnreadCountsSkipMyOwnChatsAndClearPerGroup()
	{
		SQLiteConnection store = SQLiteConnection.Instance;
		store.InsertSingleChatList(new List<SingleChat> { chat(1, 1, 20, 10), chat(1, 2, ME, 20), chat(1, 3, 21, 30), chat(2, 4, 22, 40) });

		// Group 1 holds three chats, but the one owned by ME is not unread: 2.
		Assert.Equal(2, store.GetUnreadChatCount(1));
		Assert.Equal(1, store.GetUnreadChatCount(2));
		// Group 0 totals every group: 2 + 1 = 3.
		Assert.Equal(3, store.GetUnreadChatCount(0));

		store.MarkSingleChatAsRead(1);
		Assert.Equal(0, store.GetUnreadChatCount(1));
		Assert.Equal(1, store.GetUnreadChatCount(0));

		// Storing a chat again (a game link update) leaves it read; a new chat is unread.
		store.InsertSingleChat(chat(1, 3, 21, 30));
		Assert.Equal(0, store.GetUnreadChatCount(1));
		store.InsertSingleChat(chat(1, 5, 21, 50));
		Assert.Equal(1, store.GetUnreadChatCount(1));
	}

	[Fact]
	public void ChatHistoryPagesBackFromNewestInTimeOrderAndLatestIsOnePerGroup()
	{
		SQLiteConnection store = SQLiteConnection.Instance;
		store.InsertSingleChatList(new List<SingleChat>
		{
			chat(1, 3, 20, 300), chat(1, 1, 20, 100), chat(1, 5, 20, 500), chat(1, 2, 20, 200), chat(1, 4, 20, 400),
			chat(2, 6, 20, 350)
		});

		// Offset 0 and count 3 take the three newest chats (500, 400, 300) and return them oldest
		// first.
		Assert.Equal(new long[] { 3, 4, 5 }, store.GetSingleChatList(1, 0, 3).Select(c => c.chatId));
		// Offset 3 skips those three; only two chats remain, at 100 and 200.
		Assert.Equal(new long[] { 1, 2 }, store.GetSingleChatList(1, 3, 3).Select(c => c.chatId));
		// One chat per group, the newest of each: 5 at 500 in group 1 and 6 at 350 in group 2.
		Assert.Equal(new long[] { 5, 6 }, store.GetLatestSingleChatList().Select(c => c.chatId));
	}

	[Fact]
	public void WarListsSortLinksByTheirLatestState()
	{
		SQLiteConnection store = SQLiteConnection.Instance;
		store.InsertSingleChatList(new List<SingleChat>
		{
			// One request broadcast to two groups.
			linkChat(1, 1, 10, link(100, MessageDataConstants.GameLinkStatus.Open, ACADEMY)),
			linkChat(2, 2, 10, link(100, MessageDataConstants.GameLinkStatus.Open, ACADEMY)),
			// A request that has since started.
			linkChat(1, 3, 20, link(101, MessageDataConstants.GameLinkStatus.Registering, ACADEMY)),
			linkChat(1, 4, 30, link(101, MessageDataConstants.GameLinkStatus.GameStarted, ACADEMY)),
			linkChat(1, 5, 40, link(102, MessageDataConstants.GameLinkStatus.RegClosed, 0)),
			linkChat(1, 6, 50, link(103, MessageDataConstants.GameLinkStatus.Completed, ACADEMY, 500)),
			linkChat(1, 7, 55, link(104, MessageDataConstants.GameLinkStatus.Completed, 0, 400)),
			linkChat(1, 8, 60, link(105, MessageDataConstants.GameLinkStatus.Declined, ACADEMY)),
			// Another academy's request is not shown in the War Zone.
			linkChat(1, 9, 70, link(106, MessageDataConstants.GameLinkStatus.Open, OTHER_ACADEMY)),
			linkChat(1, 10, 80, link(107, MessageDataConstants.GameLinkStatus.Open, 0))
		});

		// Oldest first: WarsScrollPanel puts each link it adds on top.
		Assert.Equal(new long[] { 100, 107 }, linkIds(store.GetGameRequests()));
		// Link 100 sits in two chats but counts once, so the count matches the two requests
		// listed.
		Assert.Equal(2, store.GetGameRequestCount());
		// Link 101's latest chat (time 30, GameStarted) decides its state, not its earlier
		// Registering chat; RegClosed link 102 also counts as running.
		Assert.Equal(new long[] { 101, 102 }, linkIds(store.GetRunningWars()));
		// 104, completed at 400, comes before 103, completed at 500; Declined link 105 is in none
		// of the three lists, and links with institution 0 appear alongside ACADEMY's.
		Assert.Equal(new long[] { 104, 103 }, linkIds(store.GetCompletedGames()));
	}

	[Fact]
	public void AcceptedLinkPatchedInEveryChatBecomesARunningWar()
	{
		SQLiteConnection store = SQLiteConnection.Instance;
		store.InsertSingleChatList(new List<SingleChat>
		{
			linkChat(1, 1, 10, link(100, MessageDataConstants.GameLinkStatus.Open, ACADEMY)),
			linkChat(2, 2, 10, link(100, MessageDataConstants.GameLinkStatus.Open, ACADEMY)),
			linkChat(2, 3, 20, link(101, MessageDataConstants.GameLinkStatus.Open, ACADEMY))
		});

		// As BaseController.OnAcceptGameResponse does.
		List<SingleChat> chats = store.GetGameLinkSingleChat(100);
		// Both chats carrying link 100 come back; chat 3 carries another link.
		Assert.Equal(new long[] { 1, 2 }, chats.Select(c => c.chatId));
		// Each copy is patched and stored again under its own chat id, so no stored copy of link
		// 100 still reads Open.
		foreach (SingleChat stored in chats)
		{
			stored.gameLink.teamBPlayers.Add(new PlayerGameLobby { playerId = 21 });
			stored.gameLink.linkStatus = (int)MessageDataConstants.GameLinkStatus.GameStarted;
			store.InsertSingleChat(stored);
		}

		Assert.Equal(new long[] { 101 }, linkIds(store.GetGameRequests()));
		BaseGameLink running = Assert.Single(store.GetRunningWars());
		// The running war carries the patched team B, read back from the stored link.
		Assert.Equal(21, Assert.Single(running.teamBPlayers).playerId);
	}

	[Fact]
	public void ConnectionReopensAfterCloseAndOnANewFolder()
	{
		SQLiteConnection.Instance.InsertChatGroup(group(1, ACADEMY, false, ME));
		// Closing does not end the singleton: the next call opens the database again with the data
		// still there.
		SQLiteConnection.Instance.CloseConnection();
		Assert.NotNull(SQLiteConnection.Instance.GetChatGroup(1));

		string first = Application.persistentDataPath;
		Application.persistentDataPath = newFolder();
		// A new folder reaches a different, empty database, and returning to the first finds group
		// 1 again.
		Assert.Null(SQLiteConnection.Instance.GetChatGroup(1));
		Application.persistentDataPath = first;
		Assert.NotNull(SQLiteConnection.Instance.GetChatGroup(1));
	}

	private string newFolder()
	{
		// The GUID in N format (32 hex digits, no dashes) keeps folders from colliding between
		// tests.
		string folder = Path.Combine(Path.GetTempPath(), "sqlite-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		folders.Add(folder);
		return folder;
	}

	/// <summary>
	/// Every member list holds exactly the ids passed, so group(6, ACADEMY, true, 24) has no ME;
	/// each group is named Group plus its id.
	/// </summary>
	private static ChatGroup group(long groupId, int institutionId, bool isSingleUser, params long[] memberIds)
	{
		return new ChatGroup
		{
			groupId = groupId,
			institutionId = institutionId,
			isSingleUser = isSingleUser,
			groupName = "Group " + groupId,
			membersList = memberIds.Select(player).ToList()
		};
	}

	private static PlayerChat player(long playerId)
	{
		// Names are Player plus the id, so name order equals id order for the two-digit ids used
		// here, which the profiles test relies on.
		return new PlayerChat { playerId = playerId, name = "Player " + playerId };
	}

	private static SingleChat chat(long groupId, long chatId, long ownerId, long sentTime)
	{
		return new SingleChat
		{
			groupId = groupId,
			chatId = chatId,
			chatOwner = player(ownerId),
			chatType = MessageDataConstants.CHAT_TYPE_TEXT_MESSAGE,
			message = "chat " + chatId,
			sentTime = sentTime
		};
	}

	private static SingleChat linkChat(long groupId, long chatId, long sentTime, ChatGameLink gameLink)
	{
		// Link chats are always owned by player 20, never ME.
		SingleChat singleChat = chat(groupId, chatId, 20, sentTime);
		singleChat.chatType = MessageDataConstants.CHAT_TYPE_GAME_LINK;
		singleChat.gameLink = gameLink;
		return singleChat;
	}

	/// <summary>
	/// Team A holds player 20 and team B starts empty, which the accepted-link test fills;
	/// completedTime defaults to 0 and is set only for the completed links.
	/// </summary>
	private static ChatGameLink link(long gameLinkId, MessageDataConstants.GameLinkStatus status, int institutionId, long completedTime = 0)
	{
		return new ChatGameLink
		{
			gameLinkId = gameLinkId,
			linkStatus = (int)status,
			institutionId = institutionId,
			completedTime = completedTime,
			teamAPlayers = new List<BasePlayer> { player(20) },
			teamBPlayers = new List<BasePlayer>(),
			gameTemplate = new ChatGameTemplate { gameSubVariation = (int)MessageDataConstants.GameSubVariation.Blitz }
		};
	}

	private static IEnumerable<long> ids(List<ChatGroup> groups)
	{
		// Sorted, so group tests check which groups come back, not their order; the ordering test
		// reads groupId directly instead.
		return groups.Select(g => g.groupId).OrderBy(id => id);
	}

	private static IEnumerable<long> playerIds(List<BasePlayer> players)
	{
		// Keeps the store's order, which the profile assertions check.
		return players.Select(p => p.playerId);
	}

	private static IEnumerable<long> linkIds(List<BaseGameLink> links)
	{
		return links.Select(l => l.gameLinkId);
	}
}
