/*
 * Holds only an integer status code, which is zero when not set.
 */
namespace Messages
{
    public class UpdateProfileResponse : BaseMessage
    {
        public UpdateProfileResponse() : base(-1, 1, string.Empty, MessageIDConstants.UPDATEPROFILERESPONSE)
        {
        }
        public int status{get;set;}
    }
}
