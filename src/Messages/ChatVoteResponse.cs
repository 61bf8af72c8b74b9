/*
 * Reports, for one chat entry on a board, the ids of players who have voted.
 */
using System.Collections.Generic;

namespace Messages
{
    public class ChatVoteResponse : BaseGameMessage
    {
        public ChatVoteResponse() : base(-1, 1, string.Empty, MessageIDConstants.CHATVOTERESPONSE) { }
        public int chatId { get; set; }
        public List<long> votedPlayers { get; set; }
    }
}
