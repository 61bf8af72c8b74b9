/*
 * Carries one seasonId, matching the seasonId field of SeasonEndResponse.
 */
namespace Messages
{
    public class SeasonEndRequest : BaseMessage
    {
        public SeasonEndRequest() : base(-1, 1, string.Empty, MessageIDConstants.SEASONENDREQUEST)
        {
        }
        public long seasonId {get; set;}
    }
}
