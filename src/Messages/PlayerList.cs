/*
 * Lists the players on a board by side: a team id and a PlayerGame list for white, and the same
 * for black.
 */
using System.Collections.Generic;

namespace Messages
{
    public class PlayerList : BaseGameMessage
    {
        public PlayerList() : base(-1, 1, string.Empty, MessageIDConstants.PLAYERLIST) { }

        public long whiteTeamId { get; set; }
        public List<PlayerGame> whiteTeamPlayers { get; set; }

        public long blackTeamId { get; set; }
        public List<PlayerGame> blackTeamPlayers { get; set; }

    }
}
