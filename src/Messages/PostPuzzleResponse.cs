/*
 * Carries one PuzzleLink, which wraps the Puzzle together with its status and timing fields.
 */
using UnityEngine;

namespace Messages
{
    public class PostPuzzleResponse : BaseMessage
    {
        public PostPuzzleResponse() : base(-1, 1, string.Empty, MessageIDConstants.POSTPUZZLERESPONSE)
        {
        }
        public PuzzleLink puzzleLink {get;set;}
    }
}
