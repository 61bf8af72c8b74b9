/*
 * One row of SnapScroller: shows a label and hands that label back to its callback when the row is
 * selected.
 */
using CommonLib;
using UnityEngine;
using UnityEngine.UI;

public class ScrollDisplayHolder : MonoBehaviour {
    [SerializeField] private Text displayText;
    private CommonUtils.GenericCallbackWithData callbackWithData;

    public void SetDisplayText(string text, CommonUtils.GenericCallbackWithData callbackWithData) {
        this.displayText.text = text;
        this.callbackWithData = callbackWithData;
    }

    public void OnItemSelect() {
        if(callbackWithData != null) {
            // The callback gets the shown text, which SnapScroller matches back to a row.
            callbackWithData(displayText.text);
        }
    }

    public void SetAlpha(float alpha) {
        ViewUtils.SetAlpha(displayText, alpha);
    }

    public string Text { get { return displayText.text; } }

    public float PreferredWidth { get { return displayText.preferredWidth; }}
}
