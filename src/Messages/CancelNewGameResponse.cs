/*
 * Reply to a cancel request, echoing gameLinkId with a success flag.
 */
namespace Messages
{
    public class CancelNewGameResponse : BaseMessage
    {
        public CancelNewGameResponse() : base(-1, 1, string.Empty, MessageIDConstants.CANCELNEWGAMERESPONSE) { }
        public long gameLinkId { get; set; }
        public bool success { get; set; }
    }
}
