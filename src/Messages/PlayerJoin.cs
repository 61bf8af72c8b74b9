/*
 * Game message about a player joining; carries only boardId and headers.
 */
namespace Messages
{
    public class PlayerJoin : BaseGameMessage
    {
        public PlayerJoin() : base(-1, 1, string.Empty, MessageIDConstants.PLAYERJOIN) { }
    }
}
