/*
 * Requests chats, sending latestReceivedTime as the reference time.
 */
namespace Messages
{
    public class RequestChats : BaseMessage
    {
        public RequestChats() : base(-1, 1, string.Empty, MessageIDConstants.REQUESTCHATS) { }
        public long latestReceivedTime { get; set; }
    }
}
