/*
 * Holds the current round number and the PairingItem list, which is null unless the sender assigns
 * it.
 */
using System.Collections.Generic;

namespace Messages
{
    public class PairingListResponse : BaseMessage
    {
        public PairingListResponse() : base(-1, 1, string.Empty, MessageIDConstants.PAIRINGLISTRESPONSE)
        {
        }
        public int currentRound {get;set;}
        public List<PairingItem> pairingList {get;set;}
    }
}
