/*
 * Time control and variant settings for a game, shared by GameTemplate and ChatGameTemplate.
 * Because it derives from BaseMessage, a template nested in another message also serializes its
 * own header fields.
 */
namespace Messages
{
    public class BaseGameTemplate : BaseMessage
    {
        public BaseGameTemplate(long playerId, int appNo, string sessionId, int messageId) : base(playerId, appNo, sessionId, messageId) { }

        public int gameType { get; set; }
        public string name { get; set; }
        public long duration { get; set; }
        public long incrementTime { get; set; }
        public bool isMoveTimeConsidered { get; set; }
        public int computerLevel { get; set; }
        public int gameVariation { get; set; }
        public int gameSubVariation { get; set; }
    }
}
