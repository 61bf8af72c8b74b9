/*
 * A fieldless message tagged only with STOREREQUEST.
 */
namespace Messages
{
    public class StoreRequest : BaseMessage
    {
        public StoreRequest() : base(-1, 1, string.Empty, MessageIDConstants.STOREREQUEST)
        {
        }
    }
}
