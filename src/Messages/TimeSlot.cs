/*
 * A slot identified by an integer slotID and labelled by slotName.
 */
namespace Messages
{
    public class TimeSlot : BaseMessage
    {
        public TimeSlot() : base(-1, 1, string.Empty, MessageIDConstants.TIMESLOT)
        {
        }
        public int slotID {get;set;}
        public string slotName {get;set;}
    }
}
