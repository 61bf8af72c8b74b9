/*
 * Holds a game format code and six integer counters with two-letter names; GameFormatStatistics
 * embeds one as winRatio.
 */
namespace Messages
{
    public class WinRatioStatistics : BaseMessage
    {
        public WinRatioStatistics() : base(-1, 1, string.Empty, MessageIDConstants.WINRATIOSTATISTICS)
        {
        }
        public int gameFormat {get; set;}
        public int ww {get;set;}
        public int wb {get;set;}
        public int lw {get;set;}
        public int lb {get;set;}
        public int dw {get;set;}
        public int db {get;set;}
    }
}
