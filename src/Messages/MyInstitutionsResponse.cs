using System.Collections.Generic;

namespace Messages
{
    public class MyInstitutionsResponse : BaseMessage
    {
        /// <summary>
        /// Reply to MyInstitutionsRequest (1100006).
        /// </summary>
        public MyInstitutionsResponse() : base(-1, 1, string.Empty, 1100007)
        {
        }
        public List<Institution> institutionList {get;set;}
    }
}
