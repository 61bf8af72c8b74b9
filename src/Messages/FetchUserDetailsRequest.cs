/*
 * Holds an email string and a mobile string, either of which may be left null.
 */
namespace Messages
{
    public class FetchUserDetailsRequest : BaseMessage
    {
        public FetchUserDetailsRequest() : base(-1, 1, string.Empty, MessageIDConstants.FETCHUSERDETAILSREQUEST)
        {
        }
        public string email{ get; set;}
        public string mobile{ get; set;}
    }
}
