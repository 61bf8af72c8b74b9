/*
 * Holds an integer status, the user's name and type, a temporary-password flag, an fbID and the
 * current Institution record.
 */
namespace Messages
{
    public class LoginResponse : BaseMessage
    {
        public LoginResponse() : base(-1, 1, string.Empty, MessageIDConstants.LOGINRESPONSE)
        {
        }
        public int status{get;set;}
        public string name{get;set;}
        public Institution currentInstitution{get;set;}
        public bool isTemporaryPassword{get;set;}
        public int userType{get;set;}
        public long fbID { get; set; }
    }
}
