/*
 * Singleton that survives scene loads and holds three layer transforms for popups, plus a delayed
 * busy indicator. A stage watermark is shown outside production.
 */
using UnityEngine;
using UnityEngine.UI;

using CommonLib;
using CommonLib.PrefabReference;
using Messages;

/// <summary>
/// Popup layer. This handles all the popups and layers. Use this to open popups
/// </summary>
public class PopupLayer : MonoBehaviour {
    [SerializeField]
    private Transform layer1;
    [SerializeField]
    private Transform layer2;
    [SerializeField]
    private Transform layer3;
    [SerializeField]
    private CanvasGroup busyCursorGroup;
    [SerializeField]
    private GameObject stageWatermark;

    private static PopupLayer instance = null;

    /// <summary>
    /// The latest Awake sets the static instance, and OnDestroy sets it back to null.
    /// </summary>
    private void Awake() {
        instance = this;
        DontDestroyOnLoad(this);
        stageWatermark.SetActive(!GlobalData.Instance.IsProduction);

    }

    public static PopupLayer Instance {
        get {
            return instance;
        }
    }

    private void OnDestroy() {
        instance = null;
    }

    public Transform Layer1 {
        get {
            return layer1;
        }
    }

    public Transform Layer2 {
        get {
            return layer2;
        }
    }

    public Transform Layer3 {
        get {
            return layer3;
        }
    }

    /// <summary>
    /// The cursor becomes active at once but invisible, and it turns visible only after viewDelay
    /// seconds, 1 by default. If HideBusyCursor deactivates it before then, it stays hidden.
    /// </summary>
    public void ShowBusyCursor(float viewDelay = 1) {
        busyCursorGroup.alpha = 0;
        busyCursorGroup.gameObject.SetActive(true);
        Scene0Controller.Instance.CallAfterDelay(viewDelay, () => {
            busyCursorGroup.alpha = 1;
        });
    }

    public void HideBusyCursor() {
        busyCursorGroup.gameObject.SetActive(false);
    }
}
