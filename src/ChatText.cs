/*
 * Fills one chat row with a sender name and message, and sizes the row to fit the message's
 * wrapped height.
 */
using Messages;
using UnityEngine;
using UnityEngine.UI;

public class ChatText : MonoBehaviour
{
    [SerializeField]
    private Text senderName;
    [SerializeField]
    private Text message;

    public void SetChat(BasePlayer chatOwner, string chatMessage)
    {
        senderName.text = chatOwner.name;
        message.text = chatMessage;
        // The message is first set to its preferred height, so the row height below can be
        // measured from it.
        message.rectTransform.sizeDelta = new Vector2(message.rectTransform.sizeDelta.x, message.preferredHeight);
        // Row height is the message's depth below the row top, plus its height, plus 10 of
        // padding. Example: a message at local y -30 with preferred height 40 gives a row of 80.
        gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(gameObject.GetComponent<RectTransform>().sizeDelta.x, -message.transform.localPosition.y + message.preferredHeight + 10f);
    }
}
