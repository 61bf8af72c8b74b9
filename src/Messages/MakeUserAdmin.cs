/*
 * Asks to give admin rights in the chat group groupId to userId.
 */
namespace Messages
{
    public class MakeUserAdmin : BaseMessage
    {
        public MakeUserAdmin() : base(-1, 1, string.Empty, MessageIDConstants.MAKEUSERADMIN) { }

        public long groupId { get; set; }
        public long userId { get; set; }
    }
}
