/*
 * Lists PlayerPuzzle participants and nothing else; its constructor, though wrapped across lines,
 * passes the standard base values.
 */
using System.Collections.Generic;

namespace Messages
{
    public class PuzzleParticipants : BaseMessage
    {
        public PuzzleParticipants() : base(-1,
                                   1,
                                   string.Empty,
                                   MessageIDConstants.PUZZLEPARTICIPANTS)
        {
        }

        public List<PlayerPuzzle> participants {get;set;}
    }
}
