/*
 * Notice of a multiple login, carrying a header and message text to show.
 */
namespace Messages
{
    public class MultipleLogin : BaseMessage
    {
        public MultipleLogin() : base(-1, 1, string.Empty, MessageIDConstants.MULTIPLELOGIN) { }

        public string header { get; set; }
        public string message { get; set; }
    }
}
