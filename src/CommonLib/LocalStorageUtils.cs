/*
 * Keeps typed values in Unity's PlayerPrefs under string keys, each store call writing one key and
 * each getter reading it back with a fixed default, so a value must be read with the getter that
 * matches how it was stored.
 */
using UnityEngine;

namespace CommonLib
{
    /// <summary>
    /// Values kept on the device across starts. A missing key reads as "", false or 0.
    /// </summary>
    public static class LocalStorageUtils
    {
        public static void storeLocally(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
        }

        public static void storeLocally(string key, bool value)
        {
            // True is stored as 1 and false as 0; getBooleanValue tests for exactly 1, so an int
            // such as 2 stored under the same key reads as false.
            PlayerPrefs.SetInt(key, value ? 1 : 0);
        }

        public static void storeLocally(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
        }

        /// <summary>
        /// PlayerPrefs holds no long, so it is kept as text.
        /// </summary>
        public static void storeLocally(string key, long value)
        {
            PlayerPrefs.SetString(key, value.ToString());
        }

        public static string getStringValue(string key)
        {
            return PlayerPrefs.GetString(key, string.Empty);
        }

        public static bool getBooleanValue(string key)
        {
            return PlayerPrefs.GetInt(key, 0) == 1;
        }

        public static int getIntValue(string key)
        {
            return PlayerPrefs.GetInt(key, 0);
        }

        public static long getLongValue(string key)
        {
            long value;
            // Text that is not a whole number, such as "12a", or one beyond long's range reads as
            // 0, the same as a missing key.
            return long.TryParse(PlayerPrefs.GetString(key, string.Empty), out value) ? value : 0;
        }

        public static bool hasEntry(string key)
        {
            // This is the only way to tell a stored 0, false or "" from a key that was never
            // stored.
            return PlayerPrefs.HasKey(key);
        }

        public static void clearData(string key)
        {
            PlayerPrefs.DeleteKey(key);
        }
    }
}
