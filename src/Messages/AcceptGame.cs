/*
 * Request to accept a game link, naming its gameLinkId and whether the sender joins team A.
 */
namespace Messages
{
    public class AcceptGame : BaseMessage
    {
        public AcceptGame() : base(-1, 1, string.Empty, MessageIDConstants.ACCEPTGAME) { }
        public long gameLinkId { get; set; }
        public bool joinTeamA { get; set; }
    }
}
