/*
 * Collects the numeric codes used when building and reading messages: request and response types,
 * game types, variations and sub-variations, socket, chat, tournament and proposal message types,
 * error codes, statuses and a few integer constants. Everything is nested in one class, so code
 * refers to it as MessageDataConstants.X, and HardcodedData casts these values to int when it
 * fills messages. Several enums give two names the same value, so compare numbers or enum values
 * rather than names. Some enums use character literals, whose values are the character codes, and
 * a few number their members implicitly by position.
 */
namespace Messages
{
    public class MessageDataConstants
    {
        /// <summary>
        /// Requests and their responses mostly sit on consecutive numbers, such as Login 1 and
        /// LoginResponse 2. Values are explicit and have gaps, so a new member needs its own unused
        /// number.
        /// </summary>
        public enum RequestResponseType
        {
            Login = 1,
            LoginResponse = 2,
            RegisterNow = 3,
            RegisterNowResponse = 4,
            Scene0PanelInfo = 5,
            Scene0PanelInfoResponse = 6,
            PuzzleList = 7,
            PuzzleListResponse = 8,
            FetchPuzzle = 9,
            FetchPuzzleResponse = 10,
            AvailableGameTypes = 11,
            ChatList = 12,
            JoinGame = 13,
            JoinAbortGame = 14,
            SendCoachFideLicenseRequest = 15,
            SendCoachFideLicenseResponse = 16,
            LoginNow = 17,
            LoginNowResponse = 18,
            RejoinGame = 19,
            AvailableRematch = 20,
            AvailableRematchResponse = 21,
            TournamentInterest = 22,
            TournamentInterestResponse = 23,
            /// <summary>
            /// The codes jump from 23 to 25, leaving 24 unused.
            /// </summary>
            ACADEMY_ID = 25,
            CookieLogin = 26,
            CustomerJourney = 27,
            /// <summary>
            /// Numbering picks up again at 101, and later at 202, for further groups of messages.
            /// </summary>
            Scene1Details = 101,
            Scene1DetailsResponse = 102,
            Settings = 105,
            BackToHome = 202,
            GameComplete = 203,
            GamePaidResponse = 204,
            BraintreeClientToken = 205,
            BraintreeClientTokenResponse = 206,
            BraintreeTransactionDetail = 207,
            BraintreeTransactionResponse = 208,
            SessionTimeOut = 209,
            ViewPreviousGame = 210,
            ViewPreviousGameResponse = 211,
            ViewLastGame = 212,
            ReplayGameCommand = 213,
            ReplayGameCommandResponse = 214,
            ViewLastGameResponse = 215,
            ViewNextGame = 216,
            ViewCurrentGame = 217,
            ViewCurrentGameResponse = 218,
            CoachTeam = 219,
            CoachTeamResponse = 220,
            SendCaptchaSiteKeyRequest = 221,
            SendCaptchaSiteKeyResponse = 222,
            WatchMyGame = 223,
            MyCurrentGamesList = 224,
            MyCurrentGamesListResponse = 225,
            TournamentResult = 226,
            TournamentResultResponse = 227,
            ExitEditor = 228,
            TournamentScoresheet = 229,
            TournamentScoresheetResponse = 230,
            CNChallenge = 231,
            CNChallengeResponse = 232,
            CNChallengeAILEnd = 233,
            CNMove = 234,
            CNMoveAnalysis = 235,
            CNMoveAnalysisResponse = 236,
            USBMove = 237,
            USBMoveAnalysis = 238,
            USBMoveAnalysisResponse = 239,
            CNResignGame = 240,
            CNResignGameResponse = 241,
            CloseGameLost = 242,
            CNEnergy = 243,
            CNEnergyResponse = 244,
            CNBoardSetup = 245,
            CNBonusRequest = 246,
            CNBonusResponse = 247,
            CNSoligenRequest = 248,
            CNSoligenResponse = 249,
            CNMissionRequest = 250,
            CNMissionResponse = 251,
            CNUnclaimedBonusList = 252,
            CNDownloadInitialData = 253,
            CNDownloadInitialDataResponse = 254,
            CNMemento = 255,
            CNMementoResponse = 256,
            CNStoreDetailsRequest = 257,
            CNStoreDetailsResponse = 258,
            CNBuyItemRequestForApple = 259,
            CNBuyItemRequestForGoogle = 260,
            CNBuyItemResponse = 261,
            SavePairedDevices = 262,
            HardwareMove = 263,
            CloseGameResign = 264,
            CNStartGame = 265,
            CNModeChange = 266,
            CNModeEnergy = 280,
            CNModeEnergyResponse = 281,
            CNMissionRewardRequest = 282,
            CNMissionRewardResponse = 283,
            LevelRequest = 284,
            LevelResponse = 285,
            /// <summary>
            /// FREEPLANAI_ID reuses 5, the value of Scene0PanelInfo, so casting 5 to this enum
            /// cannot tell the two apart.
            /// </summary>
            FREEPLANAI_ID = 5,
            /// <summary>
            /// 0 is the default value of any uninitialised field of this enum type.
            /// </summary>
            None = 0
        }
        /// <summary>
        /// Two sets of names share 1–4: PlayWithFriends through PlayWithAI, and OneVsOne through
        /// TeamVsOne. Only FriendZone (5) is unique. Converting a number back to a name may return
        /// either alias.
        /// </summary>
        public enum GameType
        {
            PlayWithFriends = 1,
            PlayWithCoach = 2,
            PlayOpenChallenge = 3,
            PlayWithAI = 4,
            OneVsOne = 1,
            TeamVsTeam = 2,
            OneVsTeam = 3,
            TeamVsOne = 4,
            FriendZone = 5
        }
        /// <summary>
        /// Regular is an alias of Normal (1).
        /// </summary>
        public enum GameVariation
        {
            Normal = 1,
            Chess960 = 2,
            Regular = 1
        }
        /// <summary>
        /// Values 1–17 are time controls or levels. Bullet through DailyChess reuse 1–5, so
        /// DailyChess equals Duration3Days, which is the value the template builders in
        /// HardcodedData test to set isMoveTimeConsidered.
        /// </summary>
        public enum GameSubVariation
        {
            Duration15Min = 1,
            Duration10Min = 2,
            Duration5Sec = 3,
            Duration1Day = 4,
            Duration3Days = 5,
            Duration2Days = 6,
            Easy = 7,
            Medium = 8,
            Hard = 9,
			Duration5Min = 10,
			Duration2Min = 11,
			Duration1Min = 12,
			Duration30Sec = 13,
			Duration1Min_5Sec = 14,
			Duration2Min_5Sec = 15,
			Duration3Min_5Sec = 16,
			Duration5Min_10Sec = 17,
            Bullet = 1,
            Blitz = 2,
            Rapid = 3,
            Classic = 4,
            DailyChess = 5
		}
        public enum GameStartMode
        {
            Asynchronous = 1,
            Synchronous = 2
        }
        public enum BoardSetupOpponentType
        {
            willJoinAnyTime = 1,
            willNotCallForActionUntilJoined = 2,
            timeOfWaitingMustBeConstrained = 3
        }
        public enum MoveAnalysisType
        {
            Piece_Not_Part_Of_Last_Move = 1,
            Restricted_By_Other_Moves = 2
        }
        /// <summary>
        /// Character literals make the values the character codes: Green is 49, Red 50 and Yellow
        /// 51, not 1–3.
        /// </summary>
        public enum MoveIndicatorColor
        {
            Green = '1',
            Red = '2',
            Yellow = '3'
        }
        public enum PuzzleLinkStatus
        {
            CurrentPuzzle = 1,
            SolvedPuzzle = 2,
            AvailablePuzzle = 3,
            ExpiredPuzzle = 4
        }
        public enum PuzzleResult
        {
            Win = 1,
            Mate = 2,
            Draw = 3,
            Lose = 4,
            Save = 5,
            Convert = 6
        }
        /// <summary>
        /// StudyPuzzle and BookPuzzle share 2, and no member has the value 4.
        /// </summary>
        public enum PuzzleMode
        {
            UserPuzzle = 1,
            StudyPuzzle = 2,
            BookPuzzle = 2,
            CoachPuzzle = 3,
            DailyPuzzle = 5
        }
        /// <summary>
        /// After '9' the codes continue with 'a', 'b' and 'c', so each state stays a single
        /// character. As numbers they are 49–57 and 97–99.
        /// </summary>
        public enum GameEndState
        {
            YouWon = '1',
            YouLost = '2',
            CheckMate = '3',
            ItsADraw = '4',
            TimeUp = '5',
            ActiveResign = '6',
            PassiveResign = '7',
            AbortDraw = '8',
            AbortLose = '9',
            AbortResign = 'a',
            AbortAbort = 'b',
            AbortWin = 'c'
        }
        /// <summary>
        /// Values are mostly 100–133, with exceptions: SERVER_MSG_GET_CASTLE_MOVE shares 116 with
        /// SERVER_MSG_PROMOTE_PAWN_RESULT, MOVE_SEND_RESIGN is 5107, and
        /// SERVER_MSG_FETCH_INITIAL_JOINED is 11.
        /// </summary>
        public enum SocketMessageType
        {
            MOVE_LOGIN_REQ = 100,
            MOVE_SEND_MOVE = 101,
            MOVE_USE_ALTERNATE_MOVE = 102,
            MOVE_USER_LIST = 105,
            MOVE_LOGOUT = 106,
            MOVE_ANALYSIS_MOVE = 107,
            MOVE_SEND_MANUALLY_MOVE = 108,
            MOVE_ANALYSIS_MOVE_HISTORY = 109,
            MOVE_PROMOTE_PAWN = 110,
            MOVE_SEND_RESIGN = 5107,
            SERVER_MSG_GET_OPPONENT_MOVE = 111,
            SERVER_MSG_START_GAME = 112,
            SERVER_MSG_INVALID_MOVE = 113,
            SERVER_MSG_SEND_LOGINRESULT = 114,
            SERVER_MSG_USER_ALREADY_EXIST_RESULT = 115,
            SERVER_MSG_PROMOTE_PAWN_RESULT = 116,
            SERVER_MSG_FETCH_INITIAL_JOINED = 11,
            SERVER_MSG_LABEL_TIMEOUT = 120,
            SERVER_MSG_END_GAME_RESULT_WIN = 121,
            SERVER_MSG_END_GAME_RESULT_LOSS = 122,
            SERVER_MSG_END_GAME_RESULT_DRAW = 123,
            SERVER_MSG_SHOW_INVALID_MOVE_LOST_PIECES = 124,
            SERVER_MSG_GET_CASTLE_MOVE = 116,
            SERVER_MSG_SEND_MOVE = 128,
            SERVER_MSG_USER_LIST = 130,
            SERVER_MSG_ANALYSIS_MOVE = 131,
            SERVER_MSG_ANALYSIS_MOVE_HISTORY = 132,
            SERVER_MSG_PLAYER_RESIGN = 133
        }
        /// <summary>
        /// Runs from 2001 to 2014, with 2008 and 2013 unused.
        /// </summary>
        public enum ChatMessageType
        {
            ChatRoomStart = 2001,
            AvailableChatRooms = 2002,
            LeaveChatRoom = 2003,
            PrivateChatRoomStart = 2004,
            ChatMessage = 2005,
            ChatNotification = 2006,
            ChatMessageHistory = 2007,
            SavedChatMembers = 2009,
            ChatMessages = 2010,
            SingleChatRoomStart = 2011,
            CreateChat = 2012,
            ChatMessageList = 2014
        }
        /// <summary>
        /// Mixes three ranges: 15000–15004, 17007, and 250–308. The numbers 250–256 also appear in
        /// RequestResponseType for other messages, so only the enum type, not the number alone,
        /// tells which message is meant.
        /// </summary>
        public enum TournamentMessageType
        {
            Hanging_Chad = 15000,
            Hanging_Chad_Response = 15001,
            Hanging_Chad_Accept = 15002,
            Hanging_Chad_Accept_Response = 15003,
            Hanging_Chad_Timeout = 15004,
            TournamentGameInfo = 17007,
            LIVE_PERSON_TOURNAMENT = 250,
            MOVE_LIVE_PERSON_TOURNAMENT = 251,
            SERVER_MSG_LIVE_PERSON_TOURNAMENT = 252,
            MOVE_LIVE_PERSON_TOURNAMENT_DATA = 253,
            SERVER_MSG_LIVE_PERSON_TOURNAMENT_DATA = 254,
            MOVE_LIVE_PERSON_TOURNAMENT_DATA_REQUEST = 255,
            SERVER_MSG_LIVE_PERSON_TOURNAMENT_DATA_REQUEST = 256,
            MSG_MANUALLY_MOVE_PLAYERS = 257,
            SERVER_MSG_OBSERVER_CHAT = 258,
            MSG_CLEAR_ALL_TIMER_SERVER_MSG = 259,
            MSG_KEEP_ALIVE = 300,
            MSG_KEEP_ALIVE_RESPONSE = 301,
            SERVER_MSG_SEND_BOARD_SETUP = 302,
            MSG_GET_USER_LIST = 303,
            MSG_NEW_FEN = 304,
            MSG_REJOIN_GAME = 305,
            MSG_RESTORED_MSG = 306,
            MSG_RESTORE_END = 307,
            MSG_CHAT_MESSAGE = 308
        }
        /// <summary>
        /// Has no explicit values, so members count up from 0 in listing order, ending with
        /// ActionOnPendingProposals at 22. Inserting or reordering a member shifts the number of
        /// every member after it.
        /// </summary>
        public enum ProposalMessageType
        {
            OpenProposals, 
            OpenProposalsResponse, 
            MyProposals, 
            MyProposalsResponse, 
            AddProposal, 
            CancelProposal, 
            ProposalResponse, 
            AcceptCounter, 
            AcceptCounterResponse, 
            DenyProposal, 
            DenyProposalResponse, 
            TeamPlayerJoinedMyProposal, 
            TeamPlayerJoinedProposalResponse, 
            AcceptJoiner, 
            TeamUpForm, 
            MyRequests, 
            UnjoinProposal, 
            WithDrawRequest, 
            DirectChallenge, 
            AcceptDirectChallengeRequest, 
            DenyDirectChallengeRequest, 
            DenyDirectChallengeResponse, 
            ActionOnPendingProposals
        }
        /// <summary>
        /// Only the first member is fixed, at 1100. The rest follow in order up to ChallengeDenied
        /// at 1115, and inserting a member renumbers everything after it.
        /// </summary>
        public enum WariorZoneDisplayMessage
        {
            AddedProposalMsg = 1100, 
            ProposalCancelledMsg, 
            OpponentCounteredMy, 
            CounterAcceptedMsg, 
            OpponentDeniedMy, 
            MyDenialToOpponentMsg, 
            TeamPlayerJoinedMy, 
            JoinedTheProposalMsg, 
            UnjoinedProposal, 
            PlayerJoinedMyProposal, 
            YourRequestAccepted, 
            YourProposalAccepted, 
            MyProposalDeniedMsg, 
            ChallengedToPlay, 
            ChallengeAccepted, 
            ChallengeDenied, 
        }
        /// <summary>
        /// Negative codes cover account or password problems, codes from 8001 upward cover
        /// connection, server or input problems, and 0 means success. Values are explicit, so the
        /// order of the listing does not matter.
        /// </summary>
        public enum LoginResponseError
        {
            NoError = 0,
            EmailIdAlreadyUsed = -2,
            AccountDoesNotExists = -6,
            InvalidPassword = -3,
            ExceedMaxLogInCount = -4,
            NoLogInAttemptsLeft = -5,
            AccountNotActivated = -7,
            MaintenanceBreak = 8001,
            NoNetworkConnection = 8002,
            ServerNotResponding = 8003,
            AccessDenied = 8004,
            InvalidInputFormat = 8005
        }
        /// <summary>
        /// Shares every code with LoginResponseError except -4, -5 and -7, and adds 8006 and 8007.
        /// </summary>
        public enum RegisterNowResponseError
        {
            NoError = 0,
            EmailIdAlreadyUsed = -2,
            AccountDoesNotExists = -6,
            InvalidPassword = -3,
            MaintenanceBreak = 8001,
            NoNetworkConnection = 8002,
            ServerNotResponding = 8003,
            AccessDenied = 8004,
            InvalidInputFormat = 8005,
            InvalidConfirmationPassword = 8006,
            AlreadyLoggedIn = 8007
        }
        /// <summary>
        /// setSingleChats tags every sample message with Group (1).
        /// </summary>
        public enum ChatType
        {
            Group = 1,
            Multicast = 2,
            SingleUser = 3
        }
        /// <summary>
        /// Like MoveIndicatorColor, these are character codes 49–51.
        /// </summary>
        public enum ChatMessageColor
        {
            Black = '1',
            White = '2',
            Server = '3'
        }
        public enum ChatStatusType
        {
            Students = 1,
            Parents = 2,
            Coaches = 3,
            Instructors = 4
        }
        /// <summary>
        /// Letters are used as values, so 'M' is 77. Lowercase and uppercase are different codes:
        /// WinMessage 'w' is 119, not the 87 of 'W'.
        /// </summary>
        public enum ChatMessageChatType
        {
            GamesMoveLabelMessage = 'M',
            TimeOutMessage = 'T',
            WinMessage = 'w',
            LossMessage = 'L',
            CheckMessage = 'C',
            StaleMateMessage = 'S',
            DrawMessage = 'D',
            ResignMessage = 'R',
            GreyActiveResignMessage = 'a',
            GreyPassiveResignMessage = 's'
        }
        public enum ServerMessageState
        {
            ChatWindowTab = 1,
            ActiveGamesTab = 2,
            GameWindowTab = 3,
            ObservingTab = 4
        }
        /// <summary>
        /// Success is 0 and Failure is 1, whatever the listing order. Compare
        /// UpdateProfileResponse, where Success is 1.
        /// </summary>
        public enum MessageStatus
        {
            Failure = 1,
            Success = 0,
            BadRequest = 2,
            ThrowError = 3
        }
        /// <summary>
        /// Numbered implicitly from 0 by position, so reordering changes the numbers. Enum.ToString
        /// returns each name exactly as written, including its mixed casing, so renaming changes
        /// that text.
        /// </summary>
        public enum MessageKey
        {
            gameType, 
            gameVariation, 
            gameSubVariation, 
            duration, 
            incrementTime, 
            isMoveTimeConsidered, 
            gameStatus, 
            requestedUserName, 
            playerId, 
            sourceBoardId, 
            destinationBoardId, 
            chatType, 
            mode, 
            message, 
            sourceChallengeId, 
            confirmationId, 
            userName, 
            boardId, 
            pieceColor, 
            fen, 
            moveFrom, 
            moveTo, 
            sourceGraveyardChar, 
            linkType, 
            puzzleId, 
            opponentName, 
            isRedo, 
            moveNo, 
            capturedPiece, 
            opponentDuration, 
            opponentIncrement, 
            opponentPlayerId, 
            chatMessage, 
            requestedUserRating, 
            destinationGraveyardChar, 
            moveType, 
            challengeLink, 
            analysisChallengeLink, 
            chessBoardState, 
            oldGameCount, 
            isNewGame, 
            chatGraveyardChar, 
            uniqueString, 
            chatMessageStatus, 
            gameEndState, 
            chatMessageType, 
            defaultMessage, 
            messageType, 
            messageId, 
            finalResult, 
            isDefaultMessageAvailable, 
            gameResult, 
            lastCookie, 
            tID, 
            requestedUserWarriorRating, 
            placeholdersList, 
            rating, 
            creationMode, 
            opponentRating, 
            fenEnd, 
            isAbortResign, 
            isGameAborted, 
            restoredMessagesTotalCount, 
            analysisType, 
            color, 
            restoredMessageType, 
            restoredMessageChunkCount, 
            ObnovelCoins, 
            tournamentId, 
            userPlayerId, 
            version, 
            boardSquares, 
            CNcaptured, 
            energy, 
            initialFen, 
            gameSettings, 
            level, 
            AILevel, 
            CNtriggerType, 
            PlayerType, 
            AILevelInfo, 
            bonusID, 
            eventID, 
            productID, 
            AILevelAttempts, 
            isActive, 
            isFinished, 
            transactionId, 
            gameStartMode, 
            earnedEnergy, 
            isWin, 
            parseMessageType, 
            energyToReduce, 
            mementoGameState, 
            victoryDetails, 
            smartHintDetails, 
            isDraw, 
            proceed, 
            currentPanelType, 
            transactionType, 
            price, 
            timestamp, 
            currency, 
            xpEarned, 
            totalXP, 
            levelInfoMessage, 
            IconStatus, 
            isSmartHintActive, 
            lastTransaction, 
            nextLevel, 
            lastLevel, 
            bonusType, 
            bonusSubType, 
            resultCookie
        }

