/*
 * Reports a failed join; unlike PlayerJoin it derives from BaseMessage, so it carries no boardId.
 */
namespace Messages
{
    public class PlayerJoinFailure : BaseMessage
    {
        public PlayerJoinFailure() : base(-1, 1, string.Empty, MessageIDConstants.PLAYERJOINFAILURE) { }
    }
}
