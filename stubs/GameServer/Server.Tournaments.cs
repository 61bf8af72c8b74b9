// Part of the game server's stand-in (a plain stand-in, not a rebuilt server): tournaments.
// Tournaments come from seed.json "tournaments": rounds, time slots,
// registered players with their points, prizes. The current round's pairing is made from the
// players in standings order (1 v 2, 3 v 4 …, or teams of four in a team-vs-team tournament: 1-4 v 5-8
// …; an odd one out has a bye) once the round has started;
// before that the round has no pairing. When a table's slot time has come (seen at a listing) its
// game gets a Board (Server.Wars.cs: team A white, the table's TournamentGameInfo in the start
// sequence) that its players enter with Play and others watch; the table's status and result follow
// the board. A time-slot request is relayed to the other side of the table and kept as the pairing's
// requested slot; the answer is relayed back and, when accepted, moves the pairing to that slot. A finished tournament ("finished": true, its last round over)
// is not listed; its result is pushed to its players after their login.
using System;
using System.Collections.Generic;
using System.Linq;
using Messages;
using PairingStatus = Messages.MessageDataConstants.PairingLinkStatus;

namespace GameServer
{
    /// <summary>A tournament. Seeded only; startsIn and the slots' startsIn are ms from the server's start.</summary>
    public class Tournament
    {
        public TournamentItem Item { get; set; }
        public List<TournamentSlot> TimeSlots { get; set; } = new List<TournamentSlot>();
        /// <summary>Registered players: playerId, name (users' own names win), points.</summary>
        public List<TournamentPlayer> Players { get; set; } = new List<TournamentPlayer>();
        public List<PrizeCategory> Prizes { get; set; } = new List<PrizeCategory>();
        public bool Finished { get; set; }
        /// <summary>The current round's pairing; null until the round has started.</summary>
        internal List<PairingItem> Pairings;
    }

    public class TournamentSlot
    {
        public int SlotID { get; set; }
        public string SlotName { get; set; }
        /// <summary>When its games start, in ms from the server's start.</summary>
        public long StartsIn { get; set; }
    }

    public partial class Server
    {
        internal readonly List<Tournament> Tournaments = new List<Tournament>();
        private DateTime tournamentClock;

        partial void SetupTournaments()
        {
            Tournaments.AddRange(Seed["tournaments"]?.ToObject<List<Tournament>>() ?? new List<Tournament>());
            tournamentClock = DateTime.UtcNow;

            On<TournamentListRequest>((s, m) => Send(s, new TournamentListResponse
            {
                itemList = Tournaments.Where(t => !t.Finished).Select(t => ItemFor(t, UserOf(s))).ToList()
            }));
            On<TournamentLobbyRequest>(OnTournamentLobbyRequest);
            On<PairingListRequest>((s, m) => Send(s, PairingsOf(TournamentOf(m.tournamentId), m.roundNumber)));
            On<AvailableTimeSlotRequest>((s, m) => Send(s, SlotsOf(TournamentOf(m.tID), m.currentRound)));
            On<TimeSlotChangeRequest>(OnTimeSlotChangeRequest);
            On<TimeSlotChangeResponse>(OnTimeSlotChangeResponse);
            AfterLogin.Add((s, u) =>
            {
                foreach (Tournament t in Tournaments.Where(t => t.Finished && t.Players.Any(p => p.playerId == u.Id)))
                    Send(s, ResultOf(t, u));
            });
        }

        private Tournament TournamentOf(long tID)
        {
            return Tournaments.FirstOrDefault(t => t.Item.tID == tID);
        }

        private long MsLeft(long startsIn)
        {
            return Math.Max(0, startsIn - (long)(DateTime.UtcNow - tournamentClock).TotalMilliseconds);
        }

        private TournamentItem ItemFor(Tournament t, User u)
        {
            TournamentItem i = t.Item;
            return new TournamentItem
            {
                tID = i.tID, name = i.name, startDate = i.startDate, endDate = i.endDate, startsIn = MsLeft(i.startsIn),
                maxReg = i.maxReg, regCount = t.Players.Count, totalRounds = i.totalRounds, currentRound = i.currentRound,
                totalCashPrize = i.totalCashPrize, joined = u != null && t.Players.Any(p => p.playerId == u.Id),
                template = i.template, canRegister = i.canRegister
            };
        }

        /// <summary>The players by points (seed order among equals), standings 1-based.</summary>
        private List<TournamentPlayer> Standings(Tournament t)
        {
            return t.Players.OrderByDescending(p => p.points).Select((p, n) =>
            {
                User u;
                bool known = Users.TryGetValue(p.playerId, out u);
                return new TournamentPlayer
                {
                    playerId = p.playerId, name = known ? u.Name : p.name, fbId = known ? u.FbId : 0,
                    profilePicType = known ? u.ProfilePicType : -1, initialStanding = t.Players.IndexOf(p) + 1,
                    currentStanding = n + 1, points = p.points
                };
            }).ToList();
        }

        private void OnTournamentLobbyRequest(Session s, TournamentLobbyRequest m)
        {
            Tournament t = TournamentOf(m.tID);
            if (t == null) return;
            Send(s, new TournamentLobbyResponse { tournamentItem = ItemFor(t, UserOf(s)) });
            Send(s, new TournamentLeaderboardResponse { currentRound = t.Item.currentRound, playerList = Standings(t) });
            Send(s, PairingsOf(t, t.Item.currentRound));
            Send(s, new TournamentPrizeInfoList { prizeCategoryList = t.Prizes });
            Send(s, SlotsOf(t, 0));
        }

        private static TimeSlot ToTimeSlot(TournamentSlot slot)
        {
            return slot == null ? null : new TimeSlot { slotID = slot.SlotID, slotName = slot.SlotName };
        }

