/*
 * Returns the player's wars as a list of GameLink objects.
 */
using System.Collections.Generic;

namespace Messages
{
    public class MyWarsResponse : BaseMessage
    {
        public MyWarsResponse() : base(-1, 1, string.Empty, MessageIDConstants.MYWARSRESPONSE) { }

        public List<GameLink> warsList { get; set; }

    }
}
