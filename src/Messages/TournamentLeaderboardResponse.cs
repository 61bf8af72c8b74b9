/*
 * Holds the current round and a TournamentPlayer list carrying standings, points and progress for
 * each player.
 */
using System.Collections.Generic;

namespace Messages
{
    public class TournamentLeaderboardResponse : BaseMessage
    {
        public TournamentLeaderboardResponse() : base(-1, 1, string.Empty, MessageIDConstants.TOURNAMENTLEADERBOARDRESPONSE)
        {
        }
        public int currentRound {get;set;}
        public List<TournamentPlayer> playerList {get;set;}
    }
}
