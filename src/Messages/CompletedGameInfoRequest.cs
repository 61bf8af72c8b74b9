/*
 * Asks for the details of the completed game on boardId.
 */
namespace Messages
{
    public class CompletedGameInfoRequest : BaseGameMessage
    {
        public CompletedGameInfoRequest() : base(-1, 1, string.Empty, MessageIDConstants.COMPLETEDGAMEINFOREQUEST) { }
    }
}
