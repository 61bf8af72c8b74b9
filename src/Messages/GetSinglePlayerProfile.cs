/*
 * Carries only selectedPlayerId, a long that is zero when not set.
 */
namespace Messages
{
    public class GetSinglePlayerProfile : BaseMessage
    {
        public GetSinglePlayerProfile() : base(-1, 1, string.Empty, MessageIDConstants.GETSINGLEPLAYERPROFILE)
        {
        }
        public long selectedPlayerId {get;set;}
    }
}
