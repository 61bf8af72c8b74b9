using System;
using System.Collections.Generic;
using System.IO;
using CommonLib;
using Messages;
using Microsoft.Data.Sqlite;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Local SQLite cache of the chat groups, the chats and the game links they carry, in a file under
/// Application.persistentDataPath. Each row keeps the message JSON beside the columns it is
/// searched by, and is read back by deserializing that JSON.
/// </summary>
/// <remarks>
/// Times are the messages' own: a chat's sentTime and a link's completedTime, in ms. Institution
/// filters take -1 for every institution, 0 for the global one and a positive id for that
/// academy. One-to-one groups (isSingleUser) are the player's friends.
/// </remarks>
public class SQLiteConnection
{
	/// <summary>
	/// The table name BaseController passes to HasPrimaryKey.
	/// </summary>
	public const string TBL_CHATGROUPS = SQLiteConstants.CHAT_GROUPS_TABLE;

	private const string DATABASE_FILE = "LocalChats.db";
	private const int NO_LIMIT = -1;
	private const int ALL_INSTITUTIONS = -1;

	private static SQLiteConnection instance;

	private readonly string databasePath;
	private SqliteConnection connection;

	/// <summary>
	/// Opens the database on first use, again after CloseConnection, and again when
	/// Application.persistentDataPath points elsewhere than the open file.
	/// </summary>
	public static SQLiteConnection Instance
	{
		get
		{
			string path = Path.Combine(Application.persistentDataPath ?? string.Empty, DATABASE_FILE);
			if (instance == null || instance.databasePath != path)
			{
				if (instance != null)
				{
					instance.CloseConnection();
				}
				instance = new SQLiteConnection(path);
			}
			return instance;
		}
	}

	private SQLiteConnection(string databasePath)
	{
		this.databasePath = databasePath;
		string folder = Path.GetDirectoryName(databasePath);
		if (!string.IsNullOrEmpty(folder))
		{
			Directory.CreateDirectory(folder);
		}
		// Without pooling, closing the connection releases the file.
		SqliteConnectionStringBuilder builder = new SqliteConnectionStringBuilder();
		builder.DataSource = databasePath;
		builder.Pooling = false;
		connection = new SqliteConnection(builder.ToString());
		connection.Open();
		createTables();
	}

	/// <summary>
	/// Closes the file; the next use of Instance opens it again.
	/// </summary>
	public void CloseConnection()
	{
		if (connection != null)
		{
			connection.Close();
			connection.Dispose();
			connection = null;
		}
		if (instance == this)
		{
			instance = null;
		}
	}

	/// <summary>
	/// True when the table, TBL_CHATGROUPS, has a group with that id.
	/// </summary>
	public bool HasPrimaryKey(long key, string table)
	{
		using (SqliteCommand command = newCommand($"SELECT 1 FROM {table} WHERE {SQLiteConstants.GROUP_ID} = @key"))
		{
			command.Parameters.AddWithValue("@key", key);
			return command.ExecuteScalar() != null;
		}
	}

	/// <summary>
	/// Adds the group or replaces the stored one. The group's update time is the time of its latest
	/// stored chat, so a replaced group keeps its place in the lists.
	/// </summary>
	public void InsertChatGroup(ChatGroup chatGroup)
	{
		if (chatGroup == null)
		{
			return;
		}
		string sql = $@"INSERT INTO {SQLiteConstants.CHAT_GROUPS_TABLE}
			({SQLiteConstants.GROUP_ID}, {SQLiteConstants.INSTITUTION_ID}, {SQLiteConstants.UPDATE_TIME}, {SQLiteConstants.MESSAGE})
			VALUES (@groupId, @institutionId,
				COALESCE((SELECT MAX({SQLiteConstants.UPDATE_TIME}) FROM {SQLiteConstants.SINGLE_CHATS_TABLE} WHERE {SQLiteConstants.GROUP_ID} = @groupId), 0),
				@message)
			ON CONFLICT({SQLiteConstants.GROUP_ID}) DO UPDATE SET
				{SQLiteConstants.INSTITUTION_ID} = excluded.{SQLiteConstants.INSTITUTION_ID},
				{SQLiteConstants.MESSAGE} = excluded.{SQLiteConstants.MESSAGE}";
		using (SqliteCommand command = newCommand(sql))
		{
			command.Parameters.AddWithValue("@groupId", chatGroup.groupId);
			command.Parameters.AddWithValue("@institutionId", chatGroup.institutionId);
			command.Parameters.AddWithValue("@message", chatGroup.toJSON());
			command.ExecuteNonQuery();
		}
	}

