/*
 * Holds four SingleStorePackage tiers named free, bronze, silver and gold, plus a MyStorePackage
 * record; any of these can be null.
 */
namespace Messages
{
    public class StoreResponse : BaseMessage
    {
        public StoreResponse() : base(-1, 1, string.Empty, MessageIDConstants.STORERESPONSE)
        {
        }
        public SingleStorePackage freePackage{get;set;}
        public SingleStorePackage bronzePackage{get;set;}
        public SingleStorePackage silverPackage{get;set;}
        public SingleStorePackage goldPackage{get;set;}
        public MyStorePackage myStorePackage{get;set;}
    }
}
