/*
 * Requests the completed puzzle list, sending latestCompletedTime as the reference time.
 */
namespace Messages
{
    public class CompletedPuzzleListRequest : BaseMessage
    {
        public CompletedPuzzleListRequest() : base(-1, 1, string.Empty, MessageIDConstants.COMPLETEDPUZZLELISTREQUEST) { }
        public long latestCompletedTime { get; set; }


    }
}
