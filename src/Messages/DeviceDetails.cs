/*
 * Describes a device as six strings: ID, model, maker, OS, OS version and screen size.
 * LoginRequest and SocialLogin each embed one.
 */
namespace Messages
{
    //===== Device message structures

    public class DeviceDetails : BaseMessage
    {
        public DeviceDetails() : base(-1, 1, string.Empty, MessageIDConstants.DEVICEDETAILS)
        {
        }
        public string deviceId{get;set;}
        public string model{get;set;}
        public string manufacturer{get;set;}
        public string os{get;set;}
        public string osVersion{get;set;}
        public string screenSize{get;set;}
    }
}
