// Part of the game server's stand-in (a plain stand-in, not a rebuilt server): the lobby's wars:
// war templates, game links and their chats, joining, cancelling and
// withdrawing, one-to-one chat groups for a single opponent, the academy list, and the boards a war
// plays on with the start sequence sent to a player or spectator. Moves, clocks, game chats and the
// game's end are the game table's (Server.Games.cs): it works on the Board below.
using System;
using System.Collections.Generic;
using System.Linq;
using Messages;
using Newtonsoft.Json;
using LinkStatus = Messages.MessageDataConstants.GameLinkStatus;

namespace GameServer
{
    /// <summary>A war (the client's game link): made from a template by a broadcast, joined until both
    /// teams are full, then played on a Board. Team A's first player is the creator.</summary>
    public partial class War
    {
        public long Id { get; set; }
        public long CreatorId { get; set; }
        public GameTemplate Template { get; set; }
        public int InstitutionId { get; set; }
        public bool IsRated { get; set; }
        /// <summary>1 white, 2 black, 3 either: the creator's (team A's) colour.</summary>
        public int ColorPreference { get; set; }
        public int ComputerLevel { get; set; }
        public List<long> TeamA { get; set; } = new List<long>();
        public List<long> TeamB { get; set; } = new List<long>();
        /// <summary>MessageDataConstants.GameLinkStatus: 1 open, 2 someone joined, 4 full and playing
        /// (registration closed), 5 completed, 6 cancelled.</summary>
        public int Status { get; set; } = (int)LinkStatus.Open;
        public List<long> GroupIds { get; set; } = new List<long>();
        /// <summary>The chat that carries the link in each group; an update replaces it.</summary>
        public Dictionary<long, long> ChatIds { get; set; } = new Dictionary<long, long>();
        /// <summary>Where the creator is in none of GroupIds (a challenged academy's group): their own
        /// academy's group, in which only they get the link, kept as CreatorChat; 0 otherwise.</summary>
        public long CreatorGroupId { get; set; }
        public SingleChat CreatorChat { get; set; }
        public long BoardId { get; set; }
        /// <summary>1 team A won, 2 team B won, 3 draw (GameLinkPrefab).</summary>
        public int WinTeam { get; set; }
        public int WinType { get; set; }
        public long CompletedTime { get; set; }

        /// <summary>Seats per team by game type, as the lobby's cards and search popup draw them.</summary>
        public int TeamASize { get { return Template.gameType == (int)MessageDataConstants.GameType.TeamVsTeam || Template.gameType == (int)MessageDataConstants.GameType.TeamVsOne ? 4 : 1; } }
        public int TeamBSize { get { return Template.gameType == (int)MessageDataConstants.GameType.TeamVsTeam || Template.gameType == (int)MessageDataConstants.GameType.OneVsTeam ? 4 : 1; } }
        public bool IsPlayer(long playerId) { return TeamA.Contains(playerId) || TeamB.Contains(playerId); }
    }

    /// <summary>A board a war is played on. Moves are kept as the client sends them ("e2e4 e7e5 …"),
    /// clocks in ms as they stood at LastMoveUtc; the side to move's clock runs from then.</summary>
    public partial class Board
    {
        public const string StartFen = "rnbqkbnr/pppppppp/8/8/8/8/PPPPPPPP/RNBQKBNR w KQkq - 0 1 - -";

        public long Id { get; set; }
        public long LinkId { get; set; }
        public BaseGameTemplate Template { get; set; }
        public string InitialFen { get; set; } = StartFen;
        public int ComputerLevel { get; set; }
        public long WhiteTeamId { get; set; }
        public long BlackTeamId { get; set; }
        /// <summary>Player ids; a computer side is empty.</summary>
        public List<long> WhitePlayers { get; set; } = new List<long>();
        public List<long> BlackPlayers { get; set; } = new List<long>();
        public string Moves { get; set; } = string.Empty;
        public long WhiteTimeMs { get; set; }
        public long BlackTimeMs { get; set; }
        public DateTime LastMoveUtc { get; set; }
        public HashSet<long> Spectators { get; set; } = new HashSet<long>();
        public List<GameChat> Chats { get; set; } = new List<GameChat>();
        // The result, as GameEnd carries it.
        public bool Finished { get; set; }
        /// <summary>The winning team id (WhiteTeamId or BlackTeamId); 0 with WinState 2 (draw).</summary>
        public long WinnerTeamId { get; set; }
        public int WinState { get; set; }
        public int WinType { get; set; }
        public int WinnerTeamRating { get; set; }
        public int LoserTeamRating { get; set; }
        /// <summary>A tournament table's board: sent after BoardSetup in the start sequence.</summary>
        public TournamentGameInfo TournamentInfo { get; set; }

