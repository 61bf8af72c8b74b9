/*
 * Holds shared numeric and text constants: time units in seconds and milliseconds, password and
 * rating defaults, game variant names, month abbreviations, menu orders, canned chat lines and
 * resource folder prefixes. Several values are built from others, so the time units and profile
 * picture paths change together when a base constant changes. The lists are static readonly fields
 * created once with the class and shared by every user. The class is internal, so only its own
 * assembly can reach it.
 */
using System.Collections.Generic;

using Messages;

internal class ValueConstants {
    /// <summary>
    /// ONE_MIN, ONE_HOUR and ONE_DAY count seconds (60, 3,600 and 86,400). The _MILLI forms
    /// multiply by ONE_SEC_MILLI, giving 60,000, 3,600,000 and 86,400,000, all well within long.
    /// </summary>
    public const long ONE_SEC_MILLI = 1000;
    public const long ONE_MIN = 60;
    public const long ONE_HOUR = 60 * ONE_MIN;
    public const long ONE_DAY = 24 * ONE_HOUR;
    public const long ONE_MIN_MILLI = ONE_MIN * ONE_SEC_MILLI;
    public const long ONE_HOUR_MILLI = ONE_HOUR * ONE_SEC_MILLI;
    public const long ONE_DAY_MILLI = ONE_DAY * ONE_SEC_MILLI;

    /// <summary>
    /// Matches the 0 that GlobalData.CurrentInstitutionID returns when no institution is set.
    /// </summary>
    public const int GLOBAL_INSTITUTION_ID = 0;

    /// <summary>
    /// Open and Close have opposite signs, and None is zero.
    /// </summary>
    public enum AnimationDirection {
        None = 0,
        Open = 1,
        Close = -1
    }

    public const string WHITE_TEXT = "White";
    public const string BLACK_TEXT = "Black";
    /// <summary>
    /// UserMessageConstants.MINIMUM_PASSWORD_LENGTH_ERROR builds its text from this value, so
    /// changing it changes that message too.
    /// </summary>
    public const int MINIMUM_PASSWORD_LENGTH = 6;
    public const string THREE_DOTS = "...";
    /// <summary>
    /// Space-separated. The same list also appears as literal text inside
    /// UserMessageConstants.PASSWORD_RULES.
    /// </summary>
    public const string PASSWORD_SPECIAL_CHARACTERS = " @ $ ! % * ? & # - + . < > [ ] { } ( ) ~ ^_ = ; : ,";
    public const string UNLIMITED = "Unlimited";
    public const string YOU_TEXT = "You";
    public const int DEFAULT_RATING_RANGE = 200;
    public const string STANDARD_GAME = "Standard";
    public const string CHESS_960 = "Chess 960";
    /// <summary>
    /// Built from STANDARD_GAME and CHESS_960, so renaming either constant updates this list.
    /// readonly fixes only the reference, so any code in the assembly can still add or remove
    /// entries, and every user would see the change.
    /// </summary>
    public static readonly List<string> GAME_VARIATIONS_LIST = new List<string> { STANDARD_GAME, CHESS_960 };

    public const string EXIT_APP = "Exit Chess Era";
    public const string GAME_TO_LOBBY = "Back to Lobby";

    /// <summary>
    /// Index 0 is Jan and index 11 is Dec, so a month numbered from 1 must have 1 subtracted before
    /// indexing.
    /// </summary>
    public static readonly List<string> MONTH_LIST = new List<string> { "Jan", "Feb", "Mar", "Apr", "May", "Jun",
                                                                        "Jul", "Aug", "Sep", "Oct", "Nov", "Dec"};

    /// <summary>
    /// Eight entries. GAME_MENU_LIST repeats the last three, Settings, Support and Logout, in the
    /// same order.
    /// </summary>
    public static readonly List<MessageDataConstants.MenuList> LOBBY_MENU_LIST = new List<MessageDataConstants.MenuList> {
                                                                            MessageDataConstants.MenuList.Profile,
                                                                            MessageDataConstants.MenuList.MyWars,
                                                                            MessageDataConstants.MenuList.Leaderboard,
                                                                            MessageDataConstants.MenuList.Academies,
                                                                            MessageDataConstants.MenuList.Members,
                                                                            MessageDataConstants.MenuList.Settings,
                                                                            MessageDataConstants.MenuList.Support,
                                                                            MessageDataConstants.MenuList.Logout,
                                                                        };

    public static readonly List<MessageDataConstants.MenuList> GAME_MENU_LIST = new List<MessageDataConstants.MenuList> {
                                                                            MessageDataConstants.MenuList.Settings,
                                                                            MessageDataConstants.MenuList.Support,
                                                                            MessageDataConstants.MenuList.Logout,
                                                                        };

    public const string SUPPORT_EMAIL = "support@boardgames.example";

    /// <summary>
    /// Entries containing &lt;0&gt; use the same substitution token as
    /// UserMessageConstants.REPLACE_0.
    /// </summary>
    public static readonly List<string> PREDEFINED_CHAT_LIST = new List<string> {"I Love Chess Era",
                                                                                 "Blunder!!",
                                                                                 "<0> will crush you",
                                                                                 "<0> made a mistake",
                                                                                 "You made a mistake",
                                                                                 "Oops!! Gone Game.",
                                                                                 "Well played!",
                                                                                 "Better luck next time!"};
    public const string ACADEMY_LOGO_PATH = "AcademyLogo/";
    /// <summary>
    /// This is private and used only to build the two profile picture paths, so
    /// UPLOADED_PROFILE_PICS_PATH is "ProfilePics/Uploaded/". ACADEMY_LOGO_PATH, GROUP_IMAGES_PATH
    /// and AVATAR_IMAGES_PATH also end with '/', so a file name can be appended to them directly.
    /// </summary>
    private const string PROFILE_PICS_PATH = "ProfilePics/";
    public const string UPLOADED_PROFILE_PICS_PATH = PROFILE_PICS_PATH + "Uploaded/";
    public const string VALIDATED_PROFILE_PICS_PATH = PROFILE_PICS_PATH + "Validated/";
    public const string GROUP_IMAGES_PATH = "GroupImages/";
    public const string AVATAR_IMAGES_PATH = "Avatars/";
    public const string FB_IMAGES_PATH = "";

    public const int MAX_COMPUTER_LEVEL = 10;
}
