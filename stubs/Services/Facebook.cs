// Stand-in for the Facebook SDK for Unity (namespace Facebook.Unity): a plain sign-in with the calls a
// login class needs. There is no Facebook here: FB.LogInWithReadPermissions signs in as the user the
// environment names (FB_USER_ID, FB_FIRST_NAME, FB_LAST_NAME, FB_EMAIL, read at each login); without
// FB_USER_ID the login is cancelled. FB.API answers "/me?fields=..." with those values. Callbacks
// run synchronously; an exception thrown by one is logged (Debug.LogError), as Unity would.

using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result);

    public enum HttpMethod { GET }

    public interface ILoginResult { bool Cancelled { get; } string Error { get; } }

    public interface IGraphResult { IDictionary<string, object> ResultDictionary { get; } string Error { get; } }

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
            }
            Answer(() => { if (callback != null) callback(result); });
        }

        /// <summary>Answers the signed-in user's profile: the fields FBConnect asks "/me" for that are set.</summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            var result = new Result();
            if (user == null)
                result.Error = "An active access token must be used to query information about the current user.";
            else
                result.ResultDictionary = new Dictionary<string, object>(user);
            Answer(() => { if (callback != null) callback(result); });
        }

        private static void Answer(Action callback)
        {
            try { if (callback != null) callback(); }
            catch (Exception e) { Debug.LogError("Exception in a Facebook callback: " + e); }
        }

        private class Result : ILoginResult, IGraphResult
        {
            public bool Cancelled { get; set; }
            public string Error { get; set; }
            public IDictionary<string, object> ResultDictionary { get; set; }
        }
    }
}
