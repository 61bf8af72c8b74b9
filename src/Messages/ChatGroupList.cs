/*
 * Wraps a list of ChatGroup entries sent together as one message.
 */
using System.Collections.Generic;

namespace Messages
{
    public class ChatGroupList : BaseMessage
    {
        public ChatGroupList() : base(-1, 1, string.Empty, MessageIDConstants.CHATGROUPLIST) { }

        public List<ChatGroup> chatGroupList { get; set; }
    }
}
