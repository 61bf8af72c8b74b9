/*
 * Identifies a tournament by tID and a round by currentRound, a field AvailableTimeSlotResponse
 * also carries.
 */
namespace Messages
{
    public class AvailableTimeSlotRequest : BaseMessage
    {
        public AvailableTimeSlotRequest() : base(-1, 1, string.Empty, MessageIDConstants.AVAILABLETIMESLOTREQUEST)
        {
        }
        public long tID {get;set;}
        public int currentRound {get;set;}
    }
}
