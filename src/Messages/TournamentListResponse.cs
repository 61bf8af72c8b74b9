/*
 * Carries a list of TournamentItem summaries, which is null until the sender assigns it.
 */
using System.Collections.Generic;

namespace Messages
{
    public class TournamentListResponse : BaseMessage
    {
        public TournamentListResponse() : base(-1, 1, string.Empty, MessageIDConstants.TOURNAMENTLISTRESPONSE)
        {
        }
        public List<TournamentItem> itemList {get;set;}
    }
}
