/*
 * Popup listing predefined chat messages from a pool of row views. Each SetData call hides the
 * pool, refills rows in order, and clones more rows only when the list is longer than the pool.
 */
using UnityEngine;
using System.Collections.Generic;
using CommonLib;

public class PredefinedChatListPopup : BasePopup
{
    [SerializeField]
    private PredefinedChatRow chatRow;

    private List<PredefinedChatRow> predefinedChatList = new List<PredefinedChatRow>();

    public void SetData(List<string> chatList, CommonUtils.GenericCallbackWithData callbackWithData)
    {
        clearAll();
        // Example: 5 pooled rows and 3 messages fill rows 0 to 2. 2 pooled rows and 5 messages
        // fill both and clone 3 more.
        int chatRowCount = predefinedChatList.Count;
        int chatCount = chatList.Count;
        // Pooled rows beyond a shorter chatList stay hidden.
        for (int i = 0; i < chatRowCount && i < chatCount; i++)
        {
            PredefinedChatRow row = predefinedChatList[i];
            row.SetData(chatList[i], callbackWithData);
            row.gameObject.SetActive(true);
        }

        for (int i = chatRowCount; i < chatCount; i++)
        {
            PredefinedChatRow row = Instantiate<PredefinedChatRow>(chatRow);
            row.transform.SetParent(chatRow.transform.parent, false);
            row.SetData(chatList[i], callbackWithData);
            row.gameObject.SetActive(true);
            predefinedChatList.Add(row);
        }
    }

    private void clearAll()
    {
        int count = predefinedChatList.Count;
        for (int i = 0; i < count; i++)
        {
            predefinedChatList[i].gameObject.SetActive(false);
        }
    }
}
