/*
 * Gives highest and current rating with a WinRatioStatistics breakdown; PlayerStatisticsResponse
 * and ProfileInfoResponse hold lists of these.
 */
namespace Messages
{
    public class GameFormatStatistics : BaseMessage
    {
        public GameFormatStatistics() : base(-1, 1, string.Empty, MessageIDConstants.GAMEFORMATSTATISTICS)
        {
        }
        public int highestRating{get;set;}
        public int currentRating{get;set;}
        public WinRatioStatistics winRatio{get;set;}
    }
}
