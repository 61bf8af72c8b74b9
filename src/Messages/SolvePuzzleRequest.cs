/*
 * Carries only a puzzleId; SolvePuzzleResponse holds variations alongside the same field.
 */
using UnityEngine;

namespace Messages
{
    public class SolvePuzzleRequest : BaseMessage
    {
        public SolvePuzzleRequest() : base(-1, 1, string.Empty, MessageIDConstants.SOLVEPUZZLEREQUEST)
        {
        }
        public long puzzleId {get; set;}
    }
}
