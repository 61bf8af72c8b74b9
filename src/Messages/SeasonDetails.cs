/*
 * Describes a season by a long ID, an end time stored as a long, and a display name.
 */
namespace Messages
{
    public class SeasonDetails : BaseMessage
    {
        public SeasonDetails() : base(-1, 1, string.Empty, MessageIDConstants.SEASONDETAILS)
        {
        }
        public long seasonId {get;set;}
        public long seasonEndTime {get;set;}
        public string seasonName{get; set;}
    }
}
