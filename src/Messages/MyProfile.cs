/*
 * Holds a player's profile: contact details, birth date and language as strings, FIDE rating and
 * ID, personal details, an image type code and an fbID. UpdateProfile, SinglePlayerProfile and
 * ProfileInfoResponse each embed one.
 */
namespace Messages
{
    public class MyProfile : BaseMessage
    {
        public MyProfile() : base(-1, 1, string.Empty, MessageIDConstants.MYPROFILE)
        {
        }

        public string email {get;set;}
        public string mobile {get;set;}
        public string dob {get;set;}
        public string language {get;set;}
        public int fideRating {get;set;}
        public long fideID {get; set;}
        public string name {get;set;}
        public string gender {get;set;}
        public string parentName {get;set;}
        public string place {get;set;}
        public string country {get;set;}
        public string description {get;set;}
        public int profileImageType {get;set;}
        public long fbID { get; set; }
    }
}
