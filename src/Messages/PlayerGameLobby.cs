/*
 * BasePlayer under PLAYERGAMELOBBY, used in AcceptGameResponse and CompletedGameInfoResponse team
 * lists.
 */
namespace Messages
{
    public class PlayerGameLobby : BasePlayer
    {
        public PlayerGameLobby() : base(-1, 1, string.Empty, MessageIDConstants.PLAYERGAMELOBBY) { }
    }
}
