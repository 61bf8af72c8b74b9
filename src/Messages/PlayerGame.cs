/*
 * BasePlayer under the PLAYERGAME ID that adds the boardId the player is on.
 */
namespace Messages
{
    public class PlayerGame : BasePlayer
    {
        public PlayerGame() : base(-1, 1, string.Empty, MessageIDConstants.PLAYERGAME) { }

        public long boardId { get; set; }
    }
}
