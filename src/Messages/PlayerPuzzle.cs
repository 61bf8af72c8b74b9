/*
 * A BasePlayer subtype that adds no fields, only its own message ID.
 */
namespace Messages
{
    public class PlayerPuzzle : BasePlayer
    {
        public PlayerPuzzle() : base(-1, 1, string.Empty, MessageIDConstants.PLAYERPUZZLE)
        {
        }
    }
}
