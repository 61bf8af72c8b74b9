/*
 * Describes one store tier: three string lists of names, values and display values, plus the
 * StoreItem entries offered. StoreResponse holds four of these.
 */
using System.Collections.Generic;

namespace Messages
{
    public class SingleStorePackage : BaseMessage
    {
        public SingleStorePackage() : base(-1, 1, string.Empty, MessageIDConstants.SINGLESTOREPACKAGE)
        {
        }
        public List<string> packageItenaryNames {get;set;}
        public List<string> packageItenaryValues {get;set;}
        public List<string> packageItenaryValuesDisplay {get;set;}
        public List<StoreItem> packageItems {get;set;}
    }
}
