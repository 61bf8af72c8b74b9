/*
 * Holds a set of feature options: menu, puzzle and game-format lists, a game type version number,
 * a rating range and two on/off flags, tagged with the ABFEATURES message ID.
 */
using System.Collections.Generic;

namespace Messages
{
    public class ABFeatures : BaseMessage
    {
        public ABFeatures() : base(-1, 1, string.Empty, MessageIDConstants.ABFEATURES)
        {
        }
        public List<int> menuList {get;set;}
        public List<string> puzzleDifficultyLevel {get;set;}
        public List<string> puzzleResult {get;set;}
        public List<string> gameFormatList {get;set;}

        public int availableGameTypeVersion {get;set;}
        public List<int> ratingRange {get;set;}
        public bool tournamentEnabled {get;set;}
        public bool dailyGameEnabled {get;set;}
    }
}
