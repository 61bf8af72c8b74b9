/*
 * Root of every message: four header fields set by the constructor, and toJSON, which turns the
 * whole object into one JSON string.
 */
using UnityEngine;
using Newtonsoft.Json;

namespace Messages
{
    public class BaseMessage
    {
        /// <summary>
        /// Each message class here passes -1, 1 and string.Empty, so playerId reads -1 and
        /// sessionId is empty, not null, until set.
        /// </summary>
        public BaseMessage(long playerId, int appNo, string sessionId, int messageId)
        {
            this.playerId = playerId;
            this.appNo = appNo;
            this.sessionId = sessionId;
            this.messageId = messageId;
        }
        public int messageId { get; set; }
        public int appNo { get; set; }
        public long playerId { get; set; }
        public string sessionId { get; set; }
        /// <summary>
        /// SerializeObject uses the runtime type, so subclass properties are included, keyed by
        /// their names as written, with null values written out.
        /// </summary>
        public string toJSON()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
