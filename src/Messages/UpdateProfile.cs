/*
 * Wraps one MyProfile record, the same type that ProfileInfoResponse holds.
 */
namespace Messages
{
    public class UpdateProfile : BaseMessage
    {
        public UpdateProfile() : base(-1, 1, string.Empty, MessageIDConstants.UPDATEPROFILE)
        {
        }
        public MyProfile profile{get;set;}
    }
}
