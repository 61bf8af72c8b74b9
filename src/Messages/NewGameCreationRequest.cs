/*
 * Asks to create a new game from a GameTemplate within an institution, with a rating range from
 * minRating to maxRating, a rated flag and a colour preference code.
 */
namespace Messages
{
    public class NewGameCreationRequest : BaseMessage
    {
        public NewGameCreationRequest() : base(-1, 1, string.Empty, MessageIDConstants.NEWGAMECREATIONREQUEST) { }
        public GameTemplate gameTemplate { get; set; }
        public int institutionId { get; set; }
        public int minRating { get; set; }
        public int maxRating { get; set; }
        public bool isRated { get; set; }
        public int colorPreference { get; set; }
    }
}
