/*
 * A two-state switch whose state is the sign of the hider's x position, with positive meaning on.
 */
using UnityEngine;

public class OnOffSwitch : MonoBehaviour {
    [SerializeField] private GameObject onoffhider;

    public delegate void OnOffChangeCallback(bool isOn);
    private OnOffChangeCallback changeCallback;

    public void OnSelectSwitch() {
        Vector3 position = onoffhider.transform.localPosition;
        // Flipping the sign moves the hider to the other side and resets y and z to 0.
        position.x *= -1;
        onoffhider.transform.localPosition = new Vector3(position.x, 0, 0);
        if (changeCallback != null) {
            changeCallback(position.x > 0);
        }
    }

    public void SetState(bool isOn, bool callback = false) {
        Vector3 position = onoffhider.transform.localPosition;
        // Moves only when the hider is on the wrong side, so an x of exactly 0 never moves.
        if ((position.x > 0 && !isOn) || (position.x < 0 && isOn)) {
            position.x *= -1;
            onoffhider.transform.localPosition = new Vector3(position.x, 0, 0);
        }

        if(callback && changeCallback != null) {
            changeCallback(isOn);
        }
    }

    public void SetChangeCallback(OnOffChangeCallback changeCallback) {
        this.changeCallback = changeCallback;
    }
}
