/*
 * Names a player by selectedPlayerId, a field ProfileInfoResponse also carries.
 */
namespace Messages
{
    public class ProfileInfoRequest : BaseMessage
    {
        public ProfileInfoRequest() : base(-1, 1, string.Empty, MessageIDConstants.PROFILEINFOREQUEST)
        {
        }
        public long selectedPlayerId {get; set;}
    }
}
