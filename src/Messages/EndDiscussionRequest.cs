/*
 * Carries only a puzzleId; EndDiscussionResponse has the same single field.
 */
using UnityEngine;

namespace Messages
{
    public class EndDiscussionRequest : BaseMessage
    {
        public EndDiscussionRequest() : base(-1, 1, string.Empty, MessageIDConstants.ENDDISCUSSIONREQUEST)
        {
        }
        public long puzzleId {get;set;}
    }
}
