using System.Collections.Generic;

namespace Messages
{
    public class GameTime : BaseMessage  
    {
        /// <summary>
        /// Clock options for one sub-variation.
        /// </summary>
        public GameTime() : base(-1, 1, string.Empty, MessageIDConstants.GAMETIME)
        {
        }

        public int gameSubVariation{get;set;}
        /// <summary>
        /// Minutes per game, for example 10.
        /// </summary>
        public List<long> durationList{get;set;} // Available game time in mins
        /// <summary>
        /// Seconds added per move, for example 5, giving a 10+5 game with the duration above.
        /// </summary>
        public List<long> incrementList{get;set;} // Increment time of each move in seconds
    }
}
