/*
 * Lists Institution records, the same shape as AllInstitutionResponse but with a different message
 * ID.
 */
using System.Collections.Generic;

namespace Messages
{
    public class MyInstitutionsResponse : BaseMessage
    {
        public MyInstitutionsResponse() : base(-1, 1, string.Empty, MessageIDConstants.MYINSTITUTIONSRESPONSE)
        {
        }
        public List<Institution> institutionList {get;set;}
    }
}
