/*
 * Carries the current and new password strings; UpdatePasswordResponse holds the outcome as a
 * flag.
 */
namespace Messages
{
    public class UpdatePasswordRequest : BaseMessage
    {
        public UpdatePasswordRequest() : base(-1, 1, string.Empty, MessageIDConstants.UPDATEPASSWORDREQUEST)
        {
        }
        public string currPassword {get;set;}
        public string newPassword {get;set;}
    }
}
