/*
 * Carries a social sign-in: account ID, first and last name, gender, link, a businessToken string,
 * email, mobile, app version, an embedded DeviceDetails, a channel code and an institution ID.
 * SocialRegistrationConfirmResponse holds one as loginData.
 */
namespace Messages
{
    public class SocialLogin : BaseMessage
    {
        public SocialLogin() : base(-1, 1, string.Empty, MessageIDConstants.SOCIALLOGIN)
        {
        }
        public long fbId {get;set;} // User Id if available
        public string firstName {get;set;}
        public string lastName {get;set;}
        public string gender {get;set;}
        public string link {get;set;}
        public string businessToken {get;set;}
        public string email {get;set;}
        public string appVersion {get;set;}
        public DeviceDetails deviceDetails {get;set;}
        public string mobile {get;set;}
        public int loginChannel {get; set;} // 2 - FB, 3 - Google
        public int loginInstitutionID {get;set;}
    }
}
