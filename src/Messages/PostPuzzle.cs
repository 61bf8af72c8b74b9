/*
 * Bundles a Puzzle with its solution PuzzleVariation list and with lists of selected group and
 * player IDs; each list is null until set.
 */
using System.Collections.Generic;

namespace Messages
{
    public class PostPuzzle : BaseMessage
    {
        public PostPuzzle() : base(-1, 1, string.Empty, MessageIDConstants.POSTPUZZLE)
        {
        }
        public Puzzle puzzle {get;set;}
        public List<PuzzleVariation> solutions {get;set;}
        public List<long> selectedGroupIds {get;set;}
        public List<long> selectedPlayerIds {get;set;}
    }
}
