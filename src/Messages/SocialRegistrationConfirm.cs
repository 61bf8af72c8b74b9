/*
 * Holds just an email string and a mobile string, the same pair FetchUserDetailsRequest carries.
 */
namespace Messages
{
    public class SocialRegistrationConfirm : BaseMessage
    {
        public SocialRegistrationConfirm() : base(-1, 1, string.Empty, MessageIDConstants.SOCIALREGISTRATIONCONFIRM)
        {
        }
        public string email{get;set;}
        public string mobile{get;set;}
    }
}
