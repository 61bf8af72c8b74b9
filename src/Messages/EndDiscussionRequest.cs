using UnityEngine;

namespace Messages
{
    public class EndDiscussionRequest : BaseMessage
    {
        /// <summary>
        /// Identifies the discussion only by puzzleId, so one discussion per puzzle is assumed.
        /// </summary>
        public EndDiscussionRequest() : base(-1, 1, string.Empty, 1300024)
        {
        }
        public long puzzleId {get;set;}
    }
}
