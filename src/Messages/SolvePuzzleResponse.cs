/*
 * Pairs a puzzleId with a list of PuzzleVariation entries, each holding move names, notations and
 * a name.
 */
using System.Collections.Generic;

namespace Messages
{
    public class SolvePuzzleResponse : BaseMessage
    {
        public SolvePuzzleResponse() : base(-1, 1, string.Empty, MessageIDConstants.SOLVEPUZZLERESPONSE)
        {
        }
        public long puzzleId {get; set;}
        public List<PuzzleVariation> variations {get; set;}
    }
}
