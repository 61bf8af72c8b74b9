/*
 * Wraps a batch of SingleChat entries in one list.
 */
using System.Collections.Generic;

namespace Messages
{
    public class ChatList : BaseMessage
    {
        public ChatList() : base(-1, 1, string.Empty, MessageIDConstants.CHATLIST) { }

        public List<SingleChat> chatList { get; set; }
    }
}
