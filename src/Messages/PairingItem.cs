/*
 * One pairing at a table: two TournamentPlayer lists, a table number, a gameStartsIn long, a
 * selected and a requested TimeSlot, and integer status and win type codes. It extends
 * BaseGameMessage.
 */
using System.Collections.Generic;

namespace Messages
{
    public class PairingItem : BaseGameMessage
    {
        public PairingItem() : base(-1, 1, string.Empty, MessageIDConstants.PAIRINGITEM)
        {
        }
        public List<TournamentPlayer> teamAPlayers {get;set;}
        public List<TournamentPlayer> teamBPlayers {get;set;}
        public int tableNumber {get;set;}
        public long gameStartsIn {get;set;}
        public TimeSlot selectedTimeSlot {get;set;}
        public TimeSlot requestedTimeSlot {get;set;}
        public int gameStatus {get;set;}
        public int winType {get;set;}
    }
}
