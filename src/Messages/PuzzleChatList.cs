/*
 * Wraps a list of PuzzleChat entries and nothing else; the list defaults to null.
 */
using System.Collections.Generic;

namespace Messages
{
    
    public class PuzzleChatList : BaseMessage
    {
        public PuzzleChatList() : base(-1, 1, string.Empty, MessageIDConstants.PUZZLECHATLIST)
        {
        }
        public List<PuzzleChat> chatList {get;set;}
    }
}
