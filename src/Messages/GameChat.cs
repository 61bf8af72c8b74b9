/*
 * One in-game team chat entry, which may be plain text, a move suggestion or a reply. Its move
 * fields mirror SendMoveSuggestion, its reply fields point back to an earlier chatId, and
 * votedPlayers with voteExpiry track voting on the entry.
 */
using System.Collections.Generic;

namespace Messages
{
    public class GameChat : BaseGameMessage
    {
        public GameChat() : base(-1, 1, string.Empty, MessageIDConstants.GAMECHAT) { }

        public int chatId { get; set; }
        public long teamId { get; set; }
        public int chatType { get; set; }
        /// <summary>
        /// chatOwner is a PlayerGame, so it also carries that player's boardId.
        /// </summary>
        public PlayerGame chatOwner { get; set; }
        public bool canVote { get; set; }
        public string moveNames { get; set; }
        public string moveNotations { get; set; }
        public string chatMessage { get; set; }
        public List<long> votedPlayers { get; set; }
        public long voteExpiry { get; set; }
        public string replyPlayerName { get; set; }
        public string replyText { get; set; }
        public int replyChatId { get; set; }
        public int startingMoveNumber { get; set; }
        public bool isWhiteMove { get; set; }
        public long sentTime { get; set; }

    }
}
