/*
 * Tournament context for a game: tournament tID and name, plus round and table numbers.
 */
namespace Messages
{
    public class TournamentGameInfo : BaseMessage
    {
        public TournamentGameInfo() : base(-1, 1, string.Empty, MessageIDConstants.TOURNAMENTGAMEINFO) { }
        public long tID { get; set; }
        public string name { get; set; }
        public int roundNo { get; set; }
        public int tableNo { get; set; }
    }
}
