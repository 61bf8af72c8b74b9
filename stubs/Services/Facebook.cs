// Stand-in for the Facebook SDK for Unity (namespace Facebook.Unity): a plain sign-in with the calls a
// login class needs. There is no Facebook here: FB.LogInWithReadPermissions signs in as the user the
// environment names (FB_USER_ID, FB_FIRST_NAME, FB_LAST_NAME, FB_EMAIL, read at each login); without
// FB_USER_ID the login is cancelled. FB.API answers GET "/me?fields=..." from those values. Callbacks
// run synchronously; an exception thrown by one is logged (Debug.LogError), as Unity would.

using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result);

    public enum HttpMethod { GET, POST, DELETE }

    public interface ILoginResult { bool Cancelled { get; } string Error { get; } AccessToken AccessToken { get; } }

    public interface IGraphResult { IDictionary<string, object> ResultDictionary { get; } string Error { get; } }

    public class AccessToken
    {
        internal AccessToken(string tokenString, string userId) { TokenString = tokenString; UserId = userId; }
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string UserId { get; private set; }
        public string TokenString { get; private set; }
    }

    public static class FB
    {
        private static Dictionary<string, object> user;

        public static bool IsInitialized { get; private set; }

        public static void Init(Action onInit = null)
        {
            IsInitialized = true;
            Answer(onInit);
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            if (!IsInitialized) throw new InvalidOperationException("FB.Init() has not been called.");
            var result = new Result();
            string id = Environment.GetEnvironmentVariable("FB_USER_ID");
            if (string.IsNullOrEmpty(id)) { result.Cancelled = true; }
            else
            {
                user = new Dictionary<string, object> { { "id", id } };
                foreach (var field in new[] { "first_name", "last_name", "email" })
                {
                    string value = Environment.GetEnvironmentVariable("FB_" + field.ToUpperInvariant());
                    if (!string.IsNullOrEmpty(value)) user[field] = value;
                }
                result.AccessToken = AccessToken.CurrentAccessToken = new AccessToken("standin-fb-token-" + id, id);
            }
            Answer(() => { if (callback != null) callback(result); });
        }

        /// <summary>Answers GET "/me" with the fields asked for ("?fields=id,first_name,..."; id and name by default).</summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            var result = new Result();
            string[] parts = (query ?? string.Empty).Split(new[] { '?' }, 2);
            if (AccessToken.CurrentAccessToken == null || user == null)
                result.Error = "An active access token must be used to query information about the current user.";
            else if (method != HttpMethod.GET || parts[0].Trim('/') != "me")
                result.Error = "The stand-in only answers GET /me.";
            else
            {
                string fields = "id,name";
                foreach (string pair in (parts.Length > 1 ? parts[1] : string.Empty).Split('&'))
                    if (pair.StartsWith("fields=", StringComparison.Ordinal)) fields = Uri.UnescapeDataString(pair.Substring(7));
                result.ResultDictionary = new Dictionary<string, object>();
                foreach (string field in fields.Split(','))
                {
                    object value;
                    if (field.Trim() == "name") result.ResultDictionary["name"] = (Field("first_name") + " " + Field("last_name")).Trim();
                    else if (user.TryGetValue(field.Trim(), out value)) result.ResultDictionary[field.Trim()] = value;
                }
            }
            Answer(() => { if (callback != null) callback(result); });
        }

        private static string Field(string name) { object value; return user.TryGetValue(name, out value) ? (string)value : string.Empty; }

        private static void Answer(Action callback)
        {
            try { if (callback != null) callback(); }
            catch (Exception e) { Debug.LogError("Exception in a Facebook callback: " + e); }
        }

        private class Result : ILoginResult, IGraphResult
        {
            public bool Cancelled { get; set; }
            public string Error { get; set; }
            public AccessToken AccessToken { get; set; }
            public IDictionary<string, object> ResultDictionary { get; set; }
        }
    }
}
