// Stand-in for the Facebook SDK for Unity (Facebook.Unity): a sign-in service, not rebuilt; the person
// signed in is named by the environment variable FB_USER_NAME, and their id and token follow from the
// name. Without it a login is cancelled. A login is answered in the next frame, when its dialog
// closes; other callbacks are answered at once, and there is no network.
using System;
using System.Collections.Generic;
using System.Text;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result);

    public enum HttpMethod
    {
        GET,
        POST,
        DELETE
    }

    public static class FB
    {
        private static string userName;

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        public static void Init(Action onInitComplete = null, Action<bool> onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        public static void ActivateApp()
        {
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            string name = Environment.GetEnvironmentVariable("FB_USER_NAME");
            Dictionary<string, object> answer = new Dictionary<string, object>();
            if (string.IsNullOrEmpty(name))
            {
                answer["cancelled"] = true;
            }
            else
            {
                string id = (100000000000000UL + Fnv(name) % 900000000000000UL).ToString();
                userName = name;
                AccessToken.CurrentAccessToken = new AccessToken("fbtoken-" + id, id);
                answer["user_id"] = id;
                answer["access_token"] = AccessToken.CurrentAccessToken.TokenString;
            }
            if (callback != null)
            {
                UnityEngine.Host.Answer(() => callback(new Result(answer, null)));
            }
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
            userName = null;
        }

        /// <summary>
        /// Answers "/me" (or "/ID" of the person signed in) with their id and name, and
        /// "/ID/picture?...&height=H&width=W" with a blank picture of that size.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            Dictionary<string, object> answer = new Dictionary<string, object>();
            UnityEngine.Texture2D picture = null;
            string path = query.Split('?')[0].Trim('/');
            if (!IsLoggedIn)
            {
                answer["error"] = "Nobody is logged in";
            }
            else if ((picture = Picture(query)) == null)
            {
                if (path == "me" || path == AccessToken.CurrentAccessToken.UserId)
                {
                    answer["id"] = AccessToken.CurrentAccessToken.UserId;
                    answer["name"] = userName;
                }
                else
                {
                    answer["error"] = "Unknown path: " + query;
                }
            }
            if (callback != null)
            {
                callback(new Result(answer, picture));
            }
        }

        /// <summary>
        /// The blank picture for a Facebook picture address (one with "/picture?" and height= and
        /// width= in its query), or null for any other address.
        /// </summary>
        public static UnityEngine.Texture2D Picture(string url)
        {
            int at = url == null ? -1 : url.IndexOf("/picture?", StringComparison.Ordinal);
            if (at < 0)
            {
                return null;
            }
            int width = 0;
            int height = 0;
            foreach (string pair in url.Substring(at + 9).Split('&'))
            {
                string[] parts = pair.Split('=');
                if (parts.Length == 2 && parts[0] == "width")
                {
                    int.TryParse(parts[1], out width);
                }
                else if (parts.Length == 2 && parts[0] == "height")
                {
                    int.TryParse(parts[1], out height);
                }
            }
            return width > 0 && height > 0 ? new UnityEngine.Texture2D(width, height) : null;
        }

        // 64-bit FNV-1a of the UTF-8 bytes, stable from run to run.
        private static ulong Fnv(string text)
        {
            ulong hash = 14695981039346656037UL;
            foreach (byte b in Encoding.UTF8.GetBytes(text))
            {
                hash = (hash ^ b) * 1099511628211UL;
            }
            return hash;
        }
    }
}
