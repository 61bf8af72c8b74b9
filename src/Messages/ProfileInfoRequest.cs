namespace Messages
{
    public class ProfileInfoRequest : BaseMessage
    {
        /// <summary>
        /// Asks for a full profile view.
        /// </summary>
        public ProfileInfoRequest() : base(-1, 1, string.Empty, 1100020)
        {
        }
        public long selectedPlayerId {get; set;}
    }
}
