/*
 * Asks to withdraw a join from the game link gameLinkId.
 */
namespace Messages
{
    public class WithdrawGameJoinRequest : BaseMessage
    {
        public WithdrawGameJoinRequest() : base(-1, 1, string.Empty, MessageIDConstants.WITHDRAWGAMEJOINREQUEST) { }
        public long gameLinkId { get; set; }
    }
}
