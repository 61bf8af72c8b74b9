/*
 * One predefined message row. It replaces the "<0>" placeholder by team size and passes the shown
 * text to a callback when selected.
 */
using UnityEngine;
using UnityEngine.UI;
using CommonLib;

public class PredefinedChatRow : MonoBehaviour
{
    [SerializeField]
    private Text predefinedChat;
    private CommonUtils.GenericCallbackWithData callbackWithData;

    public void SetData(string message, CommonUtils.GenericCallbackWithData callbackWithData)
    {
        // More than one player on your team turns "<0>" into "We", otherwise "I".
        string replaceWith = GameTableController.Instance.MyTeamStrength > 1 ? "We" : "I";
        predefinedChat.text = message.Replace("<0>", replaceWith);
        this.callbackWithData = callbackWithData;
    }

    public void OnChatSelect()
    {
        // The callback gets the text after the replacement, not the raw message.
        if (callbackWithData != null)
            callbackWithData.Invoke(predefinedChat.text);
    }
}
