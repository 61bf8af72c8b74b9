/*
 * Builds fixed sample data for the client. Most methods serialize each message with toJSON and
 * pass the string to SocketMessageParser.Instance.messageReceiver, so the data goes through the
 * parser's receiving path instead of being written into client state directly. SetMe is the
 * exception: it writes the local player and institution straight into PlayerInfo and GlobalData.
 * The three player builders return the same eight identities with consecutive ids, and the game
 * and chat senders index into those lists. The template and tournament-result methods return their
 * objects to the caller instead of sending them.
 */
using System;
using System.Collections.Generic;
using Messages;
using CommonLib;
using UnityEngine;
using CommonLib.FakeImplementation;

/// <summary>
/// Has no instance fields; every member that does work is static, so the empty constructor below
/// creates an object with no state.
/// </summary>
public class HardcodedData
{
     public HardcodedData()
     {
     }

     /// <summary>
     /// Clears PlayerInfo first and then sets the id and names, so the clear cannot undo the
     /// assignments. The id 1450 is the one carried by index 0 of every player builder below, so
     /// the local player is the first entry in game and chat lists. Institution id 1 is also the
     /// institutionId every sample puzzle carries.
     /// </summary>
     public static void SetMe()
     {
          PlayerInfo playerInfo = PlayerInfo.Instance;
          playerInfo.ClearData();
          playerInfo.playerId = 1450;
          playerInfo.firstName = "Alex";
          playerInfo.name = "Alex";

          Institution institution = new Institution();
          institution.defaultGroupId = 6;
          institution.institutionId = 1;
          institution.institutionName = "Lakeside Academy";

          // Assigns a new Institution object rather than editing the old one, so any reference
          // taken earlier still points at the previous object and its values.
          GlobalData.Instance.CurrentInstitution = institution;
     }

     /// <summary>
     /// Creates new objects on every call. The list is typed as BasePlayer, but each entry is a
     /// PlayerGameLobby. Ids run from 1450 to 1457 in list order.
     /// </summary>
     private static List<BasePlayer> getLobbyPlayers()
     {
          BasePlayer player1 = new PlayerGameLobby() { name = "Alex", rating = 1450, playerId = 1450, profilePicType = -1 };
          BasePlayer player2 = new PlayerGameLobby() { name = "Blake", rating = 1230, playerId = 1451, profilePicType = -1 };
          BasePlayer player3 = new PlayerGameLobby() { name = "Casey", rating = 1134, playerId = 1452, profilePicType = -1 };
          BasePlayer player4 = new PlayerGameLobby() { name = "Dana", rating = 1671, playerId = 1453, profilePicType = -1 };
          BasePlayer player5 = new PlayerGameLobby() { name = "Eli Brooks", rating = 1610, playerId = 1454, profilePicType = -1 };
          BasePlayer player6 = new PlayerGameLobby() { name = "Frankie", rating = 1023, playerId = 1455, profilePicType = -1 };
          BasePlayer player7 = new PlayerGameLobby() { name = "Gray", rating = 1254, playerId = 1456, profilePicType = -1 };
          BasePlayer player8 = new PlayerGameLobby() { name = "Harper", rating = 1282, playerId = 1457, profilePicType = -1 };

          List<BasePlayer> players = new List<BasePlayer> { player1, player2, player3, player4, player5, player6, player7, player8 };
          return players;
     }

