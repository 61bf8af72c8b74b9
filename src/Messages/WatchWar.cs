/*
 * Asks to watch the game on boardId; carries no other fields.
 */
namespace Messages
{
    public class WatchWar : BaseGameMessage
    {
        public WatchWar() : base(-1, 1, string.Empty, MessageIDConstants.WATCHWAR) { }
    }
}
