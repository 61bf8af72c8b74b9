/*
 * Shared shape for game links, sent as GameLink and ChatGameLink, which only fix the message ID.
 * It carries both teams as BasePlayer lists, the current FEN position, status codes, an embedded
 * game template, result fields and the chat groups it was sent to.
 */
using System;
using System.Collections.Generic;

namespace Messages
{
    public class BaseGameLink : BaseMessage
    {
        public BaseGameLink(long playerId, int appNo, string sessionId, int messageId) : base(playerId, appNo, sessionId, messageId) { }

        public long gameLinkId { get; set; }
        public string description { get; set; }
        public List<BasePlayer> teamAPlayers { get; set; }
        public List<BasePlayer> teamBPlayers { get; set; }
        public string currentFen { get; set; }
        public int linkStatus { get; set; }
        public int joinStatus { get; set; }
        public BaseGameTemplate gameTemplate { get; set; }
        public int institutionId { get; set; }
        public bool isRated { get; set; }
        public long expiryTime { get; set; }
        public long runningBoardId { get; set; }
        public int winTeam { get; set; }
        public int winType { get; set; }
        public long completedTime { get; set; }
        /// <summary>
        /// Group names and group ids sit in two separate lists; nothing here keeps them the same
        /// length or in matching order.
        /// </summary>
        public List<String> selectedGroupNames { get; set; }
        public List<Int64> selectedGroupList { get; set; }
        public int computerLevel { get; set; }
    }
}
