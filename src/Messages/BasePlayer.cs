/*
 * Player details shared by PlayerChat, PlayerGame and PlayerGameLobby; being a BaseMessage, each
 * nested player also serializes header fields such as playerId.
 */
namespace Messages
{
    public class BasePlayer : BaseMessage
    {
        public BasePlayer(long playerId, int appNo, string sessionId, int messageId) : base(playerId, appNo, sessionId, messageId) { }

        public string name { get; set; }
        public int rating { get; set; }
        public long fbId { get; set; }
        public bool isCoach { get; set; }
        public int profilePicType { get; set; }

    }
}