     /// <summary>
     /// Same eight identities as the lobby list, each tagged with the given boardId. StartGame
     /// splits indices 0–3 and 4–7 into the two teams, so this list must keep at least eight
     /// entries in this order.
     /// </summary>
     private static List<PlayerGame> getGamePlayers(long boardId)
     {
          PlayerGame player1 = new PlayerGame() { boardId = boardId, name = "Alex", rating = 1450, playerId = 1450, profilePicType = -1 };
          PlayerGame player2 = new PlayerGame() { boardId = boardId, name = "Blake", rating = 1230, playerId = 1451, profilePicType = -1 };
          PlayerGame player3 = new PlayerGame() { boardId = boardId, name = "Casey", rating = 1134, playerId = 1452, profilePicType = -1 };
          PlayerGame player4 = new PlayerGame() { boardId = boardId, name = "Dana", rating = 1671, playerId = 1453, profilePicType = -1 };
          PlayerGame player5 = new PlayerGame() { boardId = boardId, name = "Eli Brooks", rating = 1610, playerId = 1454, profilePicType = -1 };
          PlayerGame player6 = new PlayerGame() { boardId = boardId, name = "Frankie", rating = 1023, playerId = 1455, profilePicType = -1 };
          PlayerGame player7 = new PlayerGame() { boardId = boardId, name = "Gray", rating = 1254, playerId = 1456, profilePicType = -1 };
          PlayerGame player8 = new PlayerGame() { boardId = boardId, name = "Harper", rating = 1282, playerId = 1457, profilePicType = -1 };

          List<PlayerGame> players = new List<PlayerGame> { player1, player2, player3, player4, player5, player6, player7, player8 };
          return players;
     }

     /// <summary>
     /// Same eight identities again, as PlayerChat. SetChatData and setSingleChats each call this
     /// separately and rely on the same order: setSingleChats maps its extra group numbers to
     /// players[1..7] and must reach the playerId that SetChatData gave each single-user group.
     /// </summary>
     private static List<PlayerChat> getChatPlayers()
     {
          PlayerChat player1 = new PlayerChat() { name = "Alex", rating = 1450, playerId = 1450, profilePicType = -1 };
          PlayerChat player2 = new PlayerChat() { name = "Blake", rating = 1230, playerId = 1451, profilePicType = -1 };
          PlayerChat player3 = new PlayerChat() { name = "Casey", rating = 1134, playerId = 1452, profilePicType = -1 };
          PlayerChat player4 = new PlayerChat() { name = "Dana", rating = 1671, playerId = 1453, profilePicType = -1 };
          PlayerChat player5 = new PlayerChat() { name = "Eli Brooks", rating = 1610, playerId = 1454, profilePicType = -1 };
          PlayerChat player6 = new PlayerChat() { name = "Frankie", rating = 1023, playerId = 1455, profilePicType = -1 };
          PlayerChat player7 = new PlayerChat() { name = "Gray", rating = 1254, playerId = 1456, profilePicType = -1 };
          PlayerChat player8 = new PlayerChat() { name = "Harper", rating = 1282, playerId = 1457, profilePicType = -1 };

          List<PlayerChat> players = new List<PlayerChat> { player1, player2, player3, player4, player5, player6, player7, player8 };
          return players;
     }

     /// <summary>
     /// Puts count links into one response. A count of 0 or less sends an empty list because the
     /// loop never runs. Worked values for i = 7: puzzleId 1007, owner id 1006, difficulty 3,
     /// status 2.
     /// </summary>
     public static void SendPuzzleListResponse(int count)
     {
          PuzzleListResponse puzzleListResponse = new PuzzleListResponse();
          puzzleListResponse.puzzleList = new List<PuzzleLink>();
          for (int i = 0; i < count; i++)
          {
               // Every puzzle has the same position, side to move, one-move length and result.
               // Only the ids, owner and difficulty differ. A result of 2 is the value of
               // PuzzleResult.Mate.
               Puzzle puzzle = new Puzzle() {
                    puzzleId = 1000 + i,
                    owner = new PlayerPuzzle() { playerId = 999 + i, name = "Alex-" + (999 + i) },
                    institutionId = 1,
                    difficulty = (i % 5) + 1,
                    isWhiteToPlay = true,
                    result = 2,
                    moveCount = 1,
                    description = string.Empty,
                    fen = "1k6/ppp4r/8/8/8/8/P7/1K2R3 w - - 0 1"
               };
               // status changes once every five puzzles and wraps after 25 (i 0–4 give 1, 5–9 give
               // 2, 20–24 give 5, and 25 gives 1 again). difficulty cycles on every puzzle, so
               // each block of five contains all five difficulties once. expiryTime is twice
               // timeElapsed on every link.
               PuzzleLink link = new PuzzleLink() { puzzle = puzzle, status = ((i / 5) % 5) + 1, timeElapsed = 3600000, expiryTime = 7200000 };
               puzzleListResponse.puzzleList.Add(link);
          }
          // A single message is sent after the loop, so the parser receives the whole list at
          // once.
          SocketMessageParser.Instance.messageReceiver(puzzleListResponse.toJSON());
     }

