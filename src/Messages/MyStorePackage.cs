/*
 * Describes a store package: ID, name, period text, an expiry time stored as a long, and a list of
 * strings that stays null until set.
 */
using System.Collections.Generic;

namespace Messages
{
    public class MyStorePackage : BaseMessage
    {
        public MyStorePackage() : base(-1, 1, string.Empty, MessageIDConstants.MYSTOREPACKAGE)
        {
        }
        public int packageId{get;set;}
        public string packageName{get;set;}
        public string packagePeriod{get;set;}
        public long packageExpiryTime{get;set;}
        public List<string> packageItenaries{get;set;}
    }
}
