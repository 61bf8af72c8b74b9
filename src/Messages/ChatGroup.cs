/*
 * One chat group: id, institution, name and image, its members as PlayerChat entries and its
 * admins as a list of user ids.
 */
using System;
using System.Collections.Generic;

namespace Messages
{
    public class ChatGroup : BaseMessage
    {
        public ChatGroup() : base(-1, 1, string.Empty, MessageIDConstants.CHATGROUP) { }

        public long groupId { get; set; }
        public int institutionId { get; set; }
        public string groupName { get; set; }
        public bool isSingleUser { get; set; }
        public List<PlayerChat> membersList { get; set; }
        public List<Int64> adminList { get; set; }
        public string groupImage { get; set; }
    }
}