     /// <summary>
     /// Sets only puzzleId. Every other field keeps the default that SolvePuzzleResponse gives it.
     /// </summary>
     public static void SendSolvePuzzleResponse(long puzzleId)
     {
          SolvePuzzleResponse solvePuzzleResponse = new SolvePuzzleResponse();
          solvePuzzleResponse.puzzleId = puzzleId;

          SocketMessageParser.Instance.messageReceiver(solvePuzzleResponse.toJSON());
     }

     /// <summary>
     /// Sends the feature lists and then immediately sends the available game types, so one call
     /// produces both messages in that order.
     /// </summary>
     public static void setABFeature()
     {
          ABFeatures abFeatures = new ABFeatures();

          // Covers MenuList codes 1 through 12. Logout (13) is not among them.
          abFeatures.menuList = new List<int> { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12 };
          // Five labels, one for each of the distinct difficulty values 1–5 that
          // SendPuzzleListResponse produces.
          abFeatures.puzzleDifficultyLevel = new List<string> {"Beginner", "Easy", "Normal", "Hard", "Master"};
          // Same order as the first four PuzzleResult members, Win (1) through Lose (4). Save and
          // Convert have no label here.
          abFeatures.puzzleResult = new List<string> {"Win", "Mate", "Draw", "Lose"};
          // Leads with -1, followed by ascending positive steps. The list is sent as given, with
          // no sorting or checks.
          abFeatures.ratingRange = new List<int> { -1, 25, 50, 100, 150, 200, 300, 400, 500 };

          SocketMessageParser.Instance.messageReceiver(abFeatures.toJSON());
          CreateAvailableGameTypesResponse();
     }

