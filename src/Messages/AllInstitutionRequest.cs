/*
 * A message carrying no fields of its own, only its ALLINSTITUTIONREQUEST ID.
 */
namespace Messages
{
    public class AllInstitutionRequest : BaseMessage
    {
        public AllInstitutionRequest() : base(-1, 1, string.Empty, MessageIDConstants.ALLINSTITUTIONREQUEST)
        {
        }
    }
}