        internal Server Server;

        public int MoveCount { get { return Moves.Split(' ', StringSplitOptions.RemoveEmptyEntries).Length; } }
        public bool WhiteToMove { get { return MoveCount % 2 == 0; } }
        public bool IsPlayer(long playerId) { return WhitePlayers.Contains(playerId) || BlackPlayers.Contains(playerId); }
        /// <summary>The team id of a player; 0 for a spectator.</summary>
        public long TeamOf(long playerId) { return WhitePlayers.Contains(playerId) ? WhiteTeamId : BlackPlayers.Contains(playerId) ? BlackTeamId : 0; }

        /// <summary>Both clocks now: the side to move's less the time since the last move.</summary>
        public long[] ClocksNow()
        {
            long running = Finished ? 0 : (long)(DateTime.UtcNow - LastMoveUtc).TotalMilliseconds;
            return WhiteToMove
                ? new[] { Math.Max(0, WhiteTimeMs - running), BlackTimeMs }
                : new[] { WhiteTimeMs, Math.Max(0, BlackTimeMs - running) };
        }

        /// <summary>The start sequence for one player or spectator, as HardcodedData.StartGame sends it:
        /// GameStart, then 0.5 s later BoardSetup, a tournament board's TournamentGameInfo, PlayerList,
        /// CurrentBoardState with the moves so far and GameChatList (the table's Board makes its squares
        /// in Start, a frame after the scene loads), to the connections that got the GameStart.</summary>
        internal void SendStartTo(long playerId)
        {
            bool black = BlackPlayers.Contains(playerId);
            List<Session> to = Server.Sessions.Where(s => s.PlayerId == playerId).ToList();
            Server.SendToPlayer(playerId, new GameStart
            {
                boardId = Id, gameType = Template.gameType, computerLevel = ComputerLevel, name = Template.name,
                maxPlayersInMyTeam = Math.Max(1, (black ? BlackPlayers : WhitePlayers).Count)
            });
            Server.After(500, () => SendSetupTo(playerId, to));
        }

        private void SendSetupTo(long playerId, List<Session> to)
        {
            Action<BaseMessage> send = m => { foreach (Session s in to.Where(Server.Sessions.Contains)) Server.Send(s, m); };
            bool black = BlackPlayers.Contains(playerId), player = IsPlayer(playerId);
            long team = TeamOf(playerId);
            long[] clocks = ClocksNow();
            send(new BoardSetup
            {
                boardId = Id, initialFen = InitialFen, gameVariation = Template.gameVariation, gameSubVariation = Template.gameSubVariation,
                gameTime = Template.duration, incrementTime = Template.incrementTime, isMoveTimeConsidered = Template.isMoveTimeConsidered,
                isMyColorWhite = !black, amIActive = player
            });
            if (TournamentInfo != null) send(TournamentInfo);
            send(new PlayerList
            {
                boardId = Id, whiteTeamId = WhiteTeamId, blackTeamId = BlackTeamId,
                whiteTeamPlayers = Server.ToPlayerGames(this, WhitePlayers), blackTeamPlayers = Server.ToPlayerGames(this, BlackPlayers)
            });
            send(new CurrentBoardState { boardId = Id, moveList = Moves, whiteTimeRemaining = clocks[0], blackTimeRemaining = clocks[1] });
            send(new GameChatList { boardId = Id, chatList = Chats.Where(c => c.teamId <= 0 || c.teamId == team).ToList() });
        }
    }

    public partial class Server
    {
        /// <summary>Templates by id, as NewGameCreationRequest sent them (with the creator in playerId).</summary>
        internal readonly Dictionary<long, NewGameCreationRequest> Templates = new Dictionary<long, NewGameCreationRequest>();
        internal readonly Dictionary<long, War> Wars = new Dictionary<long, War>();
        internal readonly Dictionary<long, Board> Boards = new Dictionary<long, Board>();