	public void InsertSingleChat(SingleChat singleChat)
	{
		InsertSingleChatList(new List<SingleChat> { singleChat });
	}

	/// <summary>
	/// Stores the chats in one transaction. A chat already stored (same group and chat id) is
	/// replaced but stays read if it was read. A game link stored with status Completed is also
	/// written to CompletedGames.
	/// </summary>
	public void InsertSingleChatList(List<SingleChat> singleChats)
	{
		if (singleChats == null)
		{
			return;
		}
		using (SqliteTransaction transaction = connection.BeginTransaction())
		{
			for (int i = 0, count = singleChats.Count; i < count; i++)
			{
				if (singleChats[i] != null)
				{
					insertSingleChat(singleChats[i], transaction);
				}
			}
			transaction.Commit();
		}
	}

	/// <summary>
	/// 0 when the group is not stored or is global.
	/// </summary>
	public int GetInstitutionId(long groupId)
	{
		using (SqliteCommand command = newCommand($"SELECT {SQLiteConstants.INSTITUTION_ID} FROM {SQLiteConstants.CHAT_GROUPS_TABLE} WHERE {SQLiteConstants.GROUP_ID} = @groupId"))
		{
			command.Parameters.AddWithValue("@groupId", groupId);
			object value = command.ExecuteScalar();
			return value == null ? 0 : Convert.ToInt32(value);
		}
	}

	/// <summary>
	/// Null when the group is not stored.
	/// </summary>
	public ChatGroup GetChatGroup(long groupId)
	{
		using (SqliteCommand command = newCommand($"SELECT {SQLiteConstants.MESSAGE} FROM {SQLiteConstants.CHAT_GROUPS_TABLE} WHERE {SQLiteConstants.GROUP_ID} = @groupId"))
		{
			command.Parameters.AddWithValue("@groupId", groupId);
			object json = command.ExecuteScalar();
			return json == null ? null : JsonConvert.DeserializeObject<ChatGroup>((string)json);
		}
	}

	/// <summary>
	/// The current institution's default group; null outside an academy or when it is not stored.
	/// </summary>
	public ChatGroup GetDefaultChatGroup()
	{
		Institution institution = GlobalData.Instance.CurrentInstitution;
		return institution == null ? null : GetChatGroup(institution.defaultGroupId);
	}

	/// <summary>
	/// The one-to-one group whose members include that player, the most recently active if there
	/// are several; null if there is none.
	/// </summary>
	public ChatGroup GetSingleUserChatGroup(long playerId)
	{
		List<ChatGroup> friends = GetChatGroupList(true);
		for (int i = 0, count = friends.Count; i < count; i++)
		{
			if (hasMember(friends[i], playerId))
			{
				return friends[i];
			}
		}
		return null;
	}

	/// <summary>
	/// The player's groups (isSingleUser false) or friends (isSingleUser true) of that institution,
	/// most recently active first, at most limit of them (-1 for no limit). Groups the local
	/// player is not a member of (another academy's group stored to show its name) are left out.
	/// </summary>
	public List<ChatGroup> GetChatGroupList(bool isSingleUser, int institutionId, int limit)
	{
		return getChatGroupList(isSingleUser, !isSingleUser, institutionId, limit);
	}

	/// <summary>
	/// Every friend (isSingleUser true) or every group (false), of all institutions.
	/// </summary>
	public List<ChatGroup> GetChatGroupList(bool isSingleUser)
	{
		return GetChatGroupList(isSingleUser, ALL_INSTITUTIONS, NO_LIMIT);
	}

	/// <summary>
	/// Groups and friends together, with the filter, order and limit of the form above.
	/// </summary>
	public List<ChatGroup> GetChatGroupList(int institutionId, int limit)
	{
		return getChatGroupList(true, true, institutionId, limit);
	}

