/*
 * Extends BasePlayer rather than BaseMessage, adding all-time and current-season rating lists that
 * stay null until set.
 */
using System.Collections.Generic;

namespace Messages
{
    public class LobbyPlayer : BasePlayer
    {
        public LobbyPlayer() : base(-1, 1, string.Empty, MessageIDConstants.LOBBYPLAYER)
        {
        }
        public List<int> allTimeRatingList{get; set;}
        public List<int> currentSeasonRatingList{get; set;}
    }
}
