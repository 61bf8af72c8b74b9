/*
 * Gathers a player's profile view: a MyProfile, a MyStorePackage, academy and global
 * GameFormatStatistics lists, and the same two rating lists LobbyPlayer carries. Each reference
 * field is null unless assigned.
 */
using System.Collections.Generic;

namespace Messages
{
    public class ProfileInfoResponse : BaseMessage
    {
        public ProfileInfoResponse() : base(-1, 1, string.Empty, MessageIDConstants.PROFILEINFORESPONSE)
        {
        }
        public long selectedPlayerId {get;set;}
        public MyProfile myProfile{get;set;}
        public MyStorePackage myStorePackage{get;set;}
        public List<GameFormatStatistics> academyStatistics{get;set;}
        public List<GameFormatStatistics> globalStatistics{get;set;}
        public List<int> allTimeRatingList{get; set;}
        public List<int> currentSeasonRatingList{get; set;}
    }
}
