/*
 * One prize at a position: an integer cash amount, trophy and certificate flags, a goodies name
 * and image, and a TournamentPlayer.
 */
namespace Messages
{
    public class PrizeItem : BaseMessage
    {
        public PrizeItem() : base(-1, 1, string.Empty, MessageIDConstants.PRIZEITEM)
        {
        }
        public int position {get;set;}
        public int cashPrize {get;set;}
        public bool trophy {get;set;}
        public bool certificate {get;set;}
        public string goodiesName {get;set;}
        public string goodiesImage {get;set;}
        public TournamentPlayer player {get;set;}
    }
}