	/// <summary>
	/// The members of the groups GetChatGroupList(institutionId, -1) returns, without the local
	/// player and each once, ordered by name. Friends are the members of one-to-one groups,
	/// students the members of the other groups; each flag takes in its kind.
	/// </summary>
	public List<BasePlayer> GetUserProfilesList(int institutionId, bool shouldIncludeFriends, bool shouldIncludeStudents)
	{
		List<BasePlayer> players = new List<BasePlayer>();
		HashSet<long> playerIds = new HashSet<long>();
		playerIds.Add(PlayerInfo.Instance.playerId);
		List<ChatGroup> groups = getChatGroupList(shouldIncludeFriends, shouldIncludeStudents, institutionId, NO_LIMIT);
		for (int i = 0, count = groups.Count; i < count; i++)
		{
			List<PlayerChat> members = groups[i].membersList ?? new List<PlayerChat>();
			for (int j = 0, memberCount = members.Count; j < memberCount; j++)
			{
				if (members[j] != null && playerIds.Add(members[j].playerId))
				{
					players.Add(members[j]);
				}
			}
		}
		players.Sort((a, b) =>
		{
			int byName = string.Compare(a.name, b.name, StringComparison.OrdinalIgnoreCase);
			return byName != 0 ? byName : a.playerId.CompareTo(b.playerId);
		});
		return players;
	}

	/// <summary>
	/// A page of the group's history in time order: offset 0 ends at the newest chat, so
	/// (groupId, 0, 100) is the latest hundred chats, oldest first.
	/// </summary>
	public List<SingleChat> GetSingleChatList(long groupId, int offset, int count)
	{
		string sql = $@"SELECT {SQLiteConstants.MESSAGE} FROM {SQLiteConstants.SINGLE_CHATS_TABLE}
			WHERE {SQLiteConstants.GROUP_ID} = @groupId
			ORDER BY {SQLiteConstants.UPDATE_TIME} DESC, {SQLiteConstants.ID} DESC
			LIMIT @count OFFSET @offset";
		using (SqliteCommand command = newCommand(sql))
		{
			command.Parameters.AddWithValue("@groupId", groupId);
			command.Parameters.AddWithValue("@count", count);
			command.Parameters.AddWithValue("@offset", offset);
			List<SingleChat> chats = readMessages<SingleChat>(command);
			chats.Reverse();
			return chats;
		}
	}

	/// <summary>
	/// The latest chat of each group, newest first: ChatGroupListWindow lays its rows out in this
	/// order.
	/// </summary>
	public List<SingleChat> GetLatestSingleChatList()
	{
		string sql = $@"SELECT {SQLiteConstants.MESSAGE} FROM
			(SELECT {SQLiteConstants.MESSAGE}, {SQLiteConstants.UPDATE_TIME}, {SQLiteConstants.ID},
				ROW_NUMBER() OVER (PARTITION BY {SQLiteConstants.GROUP_ID} ORDER BY {SQLiteConstants.UPDATE_TIME} DESC, {SQLiteConstants.ID} DESC) AS position
				FROM {SQLiteConstants.SINGLE_CHATS_TABLE})
			WHERE position = 1
			ORDER BY {SQLiteConstants.UPDATE_TIME} DESC, {SQLiteConstants.ID} DESC";
		using (SqliteCommand command = newCommand(sql))
		{
			return readMessages<SingleChat>(command);
		}
	}

	/// <summary>
	/// Unread chats of the group, or of every group when groupId is 0. Chats the local player sent
	/// are stored as read; chats stored under another account on this device are not counted.
	/// </summary>
	public int GetUnreadChatCount(long groupId)
	{
		string sql = $@"SELECT COUNT(*) FROM {SQLiteConstants.SINGLE_CHATS_TABLE}
			WHERE {SQLiteConstants.HAS_READ} = 0 AND {SQLiteConstants.RECEPIENT_ID} = @playerId
			AND (@groupId = 0 OR {SQLiteConstants.GROUP_ID} = @groupId)";
		using (SqliteCommand command = newCommand(sql))
		{
			command.Parameters.AddWithValue("@playerId", PlayerInfo.Instance.playerId);
			command.Parameters.AddWithValue("@groupId", groupId);
			return Convert.ToInt32(command.ExecuteScalar());
		}
	}

	public void MarkSingleChatAsRead(long groupId)
	{
		using (SqliteCommand command = newCommand($"UPDATE {SQLiteConstants.SINGLE_CHATS_TABLE} SET {SQLiteConstants.HAS_READ} = 1 WHERE {SQLiteConstants.GROUP_ID} = @groupId"))
		{
			command.Parameters.AddWithValue("@groupId", groupId);
			command.ExecuteNonQuery();
		}
	}

