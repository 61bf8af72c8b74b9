/*
 * Base for messages about one game board; adds boardId to BaseMessage's header fields.
 */
namespace Messages
{
    public class BaseGameMessage : BaseMessage
    {
        public BaseGameMessage(long playerId, int appNo, string sessionId, int messageId) : base(playerId, appNo, sessionId, messageId) { }

        public long boardId { get; set; }
    }
}
