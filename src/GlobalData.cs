/*
 * Holds process-wide client settings and session state behind one shared instance: configuration
 * parsed from a URL query, the current scene, season, institution and session id, the latest
 * socket message of each type, launch data, orientation and camera availability. Setting
 * CurrentSeason records its receipt time in local storage, and SeasonLeftTime later reads that
 * time back under the same key. The same assignment schedules a SeasonEndRequest through
 * Scene0Controller and MessageHandler. Most other members are plain accessors over private fields.
 */
using UnityEngine;

using System.Collections.Generic;

using Messages;

using System;

using CommonLib;

public class GlobalData {
    private static readonly GlobalData instance = new GlobalData();
    /// <summary>
    /// A fixed server and port entry. readonly fixes only the reference, so the dictionary's
    /// entries can still be changed.
    /// </summary>
    public readonly Dictionary<string, string> PRODUCTION_SERVER = new Dictionary<string, string> { { "server", "www.boardgames.example" },
                                                                                                     { "port", "8443" } };

    /// <summary>
    /// Filled only by SetURLQuery. GetConfigValue indexes it directly and throws
    /// KeyNotFoundException for a missing key, so use HasConfigValue first when a key may be
    /// absent.
    /// </summary>
    private Dictionary<string, string> currentConfig = new Dictionary<string, string>();
    private bool isProduction = true;
    private int currentSceneIndex;
    private SeasonDetails currentSeason;
    private string sessionID = "na";
    private Institution currentInstitution;
    private Dictionary<Type, BaseMessage> storedMessages = new Dictionary<Type, BaseMessage>();
    private Dictionary<string, string> launchData = new Dictionary<string, string>();

    private bool isLandscape;
    private bool hasCamera;

    public enum ScenesIndex
    {
        MAIN_MENU_SCENE = 3
    }

    private GlobalData() {
    }

    public static GlobalData Instance {
        get {
            return instance;
        }
    }

    public string GetConfigValue(string configName) {
        return currentConfig[configName];
    }

    public bool HasConfigValue(string configName) {
        return currentConfig.ContainsKey(configName);
    }

    /// <summary>
    /// Splits on '&amp;' and then on '='. A pair without '=' stores an empty value, and a repeated
    /// key keeps its last value. Example: "a=1&amp;b&amp;a=2" gives a = "2" and b = "".
    /// </summary>
    public void SetURLQuery(string urlQuery) {
        string[] queries = urlQuery.Split('&');
        int len = queries.Length;
        for (int i = 0; i < len; i++) {
            string query = queries[i];
            string[] splitQuery = query.Split('=');
            string value = splitQuery.Length > 1 && splitQuery[1] != null ? splitQuery[1] : string.Empty;
            currentConfig[splitQuery[0]] = value;
        }
    }

    public bool IsProduction {
        set {
            isProduction = value;
        }
        get {
            return isProduction;
        }
    }

    public int CurrentSceneIndex {
        get {
            return currentSceneIndex;
        }
        set {
            currentSceneIndex = value;
        }
    }

    public SeasonDetails CurrentSeason {
        get {
            return currentSeason;
        }
        set {
            currentSeason = value;
            // Stores the receipt time in DateTime ticks under the key that SeasonLeftTime passes
            // to Utilities.GetTimeDifference, so the remaining time is measured from this
            // assignment.
            LocalStorageUtils.storeLocally("SeasonDetailsReceivedTime", DateTime.Now.Ticks);

            // Only a positive seasonEndTime schedules the end request. The delay is
            // seasonEndTime/1000 plus 10, so 60000 gives 70. The lambda captures value, so the
            // seasonId sent is the one assigned here, and each such assignment schedules its own
            // request.
            if (currentSeason.seasonEndTime > 0) {
                Scene0Controller.Instance.CallAfterDelay((value.seasonEndTime/1000)+10, () => {
                    SeasonEndRequest seasonEnd = new SeasonEndRequest();
                    seasonEnd.seasonId = value.seasonId;
                    MessageHandler.Instance.SendMessage(seasonEnd);
                });
            }
        }
    }

    public long SeasonLeftTime {
        get {
            // Returns zero before any season is set. Otherwise it returns seasonEndTime minus the
            // time elapsed since the season was stored.
            if (currentSeason == null) {
                return 0;
            }
            long elapsedTime = Utilities.GetTimeDifference("SeasonDetailsReceivedTime");
            return  currentSeason.seasonEndTime - elapsedTime;
        }
    }

    public string SessionID {
        get {
            return sessionID;
        }

        set {
            sessionID = value;
        }
    }

    public int CurrentInstitutionID {
        get {
            // Returns 0 when no institution is set, the same value as
            // ValueConstants.GLOBAL_INSTITUTION_ID.
            return currentInstitution == null ? 0 : currentInstitution.institutionId;
        }
    }

    public Institution CurrentInstitution {
        get {
            return currentInstitution;
        }

        set {
            currentInstitution = value;
        }
    }

    /// <summary>
    /// Keyed by the runtime type, so storing replaces any earlier message of that exact type. It is
    /// found again only through GetStoredSocketMessage with that exact type, not with a base type.
    /// </summary>
    public void StoreSocketMessage(BaseMessage message) {
        storedMessages[message.GetType()] = message;
    }

    /// <summary>
    /// Returns null when no message of exactly type T has been stored.
    /// </summary>
    public T GetStoredSocketMessage<T>() where T : BaseMessage {
        if (storedMessages.ContainsKey(typeof(T))) {
            return (T) storedMessages[typeof(T)];
        }
        return null;
    }

    public void RemoveStoredSocketMessage<T>() where T : BaseMessage {
        // Removing a type that was never stored does nothing.
        if (storedMessages.ContainsKey(typeof(T))) {
            storedMessages.Remove(typeof(T));
        }
    }

    public void ClearAllStoredSocketMessages() {
        storedMessages.Clear();
    }

    public Dictionary<string, string> LaunchData {
        get {
            return launchData;
        }
        set {
            launchData = value;
        }
    }

    public bool IsLandscape {
        get {
            return isLandscape;
        }
        set {
            isLandscape = value;
        }
    }

    public bool HasCamera {
        get {
            return hasCamera;
        }
    }

    /// <summary>
    /// HasCamera stays false until this is called, and it reflects only the devices present at that
    /// call.
    /// </summary>
    public void SetHasCamera() {
        hasCamera = WebCamTexture.devices.Length > 0;
    }
}
