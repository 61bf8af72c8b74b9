/*
 * A fieldless message tagged only with TOURNAMENTLISTREQUEST.
 */
namespace Messages
{
    public class TournamentListRequest : BaseMessage
    {
        public TournamentListRequest() : base(-1, 1, string.Empty, MessageIDConstants.TOURNAMENTLISTREQUEST)
        {
        }
    }
}