        partial void SetupWars()
        {
            On<MyWarsRequest>(OnMyWars);
            On<NewGameCreationRequest>(OnNewGameCreation);
            On<BroadCastNewGameRequest>(OnBroadcastNewGame);
            On<InitiateSingleChat>(OnInitiateSingleChat);
            On<AcceptGame>(OnAcceptGame);
            On<CancelNewGameRequest>(OnCancelNewGame);
            On<WithdrawGameJoinRequest>(OnWithdrawGameJoin);
            On<PlayerJoin>(OnPlayerJoin);
            On<WatchWar>(OnWatchWar);
            On<UnwatchWar>((s, m) => { Board b; if (Boards.TryGetValue(m.boardId, out b)) b.Spectators.Remove(s.PlayerId); });
            On<CompletedGameInfoRequest>(OnCompletedGameInfo);
            AfterLogin.Add((s, u) =>
            {
                List<SingleChat> mine = Wars.Values.Where(w => w.CreatorId == u.Id && w.CreatorChat != null).Select(w => w.CreatorChat).ToList();
                if (mine.Count > 0) Send(s, new ChatList { chatList = mine });
            });
            On<AllInstitutionRequest>((s, m) =>
            {
                // The academies' default groups first, so the client knows a challenged academy's group.
                Send(s, new ChatGroupList { chatGroupList = Academies.Values.Select(a => ToChatGroup(Groups[a.DefaultGroupId])).ToList() });
                Send(s, new AllInstitutionResponse
                {
                    institutionList = Academies.Values.Select(a => new Institution
                    {
                        institutionId = a.InstitutionId, institutionName = a.InstitutionName, institutionImageURL = a.InstitutionImageURL, defaultGroupId = a.DefaultGroupId
                    }).ToList()
                });
            });
        }

        private void OnMyWars(Session s, MyWarsRequest m)
        {
            List<GameLink> wars = Wars.Values.Where(w => w.IsPlayer(s.PlayerId) && w.Status <= (int)LinkStatus.Completed).Select(ToGameLink<GameLink>).ToList();
            Send(s, new MyWarsResponse { warsList = wars });
        }

        private void OnNewGameCreation(Session s, NewGameCreationRequest m)
        {
            if (UserOf(s) == null || m.gameTemplate == null) return;
            long id = NewId();
            m.playerId = s.PlayerId;
            Templates[id] = m;
            Send(s, new NewGameCreationResponse { templateId = id });
        }

        /// <summary>Makes the war of the creator's template: against the computer it starts at once,
        /// otherwise the link goes to every member of the chosen groups.</summary>
        private void OnBroadcastNewGame(Session s, BroadCastNewGameRequest m)
        {
            NewGameCreationRequest t;
            if (!Templates.TryGetValue(m.templateId, out t) || t.playerId != s.PlayerId) return;
            Templates.Remove(m.templateId);
            War w = new War
            {
                Id = NewId(), CreatorId = s.PlayerId, Template = t.gameTemplate, InstitutionId = t.institutionId, IsRated = t.isRated,
                ColorPreference = t.colorPreference, ComputerLevel = t.gameTemplate.computerLevel,
                GroupIds = (m.groupIds ?? new List<long>()).Where(Groups.ContainsKey).ToList()
            };
            w.TeamA.Add(s.PlayerId);
            Academy home;
            if (!w.GroupIds.Any(g => Groups[g].Members.Contains(s.PlayerId)) && Academies.TryGetValue(s.InstitutionId, out home))
                w.CreatorGroupId = home.DefaultGroupId;
            Wars[w.Id] = w;
            if (w.ComputerLevel > 0) StartWar(w);
            else SendLinkChats(w);
        }

