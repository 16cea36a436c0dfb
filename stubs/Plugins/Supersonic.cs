// Stand-in for the Supersonic ads SDK (interstitials only). No ad network is reached; events are
// raised synchronously, inside the call that causes them.
using System;

public static class Supersonic
{
    public static class Agent
    {
        private static bool initialised;
        private static bool loaded;

        public static void start()
        {
        }

        public static void shouldTrackNetworkState(bool track)
        {
        }

        public static void onPause()
        {
            Console.WriteLine("[ads] paused");
        }

        public static void onResume()
        {
            Console.WriteLine("[ads] resumed");
        }

        /// <summary>An empty app key fails and leaves the agent uninitialised.</summary>
        public static void initInterstitial(string appKey, string userId)
        {
            loaded = false;
            if (string.IsNullOrEmpty(appKey))
            {
                initialised = false;
                Console.WriteLine("[ads] interstitial init failed: no app key");
                SupersonicEvents.RaiseInitFailed(new SupersonicError(501, "No app key"));
                return;
            }
            initialised = true;
            Console.WriteLine("[ads] interstitial initialised");
            SupersonicEvents.RaiseInitSuccess();
        }

        public static void loadInterstitial()
        {
            if (!initialised)
            {
                Console.WriteLine("[ads] interstitial load failed: not initialised");
                SupersonicEvents.RaiseLoadFailed(new SupersonicError(510, "Interstitial not initialised"));
                return;
            }
            loaded = true;
            Console.WriteLine("[ads] interstitial ready");
            SupersonicEvents.RaiseReady();
        }

        /// <summary>A loaded ad is shown once: open, show success, then close.</summary>
        public static void showInterstitial()
        {
            if (!loaded)
            {
                Console.WriteLine("[ads] interstitial show failed: no ad loaded");
                SupersonicEvents.RaiseShowFailed(new SupersonicError(509, "No interstitial loaded"));
                return;
            }
            // Close follows at once here, while the SDK raises close only when the user dismisses
            // the ad.
            loaded = false;
            Console.WriteLine("[ads] interstitial shown");
            SupersonicEvents.RaiseOpen();
            SupersonicEvents.RaiseShowSuccess();
            SupersonicEvents.RaiseClose();
        }
    }
}

public static class SupersonicEvents
{
    public static event Action onInterstitialInitSuccessEvent;
    public static event Action<SupersonicError> onInterstitialInitFailedEvent;
    public static event Action onInterstitialReadyEvent;
    public static event Action<SupersonicError> onInterstitialLoadFailedEvent;
    public static event Action onInterstitialShowSuccessEvent;
    public static event Action<SupersonicError> onInterstitialShowFailedEvent;
    /// <summary>
    /// Nothing in this stub ever raises this event; the SDK raises it when the user clicks an
    /// interstitial.
    /// </summary>
    public static event Action onInterstitialClickEvent;
    public static event Action onInterstitialOpenEvent;
    public static event Action onInterstitialCloseEvent;

    internal static void RaiseInitSuccess()
    {
        onInterstitialInitSuccessEvent?.Invoke();
    }

    internal static void RaiseInitFailed(SupersonicError error)
    {
        onInterstitialInitFailedEvent?.Invoke(error);
    }

    internal static void RaiseReady()
    {
        onInterstitialReadyEvent?.Invoke();
    }

    internal static void RaiseLoadFailed(SupersonicError error)
    {
        onInterstitialLoadFailedEvent?.Invoke(error);
    }

    internal static void RaiseShowSuccess()
    {
        onInterstitialShowSuccessEvent?.Invoke();
    }

    internal static void RaiseShowFailed(SupersonicError error)
    {
        onInterstitialShowFailedEvent?.Invoke(error);
    }

    internal static void RaiseOpen()
    {
        onInterstitialOpenEvent?.Invoke();
    }

    internal static void RaiseClose()
    {
        onInterstitialCloseEvent?.Invoke();
    }
}

public class SupersonicError
{
    private readonly int code;
    private readonly string description;

    public SupersonicError(int code, string description)
    {
        this.code = code;
        this.description = description;
    }

    public int getCode()
    {
        return code;
    }

    public string getDescription()
    {
        return description;
    }
}
