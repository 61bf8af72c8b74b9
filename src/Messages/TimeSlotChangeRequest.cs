/*
 * Names a tournament, table, round and target slotID, plus requestedPlayerID;
 * TimeSlotChangeResponse has those four fields with respondedPlayerID instead.
 */
namespace Messages
{
    public class TimeSlotChangeRequest : BaseMessage
    {
        public TimeSlotChangeRequest() : base(-1, 1, string.Empty, MessageIDConstants.TIMESLOTCHANGEREQUEST)
        {
        }
        public long tID {get;set;}
        public int tableNumber {get;set;}
        public int currentRound {get;set;}
        public int slotID {get;set;}
        public long requestedPlayerID {get;set;}
    }
}
