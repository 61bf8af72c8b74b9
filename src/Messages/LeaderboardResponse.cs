/*
 * Holds LobbyPlayer entries with their rating lists for the named player and institution, plus
 * previousSeasonId, a long that defaults to zero.
 */
using System.Collections.Generic;

namespace Messages
{
    public class LeaderboardResponse : BaseMessage
    {
        public LeaderboardResponse() : base(-1, 1, string.Empty, MessageIDConstants.LEADERBOARDRESPONSE)
        {
        }
        public long selectedPlayerId {get;set;}
        public int institutionId{get;set;}
        public List<LobbyPlayer> playerList{get;set;}
        public long previousSeasonId{get; set;}
    }
}
