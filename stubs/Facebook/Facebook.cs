// Stand-in for the Facebook SDK for Unity (Facebook.Unity): init, log in and out of a stand-in account, and
// the app-request dialog, which reports FB.FriendIds as invited (or a cancel after FB.CancelNextRequest)
// on the next frame, as the real dialog answers later. All of it starts afresh at Engine.Reset.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityStub;

namespace Facebook.Unity
{
    public static class FB
    {
        public static List<string> FriendIds;
        public static bool CancelNextRequest;

        static FB()
        {
            Engine.Resetting += Reset;
            Reset();
        }

        static void Reset()
        {
            FriendIds = new List<string> { "1001", "1002", "1003" };
            CancelNextRequest = false;
            IsInitialized = false;
            AccessToken.CurrentAccessToken = null;
        }

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        /// <summary>
        /// Completes at once and calls onInitComplete synchronously, whereas the Facebook SDK calls
        /// it back after initializing asynchronously.
        /// </summary>
        public static void Init(Action onInitComplete, Action<bool> onHideUnity)
        {
            IsInitialized = true;
            onInitComplete();
        }

        /// <summary>
        /// Empty here; the SDK logs an app activation event.
        /// </summary>
        public static void ActivateApp()
        {
        }

        /// <summary>
        /// Logs in at once as user 1000 with no dialog and returns an empty result, whereas the SDK
        /// shows a login dialog and answers later.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, Action<ILoginResult> callback)
        {
            AccessToken.CurrentAccessToken = new AccessToken("1000", permissions ?? new[] { "public_profile" });
            callback(new LoginResult());
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }

        public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds,
            int? maxRecipients, string data, string title, Action<IAppRequestResult> callback)
        {
            AppRequestResult result = CancelNextRequest
                ? new AppRequestResult("{\"cancelled\":true}", true)
                : new AppRequestResult(JsonSerializer.Serialize(new Dictionary<string, string>
                {
                    { "request", "100000000000001" },
                    { "to", string.Join(",", FriendIds) },
                }), false);
            CancelNextRequest = false;
            SdkCallbacks.Run(() => callback(result));
        }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string UserId { get; }
        public IEnumerable<string> Permissions { get; }

        internal AccessToken(string userId, IEnumerable<string> permissions)
        {
            UserId = userId;
            Permissions = permissions;
        }
    }

    public interface ILoginResult
    {
    }

    public interface IAppRequestResult
    {
        string RawResult { get; }
        bool Cancelled { get; }
        string Error { get; }
    }

    class LoginResult : ILoginResult
    {
    }

    class AppRequestResult : IAppRequestResult
    {
        public string RawResult { get; }
        public bool Cancelled { get; }
        public string Error { get; }

        public AppRequestResult(string rawResult, bool cancelled)
        {
            RawResult = rawResult;
            Cancelled = cancelled;
        }
    }

    public static class Utilities
    {
        public static bool TryGetValue<T>(IDictionary<string, object> dictionary, string key, out T value)
        {
            if (dictionary.TryGetValue(key, out object found) && found is T typed)
            {
                value = typed;
                return true;
            }
            value = default(T);
            return false;
        }
    }
}

namespace Facebook.MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json)
        {
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                return Convert(document.RootElement);
            }
        }

        static object Convert(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    Dictionary<string, object> dictionary = new Dictionary<string, object>();
                    foreach (JsonProperty property in element.EnumerateObject())
                    {
                        dictionary[property.Name] = Convert(property.Value);
                    }
                    return dictionary;
                case JsonValueKind.Array:
                    List<object> list = new List<object>();
                    foreach (JsonElement item in element.EnumerateArray())
                    {
                        list.Add(Convert(item));
                    }
                    return list;
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    return element.TryGetInt64(out long whole) ? whole : (object)element.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }
    }
}
