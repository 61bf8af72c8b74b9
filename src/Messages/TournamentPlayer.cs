namespace Messages
{
    public class TournamentPlayer : BasePlayer
    {
        /// <summary>
        /// Extends BasePlayer with tournament standing and score.
        /// </summary>
        public TournamentPlayer() : base(-1, 1, string.Empty, MessageIDConstants.TOURNAMENTPLAYER)
        {
        }
        public int initialStanding {get;set;} //Assigned at the start of tournament
        public int currentStanding {get;set;} // Will keep changing after every round
        /// <summary>
        /// float allows half points, for example 2.5 after two wins and a draw.
        /// </summary>
        public float points {get;set;}
        public float progress {get;set;}
    }
}
