/*
 * Support request with contact email and mobile number, a subject and a message.
 */
namespace Messages
{
    public class SupportRequest : BaseMessage
    {
        public SupportRequest() : base(-1, 1, string.Empty, MessageIDConstants.SUPPORTREQUEST) { }
        /// <summary>
        /// Separate from the inherited playerId; both are serialized, under keys that differ only
        /// in letter case.
        /// </summary>
        public long playerID { get; set; }
        public string email { get; set; }
        public string mobile { get; set; }
        public string subject { get; set; }
        public string message { get; set; }
    }
}
