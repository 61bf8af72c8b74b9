/*
 * Carries chat text for a puzzleId, with replyChatId, a field PuzzleChat entries also carry next
 * to their own chatId.
 */
namespace Messages
{
    public class SendPuzzleChat : BaseMessage
    {
        public SendPuzzleChat() : base(-1, 1, string.Empty, MessageIDConstants.SENDPUZZLECHAT)
        {
        }
        public long puzzleId {get;set;}
        public string chatMessage {get;set;}
        public long replyChatId {get;set;}
    }
}
