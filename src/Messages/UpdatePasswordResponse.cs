/*
 * Holds a single success flag, which reads as false when left unset.
 */
namespace Messages
{
    public class UpdatePasswordResponse : BaseMessage
    {
        public UpdatePasswordResponse() : base(-1, 1, string.Empty, MessageIDConstants.UPDATEPASSWORDRESPONSE)
        {
        }
        public bool success {get;set;}
    }
}
