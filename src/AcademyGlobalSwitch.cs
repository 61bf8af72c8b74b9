using CommonLib;
using UnityEngine;
using UnityEngine.UI;

public class AcademyGlobalSwitch : MonoBehaviour
{
    public interface SwitchChanged
    {
        void AcademySelected();
        void GlobalSelected();
        void BothSelected();
    }

    [SerializeField]
    private Toggle bothSwitch;
    [SerializeField]
    private Toggle globalSwitch;
    [SerializeField]
    private Toggle acadmeySwitch;

    private SwitchChanged switchChanged;

    private void Awake()
    {
        bothSwitch.gameObject.SetActive(false);
        globalSwitch.gameObject.SetActive(false);
        acadmeySwitch.gameObject.SetActive(false);
    }

    private void Start()
    {
        if (bothSwitch.isOn && acadmeySwitch.isOn && globalSwitch.isOn)
        {
            buttonSelected(bothSwitch);
        }
        positionButtons();
    }

    public void HideSelectionOfBoth()
    {
        bothSwitch.gameObject.SetActive(false);
        positionButtons();
    }

    //Layout script does not work for custom position. So making manual elongation for all three buttons on given modifed conditions
    private void positionButtons()
    {
        float academySwitchButtonWidth = ((RectTransform)acadmeySwitch.transform).sizeDelta.x;
        float globalSwitchButtonWidth = ((RectTransform)globalSwitch.transform).sizeDelta.x;
        float bothSwitchButtonWidth = ((RectTransform)bothSwitch.transform).sizeDelta.x;
        const float gap = 10;

        float totalWidth = academySwitchButtonWidth * 0.5f + gap + globalSwitchButtonWidth +
            (bothSwitch.gameObject.activeSelf ? gap + bothSwitchButtonWidth * 0.5f : -globalSwitchButtonWidth * 0.5f);
        float posX = -totalWidth * 0.5f;
        ViewUtils.SetXPos(acadmeySwitch.transform, posX);
        posX += gap + academySwitchButtonWidth;
        ViewUtils.SetXPos(globalSwitch.transform, posX);
        if (bothSwitch.gameObject.activeSelf)
        {
            ViewUtils.SetXPos(bothSwitch.transform, totalWidth * 0.5f);
        }
    }

    public void SetCallback(SwitchChanged changed)
    {
        switchChanged = changed;
    }

    public void BothSelected()
    {
        if (bothSwitch.isOn && bothSwitch.interactable)
        {
            buttonSelected(bothSwitch);
            if (switchChanged != null)
            {
                switchChanged.BothSelected();
            }
        }
    }

    public void GlobalSelected()
    {
        if (globalSwitch.isOn && globalSwitch.interactable)
        {
            buttonSelected(globalSwitch);
            if (switchChanged != null)
            {
                switchChanged.GlobalSelected();
            }
        }
    }

    public void AcademySelected()
    {
        if (acadmeySwitch.isOn && acadmeySwitch.interactable)
        {
            buttonSelected(acadmeySwitch);
            if (switchChanged != null)
            {
                switchChanged.AcademySelected();
            }
        }
    }

    private void buttonSelected(Toggle selected)
    {
        bothSwitch.isOn = false;
        globalSwitch.isOn = false;
        acadmeySwitch.isOn = false;

        bothSwitch.interactable = true;
        globalSwitch.interactable = true;
        acadmeySwitch.interactable = true;

        selected.interactable = false;
        selected.isOn = true;
    }
}
