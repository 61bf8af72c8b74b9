/*
 * A BaseGameTemplate subtype that adds nothing but its own message ID.
 */
namespace Messages
{
    public class TournamentGameTemplate : BaseGameTemplate
    {
        public TournamentGameTemplate() : base(-1, 1, string.Empty, MessageIDConstants.TOURNAMENTGAMETEMPLATE)
        {
        }
    }
}
