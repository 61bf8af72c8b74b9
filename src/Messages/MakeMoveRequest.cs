/*
 * Sends one move, by name, for a team on a given board.
 */
namespace Messages
{
    public class MakeMoveRequest : BaseGameMessage
    {
        public MakeMoveRequest() : base(-1, 1, string.Empty, MessageIDConstants.MAKEMOVEREQUEST) { }
        public long teamId { get; set; }
        public string moveName { get; set; }
    }
}
