/*
 * A fieldless message identified only by its AVAILABLEGAMETYPESREQUEST constant.
 */
namespace Messages
{
    public class AvailableGameTypesRequest : BaseMessage
    {
        public AvailableGameTypesRequest() : base(-1, 1, string.Empty, MessageIDConstants.AVAILABLEGAMETYPESREQUEST)
        {
        }
    }
}
