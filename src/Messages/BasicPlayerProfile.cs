/*
 * A short player record of type code, name, email, mobile and package name; PlayerListResponse
 * carries a list of these.
 */
namespace Messages
{
    public class BasicPlayerProfile : BaseMessage
    {
        public BasicPlayerProfile() : base(-1, 1, string.Empty, MessageIDConstants.BASICPLAYERPROFILE)
        {
        }
        public int userType {get;set;}
        public string name {get;set;}
        public string email {get;set;}
        public string mobile {get;set;}
        public string packageName{get;set;}
    }
}
