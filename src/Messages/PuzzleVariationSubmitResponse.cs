/*
 * Pairs a submitType code, matching the request's field, with a PuzzleLink that carries the
 * puzzle's status and timing.
 */
using UnityEngine;

namespace Messages
{
    public class PuzzleVariationSubmitResponse : BaseMessage
    {
        public PuzzleVariationSubmitResponse() : base(-1, 1, string.Empty, MessageIDConstants.PUZZLEVARIATIONSUBMITRESPONSE)
        {
        }
        public int submitType {get;set;}
        public PuzzleLink puzzleLink {get;set;}
    }
}
