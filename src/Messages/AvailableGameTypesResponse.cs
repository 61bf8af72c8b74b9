/*
 * Bundles a version number with lists of GameTime and GameTypeData entries; both lists stay null
 * unless the sender fills them.
 */
using System.Collections.Generic;

namespace Messages
{
    public class AvailableGameTypesResponse : BaseMessage  
    {
        public AvailableGameTypesResponse() : base(-1, 1, string.Empty, MessageIDConstants.AVAILABLEGAMETYPESRESPONSE)
        {
        }

        public int currentVersion{get;set;}
        public List<GameTime> availableGameTime{get;set;} // Available game time in mins
        public List<GameTypeData> availableGameTypeData{get;set;}
    }
}
