/*
 * Asks to take admin rights in the chat group groupId away from userId.
 */
namespace Messages
{
    public class RemoveUserAdmin : BaseMessage
    {
        public RemoveUserAdmin() : base(-1, 1, string.Empty, MessageIDConstants.REMOVEUSERADMIN) { }

        public long groupId { get; set; }
        public long userId { get; set; }
    }
}
