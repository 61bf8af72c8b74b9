/*
 * Holds a single regKey string, which is null when not set.
 */
namespace Messages
{
    public class RegKey : BaseMessage
    {
        public RegKey() : base(-1, 1, string.Empty, MessageIDConstants.REGKEY)
        {
        }
        public string regKey{get;set;}
    }
}
