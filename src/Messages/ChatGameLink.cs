/*
 * BaseGameLink under the CHATGAMELINK ID, as embedded in SingleChat.
 */
namespace Messages
{
    public class ChatGameLink : BaseGameLink
    {
        public ChatGameLink() : base(-1, 1, string.Empty, MessageIDConstants.CHATGAMELINK) { }
    }
}
