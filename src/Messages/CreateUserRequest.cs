/*
 * Wraps one SinglePlayerProfile, the same type that CreateUserResponse and FetchUserResponse
 * carry.
 */
namespace Messages
{
    public class CreateUserRequest : BaseMessage
    {
        public CreateUserRequest() : base(-1, 1, string.Empty, MessageIDConstants.CREATEUSERREQUEST)
        {
        }
        public SinglePlayerProfile playerProfile {get;set;}
    }
}
