// Part of the game server's stand-in (a plain stand-in, not a rebuilt server): the game table
// on the boards of Server.Wars.cs. Moves are relayed as sent (legality is the
// client's rule) with both clocks; team moves are suggested and voted; draws, resignations, flags and
// leaving end a game; game chats go to a team or to the whole board. It plays and judges no chess.
using System;
using System.Collections.Generic;
using System.Linq;
using Messages;
using ChatKind = Messages.MessageDataConstants.GameChatType;
using WinType = Messages.MessageDataConstants.WinType;

namespace GameServer
{
    public partial class Board
    {
        /// <summary>The board's MoveCount when each suggestion was posted: its votes count only until the next move.</summary>
        internal Dictionary<int, int> PostedAt { get; } = new Dictionary<int, int>();
        /// <summary>The team whose draw offer waits for an answer; 0 for none.</summary>
        internal long DrawOfferTeam { get; set; }

        internal List<long> Team(long teamId) { return teamId == WhiteTeamId ? WhitePlayers : teamId == BlackTeamId ? BlackPlayers : new List<long>(); }
        internal long OtherTeam(long teamId) { return teamId == WhiteTeamId ? BlackTeamId : WhiteTeamId; }
        internal long TeamToMove { get { return WhiteToMove ? WhiteTeamId : BlackTeamId; } }
    }

    public partial class Server
    {
        /// <summary>The rating change of each side of a rated decisive game.</summary>
        private const int RatingDelta = 10;

        partial void SetupGames()
        {
            On<MakeMoveRequest>(OnMakeMove);
            On<SendMoveSuggestion>(OnMoveSuggestion);
            On<ChatVoteRequest>(OnChatVote);
            On<SendGameEndSuggestion>(OnGameEndSuggestion);
            On<GameEndRequest>(OnGameEndRequest);
            On<GameEndResponse>(OnGameEndResponse);
            On<SendGameChat>(OnSendGameChat);
            On<SendAvailabilityType>(OnAvailability);
            On<LobbyRequest>(OnLobbyRequest);
        }

        /// <summary>A running board the sender plays on, or null.</summary>
        private Board RunningBoard(Session s, long boardId)
        {
            Board b;
            return Boards.TryGetValue(boardId, out b) && !b.Finished && b.IsPlayer(s.PlayerId) ? b : null;
        }

        /// <summary>Sends to every connection of the board's players and spectators but one.</summary>
        private void SendToBoard(Board b, BaseMessage m, Session except = null)
        {
            HashSet<long> all = new HashSet<long>(b.WhitePlayers.Concat(b.BlackPlayers).Concat(b.Spectators));
            foreach (Session s in Sessions.Where(x => all.Contains(x.PlayerId) && x != except).ToList()) Send(s, m);
        }

        private void OnMakeMove(Session s, MakeMoveRequest m)
        {
            Board b = RunningBoard(s, m.boardId);
            if (b != null && b.TeamOf(s.PlayerId) == b.TeamToMove) PlayMove(b, m.moveName);
        }

        /// <summary>The side to move's clock loses the time since the last move (and gains the
        /// increment); a fallen flag ends the game instead.</summary>
        private void PlayMove(Board b, string moveName)
        {
            long team = b.TeamToMove;
            if (b.ClocksNow()[b.WhiteToMove ? 0 : 1] == 0)
            {
                EndGame(b, b.OtherTeam(team), WinType.Timeout);
                return;
            }
            long used = (long)(DateTime.UtcNow - b.LastMoveUtc).TotalMilliseconds;
            if (b.WhiteToMove) b.WhiteTimeMs = b.WhiteTimeMs - used + b.Template.incrementTime;
            else b.BlackTimeMs = b.BlackTimeMs - used + b.Template.incrementTime;
            b.LastMoveUtc = DateTime.UtcNow;
            b.Moves = (b.Moves + " " + moveName).Trim();
            b.DrawOfferTeam = 0;
            SendToBoard(b, new MakeMoveResponse { boardId = b.Id, teamId = team, moveName = moveName, whiteTimeRemaining = b.WhiteTimeMs, blackTimeRemaining = b.BlackTimeMs });

            int moves = b.MoveCount;
            After((int)Math.Min(int.MaxValue - 100, b.WhiteToMove ? b.WhiteTimeMs : b.BlackTimeMs) + 50, () =>
            {
                if (!b.Finished && b.MoveCount == moves) EndGame(b, b.OtherTeam(b.TeamToMove), WinType.Timeout);
            });
        }

