/*
 * Pairs a tournament tID with its TournamentItem summary and a PrizeCategory list, whose PrizeItem
 * entries each hold a TournamentPlayer.
 */
using System.Collections.Generic;

namespace Messages
{
    public class TournamentResultResponse : BaseMessage
    {
        public TournamentResultResponse() : base(-1, 1, string.Empty, MessageIDConstants.TOURNAMENTRESULTRESPONSE)
        {
        }
        public long tID {get;set;}
        public TournamentItem tournamentInfo {get;set;}
        public List<PrizeCategory> prizeCategoryList {get;set;}
    }
}
