/*
 * Sets up a board for the receiving player: starting FEN, variant, clock time and increment, which
 * colour this player has, and whether they are active.
 */
namespace Messages
{
    public class BoardSetup : BaseGameMessage
    {
        public BoardSetup() : base(-1, 1, string.Empty, MessageIDConstants.BOARDSETUP) { }

        public string initialFen { get; set; }
        public int gameVariation { get; set; }
        public int gameSubVariation { get; set; }
        public long gameTime { get; set; }
        public long incrementTime { get; set; }
        public bool isMyColorWhite { get; set; }
        public bool amIActive { get; set; }
        public bool isMoveTimeConsidered { get; set; }

    }
}
