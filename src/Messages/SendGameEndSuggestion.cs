/*
 * A team's suggestion to end the game on a board, coded by endType.
 */
namespace Messages
{
    public class SendGameEndSuggestion : BaseGameMessage
    {
        public SendGameEndSuggestion() : base(-1, 1, string.Empty, MessageIDConstants.SENDGAMEENDSUGGESTION) { }
        public long teamId { get; set; }
        public int endType { get; set; }
    }
}
