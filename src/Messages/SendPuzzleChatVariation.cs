/*
 * Like SendPuzzleChat, but carries a PuzzleVariation instead of text, with the same puzzleId and
 * replyChatId fields.
 */
namespace Messages
{
    public class SendPuzzleChatVariation : BaseMessage
    {
        public SendPuzzleChatVariation() : base(-1, 1, string.Empty, MessageIDConstants.SENDPUZZLECHATVARIATION)
        {
        }
        public long puzzleId {get;set;}
        public PuzzleVariation variation {get;set;}
        public long replyChatId {get;set;}
    }
}
