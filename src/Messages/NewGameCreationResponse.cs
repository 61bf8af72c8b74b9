/*
 * Reply to new game creation, carrying the resulting templateId and an error message string.
 */
namespace Messages
{
    public class NewGameCreationResponse : BaseMessage
    {
        public NewGameCreationResponse() : base(-1, 1, string.Empty, MessageIDConstants.NEWGAMECREATIONRESPONSE) { }
        public long templateId { get; set; }
        public string errorMessage { get; set; }
    }
}
