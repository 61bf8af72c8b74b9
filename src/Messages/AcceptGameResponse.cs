/*
 * Reply to an accept, carrying the link's status code, an acceptance time and both teams as
 * PlayerGameLobby lists, which stay null unless assigned.
 */
using System.Collections.Generic;

namespace Messages
{
    public class AcceptGameResponse : BaseMessage
    {
        public AcceptGameResponse() : base(-1, 1, string.Empty, MessageIDConstants.ACCEPTGAMERESPONSE) { }
        public long gameLinkId { get; set; }
        public List<PlayerGameLobby> teamAPlayers { get; set; }
        public List<PlayerGameLobby> teamBPlayers { get; set; }
        public int linkStatus { get; set; }
        public long acceptTime { get; set; }
    }
}
