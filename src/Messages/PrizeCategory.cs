/*
 * Names a category and lists its PrizeItem entries; the tournament prize messages hold lists of
 * these.
 */
using System.Collections.Generic;

namespace Messages
{
    public class PrizeCategory : BaseMessage
    {
        public PrizeCategory() : base(-1, 1, string.Empty, MessageIDConstants.PRIZECATEGORY)
        {
        }
        public string name {get;set;}
        public List<PrizeItem> prizeList {get;set;}
    }
}
