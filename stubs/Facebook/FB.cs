// Stand-in for the Facebook SDK for Unity (Facebook.Unity): it initialises at once, logs a local test
// user in with the read permissions asked for, logs out, and answers the Graph API's "/me" with that
// user's names. Compiled into Game, because AccessToken (in src) has internal setters.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST, DELETE }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }

    public interface ILoginResult : IResult { AccessToken AccessToken { get; } }
    public interface IShareResult : IResult { string PostId { get; } }
    public interface IGraphResult : IResult { }

    internal class Result : ILoginResult, IShareResult, IGraphResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public string RawResult { get; set; }
        public AccessToken AccessToken { get; set; }
        public string PostId { get; set; }
    }

    public static class LoginResult
    {
        public const string UserIdKey = "user_id";
        public const string ExpirationTimestampKey = "expiration_timestamp";
        public const string PermissionsKey = "permissions";
        public const string AccessTokenKey = "access_token";
    }

    public static class Utilities
    {
        /// <summary>Seconds since the Unix epoch.</summary>
        public static long TotalSeconds(DateTime dateTime)
        {
            return (long)(dateTime.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }
    }

    public static class FB
    {
        /// <summary>The local test user that the stand-in logs in.</summary>
        public const string TestUserId = "100000000000001";
        public const string TestUserFirstName = "Test";
        public const string TestUserName = "Test User";
        public const string TestUserEmail = "test.user@example.com";
        private static int postCount;

        /// <summary>
        /// The SDK has no such hook: in this stub every world reset marks FB uninitialised and
        /// drops the current token, so each test world starts logged out.
        /// </summary>
        static FB() { EngineHost.WorldReset += () => { IsInitialized = false; AccessToken.CurrentAccessToken = null; }; }

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        /// <summary>
        /// IsInitialized is set and onInitComplete runs at once, before Init returns. onHideUnity
        /// and authResponse are never used, unlike the SDK, which calls onHideUnity when the game
        /// is hidden or shown.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            Debug.Log("[FB stand-in] initialised");
            if (onInitComplete != null) onInitComplete();
        }

        public static void ActivateApp() { Debug.Log("[FB stand-in] app activated"); }

        /// <summary>
        /// No login dialog is shown and the login is never cancelled or refused: every permission
        /// asked for is granted at once to the fixed test user, with a 60-day token. In the SDK the
        /// person logging in decides.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            if (!IsInitialized) throw new InvalidOperationException("Facebook object is not yet loaded. Did you call FB.Init()?");
            var granted = (permissions ?? new string[0]).ToList();
            var token = new AccessToken("standin-fb-token-" + TestUserId, TestUserId, DateTime.UtcNow.AddDays(60), granted);
            AccessToken.CurrentAccessToken = token;
            Debug.Log("[FB stand-in] logged in " + TestUserName + " with " + string.Join(",", granted));
            if (callback != null) callback(new Result { AccessToken = token, RawResult = token.ToJson() });
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
            Debug.Log("[FB stand-in] logged out");
        }

        /// <summary>
        /// Only the login is checked. No share dialog is shown, and the title, description and
        /// photo are ignored. PostIds count up per process, such as the test user id followed by
        /// "_1" and then "_2".
        /// </summary>
        public static void ShareLink(Uri contentURL, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            var result = IsLoggedIn
                ? new Result { PostId = TestUserId + "_" + (++postCount), RawResult = "{}" }
                : new Result { Error = "Not logged in", RawResult = "{}" };
            Debug.Log("[FB stand-in] share " + contentURL);
            if (callback != null) callback(result);
        }

        /// <summary>Answers "/me" (with its fields) for the logged-in test user; anything else is an error.</summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            // No request leaves the process, and method and formData are ignored. Only "/me" is
            // answered, from the fixed test user, where the SDK queries the real Graph API.
            Result result;
            if (!IsLoggedIn)
            {
                result = new Result { Error = "An active access token must be used to query information about the current user.", RawResult = "{}" };
            }
            else if (query.Split('?')[0].TrimEnd('/') == "/me")
            {
                var user = new Dictionary<string, object>
                {
                    { "id", TestUserId }, { "first_name", TestUserFirstName }, { "name", TestUserName }, { "email", TestUserEmail },
                };
                var fields = query.Contains("fields=") ? query.Substring(query.IndexOf("fields=") + 7).Split('&')[0].Split(',') : new[] { "id", "name" };
                var answer = user.Where(p => p.Key == "id" || fields.Contains(p.Key)).ToDictionary(p => p.Key, p => p.Value);
                result = new Result { RawResult = MiniJSON.Json.Serialize(answer) };
            }
            else
            {
                result = new Result { Error = "Unknown path components: " + query, RawResult = "{}" };
            }
            if (callback != null) callback(result);
        }
    }
}

namespace Facebook.MiniJSON
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    /// <summary>Hands on to Newtonsoft.Json: objects become Dictionary&lt;string, object&gt;, arrays List&lt;object&gt;.</summary>
    public static class Json
    {
        public static string Serialize(object obj) { return JsonConvert.SerializeObject(obj); }

        public static object Deserialize(string json)
        {
            if (json == null) return null;
            try { return Convert(JToken.Parse(json)); }
            catch (JsonException) { return null; }
        }

        private static object Convert(JToken token)
        {
            var o = token as JObject;
            if (o != null) return o.Properties().ToDictionary(p => p.Name, p => Convert(p.Value));
            var a = token as JArray;
            if (a != null) return a.Select(Convert).ToList();
            return ((JValue)token).Value;
        }
    }
}
