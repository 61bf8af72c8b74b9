/*
 * Holds only a list of PrizeCategory entries, the same list that TournamentResultResponse carries.
 */
using System.Collections.Generic;

namespace Messages
{
    public class TournamentPrizeInfoList : BaseMessage
    {
        public TournamentPrizeInfoList() : base(-1, 1, string.Empty, MessageIDConstants.TOURNAMENTPRIZEINFOLIST)
        {
        }
        public List<PrizeCategory> prizeCategoryList {get;set;}
    }
}
