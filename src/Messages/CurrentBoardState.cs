/*
 * Snapshot of a board: the moves played so far as one string and both sides' remaining clock time.
 */
namespace Messages
{
    public class CurrentBoardState : BaseGameMessage
    {
        public CurrentBoardState() : base(-1, 1, string.Empty, MessageIDConstants.CURRENTBOARDSTATE) { }

        public string moveList { get; set; }
        public long whiteTimeRemaining { get; set; }
        public long blackTimeRemaining { get; set; }
    }
}
