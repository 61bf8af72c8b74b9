/*
 * Names a player and an institution by ID; LeaderboardResponse has both of these fields too.
 */
namespace Messages
{
    public class LeaderboardRequest : BaseMessage
    {
        public LeaderboardRequest() : base(-1, 1, string.Empty, MessageIDConstants.LEADERBOARDREQUEST)
        {
        }
        public long selectedPlayerId {get;set;}
        public int institutionId{get;set;}
    }
}
