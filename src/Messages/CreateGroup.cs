/*
 * Asks to create a chat group in an institution with the given name and image.
 */
namespace Messages
{
    public class CreateGroup : BaseMessage
    {
        public CreateGroup() : base(-1, 1, string.Empty, MessageIDConstants.CREATEGROUP) { }

        public int institutionId { get; set; }
        public string groupName { get; set; }
        public string groupImage { get; set; }
    }
}
