/*
 * Returns completed puzzles as a list of PuzzleLink items, null unless the list is assigned.
 */
using System.Collections.Generic;

namespace Messages
{
    public class CompletedPuzzleListResponse : BaseMessage
    {
        public CompletedPuzzleListResponse() : base(-1, 1, string.Empty, MessageIDConstants.COMPLETEDPUZZLELISTRESPONSE) { }
        public List<PuzzleLink> puzzleList { get; set; }

    }
}