     /// <summary>
     /// Sends GameStart at once. The board setup, tournament info, roster and board state follow
     /// half a second later through Scene0Controller.Instance.CallAfterDelay, so this method
     /// returns before they go out. All of them carry the same board id so they describe one game.
     /// maxPlayersInMyTeam is only copied into GameStart; the roster sent later always has four
     /// players a side.
     /// </summary>
     public static void StartGame(Messages.MessageDataConstants.GameType gameType, int maxPlayersInMyTeam)
     {
          // These ids are fixed, so calling StartGame twice reuses board 10001 and the same two
          // team ids.
          long BOARD_ID = 10001;
          long WHITE_TEAM_ID = 1000;
          long BLACK_TEAM_ID = 1001;

          GameStart gameStart = new GameStart();
          gameStart.boardId = BOARD_ID;
          gameStart.gameType = (int)gameType;
          gameStart.maxPlayersInMyTeam = maxPlayersInMyTeam;
          gameStart.name = "Dummy Team Game";

          SocketMessageParser.Instance.messageReceiver(gameStart.toJSON());


          Scene0Controller.Instance.CallAfterDelay(0.5f, () =>
          {
               // 3 × 1000 × 60 × 60 = 10,800,000 ms. The product is computed as an int before it
               // widens to long, and it fits well below int's maximum.
               long gameDuration = 3 * 1000 * 60 * 60; // 3 hours
               BoardSetup boardSetup = new BoardSetup();
               boardSetup.boardId = BOARD_ID;
               boardSetup.initialFen = GameConstants.INITIAL_BOARD;
               boardSetup.gameSubVariation = (int)MessageDataConstants.GameSubVariation.Duration10Min;
               boardSetup.gameVariation = (int)MessageDataConstants.GameVariation.Normal;
               boardSetup.gameTime = gameDuration;
               boardSetup.incrementTime = 0;
               // The local player plays white and, as players[0] (id 1450, the one SetMe assigns),
               // is placed in the white team below.
               boardSetup.isMyColorWhite = true;
               boardSetup.amIActive = true;
               boardSetup.isMoveTimeConsidered = true;
               SocketMessageParser.Instance.messageReceiver(boardSetup.toJSON());

               TournamentGameInfo tournamentGameInfo = new TournamentGameInfo();
               tournamentGameInfo.tID = 1;
               tournamentGameInfo.name = "Jordan's Birthday Celebration";
               tournamentGameInfo.roundNo = 3;
               tournamentGameInfo.tableNo = 2;
               SocketMessageParser.Instance.messageReceiver(tournamentGameInfo.toJSON());


               List<PlayerGame> players = getGamePlayers(BOARD_ID);
               PlayerList playerList = new PlayerList();
               playerList.boardId = BOARD_ID;
               playerList.whiteTeamId = WHITE_TEAM_ID;
               // Indices 0–3 form white and 4–7 form black. If getGamePlayers returned fewer than
               // eight players, this indexing would throw.
               playerList.whiteTeamPlayers = new List<Messages.PlayerGame> { players[0], players[1], players[2], players[3] };
               playerList.blackTeamId = BLACK_TEAM_ID;
               playerList.blackTeamPlayers = new List<Messages.PlayerGame> { players[4], players[5], players[6], players[7] };
               SocketMessageParser.Instance.messageReceiver(playerList.toJSON());

               CurrentBoardState currentBoardState = new CurrentBoardState();
               currentBoardState.boardId = BOARD_ID;
               // Moves are space-separated from-square/to-square pairs such as e2e4. The string is
               // passed on as it is, with no validation here.
               currentBoardState.moveList = "e2e4 e7e5 d1h5 h7h6 h5h6 e8e7 h6h8 e7e8 h8g7 e8e7 g7f7 e7d6 f7d7 d6c5 d7d8 c5b4 d8c7 b4a4 c7b7 a7a6 b7a8 a4b4 a8a6 b4c5 a6c6 c5c6 d2d3 c8f5 e1e2 f5e4 e2e1 e4d3 e1d2 d3c2 d2e1 c2b3 e1d2 b3a2 d2e1 a2d5 a1a3 d5g2 h2h3 g2h1 f2f3 h1f3 h3h4 f8a3 h4h5 f3h5 e1d2 a3b2 g1f3 c6c5 f3e5 g8f6 d2e1 b2c3 b1d2 b8d7 c1b2 c5b6 f1e2";
               // The subtraction is done in double and then cast to int: 10,800,000 − 270,000 =
               // 10,530,000 ms left for white. Black, below, gets 10,800,000 − 150,000 =
               // 10,650,000.
               currentBoardState.whiteTimeRemaining = (int)(gameDuration - (4.5 * 60 * 1000));
               currentBoardState.blackTimeRemaining = (int)(gameDuration - (2.5 * 60 * 1000));
               SocketMessageParser.Instance.messageReceiver(currentBoardState.toJSON());

               Scene0Controller.Instance.CallAfterDelay(2.0f, () =>
               {
               });
          });  
     }

