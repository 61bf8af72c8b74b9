/*
 * Requests the lobby for the board given in boardId.
 */
namespace Messages
{
    public class LobbyRequest : BaseGameMessage
    {
        public LobbyRequest() : base(-1, 1, string.Empty, MessageIDConstants.LOBBYREQUEST) { }
    }
}
