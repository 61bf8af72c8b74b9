/*
 * Summarises one tournament: tID, name, start and end dates as strings, a startsIn long,
 * registration limit and count, total and current rounds, total cash prize, joined and canRegister
 * flags, and a TournamentGameTemplate.
 */
namespace Messages
{
    public class TournamentItem : BaseMessage
    {
        public TournamentItem() : base(-1, 1, string.Empty, MessageIDConstants.TOURNAMENTITEM)
        {
        }
        public long tID {get;set;}
        public string name {get;set;}
        public string startDate {get;set;}
        public string endDate {get;set;}
        public long startsIn {get;set;}
        public int maxReg {get;set;}
        public int regCount {get;set;}
        public int totalRounds {get;set;}
        public int currentRound {get;set;}
        public int totalCashPrize {get;set;}
        public bool joined {get;set;}
        public TournamentGameTemplate template {get;set;}
        public bool canRegister {get;set;}
    }
}
