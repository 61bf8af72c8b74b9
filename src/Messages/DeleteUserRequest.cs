/*
 * Carries one userId, a field DeleteUserResponse also has.
 */
namespace Messages
{
    public class DeleteUserRequest : BaseMessage
    {
        public DeleteUserRequest() : base(-1, 1, string.Empty, MessageIDConstants.DELETEUSERREQUEST)
        {
        }
        public long userId{get;set;}
    }
}
