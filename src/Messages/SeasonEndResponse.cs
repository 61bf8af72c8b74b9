/*
 * Holds a seasonId with a list of LobbyPlayer entries, each carrying all-time and current-season
 * rating lists.
 */
using System.Collections.Generic;

namespace Messages
{
    public class SeasonEndResponse : BaseMessage
    {
        /// <summary>
        /// Reply to SeasonEndRequest (1100053).
        /// </summary>
        public SeasonEndResponse() : base(-1, 1, string.Empty, MessageIDConstants.SEASONENDRESPONSE)
        {
        }
        public long seasonId {get;set;}
        public List<LobbyPlayer> playerList {get; set;}
    }
}