        /// <summary>The one-to-one group of the two players, made on first use (institution as sent).</summary>
        private void OnInitiateSingleChat(Session s, InitiateSingleChat m)
        {
            User me = UserOf(s), other;
            if (me == null || !Users.TryGetValue(m.recepientId, out other)) return;
            Group g = Groups.Values.FirstOrDefault(x => x.IsSingleUser && x.Members.Count == 2 && x.Members.Contains(me.Id) && x.Members.Contains(other.Id));
            if (g == null)
            {
                g = new Group { GroupId = NewId(), InstitutionId = m.institutionId, GroupName = other.Name, IsSingleUser = true, Members = { me.Id, other.Id } };
                Groups[g.GroupId] = g;
                SendToPlayers(g.Members, ToChatGroup(g));
            }
            else Send(s, ToChatGroup(g));
        }

        private void OnAcceptGame(Session s, AcceptGame m)
        {
            War w;
            if (!Wars.TryGetValue(m.gameLinkId, out w)) return;
            bool joined = false;
            if (w.Status < (int)LinkStatus.GameStarted && !w.IsPlayer(s.PlayerId))
            {
                List<long> team = m.joinTeamA ? w.TeamA : w.TeamB;
                if (team.Count < (m.joinTeamA ? w.TeamASize : w.TeamBSize))
                {
                    team.Add(s.PlayerId);
                    w.Status = (int)LinkStatus.Registering;
                    joined = true;
                }
            }
            if (!joined)
            {
                Send(s, ToAcceptGameResponse(w));
                return;
            }
            bool full = w.TeamA.Count == w.TeamASize && w.TeamB.Count == w.TeamBSize;
            if (full) StartWar(w, true);
            else
            {
                SendToPlayers(w.TeamA.Concat(w.TeamB), ToAcceptGameResponse(w));
                SendLinkChats(w);
            }
        }

        private void OnCancelNewGame(Session s, CancelNewGameRequest m)
        {
            War w;
            bool ok = Wars.TryGetValue(m.gameLinkId, out w) && w.CreatorId == s.PlayerId && w.Status < (int)LinkStatus.GameStarted;
            if (ok) w.Status = (int)LinkStatus.Declined;
            Send(s, new CancelNewGameResponse { gameLinkId = m.gameLinkId, success = ok });
            if (ok) SendLinkChats(w);
        }

        private void OnWithdrawGameJoin(Session s, WithdrawGameJoinRequest m)
        {
            War w;
            bool ok = Wars.TryGetValue(m.gameLinkId, out w) && w.CreatorId != s.PlayerId && w.IsPlayer(s.PlayerId) && w.Status < (int)LinkStatus.GameStarted;
            if (ok)
            {
                w.TeamA.Remove(s.PlayerId);
                w.TeamB.Remove(s.PlayerId);
                w.Status = w.TeamA.Count + w.TeamB.Count > 1 ? (int)LinkStatus.Registering : (int)LinkStatus.Open;
            }
            Send(s, new WithdrawGameJoinResponse { gameLinkId = m.gameLinkId, success = ok });
            if (ok) SendLinkChats(w);
        }

        private void OnPlayerJoin(Session s, PlayerJoin m)
        {
            Board b;
            if (Boards.TryGetValue(m.boardId, out b) && b.IsPlayer(s.PlayerId)) b.SendStartTo(s.PlayerId);
        }

        private void OnWatchWar(Session s, WatchWar m)
        {
            Board b;
            if (!Boards.TryGetValue(m.boardId, out b) || b.IsPlayer(s.PlayerId)) return;
            b.Spectators.Add(s.PlayerId);
            b.SendStartTo(s.PlayerId);
        }

        private void OnCompletedGameInfo(Session s, CompletedGameInfoRequest m)
        {
            Board b;
            if (!Boards.TryGetValue(m.boardId, out b) || !b.Finished) return;
            bool black = b.BlackPlayers.Contains(s.PlayerId);
            long team = b.TeamOf(s.PlayerId);
            Send(s, new CompletedGameInfoResponse
            {
                boardId = b.Id, gameType = b.Template.gameType, computerLevel = b.ComputerLevel,
                maxPlayersInMyTeam = Math.Max(1, (black ? b.BlackPlayers : b.WhitePlayers).Count), isMyColorWhite = !black,
                initialFen = b.InitialFen, gameVariation = b.Template.gameVariation, gameSubVariation = b.Template.gameSubVariation,
                gameTime = b.Template.duration, incrementTime = b.Template.incrementTime, isMoveTimeConsidered = b.Template.isMoveTimeConsidered,
                whiteTeamId = b.WhiteTeamId, blackTeamId = b.BlackTeamId,
                whiteTeamPlayers = ToLobbyPlayers(b.WhitePlayers, b.Template, b.ComputerLevel), blackTeamPlayers = ToLobbyPlayers(b.BlackPlayers, b.Template, b.ComputerLevel),
                moveList = b.Moves, chatList = JsonConvert.SerializeObject(b.Chats.Where(c => c.teamId <= 0 || c.teamId == team).ToList()),
                winnerId = b.WinnerTeamId, winState = b.WinState, winType = b.WinType,
                winnerTeamRating = b.WinnerTeamRating, loserTeamRating = b.LoserTeamRating
            });
        }

