/*
 * Bundles a full player: fbID, user type, a MyProfile, a MyStorePackage and a list of institution
 * IDs, which stays null until assigned.
 */
using System.Collections.Generic;
namespace Messages
{
    public class SinglePlayerProfile : BaseMessage
    {
        public SinglePlayerProfile() : base(-1, 1, string.Empty, MessageIDConstants.SINGLEPLAYERPROFILE)
        {
        }
        public long fbID{get;set;}
        public int userType{get;set;}
        public MyProfile profile{get;set;}
        public MyStorePackage storePackage{get;set;}
        public List<int> institutions{get;set;}
    }
}
