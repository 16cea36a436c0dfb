// Stand-in for the Facebook SDK (Facebook.Unity). No network is reached: init and log-in succeed
// for a local user, and a share is printed and reported done.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    /// <summary>
    /// Init sets IsInitialized only for a non-empty app id, log-in needs it and sets IsLoggedIn,
    /// and ShareLink needs that in turn; log-in and share callbacks get a Result whose Error is
    /// null on success.
    /// </summary>
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isGameShown);

    public delegate void FacebookDelegate<T>(T result);

    public interface ILoginResult
    {
        string Error { get; }
    }

    public interface IShareResult
    {
        string Error { get; }
        bool Cancelled { get; }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get; private set; }

        /// <summary>An empty app id fails (IsInitialized stays false); the callback runs either way.</summary>
        public static void Init(string appId, string clientToken, bool cookie, bool logging, bool status,
            bool xfbml, bool frictionlessRequests, string authResponse, string javascriptSDKLocale,
            HideUnityDelegate onHideUnity, InitDelegate onInitComplete)
        {
            if (string.IsNullOrEmpty(appId))
            {
                Console.WriteLine("[facebook] init failed: no app id");
            }
            else
            {
                IsInitialized = true;
                Console.WriteLine("[facebook] initialised");
            }
            onInitComplete?.Invoke();
        }

        public static void ActivateApp()
        {
            Console.WriteLine("[facebook] app activated");
        }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            if (!IsInitialized)
            {
                Console.WriteLine("[facebook] log-in failed: not initialised");
                callback?.Invoke(new Result("Facebook is not initialised", false));
                return;
            }
            // Unlike the real SDK, no dialog is shown or can be cancelled, and the permissions are
            // only printed.
            IsLoggedIn = true;
            Console.WriteLine("[facebook] logged in as local user (" + string.Join(", ", permissions ?? new string[0]) + ")");
            callback?.Invoke(new Result(null, false));
        }

        public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL,
            FacebookDelegate<IShareResult> callback)
        {
            if (!IsLoggedIn)
            {
                Console.WriteLine("[facebook] share failed: not logged in");
                callback?.Invoke(new Result("Not logged in", false));
                return;
            }
            Console.WriteLine("[facebook] shared " + contentURL + " \"" + contentTitle + "\": " + contentDescription);
            callback?.Invoke(new Result(null, false));
        }

        private class Result : ILoginResult, IShareResult
        {
            public string Error { get; }
            public bool Cancelled { get; }

            public Result(string error, bool cancelled)
            {
                Error = error;
                Cancelled = cancelled;
            }
        }
    }
}
