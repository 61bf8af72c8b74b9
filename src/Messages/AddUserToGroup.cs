/*
 * Asks to add users to the chat group groupId; userIdList holds their ids and stays null until
 * assigned.
 */
using System;
using System.Collections.Generic;

namespace Messages
{
    public class AddUserToGroup : BaseMessage
    {
        public AddUserToGroup() : base(-1, 1, string.Empty, MessageIDConstants.ADDUSERTOGROUP) { }

        public long groupId { get; set; }
        public List<Int64> userIdList { get; set; }
    }
}
