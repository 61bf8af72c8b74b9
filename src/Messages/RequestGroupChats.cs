/*
 * Requests a group's chats, sending groupId and recentChatId as the reference chat.
 */
namespace Messages
{
    public class RequestGroupChats : BaseMessage
    {
        public RequestGroupChats() : base(-1, 1, string.Empty, MessageIDConstants.REQUESTGROUPCHATS) { }
        public long recentChatId { get; set; }
        public long groupId { get; set; }
    }
}
