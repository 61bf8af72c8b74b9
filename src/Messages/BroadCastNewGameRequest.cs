/*
 * Asks to broadcast a new game built from templateId to the chat groups listed in groupIds.
 */
using System.Collections.Generic;

namespace Messages
{
    public class BroadCastNewGameRequest : BaseMessage
    {
        public BroadCastNewGameRequest() : base(-1, 1, string.Empty, MessageIDConstants.BROADCASTNEWGAMEREQUEST) { }
        public long templateId { get; set; }
        public List<long> groupIds { get; set; }

    }
}