        /// <summary>
        /// Implicitly 0 and 1.
        /// </summary>
        public enum RestoredMessageTypes
        {
            RequestChatMessagesList, 
            RequestGameState
        }
        /// <summary>
        /// Uses the same four names as the fields StartGame fills on TournamentGameInfo.
        /// </summary>
        public enum TournamentGameInfoKey
        {
            tID, 
            name, 
            roundNo, 
            tableNo
        }

        /// <summary>
        /// 1 and 9 equal SingleChatType.SimpleChat and SingleChatType.GameLink. 10 and 11 lie
        /// beyond that enum's range.
        /// </summary>
        public const int CHAT_TYPE_TEXT_MESSAGE = 1;
        public const int CHAT_TYPE_GAME_LINK = 9;
        public const int CHAT_TYPE_ANALYSIS_LINK = 10;
        public const int CHAT_TYPE_EMOTICON = 11;
        /// <summary>
        /// Institution 0 is the global (no academy) one.
        /// </summary>
        public const int CHAT_INSTITUTION_ID_GENERAL = 0;
        public const int PUZZLE_SOLUTION_TYPE_FOR_RESULT = 2;
        /// <summary>
        /// Daily chess is played as a challenge: the creator does not wait in the search popup.
        /// </summary>
        public const int GAME_SUBVARIATION_CHALLENGE = 5;
        /// <summary>
        /// 6 is past the largest GameType value, FriendZone (5).
        /// </summary>
        public const int GAME_TYPE_3BY3 = 6;
        /// <summary>
        /// 1 and 4 equal GameLinkStatus.Open and GameLinkStatus.RegClosed.
        /// </summary>
        public const int GAMELINK_STATUS_OPPONENTS_SEARCHING = 1;
        public const int GAMELINK_STATUS_GAME_INPROGRESS = 4;

