/*
 * Reports a move made by a team on a board, along with both sides' remaining clock time.
 */
namespace Messages
{
    public class MakeMoveResponse : BaseGameMessage
    {
        public MakeMoveResponse() : base(-1, 1, string.Empty, MessageIDConstants.MAKEMOVERESPONSE) { }
        public long teamId { get; set; }
        public string moveName { get; set; }
        public long whiteTimeRemaining { get; set; }
        public long blackTimeRemaining { get; set; }
    }
}
