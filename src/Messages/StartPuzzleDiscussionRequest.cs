/*
 * Carries one puzzleId, the same single field that EndDiscussionRequest holds.
 */
using UnityEngine;

namespace Messages
{
    public class StartPuzzleDiscussionRequest : BaseMessage
    {
        public StartPuzzleDiscussionRequest() : base(-1, 1, string.Empty, MessageIDConstants.STARTPUZZLEDISCUSSIONREQUEST)
        {
        }
        public long puzzleId {get;set;}
    }
}
