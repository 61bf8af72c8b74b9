/*
 * Carries one SinglePlayerProfile, the same payload type that CreateUserResponse uses.
 */
namespace Messages
{
    public class FetchUserResponse : BaseMessage
    {
        public FetchUserResponse() : base(-1, 1, string.Empty, MessageIDConstants.FETCHUSERRESPONSE)
        {
        }
        public SinglePlayerProfile playerProfile{get;set;}
    }
}