     /// <summary>
     /// Sends one list of 30 multi-member groups followed by seven single-user groups. It then
     /// calls setSingleChats with the same group count, so the message history uses matching group
     /// ids.
     /// </summary>
     public static void SetChatData()
     {
          ChatGroupList chatGroupList = new ChatGroupList();
          chatGroupList.chatGroupList = new List<ChatGroup>();

          int totalGroups = 30;
          List<PlayerChat> players = getChatPlayers();
          for (int i = 0; i < totalGroups; i++)
          {
               // Group numbers run from 1 to 30, and institutionId alternates 0, 1, 0 and so on.
               // Members are the first (i % 8) + 1 players: group 1 has one, group 8 has all eight
               // and group 9 starts again at one. GetRange copies the list but shares the
               // PlayerChat objects.
               ChatGroup chatGroup = new ChatGroup() {
                    groupId = i + 1,
                    institutionId = i % 2,
                    groupName = "Group - " + (i + 1),
                    isSingleUser = false,
                    membersList = players.GetRange(0, (i % 8) + 1),
                    groupImage = "image link"
               };

               List<long> adminList = new List<long>();
               // Every second member starting at index 0 becomes an admin. A five-member group
               // gets ids 1450, 1452 and 1454, and a one-member group still has one admin.
               for (int j = 0; j < chatGroup.membersList.Count; j+=2)
               {
                    adminList.Add(chatGroup.membersList[j].playerId);
               }
               chatGroup.adminList = adminList;

               chatGroupList.chatGroupList.Add(chatGroup);
          }

          // Starts at 1 to leave out players[0], the local player, which gives seven groups. Each
          // groupId is that player's id (1451–1457), so it stays clear of the 1–30 range used
          // above.
          for (int i = 1; i < players.Count; i++)
          {
               ChatGroup chatGroup = new ChatGroup() {
                    groupId = players[i].playerId,
                    institutionId = i % 2,
                    groupName = players[i].name,
                    isSingleUser = true,
                    membersList = new List<PlayerChat> { players[i] },
                    groupImage = "image link" };

               chatGroupList.chatGroupList.Add(chatGroup);
          }

          // All 37 groups go out in one message before any chat history is sent.
          SocketMessageParser.Instance.messageReceiver(chatGroupList.toJSON());

          setSingleChats(totalGroups);
     }

     #region Private methods
     /// <summary>
     /// Produces 20 messages per group, going round-robin over all groups, then sends everything as
     /// one ChatList.
     /// </summary>
     private static void setSingleChats(int totalGroups)
     {
          List<SingleChat> singleChats = new List<SingleChat>();
          List<PlayerChat> players = getChatPlayers();

          // 30 + 8 − 1 = 37 groups, that is, the multi-member groups plus one for each player
          // other than the local one. That gives 37 × 20 = 740 messages.
          int totalChatCount = totalGroups + players.Count - 1;
          int count = totalChatCount * 20;

          // Starts as true but flips at i = 0, so the first pass over the groups runs with
          // sentByMe false.
          bool sentByMe = true;

          DateTime date = new DateTime(2014, 05, 03);

          for (int i = 0; i < count; i++)
          {
               // mod 0 to 29 maps to groups 1 to 30. sentByMe flips once per full cycle, so
               // single-chat senders alternate between cycles.
               int mod = i % (totalChatCount);
               if (mod == 0)
               {
                    sentByMe = !sentByMe;
               }
               long chatGroupId = mod + 1;
               // In multi-member groups, the senders rotate through all eight players.
               PlayerChat playerChat = players[i % 8];
               // Numbers 31–37 are the single-user groups: 31 − 30 picks players[1] and 37 picks
               // players[7]. The groupId is swapped for that player's id to match SetChatData, and
               // the sender alternates on each pass between the local player and that person.
               if (chatGroupId > totalGroups)
               {
                    PlayerChat person = players[(int)(chatGroupId - totalGroups)];
                    playerChat = sentByMe ? players[0] : person;
                    chatGroupId = person.playerId;
               }

               SingleChat singleChat = new SingleChat();
               singleChat.chatId = i + 1;
               singleChat.groupId = chatGroupId;
               singleChat.chatOwner = playerChat;
               // Every message is tagged ChatType.Group, including those routed to single-user
               // groups.
               singleChat.chatType = (int)MessageDataConstants.ChatType.Group;
               // The text includes chatId, which is i + 1 and so unique within this list.
               singleChat.message = "Hey Wassup - " + singleChat.chatId;
               // DateTime ticks are 100-nanosecond units, so dividing by 10,000 gives milliseconds
               // counted from the start of DateTime's calendar. Each message is one day later than
               // the one before.
               singleChat.sentTime = date.AddDays(i).Ticks / 10000;

               singleChats.Add(singleChat);
          }

          ChatList chatList = new ChatList();
          chatList.chatList = singleChats;
          SocketMessageParser.Instance.messageReceiver(chatList.toJSON());
     }

     #endregion Private methods

