/*
 * Asks for the sender to leave the chat group groupId.
 */
namespace Messages
{
    public class ExitGroup : BaseMessage
    {
        public ExitGroup() : base(-1, 1, string.Empty, MessageIDConstants.EXITGROUP) { }

        public long groupId { get; set; }
    }
}
