// Stand-in for the Google Analytics plug-in (SA.Analytics.Google). Nothing is sent anywhere: each
// hit is kept in Manager.Hits and printed as one line.
using System;
using System.Collections.Generic;

namespace SA.Analytics.Google
{
    public static class Manager
    {
        private static readonly List<string> hits = new List<string>();

        /// <summary>Null until StartTracking is called.</summary>
        public static Client Client { get; private set; }

        /// <summary>Every hit sent so far, in order, as printed (without the "[analytics] " prefix).</summary>
        public static IReadOnlyList<string> Hits
        {
            get { return hits; }
        }

        private static string trackingId;

        public static void StartTracking()
        {
            if (Client == null)
            {
                Client = new Client();
            }
            Console.WriteLine("[analytics] tracking started");
        }

        public static void SetTrackingId(string id)
        {
            trackingId = id;
            Console.WriteLine("[analytics] tracking id " + trackingId);
        }

        internal static void Keep(string hit)
        {
            hits.Add(hit);
            Console.WriteLine("[analytics] " + hit);
        }
    }

    public class Client
    {
        internal Client()
        {
        }

        public void SendEventHit(string category, string action, string label, long value = -1, bool nonInteraction = false)
        {
            Manager.Keep("event category=" + category + " action=" + action + " label=" + label
                + " value=" + value + " nonInteraction=" + (nonInteraction ? "true" : "false"));
        }

        public void SendSocialHit(string action, string network, string target)
        {
            Manager.Keep("social action=" + action + " network=" + network + " target=" + target);
        }
    }
}