     /// <summary>
     /// Sends one response with five GameTime entries, one for each sub-variation value 1–5, and
     /// four GameTypeData entries, one for each GameType value 1–4. All durations and increments
     /// are in milliseconds: 1000 per second, 60,000 per minute.
     /// </summary>
     public static void CreateAvailableGameTypesResponse()
     {
          int playWith = (int)MessageDataConstants.GameType.PlayWithFriends;
          int playCoach = (int)MessageDataConstants.GameType.PlayWithCoach;
          int openChallenge = (int)MessageDataConstants.GameType.PlayOpenChallenge;
          int playWithAI = (int)MessageDataConstants.GameType.PlayWithAI;

          int normalVariation = (int)MessageDataConstants.GameVariation.Normal;
          int chess960Variation = (int)MessageDataConstants.GameVariation.Chess960;

          int duration15 = (int)MessageDataConstants.GameSubVariation.Duration15Min;
          int duration10 = (int)MessageDataConstants.GameSubVariation.Duration10Min;
          int duration5Sec = (int)MessageDataConstants.GameSubVariation.Duration5Sec;
          int duration1Day = (int)MessageDataConstants.GameSubVariation.Duration1Day;
          int duration3Days = (int)MessageDataConstants.GameSubVariation.Duration3Days;

          // 24 × 60 × 60 × 1000 = 86,400,000 is computed as an int and fits. A larger int product
          // at this point would overflow before being widened to long.
          long dayDuration = 24 * 60 * 60 * 1000;
          long minuteDuration = 60 * 1000;   
          long increment = 1000;
          // Three days comes to 259,200,000. This multiplication is already done in long.
          long threeDayDuration = 3 * dayDuration;
          long twoDayDuration = 2 * dayDuration;
          long oneDayDuration = dayDuration;
          long duration120min = 120 * minuteDuration;
          long duration90min = 90 * minuteDuration;
          long duration60min = 60 * minuteDuration;
          long duration45min = 45 * minuteDuration;
          long duration30min = 30 * minuteDuration;
          long duration15min = 15 * minuteDuration;
          long duration10min = 10 * minuteDuration;
          long duration5min = 5 * minuteDuration;
          long duration3min = 3 * minuteDuration;
          long duration2min = 2 * minuteDuration;

          long increment30seconds = 30 * increment;
          long increment10seconds = 10 * increment;
          long increment5seconds = 5 * increment;
          long increment2seconds = 2 * increment;
          long increment1Second = increment;

          // durationList and incrementList pair up by index and must be the same length. Here the
          // pairs are 5 min with 5 s, 5 min with none, 3 min with 2 s, 3 min with none, 2 min with
          // 2 s, and 1 min with none.
          GameTime gameTime1 = new GameTime()
          {
               gameSubVariation = duration15,
               durationList = new List<long> { duration5min, duration5min, duration3min, duration3min, duration2min, minuteDuration },
               incrementList = new List<long> { increment5seconds, 0, increment2seconds, 0, increment2seconds, 0 },
          };

          GameTime gameTime2 = new GameTime()
          {
               gameSubVariation = duration10,
               durationList = new List<long> { duration10min, duration10min },
               incrementList = new List<long> { increment10seconds, 0 },
          };

          GameTime gameTime3 = new GameTime()
          {
               gameSubVariation = duration5Sec,
               durationList = new List<long> { duration45min, duration30min, duration15min },
               incrementList = new List<long> { increment10seconds, increment10seconds, increment10seconds },
          };

          // These increments reuse duration constants: 120 min pairs with 2 min (120,000), 90 min
          // with 1 min, and 60 min with 30 s.
          GameTime gameTime4 = new GameTime()
          {
               gameSubVariation = duration1Day,
               durationList = new List<long> { duration120min, duration90min, duration60min },
               incrementList = new List<long> { duration2min, minuteDuration, increment30seconds },
          };

          // None of the three day-length options has an increment.
          GameTime gameTime5 = new GameTime()
          {
               gameSubVariation = duration3Days,
               durationList = new List<long> { oneDayDuration, twoDayDuration, threeDayDuration },
               incrementList = new List<long> { 0, 0, 0 },
          };

          // Each opponentsType label ends with an underscore followed by its 1-based position in
          // the list.
          GameTypeData gameTypeData1 = new GameTypeData()
          {
               gameType = playWith,
               gameVariationList = new List<int> { normalVariation, chess960Variation },
               gameSubVariationList = new List<int> { duration5Sec, duration10, duration15, duration3Days },
               opponentsType = new List<string> { "Fight a Friend_1", "Fight a Coach_2", "Open Fight_3", "Fight a Computer_4" }
          };

          GameTypeData gameTypeData2 = new GameTypeData()
          {
               gameType = playCoach,
               gameVariationList = new List<int> { normalVariation, chess960Variation },
               gameSubVariationList = new List<int> { duration1Day, duration5Sec, duration3Days },
               opponentsType = new List<string> { "War Within a Group_1", "Group vs Group_2", "Team up with Friends_3", "Open War_4", "Challenge Another Institution_5" }
          };

          GameTypeData gameTypeData3 = new GameTypeData()
          {
               gameType = openChallenge,
               gameVariationList = new List<int> { normalVariation, chess960Variation },
               gameSubVariationList = new List<int> { duration1Day, duration5Sec, duration3Days },
               opponentsType = new List<string> { "Among Known Group_1", "Open Request_2" }
          };

          GameTypeData gameTypeData4 = new GameTypeData()
          {
               gameType = playWithAI,
               gameVariationList = new List<int> { normalVariation, chess960Variation },
               gameSubVariationList = new List<int> { duration1Day, duration5Sec, duration3Days },
               opponentsType = new List<string> { "Among Known Group_1", "Open Request_2" }
          };

          AvailableGameTypesResponse availableGameTypes = new AvailableGameTypesResponse();
          // currentVersion is fixed at 1 for every response sent from here.
          availableGameTypes.currentVersion = 1;
          availableGameTypes.availableGameTime = new List<GameTime> { gameTime1, gameTime2, gameTime3, gameTime4, gameTime5 };
          availableGameTypes.availableGameTypeData = new List<GameTypeData> { gameTypeData1, gameTypeData2, gameTypeData3, gameTypeData4 };

          SocketMessageParser.Instance.messageReceiver(availableGameTypes.toJSON());
     }

