using System.Collections.Generic;

namespace Messages
{
    public class PuzzleLink : BaseMessage
    {
        /// <summary>
        /// REQUEST is a puzzle sent to this player and not yet taken up, the Open status.
        /// </summary>
        public enum PuzzleStatus
        {
            REQUEST = 1
        }
        /// <summary>
        /// Wraps a Puzzle with this player's progress on it. Puzzle itself uses 1300001, so nesting
        /// keeps both numbers distinct.
        /// </summary>
        public PuzzleLink() : base(-1, 1, string.Empty, MessageIDConstants.PUZZLELINK)
        {
        }
        public Puzzle puzzle { get;set;}
        public int status { get; set;}
        /// <summary>
        /// Kept apart from puzzle so a link can carry solutions without changing the shared Puzzle
        /// shape.
        /// </summary>
        public List<PuzzleVariation> actualSolutions {get;set;}
        /// <summary>
        /// The three times are plain longs with no unit stated here. Keep them in the same unit as
        /// the server sends.
        /// </summary>
        public long timeElapsed {get; set;}
        public long expiryTime {get;set;}
        public long completedTime { get;set;}
    }
}
