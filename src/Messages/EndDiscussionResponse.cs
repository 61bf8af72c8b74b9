/*
 * Holds one puzzleId, the same shape as EndDiscussionRequest but with a different message ID.
 */
using UnityEngine;

namespace Messages
{
    public class EndDiscussionResponse : BaseMessage
    {
        public EndDiscussionResponse() : base(-1, 1, string.Empty, MessageIDConstants.ENDDISCUSSIONRESPONSE)
        {
        }
        public long puzzleId {get;set;}
    }
}
