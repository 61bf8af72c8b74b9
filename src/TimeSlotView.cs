/*
 * A selectable time slot button that holds its TimeSlot and reports selection through a callback.
 * A disabled overlay marks slots that cannot be chosen. OnTimeSlotSelect ignores disabled or
 * already selected slots; otherwise it marks itself selected and passes itself to the callback.
 * Deselect clears the mark on enabled slots only.
 */
using UnityEngine;
using UnityEngine.UI;
using Messages;
using CommonLib;

public class TimeSlotView : MonoBehaviour
{
    [SerializeField] private Text timeSlotText;
    [SerializeField] private GameObject selected;
    [SerializeField] private GameObject disabled;

    private TimeSlot timeSlot;
    private CommonUtils.GenericCallbackWithData selectCallback;

    public void SetTimeSlot(TimeSlot timeSlot, bool canChoose, CommonUtils.GenericCallbackWithData selectCallback)
    {
        this.timeSlot = timeSlot;
        timeSlotText.text = this.timeSlot.slotName;
        this.selectCallback = selectCallback;
        disabled.SetActive(canChoose == false);
    }

    public void OnTimeSlotSelect()
    {
        if (disabled.activeSelf == false)
        {
            if (selected.activeSelf == false)
            {
                AudioObject.Instance.PlayButtonClick();
                selected.SetActive(true);
                if(selectCallback != null)
                {
                    selectCallback(this);
                }
            }
        }
    }

    public void Deselect()
    {
        if(disabled.activeSelf == false)
        {
            selected.SetActive(false);
        }
    }

    public TimeSlot TimeSlot { get { return timeSlot; } }
}
