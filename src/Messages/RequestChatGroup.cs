/*
 * Requests the details of one chat group by its groupId.
 */
namespace Messages
{
    public class RequestChatGroup : BaseMessage
    {
        public RequestChatGroup() : base(-1, 1, string.Empty, MessageIDConstants.REQUESTCHATGROUP) { }
        public long groupId { get; set; }
    }
}