     /// <summary>
     /// Copies its arguments unchanged and validates none of them. isMoveTimeConsidered is true
     /// only when gameSubVariation equals Duration3Days (5), a value that DailyChess and
     /// GAME_SUBVARIATION_CHALLENGE share. For example, 2 gives false.
     /// </summary>
     public static GameTemplate GetGameTemplate(int gameType, int gameVariation, int gameSubVariation, long duration, long incrementTime)
     {
          return new GameTemplate()
          {
               gameType = gameType,
               gameVariation = gameVariation,
               gameSubVariation = gameSubVariation,
               duration = duration,
               incrementTime = incrementTime,
               isMoveTimeConsidered = gameSubVariation == (int)MessageDataConstants.GameSubVariation.Duration3Days
          };
     }

     /// <summary>
     /// Applies the same rule as GetGameTemplate, but builds the tournament template type.
     /// </summary>
     public static TournamentGameTemplate GetTournamentGameTemplate(int gameType, int gameVariation, int gameSubVariation, long duration, long incrementTime)
     {
          return new TournamentGameTemplate()
          {
               gameType = gameType,
               gameVariation = gameVariation,
               gameSubVariation = gameSubVariation,
               duration = duration,
               incrementTime = incrementTime,
               isMoveTimeConsidered = gameSubVariation == (int)MessageDataConstants.GameSubVariation.Duration3Days
          };
     }

