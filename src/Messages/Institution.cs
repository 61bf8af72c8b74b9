/*
 * An institution record: integer ID, name, image URL, joined date as a string and a default group
 * ID. Several response types use it.
 */
namespace Messages
{
    public class Institution : BaseMessage
    {
        public Institution() : base(-1, 1, string.Empty, MessageIDConstants.INSTITUTION)
        {
        }
        public int institutionId{get;set;}
        public string institutionName{get;set;}
        public string institutionImageURL{get;set;}
        public string joinedDate{get;set;}
        public long defaultGroupId{get;set;}
    }
}
