/*
 * BaseGameTemplate sent under the CHATGAMETEMPLATE ID, adding no fields.
 */
namespace Messages
{
    public class ChatGameTemplate : BaseGameTemplate
    {
        public ChatGameTemplate() : base(-1, 1, string.Empty, MessageIDConstants.CHATGAMETEMPLATE) { }
    }
}
