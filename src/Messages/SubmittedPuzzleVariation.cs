/*
 * Pairs one PuzzleVariation with the PlayerPuzzle list of players who submitted it;
 * DiscussPuzzleResponse holds a list of these.
 */
using System.Collections.Generic;

namespace Messages
{
    public class SubmittedPuzzleVariation : BaseMessage
    {
        public SubmittedPuzzleVariation() : base(-1, 1, string.Empty, MessageIDConstants.SUBMITTEDPUZZLEVARIATION)
        {
        }
        public PuzzleVariation variation {get;set;}
        public List<PlayerPuzzle> submittedPlayers {get;set;}
    }
}
