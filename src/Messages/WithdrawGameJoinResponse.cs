/*
 * Reply to a withdrawal, echoing gameLinkId with a success flag.
 */
namespace Messages
{
    public class WithdrawGameJoinResponse : BaseMessage
    {
        public WithdrawGameJoinResponse() : base(-1, 1, string.Empty, MessageIDConstants.WITHDRAWGAMEJOINRESPONSE) { }

        public long gameLinkId { get; set; }
        public bool success { get; set; }
    }
}
