using Newtonsoft.Json;

namespace CommonLib
{
    /// <summary>
    /// The logged-in user. Kept as JSON under the local key "loggedInUser", so the next start can
    /// log in again with the same details.
    /// </summary>
    public class PlayerInfo
    {
        public enum LoginType
        {
            None,
            Custom,
            FB,
            login,
            resgister
        }

        /// <summary>
        /// userType above USER_MEMBER is a coach or an admin.
        /// </summary>
        public enum UserMemberType
        {
            USER_MEMBER = 1
        }

        /// <summary>
        /// DEFAULT shows the Facebook picture; UPLOADED_IMAGE, the type that ImageCropper and
        /// UploadImagePopUp hand, the user's own photo; any other number names an avatar.
        /// </summary>
        public enum ProfilePicType
        {
            DEFAULT = 0,
            UPLOADED_IMAGE = -1
        }

        private static readonly PlayerInfo instance = new PlayerInfo();

        public static PlayerInfo Instance
        {
            get
            {
                return instance;
            }
        }

        public long playerId;
        public int userType;
        public long fbID;
        public int profileImageType;
        public LoginType loginType;
        public string name;
        public string firstName;
        public string email;
        public string mobile;
        public string password;
        public string place;
        public string country;
        public string description;
        public string gender;
        public string language;

        private PlayerInfo()
        {
            ClearData();
        }

        /// <summary>
        /// Refills Instance from what toJSON stored.
        /// </summary>
        public static void FromJSON(string json)
        {
            instance.ClearData();
            JsonConvert.PopulateObject(json, instance);
        }

        public string toJSON()
        {
            return JsonConvert.SerializeObject(this);
        }

        public void ClearData()
        {
            playerId = 0;
            userType = 0;
            fbID = 0;
            profileImageType = 0;
            loginType = LoginType.None;
            name = string.Empty;
            firstName = string.Empty;
            email = string.Empty;
            mobile = string.Empty;
            password = string.Empty;
            place = string.Empty;
            country = string.Empty;
            description = string.Empty;
            gender = string.Empty;
            language = string.Empty;
        }
    }
}
