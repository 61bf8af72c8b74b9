/*
 * Asks to cancel the new game identified by gameLinkId.
 */
namespace Messages
{
    public class CancelNewGameRequest : BaseMessage
    {
        public CancelNewGameRequest() : base(-1, 1, string.Empty, MessageIDConstants.CANCELNEWGAMEREQUEST) { }

        public long gameLinkId { get; set; }
    }
}
