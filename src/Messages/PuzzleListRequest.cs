/*
 * A fieldless message whose constructor passes the usual base arguments, split over several lines.
 */
namespace Messages
{
    public class PuzzleListRequest : BaseMessage
    {
        public PuzzleListRequest() : base(-1,
                                   1,
                                   string.Empty,
                                   MessageIDConstants.PUZZLELISTREQUEST)
        {
        }
    }
}
