/*
 * Signals a game starting on a board with its type, computer level, team size limit and name.
 */
namespace Messages
{
    public class GameStart : BaseGameMessage
    {
        public GameStart() : base(-1, 1, string.Empty, MessageIDConstants.GAMESTART) { }

        public int gameType { get; set; }
        public int computerLevel { get; set; }
        public int maxPlayersInMyTeam { get; set; }
        public string name { get; set; }
    }
}
