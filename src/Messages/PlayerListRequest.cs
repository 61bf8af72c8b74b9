/*
 * Carries one institutionId, the same field PlayerListResponse carries.
 */
namespace Messages
{
    public class PlayerListRequest : BaseMessage
    {
        public PlayerListRequest() : base(-1, 1, string.Empty, MessageIDConstants.PLAYERLISTREQUEST)
        {
        }
        public int institutionId{get;set;}
    }
}
