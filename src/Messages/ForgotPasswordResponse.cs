/*
 * Reply to a forgot-password request, carrying only a success flag.
 */
namespace Messages
{
    public class ForgotPasswordResponse : BaseMessage
    {
        public ForgotPasswordResponse() : base(-1, 1, string.Empty, MessageIDConstants.FORGOTPASSWORDRESPONSE) { }
        public bool success { get; set; }
    }
}
