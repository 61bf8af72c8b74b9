/*
 * Holds a single notification flag that defaults to false.
 */
namespace Messages
{
    public class UserPreferences : BaseMessage
    {
        public UserPreferences() : base(-1, 1, string.Empty, MessageIDConstants.USERPREFERENCES)
        {
        }
        public bool notification {get;set;}
    }
}
