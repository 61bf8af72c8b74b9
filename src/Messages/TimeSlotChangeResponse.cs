/*
 * Holds the same tournament, table, round and slot fields as TimeSlotChangeRequest, plus
 * respondedPlayerID and an accept flag. An unset accept reads as false.
 */
namespace Messages
{
    public class TimeSlotChangeResponse : BaseMessage
    {
        public TimeSlotChangeResponse() : base(-1, 1, string.Empty, MessageIDConstants.TIMESLOTCHANGERESPONSE)
        {
        }
        public long tID {get;set;}
        public int tableNumber {get;set;}
        public int currentRound {get;set;}
        public int slotID {get;set;}
        public long respondedPlayerID {get;set;}
        /// <summary>
        /// false declines the change.
        /// </summary>
        public bool accept {get;set;}
    }
}
