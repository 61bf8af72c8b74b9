// Part of the game server's stand-in (a plain stand-in, not a rebuilt server): puzzles.
// A posted puzzle keeps one status per player (MessageDataConstants.PuzzleStatus: the
// owner and every invited player start Open; a player who starts solving is Solving, who submits
// Solved; the owner's discussion start moves everyone to Discussion, its end to Completed), the
// players' saved and submitted variations and the discussion's chats. Every change of a player's
// status is pushed to that player as a PuzzleLink; the whole list goes out after login.
using System;
using System.Collections.Generic;
using System.Linq;
using Messages;
using Status = Messages.MessageDataConstants.PuzzleStatus;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>How long a posted puzzle runs (ms); its links count expiryTime down from it.</summary>
        public long PuzzleExpiryMs = 24L * 60 * 60 * 1000;

        private readonly Dictionary<long, PostedPuzzle> puzzles = new Dictionary<long, PostedPuzzle>();

        private sealed class PostedPuzzle
        {
            public Puzzle Puzzle;
            public List<PuzzleVariation> Solutions;
            public DateTime PostedUtc;
            public long ExpiryMs;
            /// <summary>Every participant, the owner first, with their status.</summary>
            public readonly Dictionary<long, Status> Players = new Dictionary<long, Status>();
            public readonly Dictionary<long, List<PuzzleVariation>> Saved = new Dictionary<long, List<PuzzleVariation>>();
            public readonly Dictionary<long, List<PuzzleVariation>> Submitted = new Dictionary<long, List<PuzzleVariation>>();
            public readonly List<PuzzleChat> Chats = new List<PuzzleChat>();

            public long Owner { get { return Puzzle.owner.playerId; } }
        }

        partial void SetupPuzzles()
        {
            On<PostPuzzle>(OnPostPuzzle);
            On<SolvePuzzleRequest>(OnSolvePuzzle);
            On<PuzzleVariationSubmitRequest>(OnPuzzleVariationSubmit);
            On<StartPuzzleDiscussionRequest>(OnStartPuzzleDiscussion);
            On<DiscussPuzzleRequest>(OnDiscussPuzzle);
            On<SendPuzzleChat>((s, m) => AddPuzzleChat(s, m.puzzleId, MessageDataConstants.PuzzleChatType.SimpleChat, m.chatMessage, null, m.replyChatId));
            On<SendPuzzleChatVariation>((s, m) => AddPuzzleChat(s, m.puzzleId, MessageDataConstants.PuzzleChatType.Variation, null, m.variation, m.replyChatId));
            On<EndDiscussionRequest>(OnEndDiscussion);

            AfterLogin.Add((s, u) => Send(s, new PuzzleListResponse
            {
                puzzleList = puzzles.Values.Where(p => p.Players.ContainsKey(u.Id)).Select(p => LinkFor(p, u.Id)).ToList()
            }));
        }

        /// <summary>The player's link: their status, the time since posting and the time left (ms).</summary>
        private PuzzleLink LinkFor(PostedPuzzle p, long playerId)
        {
            long elapsed = (long)(DateTime.UtcNow - p.PostedUtc).TotalMilliseconds;
            return new PuzzleLink { puzzle = p.Puzzle, status = (int)p.Players[playerId], timeElapsed = elapsed, expiryTime = Math.Max(0, p.ExpiryMs - elapsed) };
        }

        /// <summary>The puzzle the user takes part in, or null.</summary>
        private PostedPuzzle PuzzleOf(Session s, long puzzleId, out User u)
        {
            PostedPuzzle p;
            u = UserOf(s);
            return u != null && puzzles.TryGetValue(puzzleId, out p) && p.Players.ContainsKey(u.Id) ? p : null;
        }

        private void SetPuzzleStatus(PostedPuzzle p, long playerId, Status status)
        {
            p.Players[playerId] = status;
            SendToPlayer(playerId, LinkFor(p, playerId));
        }

        /// <summary>The owner gets PostPuzzleResponse, each chosen player and member of a chosen group a PuzzleLink.</summary>
        private void OnPostPuzzle(Session s, PostPuzzle m)
        {
            User u = UserOf(s);
            if (u == null || m.puzzle == null) return;
            Puzzle q = m.puzzle;
            PostedPuzzle p = new PostedPuzzle
            {
                Puzzle = new Puzzle
                {
                    puzzleId = NewId(), owner = ToPlayer<PlayerPuzzle>(u), institutionId = q.institutionId, difficulty = q.difficulty,
                    isWhiteToPlay = q.isWhiteToPlay, result = q.result, moveCount = q.moveCount, description = q.description, fen = q.fen
                },
                Solutions = m.solutions ?? new List<PuzzleVariation>(),
                PostedUtc = DateTime.UtcNow,
                ExpiryMs = PuzzleExpiryMs
            };
            p.Players[u.Id] = Status.Open;
            IEnumerable<long> members = (m.selectedGroupIds ?? new List<long>()).Where(Groups.ContainsKey).SelectMany(g => Groups[g].Members);
            foreach (long id in (m.selectedPlayerIds ?? new List<long>()).Concat(members).Where(Users.ContainsKey))
                p.Players[id] = Status.Open;
            puzzles[p.Puzzle.puzzleId] = p;

            Send(s, new PostPuzzleResponse { puzzleLink = LinkFor(p, u.Id) });
            foreach (long id in p.Players.Keys.Where(id => id != u.Id))
                SendToPlayer(id, LinkFor(p, id));
        }

        /// <summary>Starting to solve makes an open request Solving; the answer carries what the
        /// player submitted, else what they saved.</summary>
        private void OnSolvePuzzle(Session s, SolvePuzzleRequest m)
        {
            User u;
            PostedPuzzle p = PuzzleOf(s, m.puzzleId, out u);
            if (p == null) return;
            if (p.Players[u.Id] == Status.Open && u.Id != p.Owner) SetPuzzleStatus(p, u.Id, Status.Solving);
            List<PuzzleVariation> variations;
            if (!p.Submitted.TryGetValue(u.Id, out variations) && !p.Saved.TryGetValue(u.Id, out variations))
                variations = new List<PuzzleVariation>();
            Send(s, new SolvePuzzleResponse { puzzleId = p.Puzzle.puzzleId, variations = variations });
        }

        /// <summary>Save keeps the variations (Solving); Submit hands them in (Solved).</summary>
        private void OnPuzzleVariationSubmit(Session s, PuzzleVariationSubmitRequest m)
        {
            User u;
            PostedPuzzle p = PuzzleOf(s, m.puzzleId, out u);
            if (p == null) return;
            List<PuzzleVariation> solutions = m.solutions ?? new List<PuzzleVariation>();
            bool submit = m.submitType == MessageDataConstants.PUZZLE_SOLUTION_TYPE_FOR_RESULT;
            if (submit) p.Submitted[u.Id] = solutions;
            else p.Saved[u.Id] = solutions;
            p.Players[u.Id] = submit ? Status.Solved : Status.Solving;
            Send(s, new PuzzleVariationSubmitResponse { submitType = m.submitType, puzzleLink = LinkFor(p, u.Id) });
        }

        private void OnStartPuzzleDiscussion(Session s, StartPuzzleDiscussionRequest m)
        {
            User u;
            PostedPuzzle p = PuzzleOf(s, m.puzzleId, out u);
            if (p == null || p.Owner != u.Id) return;
            foreach (long id in p.Players.Keys.ToList())
                SetPuzzleStatus(p, id, Status.Discussion);
        }

        /// <summary>The submitted variations (the owner's posted solutions among them), each with
        /// the players who sent it, then the discussion's chats so far.</summary>
        private void OnDiscussPuzzle(Session s, DiscussPuzzleRequest m)
        {
            User u;
            PostedPuzzle p = PuzzleOf(s, m.puzzleId, out u);
            if (p == null) return;
            List<SubmittedPuzzleVariation> submitted = new List<SubmittedPuzzleVariation>();
            foreach (KeyValuePair<long, List<PuzzleVariation>> sent in new[] { new KeyValuePair<long, List<PuzzleVariation>>(p.Owner, p.Solutions) }.Concat(p.Submitted))
            {
                foreach (PuzzleVariation v in sent.Value)
                {
                    SubmittedPuzzleVariation same = submitted.FirstOrDefault(x => x.variation.moveNames == v.moveNames);
                    if (same == null)
                        submitted.Add(same = new SubmittedPuzzleVariation { variation = v, submittedPlayers = new List<PlayerPuzzle>() });
                    if (same.submittedPlayers.All(x => x.playerId != sent.Key) && Users.ContainsKey(sent.Key))
                        same.submittedPlayers.Add(ToPlayer<PlayerPuzzle>(Users[sent.Key]));
                }
            }
            Send(s, new DiscussPuzzleResponse { puzzleLink = LinkFor(p, u.Id), submittedVariations = submitted });
            Send(s, new PuzzleChatList { chatList = p.Chats.ToList() });
        }

        /// <summary>A chat or a shared variation, relayed to every participant (the sender too).</summary>
        private void AddPuzzleChat(Session s, long puzzleId, MessageDataConstants.PuzzleChatType type, string text, PuzzleVariation variation, long replyChatId)
        {
            User u;
            PostedPuzzle p = PuzzleOf(s, puzzleId, out u);
            if (p == null) return;
            PuzzleChat chat = new PuzzleChat
            {
                puzzleId = puzzleId, chatId = NewId(), chatType = (int)type, chatOwner = ToPlayer<PlayerPuzzle>(u),
                chatMessage = text, variation = variation, replyChatId = replyChatId
            };
            p.Chats.Add(chat);
            SendToPlayers(p.Players.Keys, chat);
        }

        private void OnEndDiscussion(Session s, EndDiscussionRequest m)
        {
            User u;
            PostedPuzzle p = PuzzleOf(s, m.puzzleId, out u);
            if (p == null || p.Owner != u.Id) return;
            foreach (long id in p.Players.Keys.ToList())
            {
                SetPuzzleStatus(p, id, Status.Completed);
                SendToPlayer(id, new EndDiscussionResponse { puzzleId = p.Puzzle.puzzleId });
            }
        }
    }
}
