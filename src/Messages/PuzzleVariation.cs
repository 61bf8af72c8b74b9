/*
 * One line of play held as three strings: move names, move notations and a variation name.
 */
namespace Messages
{
    public class PuzzleVariation : BaseMessage
    {
        public PuzzleVariation() : base(-1, 1, string.Empty, MessageIDConstants.PUZZLEVARIATION)
        {
        }
        public string moveNames { get; set; }
        public string moveNotations { get; set; }
        public string variationName { get; set; }
    }
}
