/*
 * Carries only selectedPlayerId, a field PlayerStatisticsResponse also has next to its results.
 */
namespace Messages
{
    public class PlayerStatisticsRequest : BaseMessage
    {
        public PlayerStatisticsRequest() : base(-1, 1, string.Empty, MessageIDConstants.PLAYERSTATISTICSREQUEST)
        {
        }
        public long selectedPlayerId {get;set;}
    }
}
