/*
 * Describes one game type code with its variation codes, sub-variation codes and opponent type
 * names; AvailableGameTypesResponse holds a list of these.
 */
using System.Collections.Generic;

namespace Messages
{
    public class GameTypeData : BaseMessage  
    {
        public GameTypeData() : base(-1, 1, string.Empty, MessageIDConstants.GAMETYPEDATA)
        {
        }
        
        public int gameType{get;set;}
        public List<int> gameVariationList{get;set;}
        public List<int> gameSubVariationList{get;set;}
        public List<string> opponentsType{get;set;}
    }
}
