/*
 * Numeric IDs for every message type. Each message class passes one of these to BaseMessage in its
 * parameterless constructor, so the value lands in messageId and in the JSON that toJSON produces.
 * The IDs fall into blocks: the leading digits mark a family, such as 14 for a game in progress,
 * and the last three digits count up from 001 within it. Because the members are const, the
 * compiler copies their values into every place that uses them.
 */
namespace Messages
{
    /// <summary>
    /// A changed value reaches other compiled assemblies only after they are rebuilt, because const
    /// values are fixed when the using code compiles. Two constants sharing one value would make
    /// two message types indistinguishable by messageId; here every value is distinct and each
    /// block counts up by one with no gaps. Worked example: 1400006 splits into family 14 and item
    /// 006, which is MAKEMOVEREQUEST. The largest ID, 1600021, is far below the int limit of
    /// 2147483647, so further seven-digit families still fit.
    /// </summary>
    public class MessageIDConstants
    {
        /// <summary>
        /// Family 9 is the only six-digit block, so keep the item part at three digits when adding
        /// to it; the next ID here would be 900004.
        /// </summary>
        public const int FORGOTPASSWORDREQUEST = 900001;
        public const int FORGOTPASSWORDRESPONSE = 900002;
        public const int SUPPORTREQUEST = 900003;

        /// <summary>
        /// Family 10 holds connection-level messages: heartbeat, session validation, downtime
        /// notice and multiple-login notice.
        /// </summary>
        public const int HEARTBEAT = 1000001;
        public const int VALIDATESESSION = 1000002;
        public const int DOWNTIME = 1000003;
        public const int MULTIPLELOGIN = 1000004;

        /// <summary>
        /// Family 11 is the largest, running from 1100001 to 1100054 over login, institutions,
        /// passwords, profiles, statistics, store, player administration and seasons; the next new
        /// ID here would be 1100055.
        /// </summary>
        public const int LOGINREQUEST = 1100001;
        public const int SOCIALLOGIN = 1100002;
        public const int DEVICEDETAILS = 1100003;
        public const int LOGINRESPONSE = 1100004;

        public const int INSTITUTION = 1100005;
        public const int MYINSTITUTIONSREQUEST = 1100006;
        public const int MYINSTITUTIONSRESPONSE = 1100007;

        public const int UPDATEPASSWORDREQUEST = 1100008;
        public const int UPDATEPASSWORDRESPONSE = 1100009;

        public const int REGKEY = 1100010;

        public const int CURRENTGAMEINFO = 1100011;
        public const int ABFEATURES = 1100012;

        public const int AVAILABLEGAMETYPESREQUEST = 1100013;
        public const int AVAILABLEGAMETYPESRESPONSE = 1100014;
        public const int GAMETIME = 1100015;
        public const int GAMETYPEDATA = 1100016;

        public const int APPUPGRADE = 1100017;
        public const int USERPREFERENCES = 1100018;

        public const int MYPROFILE = 1100019;
        public const int PROFILEINFOREQUEST = 1100020;
        public const int PROFILEINFORESPONSE = 1100021;
        public const int MYSTOREPACKAGE = 1100022;
        public const int SEASONDETAILS = 1100023;
        public const int WINRATIOSTATISTICS = 1100024;

        public const int UPDATEPROFILE = 1100025;
        public const int UPDATEPROFILERESPONSE = 1100026;