        /// <summary>Round 0 = the full slot list, which the client stores.</summary>
        private AvailableTimeSlotResponse SlotsOf(Tournament t, int round)
        {
            return new AvailableTimeSlotResponse
            {
                currentRound = round, timeSlotList = t == null ? new List<TimeSlot>() : t.TimeSlots.Select(ToTimeSlot).ToList()
            };
        }

        private PairingListResponse PairingsOf(Tournament t, int round)
        {
            PairingListResponse r = new PairingListResponse { currentRound = round, pairingList = new List<PairingItem>() };
            if (t == null || round != t.Item.currentRound || t.Finished || MsLeft(t.Item.startsIn) > 0) return r;
            if (t.Pairings == null)
            {
                List<TournamentPlayer> order = Standings(t);
                int size = t.Item.template.gameType == (int)MessageDataConstants.GameType.TeamVsTeam ? 4 : 1;
                t.Pairings = Enumerable.Range(0, (order.Count + 2 * size - 1) / (2 * size)).Select(n => new PairingItem
                {
                    tableNumber = n + 1, teamAPlayers = order.Skip(2 * n * size).Take(size).ToList(), teamBPlayers = order.Skip((2 * n + 1) * size).Take(size).ToList(),
                    selectedTimeSlot = ToTimeSlot(t.TimeSlots[0]), gameStatus = (int)PairingStatus.NotStarted
                }).ToList();
            }
            foreach (PairingItem p in t.Pairings)
            {
                p.gameStartsIn = MsLeft(t.TimeSlots.First(x => x.SlotID == p.selectedTimeSlot.slotID).StartsIn);
                if (p.boardId == 0 && p.gameStartsIn == 0 && p.teamBPlayers.Count > 0) p.boardId = StartTable(t, p);
                Board b;
                if (Boards.TryGetValue(p.boardId, out b))
                    p.gameStatus = (int)(!b.Finished ? PairingStatus.Running : b.WinState == (int)MessageDataConstants.GameResults.Draw ? PairingStatus.Draw
                        : b.WinnerTeamId == b.WhiteTeamId ? PairingStatus.TeamAWon : PairingStatus.TeamAWon + 1);
                r.pairingList.Add(p);
            }
            return r;
        }

        /// <summary>The table's board, its game about to begin; returns its id.</summary>
        private long StartTable(Tournament t, PairingItem p)
        {
            Board b = new Board
            {
                Id = NewId(), Template = t.Item.template, Server = this, WhiteTeamId = NewId(), BlackTeamId = NewId(),
                WhitePlayers = p.teamAPlayers.Select(x => x.playerId).ToList(), BlackPlayers = p.teamBPlayers.Select(x => x.playerId).ToList(),
                WhiteTimeMs = t.Item.template.duration, BlackTimeMs = t.Item.template.duration, LastMoveUtc = DateTime.UtcNow,
                TournamentInfo = new TournamentGameInfo { tID = t.Item.tID, name = t.Item.name, roundNo = t.Item.currentRound, tableNo = p.tableNumber }
            };
            Boards[b.Id] = b;
            return b.Id;
        }

        private PairingItem PairingOf(long tID, int round, int table)
        {
            Tournament t = TournamentOf(tID);
            return t == null || t.Pairings == null || round != t.Item.currentRound ? null : t.Pairings.FirstOrDefault(p => p.tableNumber == table);
        }

        private static IEnumerable<long> OthersAt(PairingItem p, long playerId)
        {
            return p.teamAPlayers.Concat(p.teamBPlayers).Select(x => x.playerId).Where(id => id != playerId);
        }

        private void OnTimeSlotChangeRequest(Session s, TimeSlotChangeRequest m)
        {
            PairingItem p = PairingOf(m.tID, m.currentRound, m.tableNumber);
            TournamentSlot slot = p == null ? null : TournamentOf(m.tID).TimeSlots.FirstOrDefault(x => x.SlotID == m.slotID);
            if (slot == null) return;
            p.requestedTimeSlot = ToTimeSlot(slot);
            m.sessionId = string.Empty;
            SendToPlayers(OthersAt(p, s.PlayerId), m);
        }

        private void OnTimeSlotChangeResponse(Session s, TimeSlotChangeResponse m)
        {
            PairingItem p = PairingOf(m.tID, m.currentRound, m.tableNumber);
            if (p == null) return;
            if (m.accept) p.selectedTimeSlot = ToTimeSlot(TournamentOf(m.tID).TimeSlots.FirstOrDefault(x => x.SlotID == m.slotID)) ?? p.selectedTimeSlot;
            p.requestedTimeSlot = null;
            m.sessionId = string.Empty;
            SendToPlayers(OthersAt(p, s.PlayerId), m);
        }

        /// <summary>Each prize goes to the player whose standing is its position.</summary>
        private TournamentResultResponse ResultOf(Tournament t, User u)
        {
            List<TournamentPlayer> standings = Standings(t);
            foreach (PrizeItem p in t.Prizes.SelectMany(c => c.prizeList))
                p.player = standings.FirstOrDefault(x => x.currentStanding == p.position);
            return new TournamentResultResponse { tID = t.Item.tID, tournamentInfo = ItemFor(t, u), prizeCategoryList = t.Prizes };
        }

        /// <summary>For the tests: the board of a table of the current round, or null. Change it under Sync.</summary>
        public Board BoardOfTable(long tID, int tableNumber)
        {
            lock (Sync)
            {
                PairingItem p = PairingOf(tID, TournamentOf(tID)?.Item.currentRound ?? 0, tableNumber);
                Board b;
                return p != null && Boards.TryGetValue(p.boardId, out b) ? b : null;
            }
        }
    }
}
