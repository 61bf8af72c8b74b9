/*
 * BaseGameLink under the GAMELINK ID; MyWarsResponse lists these.
 */
namespace Messages
{
    public class GameLink : BaseGameLink
    {
        public GameLink() : base(-1, 1, string.Empty, MessageIDConstants.GAMELINK) { }
    }
}
