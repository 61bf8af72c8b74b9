/*
 * Combines one PuzzleLink with SubmittedPuzzleVariation entries, each pairing a PuzzleVariation
 * with the PlayerPuzzle players who submitted it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Messages
{
    public class DiscussPuzzleResponse : BaseMessage
    {
        public DiscussPuzzleResponse() : base(-1, 1, string.Empty, MessageIDConstants.DISCUSSPUZZLERESPONSE)
        {
        }
        public PuzzleLink puzzleLink {get;set;}
        public List<SubmittedPuzzleVariation> submittedVariations {get;set;}
    }
}
