/*
 * Collects login credentials (email or mobile plus password), the app version, an embedded
 * DeviceDetails, two institution IDs and a channel code; isLogin is a flag that defaults to false.
 */
namespace Messages
{
    public class LoginRequest : BaseMessage
    {
        public LoginRequest() : base(-1, 1, string.Empty, MessageIDConstants.LOGINREQUEST)
        {
        }
        public string email {get;set;}
        public string mobile {get;set;}
        public string password {get;set;}
        public bool isLogin {get;set;}
        public string appVersion {get;set;}
        public DeviceDetails deviceDetails {get;set;}
        public int registerInstitutionID { get;set;}
        public int loginInstitutionID {get;set;}
        public int loginChannel {get;set;} // 0 - Email, 1 - Phone, 2 - FB
    }
}
