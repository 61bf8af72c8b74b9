/*
 * One store option: an ID, a name, a duration and a price held as longs, and a discount held as a
 * float.
 */
namespace Messages
{
    public class StoreItem : BaseMessage
    {
        public StoreItem() : base(-1, 1, string.Empty, MessageIDConstants.STOREITEM)
        {
        }
        public int packageId{get;set;}
        public string packageName{get;set;}
        public long duration {get;set;}
        public long packagePrice {get;set;}
        public float discount {get;set;}
    }
}