        /// <summary>Both teams are full (or the opponent is the computer): the board is made, the link
        /// closes its registration, and each player gets the start sequence.</summary>
        private void StartWar(War w, bool byJoin = false)
        {
            // Team A (the creator's) plays white unless the creator asked for black.
            bool aWhite = w.ColorPreference != 2;
            Board b = new Board
            {
                Id = NewId(), LinkId = w.Id, Template = w.Template, ComputerLevel = w.ComputerLevel, Server = this,
                WhiteTeamId = NewId(), BlackTeamId = NewId(),
                WhitePlayers = (aWhite ? w.TeamA : w.TeamB).ToList(), BlackPlayers = (aWhite ? w.TeamB : w.TeamA).ToList(),
                WhiteTimeMs = w.Template.duration, BlackTimeMs = w.Template.duration, LastMoveUtc = DateTime.UtcNow
            };
            Boards[b.Id] = b;
            w.BoardId = b.Id;
            w.Status = (int)LinkStatus.RegClosed;
            if (byJoin) SendToPlayers(w.TeamA.Concat(w.TeamB), ToAcceptGameResponse(w));
            SendLinkChats(w);
            foreach (long p in b.WhitePlayers.Concat(b.BlackPlayers)) b.SendStartTo(p);
        }

        /// <summary>Finishes a board whose result is set; the war it plays, if any, closes: the link is
        /// Completed with the winning team, and its chats go out. For the game table's GameEnd.</summary>
        internal void CloseWar(Board b)
        {
            lock (Sync)
            {
                War w;
                b.Finished = true;
                if (!Wars.TryGetValue(b.LinkId, out w)) return;
                bool aWhite = b.WhitePlayers.Count > 0 ? w.TeamA.Contains(b.WhitePlayers[0]) : !w.TeamA.Contains(b.BlackPlayers.FirstOrDefault());
                long teamAId = aWhite ? b.WhiteTeamId : b.BlackTeamId;
                w.WinTeam = b.WinState == (int)MessageDataConstants.GameResults.Draw ? 3 : b.WinnerTeamId == teamAId ? 1 : 2;
                w.WinType = b.WinType;
                w.CompletedTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                w.Status = (int)LinkStatus.Completed;
                SendLinkChats(w);
            }
        }

        /// <summary>The link as a chat (chatType 9) in each chosen group, kept in the group's history in
        /// place of its last state and sent to every member and to the link's players; a creator who is
        /// in none of the groups gets it in CreatorGroupId instead.</summary>
        private void SendLinkChats(War w)
        {
            foreach (long groupId in w.GroupIds.Distinct())
            {
                SingleChat chat = LinkChat(w, groupId);
                Group g = Groups[groupId];
                g.Chats.RemoveAll(c => c.chatId == chat.chatId);
                g.Chats.Add(chat);
                SendToPlayers(g.Members.Concat(w.TeamA).Concat(w.TeamB).Append(w.CreatorId).Where(p => p != w.CreatorId || w.CreatorGroupId == 0), chat);
            }
            if (w.CreatorGroupId == 0) return;
            w.CreatorChat = LinkChat(w, w.CreatorGroupId);
            SendToPlayer(w.CreatorId, w.CreatorChat);
        }