        public const int GAMEFORMATSTATISTICS = 1100027;
        public const int PLAYERSTATISTICSREQUEST = 1100028;
        public const int PLAYERSTATISTICSRESPONSE = 1100029;
        public const int LOBBYPLAYER = 1100030;
        public const int LEADERBOARDREQUEST = 1100031;
        public const int LEADERBOARDRESPONSE = 1100032;
        public const int STOREITEM = 1100033;
        public const int SINGLESTOREPACKAGE = 1100034;
        public const int STOREREQUEST = 1100035;
        public const int STORERESPONSE = 1100036;
        public const int SENDAVAILABILITYTYPE = 1100037;
        public const int BASICPLAYERPROFILE = 1100038;
        public const int GETSINGLEPLAYERPROFILE = 1100039;
        public const int SINGLEPLAYERPROFILE = 1100040;
        public const int FETCHUSERDETAILSREQUEST = 1100041;
        public const int FETCHUSERRESPONSE = 1100042;
        public const int PLAYERLISTREQUEST = 1100043;
        public const int PLAYERLISTRESPONSE = 1100044;
        public const int CREATEUSERREQUEST = 1100045;
        public const int CREATEUSERRESPONSE = 1100046;
        public const int DELETEUSERREQUEST = 1100047;
        public const int DELETEUSERRESPONSE = 1100048;
        public const int ALLINSTITUTIONREQUEST = 1100049;
        public const int ALLINSTITUTIONRESPONSE = 1100050;
        public const int SOCIALREGISTRATIONCONFIRM = 1100051;
        public const int SOCIALREGISTRATIONCONFIRMRESPONSE = 1100052;
        public const int SEASONENDREQUEST = 1100053;
        public const int SEASONENDRESPONSE = 1100054;

        /// <summary>
        /// Family 12 covers chat: single and group chats, group membership and admins, and the game
        /// links and templates shown inside chats, ending at 1200019.
        /// </summary>
        public const int SINGLECHAT = 1200001;
        public const int SENDCHAT = 1200002;
        public const int CHATLIST = 1200003;
        public const int CHATGROUPLIST = 1200004;
        public const int CHATGROUP = 1200005;
        public const int REQUESTCHATS = 1200006;
        public const int REQUESTCHATGROUP = 1200007;
        public const int REQUESTGROUPCHATS = 1200008;
        public const int PLAYERCHAT = 1200009;
        public const int CHATGAMELINK = 1200010;
        public const int CHATGAMETEMPLATE = 1200011;
        public const int ADDUSERTOGROUP = 1200012;
        public const int MAKEUSERADMIN = 1200013;
        public const int REMOVEUSERADMIN = 1200014;
        public const int EXITGROUP = 1200015;
        public const int REMOVEUSERFROMGROUP = 1200016;
        public const int INITIATESINGLECHAT = 1200017;
        public const int CREATEGROUP = 1200018;
        public const int BROADCASTNEWGAMEREQUEST = 1200019;

        /// <summary>
        /// Family 13 covers puzzles, puzzle variations and puzzle discussions, from 1300001 to
        /// 1300025.
        /// </summary>
        public const int PUZZLE = 1300001;
        public const int PUZZLEVARIATION = 1300002;
        public const int PUZZLELINK = 1300003;
        public const int PUZZLELISTREQUEST = 1300004;
        public const int PUZZLELISTRESPONSE = 1300005;
        public const int COMPLETEDPUZZLELISTREQUEST = 1300006;
        public const int COMPLETEDPUZZLELISTRESPONSE = 1300007;
        public const int SOLVEPUZZLEREQUEST = 1300008;
        public const int SOLVEPUZZLERESPONSE = 1300009;
        public const int PUZZLEVARIATIONSUBMITREQUEST = 1300010;
        public const int PUZZLEVARIATIONSUBMITRESPONSE = 1300011;
        public const int POSTPUZZLE = 1300012;
        public const int POSTPUZZLERESPONSE = 1300013;
        public const int PLAYERPUZZLE = 1300014;
        public const int SUBMITTEDPUZZLEVARIATION = 1300015;
        public const int DISCUSSPUZZLEREQUEST = 1300016;
        public const int DISCUSSPUZZLERESPONSE = 1300017;
        public const int PUZZLEPARTICIPANTS = 1300018;
        public const int PUZZLECHAT = 1300019;
        public const int PUZZLECHATLIST = 1300020;
        public const int SENDPUZZLECHAT = 1300021;
        public const int SENDPUZZLECHATVARIATION = 1300022;
        public const int STARTPUZZLEDISCUSSIONREQUEST = 1300023;
        public const int ENDDISCUSSIONREQUEST = 1300024;
        public const int ENDDISCUSSIONRESPONSE = 1300025;

