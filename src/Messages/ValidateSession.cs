/*
 * Header-only message; its sessionId and playerId carry all it sends.
 */
namespace Messages
{
    public class ValidateSession : BaseMessage
    {
        public ValidateSession() : base(-1, 1, string.Empty, MessageIDConstants.VALIDATESESSION) { }
    }
}
