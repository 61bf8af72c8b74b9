/*
 * String constants that name SQLite tables and fields: three table names, for completed games,
 * chat groups and single chats, plus the field names used alongside them, so each name is spelled
 * in one place.
 */
using UnityEngine;

public class SQLiteConstants
{
	public const string ID = "id";
	public const string MESSAGE = "message";
	public const string COMPLETED_GAMES_TABLE = "CompletedGames";
	public const string COMPLETED_TIME = "completedTime";
	public const string CHAT_GROUPS_TABLE = "ChatGroups";
	public const string SINGLE_CHATS_TABLE = "SingleChats";
	public const string GROUP_ID = "GroupID";
	public const string UPDATE_TIME = "UpdateTime";
	public const string CHAT_TYPE = "ChatType";
	public const string HAS_READ = "HasRead";
	public const string RECEPIENT_ID = "RecepientId";
	public const string INSTITUTION_ID = "InstitutionId";
	public const string GROUP_ID_CHAT_ID = "GroupIDChatID";
}
