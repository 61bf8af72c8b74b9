/*
 * Pairs an institutionId with a list of BasicPlayerProfile entries; the list has no default
 * instance.
 */
using System.Collections.Generic;

namespace Messages
{
    public class PlayerListResponse : BaseMessage
    {
        public PlayerListResponse() : base(-1, 1, string.Empty, MessageIDConstants.PLAYERLISTRESPONSE)
        {
        }
        public int institutionId{get;set;}
        public List<BasicPlayerProfile> playerList {get;set;}
    }
}
