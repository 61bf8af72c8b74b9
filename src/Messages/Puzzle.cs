/*
 * A puzzle definition: ID, owning PlayerPuzzle, institution, integer difficulty and result codes,
 * move count, an isWhiteToPlay flag, a description and a fen string.
 */
namespace Messages
{
    //===== Puzzle message structure

    public class Puzzle : BaseMessage
    {
        public Puzzle() : base(-1, 1, string.Empty, MessageIDConstants.PUZZLE)
        {
        }
        public long puzzleId { get; set; }
        public PlayerPuzzle owner { get; set; }
        public int institutionId { get; set; }
        public int difficulty { get; set; }
        public bool isWhiteToPlay { get; set; }
        public int result { get; set; }
        public int moveCount { get; set; }
        public string description { get; set; }
        public string fen { get; set; }
    }
}
