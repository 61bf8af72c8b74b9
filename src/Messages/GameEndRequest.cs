/*
 * A team's request to end the game on a board, coded by requestType.
 */
namespace Messages
{
    public class GameEndRequest : BaseGameMessage
    {
        public GameEndRequest() : base(-1, 1, string.Empty, MessageIDConstants.GAMEENDREQUEST) { }
        public long teamId { get; set; }
        public int requestType { get; set; }
    }
}
