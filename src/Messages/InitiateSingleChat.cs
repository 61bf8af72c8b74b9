/*
 * Asks to open a one-to-one chat with recepientId within the given institution.
 */
namespace Messages
{
    public class InitiateSingleChat : BaseMessage
    {
        public InitiateSingleChat() : base(-1, 1, string.Empty, MessageIDConstants.INITIATESINGLECHAT) { }


        public long recepientId { get; set; }
        public int institutionId { get; set; }
    }
}
