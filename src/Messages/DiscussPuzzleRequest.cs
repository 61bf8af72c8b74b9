/*
 * Asks to open a discussion of the puzzle with id puzzleId.
 */
namespace Messages
{
    public class DiscussPuzzleRequest : BaseMessage
    {
        public DiscussPuzzleRequest() : base(-1, 1, string.Empty, MessageIDConstants.DISCUSSPUZZLEREQUEST) { }
        public long puzzleId { get; set; }
    }
}
