/*
 * Carries a list of Institution records; the list is null until assigned, as it has no
 * initializer.
 */
using System.Collections.Generic;

namespace Messages
{
    public class AllInstitutionResponse : BaseMessage
    {
        public AllInstitutionResponse() : base(-1, 1, string.Empty, MessageIDConstants.ALLINSTITUTIONRESPONSE)
        {
        }
        public List<Institution> institutionList {get;set;}
    }
}
