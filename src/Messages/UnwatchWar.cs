/*
 * Asks to stop watching the game on boardId; carries no other fields.
 */
namespace Messages
{
    public class UnwatchWar : BaseGameMessage
    {
        public UnwatchWar() : base(-1, 1, string.Empty, MessageIDConstants.UNWATCHWAR) { }
    }
}
