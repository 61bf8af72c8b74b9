/*
 * One entry in a group chat: owner, type, text and sent time, plus reply details, a ChatGameLink,
 * an image and a voice value. ChatList wraps these, and replyChatId is long here while game chat
 * uses int for the same name.
 */
namespace Messages
{
    public class SingleChat : BaseMessage
    {
        public SingleChat() : base(-1, 1, string.Empty, MessageIDConstants.SINGLECHAT) { }

        public long chatId { get; set; }
        public long groupId { get; set; }
        public PlayerChat chatOwner { get; set; }
        public int chatType { get; set; }
        public string replyPlayerName { get; set; }
        public string replyText { get; set; }
        public long replyChatId { get; set; }
        public ChatGameLink gameLink { get; set; }
        public string image { get; set; }
        public string voice { get; set; }
        public string message { get; set; }
        public long sentTime { get; set; }

    }
}
