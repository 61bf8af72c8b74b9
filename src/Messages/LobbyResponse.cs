/*
 * Answers a lobby request for a board with a success flag.
 */
namespace Messages
{
    public class LobbyResponse : BaseGameMessage
    {
        public LobbyResponse() : base(-1, 1, string.Empty, MessageIDConstants.LOBBYRESPONSE) { }
        public bool success { get; set; }
    }
}
