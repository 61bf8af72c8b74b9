/*
 * A message with no fields beyond its MYINSTITUTIONSREQUEST constant.
 */
namespace Messages
{
    public class MyInstitutionsRequest : BaseMessage
    {
        public MyInstitutionsRequest() : base(-1, 1, string.Empty, MessageIDConstants.MYINSTITUTIONSREQUEST)
        {
        }
    }
}