        /// <summary>Sets the result, sends GameEnd to the board (all but one connection) and closes the war.
        /// winnerTeam 0 is a draw.</summary>
        private void EndGame(Board b, long winnerTeam, WinType type, Session except = null)
        {
            War w;
            bool rated = Wars.TryGetValue(b.LinkId, out w) && w.IsRated && winnerTeam != 0;
            b.WinnerTeamId = winnerTeam;
            b.WinState = winnerTeam == 0 ? (int)MessageDataConstants.GameResults.Draw : 1;
            b.WinType = (int)type;
            b.WinnerTeamRating = rated ? RatingDelta : 0;
            b.LoserTeamRating = rated ? -RatingDelta : 0;
            SendToBoard(b, new GameEnd
            {
                boardId = b.Id, winnerId = b.WinnerTeamId, winState = b.WinState, winType = b.WinType,
                winnerTeamRating = b.WinnerTeamRating, loserTeamRating = b.LoserTeamRating
            }, except);
            CloseWar(b);
        }

        /// <summary>Stores a game chat and sends it: teamId &gt; 0 to that team, otherwise to the whole board.</summary>
        private GameChat PostGameChat(Board b, long ownerId, long teamId, ChatKind kind, string message, Action<GameChat> fill = null)
        {
            GameChat chat = new GameChat
            {
                boardId = b.Id, chatId = (int)NewId(), teamId = teamId, chatType = (int)kind, chatMessage = message,
                chatOwner = ToPlayerGames(b, new List<long> { ownerId }).FirstOrDefault(), votedPlayers = new List<long>(),
                sentTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()
            };
            if (fill != null) fill(chat);
            b.Chats.Add(chat);
            if (teamId > 0) SendToPlayers(b.Team(teamId), chat);
            else SendToBoard(b, chat);
            return chat;
        }

        private void OnMoveSuggestion(Session s, SendMoveSuggestion m)
        {
            Board b = RunningBoard(s, m.boardId);
            if (b == null || string.IsNullOrEmpty(m.moveNames)) return;
            GameChat chat = PostGameChat(b, s.PlayerId, b.TeamOf(s.PlayerId), ChatKind.Suggestion, string.Empty, c =>
            {
                c.canVote = m.canVote; c.moveNames = m.moveNames; c.moveNotations = m.moveNotations;
                c.startingMoveNumber = m.startingMoveNumber; c.isWhiteMove = m.isWhiteMove; c.replyChatId = m.replyChatId;
            });
            b.PostedAt[chat.chatId] = b.MoveCount;
        }

        private void OnGameEndSuggestion(Session s, SendGameEndSuggestion m)
        {
            Board b = RunningBoard(s, m.boardId);
            if (b == null) return;
            bool draw = m.endType == 1;
            GameChat chat = PostGameChat(b, s.PlayerId, b.TeamOf(s.PlayerId), draw ? ChatKind.Draw : ChatKind.Resign, draw ? "Let us offer a draw." : "Let us resign.");
            b.PostedAt[chat.chatId] = b.MoveCount;
        }

