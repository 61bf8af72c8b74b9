/*
 * Selects a tournament by tID and a roundNumber; PairingListRequest names the same pair
 * tournamentId and roundNumber.
 */
namespace Messages
{
    public class TournamentLeaderboardRequest : BaseMessage
    {
        public TournamentLeaderboardRequest() : base(-1, 1, string.Empty, MessageIDConstants.TOURNAMENTLEADERBOARDREQUEST)
        {
        }
        public long tID {get;set;}
        public int roundNumber {get;set;}
    }
}
