namespace Messages
{
    public class SeasonEndRequest : BaseMessage
    {
        /// <summary>
        /// Keyed only by seasonId.
        /// </summary>
        public SeasonEndRequest() : base(-1, 1, string.Empty, 1100053)
        {
        }
        public long seasonId {get; set;}
    }
}
