/*
 * BaseGameTemplate under the GAMETEMPLATE ID, the form NewGameCreationRequest carries.
 */
namespace Messages
{
    public class GameTemplate : BaseGameTemplate
    {
        public GameTemplate() : base(-1, 1, string.Empty, MessageIDConstants.GAMETEMPLATE) { }
    }
}