	/// <summary>
	/// Every stored game-link chat carrying that link, in any group, oldest first.
	/// </summary>
	public List<SingleChat> GetGameLinkSingleChat(long gameLinkId)
	{
		string sql = $@"SELECT {SQLiteConstants.MESSAGE} FROM {SQLiteConstants.SINGLE_CHATS_TABLE}
			WHERE {SQLiteConstants.CHAT_TYPE} = @chatType AND json_extract({SQLiteConstants.MESSAGE}, '$.gameLink.gameLinkId') = @gameLinkId
			ORDER BY {SQLiteConstants.UPDATE_TIME}, {SQLiteConstants.ID}";
		using (SqliteCommand command = newCommand(sql))
		{
			command.Parameters.AddWithValue("@chatType", MessageDataConstants.CHAT_TYPE_GAME_LINK);
			command.Parameters.AddWithValue("@gameLinkId", gameLinkId);
			return readMessages<SingleChat>(command);
		}
	}

	/// <summary>
	/// Open war requests: the latest state of each game link still waiting for players (status
	/// below GameStarted), whoever made it. Like every War Zone list it holds the current academy's
	/// and the global links only, and runs oldest first, since WarsScrollPanel puts each link it
	/// adds on top and LobbyController and Scene0Controller look for the newest from the end.
	/// </summary>
	public List<BaseGameLink> GetGameRequests()
	{
		return getLatestGameLinks(int.MinValue, (int)MessageDataConstants.GameLinkStatus.GameStarted - 1);
	}

	/// <summary>
	/// The number of links GetGameRequests returns (the War Zone badge).
	/// </summary>
	public int GetGameRequestCount()
	{
		return GetGameRequests().Count;
	}

	/// <summary>
	/// The latest state of each running link (GameStarted or RegClosed), in the order and with the
	/// institution filter of GetGameRequests; the watch tab keeps those without the local player.
	/// </summary>
	public List<BaseGameLink> GetRunningWars()
	{
		return getLatestGameLinks((int)MessageDataConstants.GameLinkStatus.GameStarted, (int)MessageDataConstants.GameLinkStatus.RegClosed);
	}

	/// <summary>
	/// The CompletedGames table, by completion time with the newest last, so that it ends on top
	/// of the War Zone history tab; institution filter as GetGameRequests.
	/// </summary>
	public List<BaseGameLink> GetCompletedGames()
	{
		string sql = $@"SELECT {SQLiteConstants.MESSAGE} FROM {SQLiteConstants.COMPLETED_GAMES_TABLE}
			ORDER BY {SQLiteConstants.COMPLETED_TIME}, {SQLiteConstants.ID}";
		using (SqliteCommand command = newCommand(sql))
		{
			List<ChatGameLink> links = readMessages<ChatGameLink>(command);
			List<BaseGameLink> games = new List<BaseGameLink>();
			for (int i = 0, count = links.Count; i < count; i++)
			{
				if (isShownInWarZone(links[i]))
				{
					games.Add(links[i]);
				}
			}
			return games;
		}
	}

	private void createTables()
	{
		string sql = $@"
			CREATE TABLE IF NOT EXISTS {SQLiteConstants.CHAT_GROUPS_TABLE} (
				{SQLiteConstants.GROUP_ID} INTEGER PRIMARY KEY,
				{SQLiteConstants.INSTITUTION_ID} INTEGER NOT NULL,
				{SQLiteConstants.UPDATE_TIME} INTEGER NOT NULL,
				{SQLiteConstants.MESSAGE} TEXT NOT NULL);
			CREATE INDEX IF NOT EXISTS {SQLiteConstants.CHAT_GROUPS_TABLE}_{SQLiteConstants.INSTITUTION_ID}
				ON {SQLiteConstants.CHAT_GROUPS_TABLE} ({SQLiteConstants.INSTITUTION_ID}, {SQLiteConstants.UPDATE_TIME});
			CREATE TABLE IF NOT EXISTS {SQLiteConstants.SINGLE_CHATS_TABLE} (
				{SQLiteConstants.GROUP_ID_CHAT_ID} TEXT PRIMARY KEY,
				{SQLiteConstants.ID} INTEGER NOT NULL,
				{SQLiteConstants.GROUP_ID} INTEGER NOT NULL,
				{SQLiteConstants.CHAT_TYPE} INTEGER NOT NULL,
				{SQLiteConstants.HAS_READ} INTEGER NOT NULL,
				{SQLiteConstants.RECEPIENT_ID} INTEGER NOT NULL,
				{SQLiteConstants.UPDATE_TIME} INTEGER NOT NULL,
				{SQLiteConstants.MESSAGE} TEXT NOT NULL);
			CREATE INDEX IF NOT EXISTS {SQLiteConstants.SINGLE_CHATS_TABLE}_{SQLiteConstants.GROUP_ID}
				ON {SQLiteConstants.SINGLE_CHATS_TABLE} ({SQLiteConstants.GROUP_ID}, {SQLiteConstants.UPDATE_TIME});
			CREATE INDEX IF NOT EXISTS {SQLiteConstants.SINGLE_CHATS_TABLE}_{SQLiteConstants.CHAT_TYPE}
				ON {SQLiteConstants.SINGLE_CHATS_TABLE} ({SQLiteConstants.CHAT_TYPE});
			CREATE TABLE IF NOT EXISTS {SQLiteConstants.COMPLETED_GAMES_TABLE} (
				{SQLiteConstants.ID} INTEGER PRIMARY KEY,
				{SQLiteConstants.COMPLETED_TIME} INTEGER NOT NULL,
				{SQLiteConstants.MESSAGE} TEXT NOT NULL);";
		using (SqliteCommand command = newCommand(sql))
		{
			command.ExecuteNonQuery();
		}
	}

