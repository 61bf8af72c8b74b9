/*
 * Wraps a single TournamentItem, the same summary record that TournamentListResponse lists.
 */
namespace Messages
{
    public class TournamentLobbyResponse : BaseMessage
    {
        public TournamentLobbyResponse() : base(-1, 1, string.Empty, MessageIDConstants.TOURNAMENTLOBBYRESPONSE)
        {
        }
        public TournamentItem tournamentItem {get;set;}
    }
}
