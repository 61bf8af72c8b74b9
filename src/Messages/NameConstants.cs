/*
 * Declares string constants used as keys, message names and labels, plus one read-only list built
 * from two of them; the using directive is there for that List<string>. Because they are const,
 * the string values are copied into calling code at compile time, so changing one requires those
 * callers to be rebuilt.
 */
using System.Collections.Generic;

namespace Messages
{
    public class NameConstants
    {
        public const string SOCKET_SERVER = "server";
        public const string SOCKET_PORT = "port";
        public const string GAME_START_MESSAGE = "GameStart";
        public const string PUZZLE_START_MESSAGE = "PuzzleStart";
        public const string DISCUSS_PUZZLE_VIEW = "DiscussPuzzle";
        public const string CREATE_PUZZLE_VIEW = "CreatePuzzle";
        public const string MULTIPLE_LOGIN = "MultipleLogin";

        public const string CHAT_GROUP_ID = "ChatGroupID";
        public const string OPEN_CREATE_WAR = "OpenCreateWar";
        public const string OPEN_WAR_ZONE = "OpenWarZone";
        public const string PUZZLE_POPUP = "PuzzlePopup";
        public const string CURRENT_TOURNAMENT = "CurrentTournament";

        /// <summary>
        /// These lowercase values match the MessageKey names linkType, boardId and puzzleId. tID
        /// matches both MessageKey.tID and TournamentGameInfoKey.tID.
        /// </summary>
        public const string LINK_TYPE = "linkType";
        public const string BOARD_ID = "boardId";
        public const string PUZZLE_ID = "puzzleId";
        public const string TOURNAMENT_ID = "tID";

        public const string SOUND_STATE = "sound on/off";
        public const string VIBRATION_STATE = "vibration on/off";
        public const string NOTIFICATION_STATE = "notification on/off";

        public const string LOGGED_IN_USER = "loggedInUser";

        public const string CURRENT_INSTITUTION = "currentInstitution";

        public const string AVAILABLE_GAME_TYPE_VERSION = "availableGameTypeVersion";
        public const string AVAILABLE_GAME_TYPE_DATA = "availableGameTypeData";

        public const string TIME_IN_PAUSE = "timeInPause";
        public const string CURRENT_BOARD_ID = "currentBoardID";
        public const string WATCH_BOARD_ID = "watchBoardID";

        public const string REG_KEY = "RegKey";
        public const string HAS_REG_KEY_CHANGED = "HasRegKeyChanged";
        public const string SEASON_DETAILS_RECEIVED_TIME = "SeasonDetailsReceivedTime";
        public const string SEASON_ID = "SeasonID";
        public const string LEADERBOARD_RESPONSE = "LeaderboardResponse";
        public const string LEADERBOARD_RECEIVED_TIME = "LeaderboardReceivedTime";
        public const string CURRENT_SERVER = "CurrentServer";

        public const string PHOTO_CHANGE_TIME = "PhotoChangeTime";
        public const string IMAGE_CACHE_START_TIME = "ImageCacheStartTime";
        public const string PROFILE_PIC_CACHE_LIST = "ProfilePicCacheList";
        public const string GROUP_PIC_CACHE_LIST = "GroupPicCacheList";
        public const string ACADEMY_LOGO_CACHE_LIST = "AcademyLogoCacheList";
        public const string WATCHED_WISHING_VIDEO = "WatchedWishingVideo";
        /// <summary>
        /// getPackageInfo in HardcodedData sends the same text as SUBSCRIPTION_BRONZE for its
        /// package name.
        /// </summary>
        public const string SUBSCRIPTION_GOLD = "Gold";
        public const string SUBSCRIPTION_SILVER = "Silver";
        public const string SUBSCRIPTION_BRONZE = "Bronze";
        public const string SUBSCRIPTION_FREE = "Free";
        public const string LOGIN = "Login";
        public const string FORGOT_PASSWORD = "Forgot Password";
        public const string REGISTER_NOW = "Register Now";
        public const string EMAIL_ID = "Email ID";
        public const string MOBILE_NUMBER = "Mobile number";

        /// <summary>
        /// The value is "Level", not the constant's name, so match against that text.
        /// </summary>
        public const string COMPUTER = "Level";
        public const string ALL_TIME = "All Time";
        public const string CURRENT_SEASON = "Current Season";
        /// <summary>
        /// static readonly fixes the reference, not the contents: any code can still add to or
        /// remove from this shared list. It holds ALL_TIME and then CURRENT_SEASON, in that order.
        /// </summary>
        public static readonly List<string> STATISTICS_DURATION_LIST = new List<string> { NameConstants.ALL_TIME, NameConstants.CURRENT_SEASON };
    }
} // end of namespace Messages
