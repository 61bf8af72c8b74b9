/*
 * Asks for the player's wars; carries only the header fields.
 */
namespace Messages
{
    public class MyWarsRequest : BaseMessage
    {
        public MyWarsRequest() : base(-1, 1, string.Empty, MessageIDConstants.MYWARSREQUEST) { }
    }
}
