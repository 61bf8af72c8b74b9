/*
 * Persistent bootstrap object that survives every scene load, restores the saved login and
 * settings, and drives scene changes. Awake fills a table of per-state update delegates, and
 * Update calls the one for the current SceneState each frame. The states step RESET → PRELOAD →
 * LOAD → UNLOAD → POSTLOAD → READY → RUN, and RUN then waits until SwitchScene sets a different
 * nextSceneIndex. POSTLOAD records the new index in GlobalData and hands sceneInitData to the
 * scene's BaseController. The object also routes the Escape key, pause and resume, delayed
 * callbacks and, on destroy, withdrawal from a pending game request.
 */
using CommonLib;
using CommonLib.NativeCalls;
using Firebase.Messaging;
using Messages;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Scene0Controller : MonoBehaviour
{
    private static Scene0Controller instance = null;

    private enum SceneState
    {
        RESET,
        PRELOAD,
        LOAD,
        UNLOAD,
        POSTLOAD,
        READY,
        RUN,
        /// <summary>
        /// COUNT is not a state; it sizes the delegate table so that each state above indexes its
        /// own slot.
        /// </summary>
        COUNT
    };

    [SerializeField]
    private RectTransform panel;
    [SerializeField]
    private Image background;

    private readonly string CLASSNAME;
    private Dictionary<string, object> sceneInitData;
    /// <summary>
    /// Build index of the scene to load next. Awake sets it to the splash scene, so the first pass
    /// of the state machine loads that scene.
    /// </summary>
    private short nextSceneIndex = -1;

    private AsyncOperation sceneLoadTask;
    private SceneState sceneState;
    private delegate void UpdateDelegate();
    /// <summary>
    /// Indexed by (int)SceneState. Update skips a null slot, and OnDestroy clears every slot.
    /// </summary>
    private UpdateDelegate[] updateDelegates;

    public Scene0Controller()
    {
        CLASSNAME = GetType().Name;
    }

    public static Scene0Controller Instance
    {
        get
        {
            return instance;
        }
    }

    public static void SwitchScene(short nextSceneIndex, Dictionary<string, object> loadData = null)
    {
        // Without a live instance no scene is switched; only the tracking event is logged.
        if (instance != null)
        {
            SocketMessageParser.Instance.SceneChangeUnderProcess = true;
            if (loadData == null)
                loadData = new Dictionary<string, object>();
            instance.sceneInitData = loadData;
            // A new index is only recorded here, and UpdateSceneRun notices the difference on a
            // later frame and restarts the state machine. The same index cannot take that path
            // because RUN would see no change, so the scene is reloaded directly and onSceneLoad
            // is called when the load completes.
            if (GlobalData.Instance.CurrentSceneIndex != nextSceneIndex)
            {
                instance.nextSceneIndex = nextSceneIndex;
            }
            else
            {
                SceneManager.LoadSceneAsync(nextSceneIndex).completed += (AsyncOperation obj) =>
                {
                    BaseController.Instance.onSceneLoad(Scene0Controller.Instance.sceneInitData);
                };
            }
        }

        try
        {
            // The index is sent as a string, and any tracking exception is logged and swallowed so
            // it cannot stop the switch.
            TrackingUtility.Instance.logEvent("SceneSwitch", "SceneIndex", nextSceneIndex + "");
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }
    }

    protected void Awake()
    {
        // Kept across scene loads so the state machine, the coroutines and the HTTPCall component
        // keep running.
        DontDestroyOnLoad(gameObject);
        instance = this;
        updateDelegates = new UpdateDelegate[(int)SceneState.COUNT];
        updateDelegates[(int)SceneState.RESET] = UpdateSceneReset;
        updateDelegates[(int)SceneState.PRELOAD] = UpdateScenePreload;
        updateDelegates[(int)SceneState.LOAD] = UpdateSceneLoad;
        updateDelegates[(int)SceneState.UNLOAD] = UpdateSceneUnload;
        updateDelegates[(int)SceneState.POSTLOAD] = UpdateScenePostload;
        updateDelegates[(int)SceneState.READY] = UpdateSceneReady;
        updateDelegates[(int)SceneState.RUN] = UpdateSceneRun;

        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        DG.Tweening.DOTween.Init(true, true, DG.Tweening.LogBehaviour.Default);

        if (LocalStorageUtils.hasEntry("loggedInUser"))
        {
            string loggedInUser = LocalStorageUtils.getStringValue("loggedInUser");
            // A stored empty string for fbID is replaced with 0, so it parses as a number.
            loggedInUser = loggedInUser.Replace("\"fbID\":\"\"", "\"fbID\":0");
            PlayerInfo.FromJSON(loggedInUser);
        }

        DeviceData.Instance.SetDeviceData();

        gameObject.AddComponent<HTTPCall>();

        BaseNativeCall.Instance.GetLaunchData();
        

        GlobalData.Instance.IsLandscape = true;

        Application.runInBackground = true;

        // Unity logging is enabled only outside production builds.
        Debug.unityLogger.logEnabled = !GlobalData.Instance.IsProduction;
        GlobalData.Instance.SetHasCamera();

        // A missing sound key marks the first run, and all three toggles then start enabled.
        if (!LocalStorageUtils.hasEntry("sound on/off"))
        {
            LocalStorageUtils.storeLocally("sound on/off", true);
            LocalStorageUtils.storeLocally("vibration on/off", true);
            LocalStorageUtils.storeLocally("notification on/off", true);
        }

        long imageCacheDiff = Utilities.GetTimeDifference("ImageCacheStartTime");
        // The limit is 3*24*3600*1000 = 259,200,000 in whatever units GetTimeDifference returns.
        // Once it is passed, the start time is reset to the current ticks and three picture cache
        // lists are cleared.
        if (imageCacheDiff > 3 * 24 * 3600 * 1000L)
        {
            LocalStorageUtils.storeLocally("ImageCacheStartTime", DateTime.Now.Ticks);
            LocalStorageUtils.clearData("AcademyLogoCacheList");
            LocalStorageUtils.clearData("GroupPicCacheList");
            LocalStorageUtils.clearData("ProfilePicCacheList");
        }

        nextSceneIndex = (short)SceneNames.SplashScene;
        sceneState = SceneState.RESET;
    }

    protected void Start()
    {
        // Screen edges lie half the panel size on either side of zero. Example: a 1920×1080 panel
        // gives LEFT_END -960, RIGHT_END 960, TOP_END 540 and BOTTOM_END -540.
        GameConstants.TOTAL_SCREEN_WIDTH = (int)panel.rect.width;
        GameConstants.TOTAL_SCREEN_HEIGHT = (int)panel.rect.height;
        GameConstants.LEFT_END = -GameConstants.TOTAL_SCREEN_WIDTH / 2;
        GameConstants.RIGHT_END = GameConstants.TOTAL_SCREEN_WIDTH / 2;
        GameConstants.TOP_END = GameConstants.TOTAL_SCREEN_HEIGHT / 2;
        GameConstants.BOTTOM_END = -GameConstants.TOTAL_SCREEN_HEIGHT / 2;

        Vector2 size = new Vector2(GameConstants.TOTAL_SCREEN_WIDTH, GameConstants.TOTAL_SCREEN_HEIGHT);
        if (GlobalData.Instance.IsLandscape)
        {
            // In landscape the background is turned 90° and its width and height are swapped, so
            // the rotated image still covers the panel.
            background.transform.Rotate(0f, 0f, 90f);
            size.x = GameConstants.TOTAL_SCREEN_HEIGHT;
            size.y = GameConstants.TOTAL_SCREEN_WIDTH;
        }
        background.rectTransform.sizeDelta = size;

        Input.multiTouchEnabled = false;
    }

    private void OnTokenReceived(object sender, TokenReceivedEventArgs token)
    {
        string regKey = LocalStorageUtils.getStringValue("RegKey");
        // HasRegKeyChanged is true when the new token differs from the stored RegKey, and the new
        // token then replaces the stored one.
        LocalStorageUtils.storeLocally("HasRegKeyChanged", !token.Token.Equals(regKey));
        LocalStorageUtils.storeLocally("RegKey", token.Token);
    }

    private void OnMessageReceived(object sender, MessageReceivedEventArgs e)
    {
        IDictionary<string, string> data = e.Message.Data;
        Dictionary<string, string> launchData = GlobalData.Instance.LaunchData;
        foreach (KeyValuePair<string, string> kvp in data)
        {
            // Dictionary.Add throws ArgumentException when a key already exists in LaunchData.
            launchData.Add(kvp.Key, kvp.Value);
        }
    }

    protected void Update()
    {
        // Each frame runs exactly one state step, so a full scene change spans several frames.
        if ((updateDelegates != null) && (updateDelegates[(int)sceneState] != null))
        {
            updateDelegates[(int)sceneState]();
        }

        // On Android, Unity reports the back button as Escape.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            onBackButtonClicked();
        }
    }

    protected void OnDestroy()
    {
        List<BaseGameLink> gameRequests = SQLiteConnection.Instance.GetGameRequests();
        int requestCount = gameRequests.Count;
        // Scans from the end of the list. Because of the breaks, at most one message is sent: for
        // the first request that is not FriendZone and not yet Completed, and that this player
        // started or takes part in.
        for (int index = requestCount - 1; index >= 0; index--)
        {
            BaseGameLink requestLink = gameRequests[index];
            if ((requestLink.gameTemplate.gameSubVariation != (int)MessageDataConstants.GameType.FriendZone) && (requestLink.linkStatus < (int)GameStatus.Completed))
            {
                // The first player of team A counts as the one who created the request, so that
                // player cancels it; any other participant withdraws their join request.
                if (requestLink.teamAPlayers[0].playerId == PlayerInfo.Instance.playerId)
                {
                    CancelNewGameRequest message = new CancelNewGameRequest();
                    message.gameLinkId = requestLink.gameLinkId;
                    MessageHandler.Instance.SendMessage(message);
                    break;
                }
                else if (Utilities.AmIPartOfTheGame(requestLink))
                {
                    WithdrawGameJoinRequest message = new WithdrawGameJoinRequest();
                    message.gameLinkId = requestLink.gameLinkId;
                    MessageHandler.Instance.SendMessage(message);
                    break;
                }
            }
        }

        if (updateDelegates != null)
        {
            for (int index = 0; index < (int)SceneState.COUNT; index++)
            {
                updateDelegates[index] = null;
            }
            updateDelegates = null;
        }
        BaseNativeCall.OnDestroy();
        instance = null;
    }

    private void UpdateSceneReset()
    {
        GC.Collect();
        sceneState = SceneState.PRELOAD;
    }

    private void UpdateScenePreload()
    {
        sceneLoadTask = SceneManager.LoadSceneAsync(nextSceneIndex);
        sceneState = SceneState.LOAD;
    }

    private void UpdateSceneLoad()
    {
        // Waits across frames until the async load reports that it is done.
        if (sceneLoadTask.isDone)
        {
            sceneState = SceneState.UNLOAD;
        }
    }

    private void UpdateSceneUnload()
    {
        sceneState = SceneState.POSTLOAD;
    }

    private void UpdateScenePostload()
    {
        GlobalData.Instance.CurrentSceneIndex = nextSceneIndex;
        sceneState = SceneState.READY;
        // CurrentSceneIndex is updated before onSceneLoad, so a SwitchScene called from inside
        // onSceneLoad is compared against the new scene.
        BaseController.Instance.onSceneLoad(sceneInitData);
    }

    private void UpdateSceneReady()
    {
        sceneState = SceneState.RUN;
    }

    private void UpdateSceneRun()
    {
        if (GlobalData.Instance.CurrentSceneIndex != nextSceneIndex)
        {
            Debug.Log(CLASSNAME + " : Changing Scene Index to " + nextSceneIndex);
            sceneState = SceneState.RESET;
        }
    }

    public void CallAfterDelay(float seconds, CommonUtils.GenericCallback genericCallback)
    {
        // The coroutine runs on this persistent object, so the delay survives a scene change; a
        // null callback is skipped.
        StartCoroutine(DelayCoroutine(seconds, genericCallback));
    }

    IEnumerator DelayCoroutine(float seconds, CommonUtils.GenericCallback genericCallback)
    {
        yield return new WaitForSeconds(seconds);
        if (genericCallback != null)
        {
            genericCallback();
        }
    }

    private void OnApplicationPause(bool pause)
    {
        // Any exception from the pause or resume handlers is swallowed.
        try
        {
            ViewUtils.ApplicationInPause = pause;
            if (pause)
            {
                BaseController.Instance.OnPause();
                SocketMessageParser.Instance.OnPause();
            }
            else
            {
                BaseController.Instance.OnResume();
                SocketMessageParser.Instance.OnResume();
            }
        }
        catch (Exception)
        {
        }
    }

    public void ExitApp()
    {
        Application.Quit();
    }

    private void onBackButtonClicked()
    {
        // Escape closes the top popup first. The controller's back handler runs only when no
        // popups remain open.
        if ((BaseController.Instance != null))
        {
            if (PopupUtils.Instance.HasClosedAllPopups)
            {
                BaseController.Instance.OnBackButtonClicked();
            }
            else
            {
                PopupUtils.Instance.CloseTopPopup(true);
            }
        }
    }
}
