/*
 * Carries an integer availability type code together with a duration stored as a long.
 */
namespace Messages
{
    public class SendAvailabilityType : BaseMessage
    {
        public SendAvailabilityType() : base(-1, 1, string.Empty, MessageIDConstants.SENDAVAILABILITYTYPE)
        {
        }
        public int availabilityType{get;set;}
        public long duration{get;set;}
    }
}
