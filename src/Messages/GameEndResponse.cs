/*
 * A team's answer to a game-end request, given through the acceptType flag.
 */
namespace Messages
{
    public class GameEndResponse : BaseGameMessage
    {
        public GameEndResponse() : base(-1, 1, string.Empty, MessageIDConstants.GAMEENDRESPONSE) { }
        public long teamId { get; set; }
        public bool acceptType { get; set; }
    }
}
