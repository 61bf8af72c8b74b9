/*
 * Carries a single SinglePlayerProfile, shaped exactly like CreateUserRequest apart from its
 * message ID constant.
 */
namespace Messages
{
    public class CreateUserResponse : BaseMessage
    {
        /// <summary>
        /// Returns the created profile.
        /// </summary>
        public CreateUserResponse() : base(-1, 1, string.Empty, MessageIDConstants.CREATEUSERRESPONSE)
        {
        }
        public SinglePlayerProfile playerProfile {get;set;}
    }
}