        /// <summary>A team member's vote on a suggestion of the current move; once more than half the
        /// team is for it, the team plays the move, resigns or offers the draw.</summary>
        private void OnChatVote(Session s, ChatVoteRequest m)
        {
            Board b = RunningBoard(s, m.boardId);
            GameChat chat = b == null ? null : b.Chats.FirstOrDefault(c => c.chatId == m.chatId && b.PostedAt.ContainsKey(c.chatId));
            if (chat == null || chat.teamId != b.TeamOf(s.PlayerId) || b.PostedAt[chat.chatId] != b.MoveCount) return;
            if (chat.chatType == (int)ChatKind.Suggestion && !chat.canVote) return;
            chat.votedPlayers.Remove(s.PlayerId);
            if (m.vote) chat.votedPlayers.Add(s.PlayerId);
            SendToPlayers(b.Team(chat.teamId), new ChatVoteResponse { boardId = b.Id, chatId = chat.chatId, votedPlayers = chat.votedPlayers.ToList() });
            if (chat.votedPlayers.Count * 2 <= b.Team(chat.teamId).Count) return;

            b.PostedAt.Remove(chat.chatId);
            if (chat.chatType == (int)ChatKind.Resign) EndGame(b, b.OtherTeam(chat.teamId), WinType.Resign);
            else if (chat.chatType == (int)ChatKind.Draw) OfferDraw(b, chat.teamId);
            else if (b.TeamToMove == chat.teamId)
            {
                PlayMove(b, chat.moveNames.Split(' ')[0]);
                if (!b.Finished) PostGameChat(b, chat.chatOwner.playerId, chat.teamId, ChatKind.MoveDisplay, string.Empty, c =>
                {
                    c.moveNames = chat.moveNames.Split(' ')[0]; c.moveNotations = chat.moveNotations.Split(' ')[0];
                    c.startingMoveNumber = chat.startingMoveNumber; c.isWhiteMove = chat.isWhiteMove;
                });
            }
        }

        private void OfferDraw(Board b, long team)
        {
            b.DrawOfferTeam = team;
            SendToPlayers(b.Team(b.OtherTeam(team)), new GameEndRequest { boardId = b.Id, teamId = team, requestType = 1 });
        }

        private void OnGameEndRequest(Session s, GameEndRequest m)
        {
            Board b = RunningBoard(s, m.boardId);
            if (b == null) return;
            long team = b.TeamOf(s.PlayerId);
            if (m.requestType == 1) OfferDraw(b, team);
            else if (m.requestType == 2) EndGame(b, b.OtherTeam(team), WinType.Resign);
        }

        /// <summary>The answer to the other side's draw offer: accepted, the game is drawn; declined,
        /// the offering side is told.</summary>
        private void OnGameEndResponse(Session s, GameEndResponse m)
        {
            Board b = RunningBoard(s, m.boardId);
            if (b == null || b.DrawOfferTeam == 0 || b.DrawOfferTeam == b.TeamOf(s.PlayerId)) return;
            long offering = b.DrawOfferTeam;
            b.DrawOfferTeam = 0;
            if (m.acceptType) EndGame(b, 0, WinType.Agreed);
            else SendToPlayers(b.Team(offering), new GameEndResponse { boardId = b.Id, teamId = b.TeamOf(s.PlayerId), acceptType = false });
        }

        /// <summary>teamId -1 is the chat with the opponents (the whole board sees it); otherwise the sender's team.</summary>
        private void OnSendGameChat(Session s, SendGameChat m)
        {
            Board b = RunningBoard(s, m.boardId);
            if (b != null) PostGameChat(b, s.PlayerId, m.teamId < 0 ? -1 : b.TeamOf(s.PlayerId), ChatKind.SimpleChat, m.chatMessage);
        }

        /// <summary>Going on vacation (type 2, duration in seconds) or coming back (type 1) is told on
        /// every running board of the player.</summary>
        private void OnAvailability(Session s, SendAvailabilityType m)
        {
            bool back = m.availabilityType == 1;
            string message = back ? "I am back." : "On vacation for " + (m.duration / 86400) + " days.";
            foreach (Board b in Boards.Values.Where(x => !x.Finished && x.IsPlayer(s.PlayerId)).ToList())
                PostGameChat(b, s.PlayerId, 0, back ? ChatKind.Available : ChatKind.OnVacation, message);
        }

        /// <summary>Leaving a running game resigns it; the others get GameEnd, the leaver the lobby.</summary>
        private void OnLobbyRequest(Session s, LobbyRequest m)
        {
            Board b = RunningBoard(s, m.boardId);
            if (b != null) EndGame(b, b.OtherTeam(b.TeamOf(s.PlayerId)), WinType.Resign, s);
            Send(s, new LobbyResponse { boardId = m.boardId, success = Boards.ContainsKey(m.boardId) });
        }
    }
}