        /// <summary>
        /// Both of these list types are 1-based with explicit values.
        /// </summary>
        public enum PuzzleListType
        {
            MyPuzzles = 1,
            PuzzleRequests = 2
        }
        public enum WarsListType
        {
            MyRunningWars = 1,
            OtherRunningWars = 2,
            WarRequests = 3,
            MyWarsHistory = 4
        }
        /// <summary>
        /// userType 1 or less is a member; anything above is a coach or an admin.
        /// </summary>
        public enum UserType
        {
            NormalUser = 1,
            Coach = 2,
            Admin = 3
        }
        /// <summary>
        /// Menu item codes of ABFeatures.menuList, 1-based.
        /// </summary>
        public enum MenuList
        {
            Profile = 1,
            GoPremium = 2,
            MyWars = 3,
            Leaderboard = 4,
            Statistics = 5,
            Academies = 6,
            Members = 7,
            Friends = 8,
            Tutorial = 9,
            Settings = 10,
            AppInfo = 11,
            Support = 12,
            Logout = 13
        }
        /// <summary>
        /// Ordered: a status below Discussion is open or being solved.
        /// </summary>
        public enum PuzzleStatus
        {
            Open = 1,
            Solving = 2,
            Solved = 3,
            Discussion = 4,
            Completed = 5
        }
        /// <summary>
        /// Runs 1–9; GameLink at 9 matches CHAT_TYPE_GAME_LINK.
        /// </summary>
        public enum SingleChatType
        {
            SimpleChat = 1,
            GroupCreated = 2,
            UserAdd = 3,
            UserLeft = 4,
            UserRemove = 5,
            ChangeGroupName = 6,
            ChangeGroupIcon = 7,
            GameLinkDataChange = 8,
            GameLink = 9
        }
        public enum GameChatType
        {
            Suggestion = 1,
            Draw = 2,
            Resign = 3,
            Available = 4,
            OnVacation = 5,
            SimpleChat = 6,
            MoveDisplay = 7,
            DrawAccept = 8
        }
        /// <summary>
        /// Has one member, Public, whose 6 is the same value as GameChatType.SimpleChat.
        /// </summary>
        public enum GameChatTypes
        {
            Public = 6
        }
        public enum PuzzleChatType
        {
            SimpleChat = 1,
            Variation = 2
        }
        /// <summary>
        /// Explicit values run from 1 to 7, with 0 left unused.
        /// </summary>
        public enum WinType
        {
            Timeout = 1,
            Agreed = 2,
            Resign = 3,
            Checkmate = 4,
            Stalemate = 5,
            InsufficientPiece = 6,
            ThreefoldRepetition = 7
        }
        /// <summary>
        /// GameEnd.winState: 1 is a decisive result, 2 a draw.
        /// </summary>
        public enum GameResults
        {
            Draw = 2
        }
        /// <summary>
        /// Below 3 the link waits for players, 3 and 4 are running, 5 is completed, and 6 or more
        /// hides the card.
        /// </summary>
        public enum GameLinkStatus
        {
            Open = 1,
            Registering = 2,
            GameStarted = 3,
            RegClosed = 4,
            Completed = 5,
            Declined = 6
        }
        public enum PairingLinkStatus
        {
            NotStarted = 1,
            Running = 2,
            Draw = 3,
            TeamAWon = 4
        }
        /// <summary>
        /// Success is 1 here but 0 in MessageStatus, so the two cannot be compared as plain ints.
        /// </summary>
        public enum UpdateProfileResponse
        {
            Success = 1,
            EmailExists = 2,
            MobileNumberExists = 3,
            InvalidDOB = 4
        }
        /// <summary>
        /// A puzzle link above Requested has been taken up.
        /// </summary>
        public enum GameRequestStatus
        {
            Requested = 1
        }
        /// <summary>
        /// Outside BasePopup's four slide places, so the popup appears at its centre.
        /// </summary>
        public enum AppearingDirection
        {
            CenterAppear = 4
        }
    }
}
