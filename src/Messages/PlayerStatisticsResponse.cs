/*
 * Holds per-format GameFormatStatistics for a player, plus monthWiseStatistics, a list of lists in
 * which each inner list holds one group of such entries.
 */
using System.Collections.Generic;

namespace Messages
{
    public class PlayerStatisticsResponse : BaseMessage
    {
        public PlayerStatisticsResponse() : base(-1, 1, string.Empty, MessageIDConstants.PLAYERSTATISTICSRESPONSE)
        {
        }
        public long selectedPlayerId {get;set;}
        public List<GameFormatStatistics> gameStatisticsList{get;set;}
        public List<List<GameFormatStatistics>> monthWiseStatistics{get;set;}
    }
}
