/*
 * Full record of a finished game in one message: move list, both teams, setup and result. Its
 * setup fields match BoardSetup's by name and type, its result fields match GameEnd's, and
 * gameType, computerLevel and maxPlayersInMyTeam match GameStart's, so one reply holds what those
 * separate messages carry.
 */
using System.Collections.Generic;

namespace Messages
{
    public class CompletedGameInfoResponse : BaseGameMessage
    {
        public CompletedGameInfoResponse() : base(-1, 1, string.Empty, MessageIDConstants.COMPLETEDGAMEINFORESPONSE) { }

        public string moveList { get; set; }

        public long whiteTeamId { get; set; }
        public List<PlayerGameLobby> whiteTeamPlayers { get; set; }

        public long blackTeamId { get; set; }
        public List<PlayerGameLobby> blackTeamPlayers { get; set; }

        //Game Setup
        public long gameTime { get; set; }
        public long incrementTime { get; set; }
        public bool isMoveTimeConsidered { get; set; }
        public int gameType { get; set; }
        public int gameVariation { get; set; }
        public int gameSubVariation { get; set; }
        public int maxPlayersInMyTeam { get; set; }
        public bool isMyColorWhite { get; set; }
        public string initialFen { get; set; }

        /// <summary>
        /// chatList is a single string here, unlike GameChatList's list of GameChat objects.
        /// </summary>
        public string chatList { get; set; }

        //Game End Details
        public long winnerId { get; set; }
        public int winState { get; set; }
        public int winType { get; set; }
        public int winnerTeamRating { get; set; }
        public int loserTeamRating { get; set; }

        public int computerLevel { get; set; }

    }
}
