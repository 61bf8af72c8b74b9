/*
 * Announces a game's result: winner id, win state and type, and the ratings of the winning and
 * losing teams.
 */
namespace Messages
{
    public class GameEnd : BaseGameMessage
    {
        public GameEnd() : base(-1, 1, string.Empty, MessageIDConstants.GAMEEND) { }

        public long winnerId { get; set; }
        public int winState { get; set; }
        public int winType { get; set; }
        public int winnerTeamRating { get; set; }
        public int loserTeamRating { get; set; }
    }
}
