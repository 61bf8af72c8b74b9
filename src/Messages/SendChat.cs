/*
 * Sends a text message to a chat group, with replyChatId naming the chat it answers.
 */
namespace Messages
{
    public class SendChat : BaseMessage
    {
        public SendChat() : base(-1, 1, string.Empty, MessageIDConstants.SENDCHAT) { }
        public long groupId { get; set; }
        public string message { get; set; }
        public long replyChatId { get; set; }
    }
}
