/*
 * Holds a board ID and an integer game type code, both zero by default.
 */
namespace Messages
{
    public class CurrentGameInfo : BaseMessage
    {
        public CurrentGameInfo() : base(-1, 1, string.Empty, MessageIDConstants.CURRENTGAMEINFO)
        {
        }
        public long boardId{get;set;}
        public int gameType{get;set;}
    }
}