        /// <summary>
        /// Family 14 covers a game in progress: setup, player lists, moves, end requests and
        /// suggestions, game chat and votes, lobby, joining and watching, up to 1400024.
        /// </summary>
        public const int GAMESTART = 1400001;
        public const int BOARDSETUP = 1400002;
        public const int PLAYERLIST = 1400003;
        public const int PLAYERGAME = 1400004;
        public const int CURRENTBOARDSTATE = 1400005;
        public const int MAKEMOVEREQUEST = 1400006;
        public const int MAKEMOVERESPONSE = 1400007;
        public const int GAMEENDREQUEST = 1400008;
        public const int GAMEENDRESPONSE = 1400009;
        public const int SENDMOVESUGGESTION = 1400010;
        public const int SENDGAMEENDSUGGESTION = 1400011;
        public const int SENDGAMECHAT = 1400012;
        public const int GAMECHATLIST = 1400013;
        public const int GAMECHAT = 1400014;
        public const int CHATVOTEREQUEST = 1400015;
        public const int CHATVOTERESPONSE = 1400016;
        public const int GAMEEND = 1400017;
        public const int PLAYERJOIN = 1400018;
        public const int LOBBYREQUEST = 1400019;
        public const int LOBBYRESPONSE = 1400020;
        public const int PLAYERJOINFAILURE = 1400021;
        public const int WATCHWAR = 1400022;
        public const int UNWATCHWAR = 1400023;
        public const int TOURNAMENTGAMEINFO = 1400024;

        /// <summary>
        /// Family 15 covers game links around play: listing, creating, accepting, cancelling and
        /// withdrawing, plus completed-game info, up to 1500015.
        /// </summary>
        public const int MYWARSREQUEST = 1500001;
        public const int MYWARSRESPONSE = 1500002;
        public const int GAMELINK = 1500003;
        public const int GAMETEMPLATE = 1500004;
        public const int NEWGAMECREATIONREQUEST = 1500005;
        public const int NEWGAMECREATIONRESPONSE = 1500006;
        public const int ACCEPTGAME = 1500007;
        public const int ACCEPTGAMERESPONSE = 1500008;
        public const int PLAYERGAMELOBBY = 1500009;
        public const int CANCELNEWGAMEREQUEST = 1500010;
        public const int CANCELNEWGAMERESPONSE = 1500011;
        public const int WITHDRAWGAMEJOINREQUEST = 1500012;
        public const int WITHDRAWGAMEJOINRESPONSE = 1500013;
        public const int COMPLETEDGAMEINFOREQUEST = 1500014;
        public const int COMPLETEDGAMEINFORESPONSE = 1500015;

        /// <summary>
        /// Family 16 covers tournaments: listings, lobbies, time slots, pairings, leaderboards,
        /// prizes and results, from 1600001 to 1600021.
        /// </summary>
        public const int TOURNAMENTLISTREQUEST = 1600001;
        public const int TOURNAMENTLISTRESPONSE = 1600002;
        public const int TOURNAMENTGAMETEMPLATE = 1600003;
        public const int TOURNAMENTITEM = 1600004;
        public const int TOURNAMENTLOBBYREQUEST = 1600005;
        public const int TOURNAMENTLOBBYRESPONSE = 1600006;
        public const int TOURNAMENTPLAYER = 1600007;
        public const int TIMESLOT = 1600008;
        public const int PAIRINGLISTREQUEST = 1600009;
        public const int PAIRINGLISTRESPONSE = 1600010;
        public const int PAIRINGITEM = 1600011;
        public const int TOURNAMENTLEADERBOARDREQUEST = 1600012;
        public const int TOURNAMENTLEADERBOARDRESPONSE = 1600013;
        public const int TOURNAMENTPRIZEINFOLIST = 1600014;
        public const int PRIZECATEGORY = 1600015;
        public const int PRIZEITEM = 1600016;
        public const int AVAILABLETIMESLOTREQUEST = 1600017;
        public const int AVAILABLETIMESLOTRESPONSE = 1600018;
        public const int TIMESLOTCHANGEREQUEST = 1600019;
        public const int TIMESLOTCHANGERESPONSE = 1600020;
        /// <summary>
        /// Last ID of family 16; the next tournament ID would be 1600022.
        /// </summary>
        public const int TOURNAMENTRESULTRESPONSE = 1600021;
    }
}
