/*
 * Lists TimeSlot entries, each an ID and a name, for the round given in currentRound; the list
 * defaults to null.
 */
using System.Collections.Generic;

namespace Messages
{
    public class AvailableTimeSlotResponse : BaseMessage
    {
        public AvailableTimeSlotResponse() : base(-1, 1, string.Empty, MessageIDConstants.AVAILABLETIMESLOTRESPONSE)
        {
        }
        public List<TimeSlot> timeSlotList {get;set;}
        public int currentRound {get;set;}
    }
}