	/// <summary>
	/// The chat is keyed by group and chat id together, and RecepientId is the account that
	/// received it. Storing a chat moves its group's update time forward.
	/// </summary>
	private void insertSingleChat(SingleChat singleChat, SqliteTransaction transaction)
	{
		long localPlayerId = PlayerInfo.Instance.playerId;
		bool sentByMe = singleChat.chatOwner != null && singleChat.chatOwner.playerId == localPlayerId;
		string sql = $@"INSERT INTO {SQLiteConstants.SINGLE_CHATS_TABLE}
			({SQLiteConstants.GROUP_ID_CHAT_ID}, {SQLiteConstants.ID}, {SQLiteConstants.GROUP_ID}, {SQLiteConstants.CHAT_TYPE},
			 {SQLiteConstants.HAS_READ}, {SQLiteConstants.RECEPIENT_ID}, {SQLiteConstants.UPDATE_TIME}, {SQLiteConstants.MESSAGE})
			VALUES (@key, @chatId, @groupId, @chatType, @hasRead, @recepientId, @sentTime, @message)
			ON CONFLICT({SQLiteConstants.GROUP_ID_CHAT_ID}) DO UPDATE SET
				{SQLiteConstants.CHAT_TYPE} = excluded.{SQLiteConstants.CHAT_TYPE},
				{SQLiteConstants.HAS_READ} = MAX({SQLiteConstants.HAS_READ}, excluded.{SQLiteConstants.HAS_READ}),
				{SQLiteConstants.RECEPIENT_ID} = excluded.{SQLiteConstants.RECEPIENT_ID},
				{SQLiteConstants.UPDATE_TIME} = excluded.{SQLiteConstants.UPDATE_TIME},
				{SQLiteConstants.MESSAGE} = excluded.{SQLiteConstants.MESSAGE};
			UPDATE {SQLiteConstants.CHAT_GROUPS_TABLE} SET {SQLiteConstants.UPDATE_TIME} = @sentTime
				WHERE {SQLiteConstants.GROUP_ID} = @groupId AND {SQLiteConstants.UPDATE_TIME} < @sentTime;";
		using (SqliteCommand command = newCommand(sql, transaction))
		{
			command.Parameters.AddWithValue("@key", singleChat.groupId + "_" + singleChat.chatId);
			command.Parameters.AddWithValue("@chatId", singleChat.chatId);
			command.Parameters.AddWithValue("@groupId", singleChat.groupId);
			command.Parameters.AddWithValue("@chatType", singleChat.chatType);
			command.Parameters.AddWithValue("@hasRead", sentByMe ? 1 : 0);
			command.Parameters.AddWithValue("@recepientId", localPlayerId);
			command.Parameters.AddWithValue("@sentTime", singleChat.sentTime);
			command.Parameters.AddWithValue("@message", singleChat.toJSON());
			command.ExecuteNonQuery();
		}

		ChatGameLink gameLink = singleChat.gameLink;
		if (singleChat.chatType == MessageDataConstants.CHAT_TYPE_GAME_LINK && gameLink != null
			&& gameLink.linkStatus == (int)MessageDataConstants.GameLinkStatus.Completed)
		{
			string completedSql = $@"INSERT OR REPLACE INTO {SQLiteConstants.COMPLETED_GAMES_TABLE}
				({SQLiteConstants.ID}, {SQLiteConstants.COMPLETED_TIME}, {SQLiteConstants.MESSAGE})
				VALUES (@gameLinkId, @completedTime, @message)";
			using (SqliteCommand command = newCommand(completedSql, transaction))
			{
				command.Parameters.AddWithValue("@gameLinkId", gameLink.gameLinkId);
				command.Parameters.AddWithValue("@completedTime", gameLink.completedTime > 0 ? gameLink.completedTime : singleChat.sentTime);
				command.Parameters.AddWithValue("@message", gameLink.toJSON());
				command.ExecuteNonQuery();
			}
		}
	}

