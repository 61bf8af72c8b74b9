/*
 * Names one tournament by tID, the key that TournamentItem also carries.
 */
namespace Messages
{
    public class TournamentLobbyRequest : BaseMessage
    {
        public TournamentLobbyRequest() : base(-1, 1, string.Empty, MessageIDConstants.TOURNAMENTLOBBYREQUEST)
        {
        }
        public long tID {get;set;}
    }
}
