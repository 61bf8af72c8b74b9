/*
 * Casts a true or false vote on the game chat entry chatId.
 */
namespace Messages
{
    public class ChatVoteRequest : BaseGameMessage
    {
        public ChatVoteRequest() : base(-1, 1, string.Empty, MessageIDConstants.CHATVOTEREQUEST) { }
        public int chatId { get; set; }
        public bool vote { get; set; }
    }
}
