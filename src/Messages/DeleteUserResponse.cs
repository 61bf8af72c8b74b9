/*
 * Pairs a userId with a success flag; an unset flag reads as false.
 */
namespace Messages
{
    public class DeleteUserResponse : BaseMessage
    {
        public DeleteUserResponse() : base(-1, 1, string.Empty, MessageIDConstants.DELETEUSERRESPONSE)
        {
        }
        public long userId{get;set;}
        public bool success{get;set;}
    }
}
