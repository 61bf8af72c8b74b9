/*
 * Suggests a line of moves to a team as name and notation strings, starting at startingMoveNumber,
 * with isWhiteMove giving the side to move; GameChat repeats these fields.
 */
namespace Messages
{
    public class SendMoveSuggestion : BaseGameMessage
    {
        public SendMoveSuggestion() : base(-1, 1, string.Empty, MessageIDConstants.SENDMOVESUGGESTION) { }

        public long teamId { get; set; }
        public bool canVote { get; set; }
        public int replyChatId { get; set; }
        public string moveNames { get; set; }
        public string moveNotations { get; set; }
        public int startingMoveNumber { get; set; }
        public bool isWhiteMove { get; set; }
    }
}
