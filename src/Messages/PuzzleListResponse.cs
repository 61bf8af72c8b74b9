/*
 * Carries a list of PuzzleLink entries, each wrapping a Puzzle with its status and times.
 */
using System.Collections.Generic;

namespace Messages
{
    public class PuzzleListResponse: BaseMessage
    {
        public PuzzleListResponse() : base(-1, 1, string.Empty, MessageIDConstants.PUZZLELISTRESPONSE)
        {
        }
        public List<PuzzleLink> puzzleList {get;set;}
    }
}
