using System.Collections.Generic;

namespace Messages
{
    public class AllInstitutionResponse : BaseMessage
    {
        /// <summary>
        /// Reply to AllInstitutionRequest (1100049).
        /// </summary>
        public AllInstitutionResponse() : base(-1, 1, string.Empty, 1100050)
        {
        }
        public List<Institution> institutionList {get;set;}
    }
}
