/*
 * One chat entry on a puzzle: puzzle and chat IDs, a type code, the PlayerPuzzle owner, a
 * PuzzleVariation that may be null, the message text, and reply fields for the chat being
 * answered.
 */
namespace Messages
{
    public class PuzzleChat : BaseMessage
    {
        public PuzzleChat() : base(-1, 1, string.Empty, MessageIDConstants.PUZZLECHAT)
        {
        }
        public long puzzleId {get;set;}
        public long chatId {get; set;}
        public int chatType {get;set;}
        public PlayerPuzzle chatOwner {get;set;}
        public PuzzleVariation variation {get;set;}
        public string chatMessage {get;set;}
        public string replyPlayerName {get;set;}
        public string replyText {get;set;}
        public long replyChatId {get;set;}
    }
}
