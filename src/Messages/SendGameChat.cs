/*
 * Sends a team's text message in a game's chat, with replyChatId naming any chat answered.
 */
namespace Messages
{
    public class SendGameChat : BaseGameMessage
    {
        public SendGameChat() : base(-1, 1, string.Empty, MessageIDConstants.SENDGAMECHAT) { }

        public long teamId { get; set; }
        public string chatMessage { get; set; }
        public int replyChatId { get; set; }
    }
}
