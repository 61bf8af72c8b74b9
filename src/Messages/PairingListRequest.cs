/*
 * Selects pairings by tournamentId and roundNumber; other tournament messages name the tournament
 * tID instead.
 */
namespace Messages
{
    public class PairingListRequest : BaseMessage
    {
        public PairingListRequest() : base(-1, 1, string.Empty, MessageIDConstants.PAIRINGLISTREQUEST)
        {
        }
        public long tournamentId {get;set;}
        public int roundNumber {get;set;}
    }
}
