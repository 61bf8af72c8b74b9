/*
 * Downtime notice carrying a header, message text and a duration value.
 */
namespace Messages
{
    public class Downtime : BaseMessage
    {
        public Downtime() : base(-1, 1, string.Empty, MessageIDConstants.DOWNTIME) { }

        public string header { get; set; }
        public string message { get; set; }
        public long duration { get; set; }
    }
}