        /// <summary>The link's chat in a group; its chat id there stays, so an update replaces it.</summary>
        private SingleChat LinkChat(War w, long groupId)
        {
            User creator;
            Users.TryGetValue(w.CreatorId, out creator);
            long chatId;
            if (!w.ChatIds.TryGetValue(groupId, out chatId)) w.ChatIds[groupId] = chatId = NewId();
            return new SingleChat
            {
                chatId = chatId, groupId = groupId, chatType = MessageDataConstants.CHAT_TYPE_GAME_LINK,
                chatOwner = creator == null ? null : ToPlayer<PlayerChat>(creator), gameLink = ToGameLink<ChatGameLink>(w),
                sentTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()
            };
        }

        internal T ToGameLink<T>(War w) where T : BaseGameLink, new()
        {
            return new T
            {
                gameLinkId = w.Id, linkStatus = w.Status, institutionId = w.InstitutionId, isRated = w.IsRated, computerLevel = w.ComputerLevel,
                runningBoardId = w.BoardId, winTeam = w.WinTeam, winType = w.WinType, completedTime = w.CompletedTime,
                teamAPlayers = ToLobbyPlayers(w.TeamA, w.Template, 0).Cast<BasePlayer>().ToList(), teamBPlayers = ToLobbyPlayers(w.TeamB, w.Template, 0).Cast<BasePlayer>().ToList(),
                selectedGroupList = w.GroupIds.ToList(), selectedGroupNames = w.GroupIds.Select(g => Groups[g].GroupName).ToList(),
                gameTemplate = new ChatGameTemplate
                {
                    gameType = w.Template.gameType, name = w.Template.name, duration = w.Template.duration, incrementTime = w.Template.incrementTime,
                    isMoveTimeConsidered = w.Template.isMoveTimeConsidered, computerLevel = w.Template.computerLevel,
                    gameVariation = w.Template.gameVariation, gameSubVariation = w.Template.gameSubVariation
                }
            };
        }

        private AcceptGameResponse ToAcceptGameResponse(War w)
        {
            return new AcceptGameResponse { gameLinkId = w.Id, teamAPlayers = ToLobbyPlayers(w.TeamA, w.Template, 0), teamBPlayers = ToLobbyPlayers(w.TeamB, w.Template, 0), linkStatus = w.Status };
        }

        /// <summary>Players for the lobby, rated by their season rating of the game's format (gameFormatList
        /// index + 1 is the gameSubVariation); an empty side with a computer level is the computer.</summary>
        private List<PlayerGameLobby> ToLobbyPlayers(List<long> ids, BaseGameTemplate template, int computerLevel)
        {
            List<PlayerGameLobby> players = ids.Where(Users.ContainsKey).Select(id =>
            {
                PlayerGameLobby player = ToPlayer<PlayerGameLobby>(Users[id]);
                player.rating = Ratings(Users[id].CurrentSeasonRatingList).ElementAtOrDefault(template.gameSubVariation - 1);
                return player;
            }).ToList();
            if (players.Count == 0 && computerLevel > 0) players.Add(new PlayerGameLobby { name = "Computer Level " + computerLevel });
            return players;
        }

        internal List<PlayerGame> ToPlayerGames(Board b, List<long> ids)
        {
            return ToLobbyPlayers(ids, b.Template, b.ComputerLevel).Select(p => new PlayerGame
            {
                boardId = b.Id, playerId = p.playerId, name = p.name, rating = p.rating, fbId = p.fbId, isCoach = p.isCoach, profilePicType = p.profilePicType
            }).ToList();
        }

        /// <summary>Runs the action under Sync after a delay.</summary>
        internal void After(int milliseconds, Action action)
        {
            System.Threading.Tasks.Task.Delay(milliseconds).ContinueWith(_ =>
            {
                lock (Sync)
                {
                    try { action(); } catch (Exception e) { Write("   delayed action failed: " + e); }
                }
            });
        }

        // ---- for the tests and the game table ----

        /// <summary>A copy of the wars so far, oldest first.</summary>
        public List<War> AllWars() { lock (Sync) return Wars.Values.OrderBy(w => w.Id).ToList(); }

        /// <summary>The board a war plays on, or null. Change it under Sync.</summary>
        public Board BoardOfWar(long gameLinkId)
        {
            lock (Sync) { War w; Board b; return Wars.TryGetValue(gameLinkId, out w) && Boards.TryGetValue(w.BoardId, out b) ? b : null; }
        }
    }
}
