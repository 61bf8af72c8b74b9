/*
 * Wraps a single SocialLogin record as loginData, which is null unless the sender assigns it.
 */
namespace Messages
{
    public class SocialRegistrationConfirmResponse : BaseMessage
    {
        public SocialRegistrationConfirmResponse() : base(-1, 1, string.Empty, MessageIDConstants.SOCIALREGISTRATIONCONFIRMRESPONSE)
        {
        }

        public SocialLogin loginData {get;set;}
    }
}
