/*
 * Bundles the GameChat entries of one board into a single message.
 */
using System.Collections.Generic;

namespace Messages
{
    public class GameChatList : BaseGameMessage
    {
        public GameChatList() : base(-1, 1, string.Empty, MessageIDConstants.GAMECHATLIST) { }

        public List<GameChat> chatList { get; set; }
    }
}
