/*
 * BasePlayer under the PLAYERCHAT ID, used for chat group members and chat owners.
 */
namespace Messages
{
    public class PlayerChat : BasePlayer
    {
        public PlayerChat() : base(-1, 1, string.Empty, MessageIDConstants.PLAYERCHAT) { }
    }
}