     /// <summary>
     /// Returns the response without sending it. Entry i gets position, standing and playerId i +
     /// 1, a cashPrize of (10 − i) × 1000 and points of 9 − 0.5i. So first place gets 10,000 and 9
     /// points, and tenth place gets 1,000 and 4.5 points.
     /// </summary>
     public static TournamentResultResponse GetTournamentResultResponse()
     {
          PrizeCategory prizeCategory1 = new PrizeCategory()
          {
               name = "Open Prize List",
               prizeList = new List<PrizeItem>()
          };

          int count = 10;
          int maxRounds = 9;

          for (int i = 0; i < count; i++)
          {
               TournamentPlayer player1 = new TournamentPlayer()
               {
                    name = "Alex - " + (i + 1),
                    playerId = (i + 1),
                    profilePicType = -1,
                    currentStanding = (i + 1),
                    initialStanding = (i + 1),
                    points = maxRounds - ((i * 0.5f))
               };

               PrizeItem prizeItem1 = new PrizeItem()
               {
                    cashPrize = (count - i) * 1000,
                    position = i + 1,
                    player = player1
               };

               prizeCategory1.prizeList.Add(prizeItem1);
          }

          // The template is 5 minutes (300,000) with an increment of 10,000 and sub-variation 2,
          // so isMoveTimeConsidered comes out false.
          TournamentItem tournamentInfo = new TournamentItem()
          {
               totalRounds = maxRounds,
               name = "Jordan's Birthday Celebration",
               maxReg = 200,
               regCount = 198,
               startDate = "2019-01-22 HH:MM:SS.0",
               endDate = "2019-01-30 HH:MM:SS.0",
               template = GetTournamentGameTemplate(1, 1, 2, 5 * 1000 * 60, 10 * 1000)
          };

          List<PrizeCategory> prizeCategoryList = new List<PrizeCategory>
          {
               prizeCategory1
          };

          TournamentPrizeInfoList tournamentPrizeInfoList = new TournamentPrizeInfoList();
          tournamentPrizeInfoList.prizeCategoryList = prizeCategoryList;

          return new TournamentResultResponse()
          {
               tournamentInfo = tournamentInfo,
               prizeCategoryList = prizeCategoryList
          };
     }

     /// <summary>
     /// Builds both parts of the profile with the private helpers below and sends them together in
     /// one message.
     /// </summary>
     public static void CallProfileResponse()
     {
          ProfileInfoResponse profileInfoResponse = new ProfileInfoResponse()
          {
               myProfile = getUserDetails(),
               myStorePackage = getPackageInfo()
          };
          SocketMessageParser.Instance.messageReceiver(profileInfoResponse.toJSON());
     }

     private static MyProfile getUserDetails()
     {
          return new MyProfile()
          {
               email = "frankie.player@example.com",
               mobile = "5550100000",
               dob = "28 Jan",
               language = "English",
               fideRating = 232,
               name = "Frankie",
               gender = "Female",
               parentName = "Quinn",
               place = "Bangalore",
               country = "India",
               description = "Chess Enthusiast",
               profileImageType = -1
          };
     }

     /// <summary>
     /// Fills an Institution from its arguments, with an empty image URL and a fixed joined-date
     /// string.
     /// </summary>
     private static Institution getInstitutionInfo(int institutionId, string name, long defaultGroupId)
     {
          return new Institution()
          {
               institutionId = institutionId,
               institutionName = name,
               institutionImageURL = string.Empty,
               joinedDate = "12/01/2018",
               defaultGroupId = defaultGroupId
          };
     }

     private static WinRatioStatistics getInstitutionStats(int wonWithB, int wonWithW, int lostWithB, int lostWithW, int drawWithB, int drawWithW, int gameVariation)
     {
          return new WinRatioStatistics()
          {
               wb = 10,
               ww = 20,
               lb = 10,
               lw = 11,
               db = 12,
               dw = 13,
               gameFormat = 19
          };
     }

     /// <summary>
     /// packageName has the same text as NameConstants.SUBSCRIPTION_BRONZE.
     /// </summary>
     private static MyStorePackage getPackageInfo()
     {
          return new MyStorePackage()
          {
               packageId = 1,
               packageName = "Bronze",
               packagePeriod = "Ends on 12 January 2019",
               packageExpiryTime = 12344555555,
               packageItenaries = new List<string> { "abc", "xyz" }
          };
     }

}