	/// <summary>
	/// Friends are one-to-one groups, listed whatever their members list says (test data lists only
	/// the other player); other groups only when the local player is a member.
	/// </summary>
	private List<ChatGroup> getChatGroupList(bool includeFriends, bool includeGroups, int institutionId, int limit)
	{
		string sql = $@"SELECT {SQLiteConstants.MESSAGE} FROM {SQLiteConstants.CHAT_GROUPS_TABLE}
			WHERE @institutionId = {ALL_INSTITUTIONS} OR {SQLiteConstants.INSTITUTION_ID} = @institutionId
			ORDER BY {SQLiteConstants.UPDATE_TIME} DESC, {SQLiteConstants.GROUP_ID} DESC";
		List<ChatGroup> groups = new List<ChatGroup>();
		using (SqliteCommand command = newCommand(sql))
		{
			command.Parameters.AddWithValue("@institutionId", institutionId);
			List<ChatGroup> stored = readMessages<ChatGroup>(command);
			for (int i = 0, count = stored.Count; i < count && (limit < 0 || groups.Count < limit); i++)
			{
				ChatGroup group = stored[i];
				bool wanted = group.isSingleUser ? includeFriends : includeGroups && hasMember(group, PlayerInfo.Instance.playerId);
				if (wanted)
				{
					groups.Add(group);
				}
			}
		}
		return groups;
	}

	/// <summary>
	/// The latest stored state of each game link whose status lies in [minStatus, maxStatus],
	/// oldest first. A link's latest state is the one in its newest chat.
	/// </summary>
	private List<BaseGameLink> getLatestGameLinks(int minStatus, int maxStatus)
	{
		string sql = $@"SELECT {SQLiteConstants.MESSAGE} FROM {SQLiteConstants.SINGLE_CHATS_TABLE}
			WHERE {SQLiteConstants.CHAT_TYPE} = @chatType
			ORDER BY {SQLiteConstants.UPDATE_TIME}, {SQLiteConstants.ID}";
		List<SingleChat> chats;
		using (SqliteCommand command = newCommand(sql))
		{
			command.Parameters.AddWithValue("@chatType", MessageDataConstants.CHAT_TYPE_GAME_LINK);
			chats = readMessages<SingleChat>(command);
		}

		// Walking from the newest chat, the first state met for a link is its latest.
		List<BaseGameLink> links = new List<BaseGameLink>();
		HashSet<long> seen = new HashSet<long>();
		for (int i = chats.Count - 1; i >= 0; i--)
		{
			BaseGameLink link = chats[i].gameLink;
			if (link != null && seen.Add(link.gameLinkId)
				&& link.linkStatus >= minStatus && link.linkStatus <= maxStatus && isShownInWarZone(link))
			{
				links.Add(link);
			}
		}
		links.Reverse();
		return links;
	}

	/// <summary>
	/// WarsScrollPanel shows only global links and those of the current academy.
	/// </summary>
	private static bool isShownInWarZone(BaseGameLink link)
	{
		return link.institutionId == ValueConstants.GLOBAL_INSTITUTION_ID || link.institutionId == GlobalData.Instance.CurrentInstitutionID;
	}

	private static bool hasMember(ChatGroup group, long playerId)
	{
		if (group.membersList == null)
		{
			return false;
		}
		for (int i = 0, count = group.membersList.Count; i < count; i++)
		{
			if (group.membersList[i] != null && group.membersList[i].playerId == playerId)
			{
				return true;
			}
		}
		return false;
	}

	private SqliteCommand newCommand(string sql, SqliteTransaction transaction = null)
	{
		SqliteCommand command = connection.CreateCommand();
		command.CommandText = sql;
		command.Transaction = transaction;
		return command;
	}

	/// <summary>
	/// Deserializes the first column of every row.
	/// </summary>
	private static List<T> readMessages<T>(SqliteCommand command)
	{
		List<T> messages = new List<T>();
		using (SqliteDataReader reader = command.ExecuteReader())
		{
			while (reader.Read())
			{
				messages.Add(JsonConvert.DeserializeObject<T>(reader.GetString(0)));
			}
		}
		return messages;
	}
}
