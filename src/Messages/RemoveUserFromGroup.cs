/*
 * Asks to remove the user userId from the chat group identified by groupId.
 */
namespace Messages
{
    public class RemoveUserFromGroup : BaseMessage
    {
        public RemoveUserFromGroup() : base(-1, 1, string.Empty, MessageIDConstants.REMOVEUSERFROMGROUP) { }

        public long groupId { get; set; }
        public long userId { get; set; }
    }
}
